using UnityEngine;

// The skybox behaviour that GameControler2 holds a reference to; nothing calls it.
public class SpaceBoxST : MonoBehaviour
{
}
