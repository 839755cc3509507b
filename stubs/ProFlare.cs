// Stand-in for the ProFlare lens-flare renderer, which can't run here: a plain behaviour that
// holds whether the flare raycasts, drawing nothing.
using UnityEngine;

public class ProFlare : MonoBehaviour
{
    public bool RaycastPhysics;
}
