// Stand-in for Unity's UI (UnityEngine.UI: Graphic, Image, Text, Button) and the UnityEvent that
// a Button raises on a tap. Nothing is drawn: the console host prints the texts instead.
// Not Unity's code; written from what the scripts and the host call.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        internal readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Component
    {
        public Color color = new Color(1, 1, 1, 1);

        internal override void CopyTo(Component clone, Dictionary<Object, Object> counterparts) => ((Graphic)clone).color = color;
    }

    public class Image : Graphic { }

    public class Text : Graphic
    {
        public string text = "";

        internal override void CopyTo(Component clone, Dictionary<Object, Object> counterparts)
        {
            base.CopyTo(clone, counterparts);
            ((Text)clone).text = text;
        }
    }

    public class Button : Component
    {
        public UnityEvent onClick = new UnityEvent();

        /// <summary>A listener on a component of the original calls the clone's counterpart.</summary>
        internal override void CopyTo(Component clone, Dictionary<Object, Object> counterparts)
        {
            foreach (UnityAction call in onClick.listeners)
            {
                bool inside = call.Target is Object target && counterparts.ContainsKey(target);
                ((Button)clone).onClick.AddListener(inside ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), counterparts[(Object)call.Target], call.Method) : call);
            }
        }
    }
}
