/*
 * Shows a window by calling its StartShow, and hides it by deactivating its game object.
 */
namespace TimeManagerEngine
{
    public class wqWindowManager
    {
        public void ShowWnd(wqWindowCustomClip wnd)
        {
            wnd.StartShow();
        }

        public void HideWnd(wqWindowCustomClip wnd, bool a, bool b)
        {
            wnd.gameObject.SetActive(false);
        }
    }
}
