/*
 * Keeps the opened panels as a stack whose top is in front. Pushing pauses the current top before
 * entering the new panel, and popping exits the top and resumes the panel beneath it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MostreamHD.UI
{
    /// <summary>The open panels; the top one is in front. Opens FirstPanel on start.</summary>
    public class PanelStack : MonoBehaviour
    {
        public BasePanel FirstPanel;

        private readonly Stack<BasePanel> _panels = new Stack<BasePanel>();

        private void Start()
        {
            if (FirstPanel != null) Push(FirstPanel);
        }

        public void Push(BasePanel panel)
        {
            if (_panels.Count > 0) _panels.Peek().OnPause();
            _panels.Push(panel);
            panel.OnEnter();
        }

        public void Pop()
        {
            // Popping an empty stack does nothing.
            if (_panels.Count == 0) return;
            _panels.Pop().OnExit();
            if (_panels.Count > 0) _panels.Peek().OnResume();
        }
    }
}
