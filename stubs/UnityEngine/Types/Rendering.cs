// Stand-in for UnityEngine's Shader, Material, Sprite, Renderer, MeshRenderer, Mesh, MeshFilter, Light and Gizmos:
// they keep the values that the game sets; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        // The level that shaders may use; kept, not applied.
        public static int globalMaximumLOD { get; set; } = int.MaxValue;

        // Any name gives a shader of that name: there are no compiled shaders to miss.
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    // Keeps its shader, texture and the named properties set on it.
    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        // The shader keywords switched on; kept, not used.
        readonly HashSet<string> keywords = new HashSet<string>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : string.Empty;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            properties = new Dictionary<string, object>(source.properties);
            keywords = new HashSet<string>(source.keywords);
        }

        public Shader shader { get; set; }

        public void EnableKeyword(string keyword)
        {
            keywords.Add(keyword);
        }

        // Takes the other material's property values, keeping this one's shader.
        public void CopyPropertiesFromMaterial(Material mat)
        {
            foreach (KeyValuePair<string, object> p in mat.properties)
            {
                properties[p.Key] = p.Value;
            }
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return Get<Texture>("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public void SetTexture(string name, Texture value) { properties[name] = value; }

        public Vector2 mainTextureScale
        {
            get { return properties.ContainsKey("_MainTex_ST") ? Get<Vector2>("_MainTex_ST") : new Vector2(1f, 1f); }
            set { properties["_MainTex_ST"] = value; }
        }

        public Vector2 mainTextureOffset
        {
            get { return Get<Vector2>("_MainTex_Offset"); }
            set { properties["_MainTex_Offset"] = value; }
        }

        T Get<T>(string name)
        {
            object value;
            return properties.TryGetValue(name, out value) && value is T t ? t : default(T);
        }

        public void SetFloat(string name, float value) { properties[name] = value; }
        public float GetFloat(string name) { return Get<float>(name); }

        // A colour never set reads as white, like a fresh material's tint.
        public void SetColor(string name, Color value) { properties[name] = value; }
        public Color GetColor(string name) { return properties.ContainsKey(name) ? Get<Color>(name) : Color.white; }
    }

    public class Sprite : Object
    {
    }

    public class Mesh : Object
    {
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public abstract class Renderer : Component
    {
        Material[] slots = new Material[0];
        bool own;

        public bool enabled { get; set; } = true;
        public bool receiveShadows { get; set; } = true;
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;

        // Like the engine: the first read of material or materials gives this renderer its own copies of the shared ones.
        void MakeOwn()
        {
            if (own)
            {
                return;
            }
            for (int i = 0; i < slots.Length; i++)
            {
                if (slots[i] != null)
                {
                    slots[i] = new Material(slots[i]);
                }
            }
            own = true;
        }

        void SetFirst(Material value)
        {
            if (slots.Length == 0)
            {
                slots = new Material[1];
            }
            slots[0] = value;
        }

        public Material sharedMaterial
        {
            get { return slots.Length > 0 ? slots[0] : null; }
            set
            {
                SetFirst(value);
                own = false;
            }
        }

        public Material material
        {
            get
            {
                MakeOwn();
                return slots.Length > 0 ? slots[0] : null;
            }
            set
            {
                MakeOwn();
                SetFirst(value);
            }
        }

        public Material[] materials
        {
            get
            {
                MakeOwn();
                return (Material[])slots.Clone();
            }
            set
            {
                slots = value != null ? (Material[])value.Clone() : new Material[0];
                own = true;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }

    public static class Gizmos
    {
        // Nothing is drawn.
        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1,
        TwoSided = 2,
        ShadowsOnly = 3,
    }
}
