/*
 * Logs camera data every frame once the player starts. The player-start event collects all
 * cameras. Each Update then writes the frame count and each camera's name, aspect, field of view,
 * orthographic flag and pixel size, followed by an empty line, through Log.Write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CameraARCheck : MonoBehaviour
{
    IEnumerable<Camera> cameras;
    int frame = 0;

	// Use this for initialization
	void Start ()
	{
        events_manager.onPlayerStarting += events_manager_onPlayerStarting;
	}

    void OnDestroy()
    {
        events_manager.onPlayerStarting -= events_manager_onPlayerStarting;
    }

    void events_manager_onPlayerStarting(GameObject thisPlayer)
    {
        // A one-time snapshot; cameras created after this event are not listed.
        cameras = UnityEngine.Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>();
    }
	
	// Update is called once per frame
    void Update()
    {
        frame++;

        // Null until the first player-start event, so nothing is logged before it.
        if (cameras != null)
        {
            Log.Write(frame.ToString());

            foreach (Camera cam in cameras)
            {
                Log.Write(cam.gameObject.name);

                Log.Write("AR " + cam.aspect);
                Log.Write("Fov " + cam.fieldOfView);
                Log.Write("Ortho " + cam.isOrthoGraphic);
   
                Log.Write("Pixels: " + cam.pixelWidth + "x" + cam.pixelHeight);
            }

            Log.Write(String.Empty);
        }
    }
}
