// Stand-ins for the Aubergine camera post effects, a renderer's work that can't run here: plain
// behaviours that the controllers switch on and off, drawing nothing.
using UnityEngine;

namespace Aubergine
{
    public class PP_SecurityCamera : MonoBehaviour { }
    public class PP_LensCircle : MonoBehaviour { }
    public class PP_Vignette : MonoBehaviour { }
    public class PP_SimpleBloom : MonoBehaviour { }

    public class PP_Desaturate : MonoBehaviour
    {
        public float amount;
    }
}
