using UnityEngine;

public class SU_Planet : MonoBehaviour 
{
//================================
//Planet script
//================================	
	
//Set planet rotatin in game inspector
public Vector3 planetRotation;

private Transform _cacheTransform;

	void Start () 
	{
	_cacheTransform = transform;	
	}
	
	void Update () 
	{
		if (_cacheTransform != null)
		{
		//rotate planet
		_cacheTransform.Rotate( planetRotation * Time.deltaTime);
		}
	}
}
