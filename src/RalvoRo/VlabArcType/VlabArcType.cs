using System.Collections.Generic;
using UnityEngine.Events;

namespace RalvoRo.VlabArcType
{
    /// <summary>
    /// Where the pouring simulation tells the arc slider's owners what a pour moves: each change
    /// goes to every listener with its name and the List of VlabArcData poured so far. A listener
    /// whose owner was destroyed is dropped.
    /// </summary>
    public class VlabArcType : Singleton<VlabArcType>
    {
        private readonly Dictionary<object, UnityAction<string, object>> _listeners = new Dictionary<object, UnityAction<string, object>>();

        public void AddListenerOnChangeArcSlider(object owner, UnityAction<string, object> listener)
        {
            _listeners[owner] = listener;
        }

        public void RemoveOnChangeArcSlider(object owner)
        {
            _listeners.Remove(owner);
        }

        /// <summary>
        /// Called by the pouring simulation when the poured amounts change.
        /// </summary>
        public void ChangeArcSlider(string name, object arcDatas)
        {
            foreach (var listener in new List<KeyValuePair<object, UnityAction<string, object>>>(_listeners))
            {
                if (listener.Key is UnityEngine.Object owner && owner == null)
                {
                    _listeners.Remove(listener.Key);
                    continue;
                }
                listener.Value(name, arcDatas);
            }
        }
    }
}
