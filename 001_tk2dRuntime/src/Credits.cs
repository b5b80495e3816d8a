/*
 * Scrolls a block of credits text up the screen. OnEnable places the label below the visible area
 * and records the real-time clock. Update moves the label's top edge up by elapsed seconds times
 * speed, and OnGUI draws it at that offset on each GUI pass. The real-time clock ignores
 * Time.timeScale, so the scroll keeps moving while the game is paused.
 */
using UnityEngine;

public class Credits : MonoBehaviour
{
    /// <summary>
    /// Top edge of the label in GUI pixels. Only OnEnable resets it, so the text keeps moving past
    /// the top of the screen.
    /// </summary>
    float offset;

    /// <summary>
    /// Pixels per second; at 62, a 0.5 s gap between frames moves the text up 31 px.
    /// </summary>
    public float speed = 62f;
    public GUIStyle style;

    float lastTime;
    
    void OnEnable()
    {
		// start offscreen
        offset = Screen.height + 600;
        lastTime = Time.realtimeSinceStartup;
    }
    
    void Update()
    {
        // scroll "vertically" independently of frame rate.
        float curTime = Time.realtimeSinceStartup;
        // Elapsed real seconds times speed keeps the scroll rate the same at any frame rate.
        offset -= ((curTime - lastTime) * speed);
        lastTime = curTime;
    }


    void OnGUI()
    {
		// just let it run off the appropriate side for now.
        Rect r = new Rect(100, offset, Screen.width, Screen.height);
        string credits = "Dark Matter Credits\r\n\r\n" +
            "\r\n\r\n" +
            "Concept, Design\r\n\r\n" +
            "Alex Morton\r\n\r\n" +
            "\r\n" +
            "Production, Level Design\r\n\r\n" +
            "Sam Porter\r\n\r\n" +
            "\r\n" +
            "Programming\r\n\r\n"+
            "Chris Baker\r\n" +
            "Alex Morton\r\n"+
			"Dana Fields\r\n\r\n"+
            "\r\n"+
            "Art\r\n\r\n"+
            "Robin Hale\r\n"+
            "Kim Norris\r\n" +
            "Lee Carver\r\n" +
            "Pat Sutton\r\n\r\n"+
            "\r\n"+
            "Sound\r\n\r\n"+
            "Jamie Holt\r\n"+
            "Casey Brooks\r\n\r\n" +
            "\r\n"+
            "Voices\r\n\r\n" +
            "Taylor Reed\r\n" +
            "Morgan Lane\r\n\r\n" +
            "\r\n" +
            "Special Thanks\r\n\r\n" +
            "Jordan Price\r\n" +
            "Riley Stone\r\n" +
            "Drew Miles\r\n" +
            "Quinn Porter\r\n" +
            "Avery Grant\r\n\r\n" +
            "\r\n"+
            "Our families, and God\r\n" +
            "and Alex's mum who trumps both";

        GUI.Label(r, credits, style);
    }
}
