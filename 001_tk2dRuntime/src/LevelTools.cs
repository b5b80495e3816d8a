/*
 * Holds level editing references and draws debug trigger lines as editor gizmos, each in its own
 * colour.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;

public class LevelTools : MonoBehaviour
{
    public bool ShowReceiverTriggers = false;
    public bool ShowManipulatorTriggers = false;
    public SpawnPointLevel[] LevelDoors;
    public DebugLineColour[] DebugLines;
    public DebugLineColour[] DebugManipulatorLines;
    public GameObject DustPuffPrefab;
    public Vector3 DustPuffOffset;
    public Mesh MeshReplacementForDoors;
    public GameObject DoorNodePrefab;

    void Awake()
    {
        // Both arrays are emptied on play start, so lines set in the inspector are not drawn in
        // play mode unless reassigned later.
        DebugLines = new DebugLineColour[0];
        DebugManipulatorLines = new DebugLineColour[0];
    }

    void OnDrawGizmos()
    {
        if (ShowReceiverTriggers)
        {
            foreach (DebugLineColour line in DebugLines)
            {
                Gizmos.color = line.col;
                Gizmos.DrawLine(line.start, line.end);
            }
            // Nested inside the receiver check, so ShowManipulatorTriggers alone draws nothing.
            if (ShowManipulatorTriggers)
            {
                foreach (DebugLineColour line in DebugManipulatorLines)
                {
                    Gizmos.color = line.col;
                    Gizmos.DrawLine(line.start, line.end);
                }
            }
        }

    }
          
}

[Serializable]
public class DebugLineColour
{
    public Vector3 start;
    public Vector3 end;
    public Color col;

    public DebugLineColour(Vector3 StartOfLine, Vector3 EndOfLine, Color ColourOfLine)
    {
        this.start = StartOfLine;
        this.end = EndOfLine;
        this.col = ColourOfLine;
    }
}
