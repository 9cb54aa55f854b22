using UnityEngine;

namespace MostreamHD.UI
{
    /// <summary>A panel of the UI; its PanelStack calls these as panels are pushed and popped.</summary>
    public abstract class BasePanel : MonoBehaviour
    {
        public abstract void OnEnter();
        public abstract void OnPause();
        public abstract void OnResume();
        public abstract void OnExit();
    }
}
