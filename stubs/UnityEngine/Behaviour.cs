// Stand-in for Unity's UnityEngine.Behaviour (enabled flag; OnEnable/OnDisable on change) (headless, for this game's scripts).
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb && owner != null) EngineLoop.Refresh(mb);
            }
        }

        public bool isActiveAndEnabled { get { return isEnabled && owner != null && owner.activeInHierarchy && owner.InScene; } }
    }
}
