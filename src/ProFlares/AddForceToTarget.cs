using UnityEngine;

namespace ProFlares
{
    /// <summary>
    /// Adds a force to the nearby object from target
    /// </summary>
    public class AddForceToTarget : MonoBehaviour
    {
	    public Transform target;
        public float force;
        public ForceMode mode;
	
	    void FixedUpdate () 
	    {
		    // Both efect and dir grow with distance, so the pull rises with the square of the
		    // distance. At 100 units, efect is 1.
		    float efect= (Vector3.Distance(this.transform.position, target.position))*0.01F;
		    Vector3 dir= target.position - this.transform.position;
		    this.rigidbody.AddForce(dir* (force*efect), mode);
	    }
    }
}
