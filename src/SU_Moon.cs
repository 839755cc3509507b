/*
 * Moves the object forward along its local z axis at orbitSpeed units per second while its world x
 * is below 1000, and puts it back at Start_point's position once x passes 1000.
 */
using UnityEngine;

public class SU_Moon : MonoBehaviour {
//Moon orbit script
//Call this only in your custom animation group
public float rotationSpeed;
public float orbitSpeed = 35;

public Transform Start_point;

	
	private Transform _cacheTransform;
	private Transform _InitPos;	
	
	void Start () 
	{
  	  _cacheTransform = transform;
	  _InitPos = Start_point;			
	}
	
	void Update () 
	{
		if (_cacheTransform.position.x < 1000 )
		{ 
		_cacheTransform.Translate(Vector3.forward * orbitSpeed * Time.deltaTime);
		}
		if (_cacheTransform.position.x > 1000 )
		{
		_cacheTransform.position = _InitPos.position;
		}
	}
}
