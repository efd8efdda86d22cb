using UnityEngine;

namespace TimeManagerEngine
{
    /// <summary>
    /// One instance per type, reachable as I or Instance from the moment its Awake has run until it
    /// is destroyed.
    /// </summary>
    public class wqGlobalSingletonBehaviour<T> : MonoBehaviour where T : wqGlobalSingletonBehaviour<T>
    {
        public static T I { get; private set; }

        public static T Instance { get { return I; } }

        public static bool Inited { get { return I != null; } }

        void Awake()
        {
            I = (T)this;
            DoAwake();
        }

        void OnDestroy()
        {
            DoDestroy();
            I = null;
        }

        public virtual void DoAwake()
        {
        }

        public virtual void DoDestroy()
        {
        }
    }
}
