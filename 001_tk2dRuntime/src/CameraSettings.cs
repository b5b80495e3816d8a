/*
 * Holds camera values set in the inspector: flags for bobbing and locking X, offsets, smoothing,
 * and normal and iron-sighted fields of view with a tween speed.
 */
using UnityEngine;

public class CameraSettings : MonoBehaviour
{
    public bool Bob;
    public Vector3 IronSightedOffset;
    public Vector3 RunningCameraOffset;
    public float XPosition;
    public bool LockX;
    public float Smoothness;
    public float FieldOfView = 45f;
    public float NormalFieldOfView = 45f;
    public float IronSightedFieldOfView = 35f;
    public float FieldOfViewTweenSpeed = 3;
    public Vector3 ActualOffset = Vector3.zero;
}
