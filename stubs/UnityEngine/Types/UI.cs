// Stand-in for UnityEngine's Canvas and for UnityEngine.UI's Graphic, Image, RawImage and Text: they keep their
// sprite, texture, text, colour and material; nothing is drawn.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        // The canvas covers the whole screen.
        public Rect pixelRect
        {
            get { return new Rect(0f, 0f, Screen.width, Screen.height); }
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        static Material defaultMaterial;
        Material assigned;

        public Color color { get; set; } = Color.white;

        // The shared UI material when none is assigned.
        public Material material
        {
            get
            {
                if (assigned != null)
                {
                    return assigned;
                }
                if (defaultMaterial == null)
                {
                    defaultMaterial = new Material(Shader.Find("UI/Default"));
                }
                return defaultMaterial;
            }
            set { assigned = value; }
        }

        // There is no fade to show: the alpha is set at once.
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            Color c = color;
            c.a = alpha;
            color = c;
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = string.Empty;
    }
}
