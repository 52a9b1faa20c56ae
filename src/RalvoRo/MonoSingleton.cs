using UnityEngine;

namespace RalvoRo
{
    /// <summary>
    /// A MonoBehaviour of which the scene holds one: the one that woke first, or one made on its own
    /// GameObject when none exists.
    /// </summary>
    public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                    if (_instance == null)
                    {
                        _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                }
                return _instance;
            }
        }

        public static T instance
        {
            get { return Instance; }
        }

        protected virtual void Awake()
        {
            if (_instance == null)
            {
                _instance = (T)this;
            }
        }
    }
}
