/*
 * Each frame, after movement updates run, this sets the object's local rotation to the target's
 * world rotation; with no target at start, the component disables itself.
 */
using UnityEngine;

namespace ProFlares
{
    /// <summary>
    /// Copy rotation values from target object
    /// </summary>
    public class CopyRotationValue : MonoBehaviour
    {
        public Transform target;
	    private Transform thisTrans;

	    void Start () 
	    {
            thisTrans= transform;

            if (target == null)
            {
                enabled = false;
            }
	    }

        void LateUpdate () 
	    {
            thisTrans.localRotation = target.rotation;
	    }
    }
}
