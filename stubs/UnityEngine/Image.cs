// Stand-in for the Unity engine: UnityEngine.UI.Image (only its fill amount).
namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        [SerializeField] float m_FillAmount = 1;

        public float fillAmount
        {
            get => m_FillAmount;
            set => m_FillAmount = Mathf.Clamp01(value);
        }
    }
}
