using UnityEngine;

namespace TimeManagerEngine
{
    /// <summary>
    /// A window that wqWindowManager shows and hides.
    /// </summary>
    public class wqWindowCustomClip : MonoBehaviour
    {
        protected virtual void OnStartShow()
        {
        }

        public void StartShow()
        {
            gameObject.SetActive(true);
            OnStartShow();
        }
    }
}
