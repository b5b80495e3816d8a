/*
 * Cycles through start screens. Start creates one copy of each options prefab, each pushed back
 * along z by 500 + 100 × index, moves the first to the origin, and records the current UTC time as
 * GameStartTime. Update counts down SwitchTime, then advances the index with wraparound and moves
 * the next screen to the origin, pushing the one previously shown back to its own offset.
 */
using UnityEngine;

public class starting_screen_scr : MonoBehaviour {
	
	public GameObject[] options;
	GameObject[] screens;

    public float SwitchTime;
    private float switchTimer;
    private int currentIndex = 0;

	// Use this for initialization
	void Start () {
		CreateThem();
        EnableFirst();
		scr_LevelManager.GameStartTime = System.DateTime.UtcNow;
	}
	
	// Update is called once per frame
	void Update () {
        if (switchTimer > 0)
            switchTimer -= Time.deltaTime;
        else
        {
            IncreaseIndex();
            EnableOne(currentIndex);
        }
	}

    void CreateThem()
    {
        screens = new GameObject[options.Length];
        for (int i = 0; i < options.Length; i++)
        {
            screens[i] = Instantiate(options[i]) as GameObject;
            // Vector3.back is (0, 0, -1), so index 2 lands at z = -700.
            screens[i].transform.position = Vector3.back * (500 + (i * 100));
        }

    }

    void IncreaseIndex()
    {
        // With 3 screens the index runs 0, 1, 2, 0. With no screens it stays 0, and EnableOne does
        // nothing.
        if (currentIndex < screens.Length - 1)
            currentIndex++;
        else if (currentIndex == screens.Length - 1)
            currentIndex = 0;
    }

    void EnableFirst()
    {
        EnableOne(currentIndex);
    }

    void EnableOne(int toEnable)
    {
        for (int i = 0; i < screens.Length; i++)
        {
            if (i == toEnable)
                screens[i].transform.position = Vector3.zero; 
            else
            if (screens[i].transform.position == Vector3.zero)
                screens[i].transform.position += Vector3.back * (500 + (i*100));
        }

        // The countdown restarts after every switch, including the first.
        switchTimer = SwitchTime;
    }
}
