// Plain stand-in for the Unity engine, so the scene's scripts build and run here; it is not the engine.
// GUI components hold their state; nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
        public Color color;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
    }

    public class Slider : Selectable
    {
        public float value;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;

        /// <summary>Whether the pointer is over the GUI, as the host sets it.</summary>
        public bool pointerOverGameObject;

        public bool IsPointerOverGameObject()
        {
            return pointerOverGameObject;
        }
    }
}
