// Stand-in for the game engine (Unity): the UI components the scripts set (texts, images, buttons)
// and the namespaces they name. Nothing is drawn; the start prints the active texts.
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1.0f;
        public bool interactable = true;
    }

    public static class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            return rect != null && rect.rect.Contains(screenPoint);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        [SerializeField] string m_Text = "";
        public Color color = Color.white;

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Scrollbar : MonoBehaviour
    {
        public float value;
    }
}

namespace UnityEngine.EventSystems
{
    static class Namespace { }
}

namespace UnityEngine.SceneManagement
{
    static class Namespace { }
}
