// Stand-in for PigeonCoop's SmoothTrail component (PigeonCoopToolkit.Effects.Trails): headless, it keeps whether it emits and draws nothing.
using UnityEngine;

namespace PigeonCoopToolkit.Effects.Trails
{
    public class SmoothTrail : MonoBehaviour
    {
        public bool Emit = true;
    }
}
