// Stand-in for the UltimateOrbitCamera package, which can't be had here: a small working orbit
// camera with only the members that the controllers use. Speeds are in degrees a frame.
using System;
using UnityEngine;

public class UltimateOrbitCamera : MonoBehaviour
{
    public Transform target;
    public float distance, minDistance, maxDistance, zoomSpeed, xSpeed, ySpeed;
    public bool autoRotateOn, autoRotateReverse;
    public float autoRotateSpeed, autoRotateReverseValue = 1;
    public Vector2 MdeltaPosition;
    private bool reversed;
    private float yaw, pitch;

    void LateUpdate()
    {
        // The direction follows autoRotateReverse when it changes; a drag may flip it in between.
        if (autoRotateReverse != reversed)
        {
            reversed = autoRotateReverse;
            autoRotateReverseValue = reversed ? -1 : 1;
        }
        yaw += MdeltaPosition.x * xSpeed + (autoRotateOn ? autoRotateSpeed * autoRotateReverseValue : 0);
        pitch += MdeltaPosition.y * ySpeed;
        distance = Math.Max(minDistance, Math.Min(distance, maxDistance));
        if (!target) return;
        transform.rotation = Quaternion.Euler(pitch, yaw, 0);
        transform.position = target.position - transform.rotation * Vector3.forward * distance;
    }
}
