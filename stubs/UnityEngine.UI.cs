// Stand-in for Unity's UI and events (UnityEngine.UI, UnityEngine.Events): plain components holding their values; no drawing or layout.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events {
    public delegate void UnityAction();

    public class UnityEvent {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) {
            this.listeners.Add(call);
        }

        public void Invoke() {
            foreach(var call in this.listeners.ToArray()) {
                call();
            }
        }
    }
}

namespace UnityEngine.UI {
    public class Text : Component {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : Component {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Button : Component {
        public UnityEvent onClick = new UnityEvent();
    }

    public class ScrollRect : Component {
        /// <summary>
        /// This is a plain field here. In Unity this property is computed from the content's
        /// bounds, and setting it moves the content.
        /// </summary>
        public float verticalNormalizedPosition = 1.0f;
    }

    public class HorizontalLayoutGroup : Component {
        public bool childForceExpandHeight = true;
    }
}
