// Stand-in for the Unity engine's API (UnityEngine.Material, Shader): a shader name and the property values set on a material.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, object> m_Values;

        public Material(Shader shader)
        {
            this.shader = shader;
            m_Values = new Dictionary<string, object>();
        }

        // Blank placeholder art for Resources.Load.
        internal Material() : this(Shader.Find("Standard"))
        {
        }

        public Shader shader { get; set; }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public void SetTexture(string name, Texture value)
        {
            m_Values[name] = value;
        }

        public Texture GetTexture(string name)
        {
            return m_Values.TryGetValue(name, out object v) ? v as Texture : null;
        }

        public void SetColor(string name, Color value)
        {
            m_Values[name] = value;
        }

        public Color GetColor(string name)
        {
            return m_Values.TryGetValue(name, out object v) && v is Color c ? c : default(Color);
        }
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_Found = new Dictionary<string, Shader>();

        private Shader()
        {
        }

        /// <summary>
        /// Any name yields a shader, the same instance each time for that name, whereas Unity's
        /// Shader.Find returns null for a shader it does not have.
        /// </summary>
        public static Shader Find(string name)
        {
            if (!s_Found.TryGetValue(name, out Shader shader) || shader == null)
            {
                shader = new Shader();
                shader.name = name;
                s_Found[name] = shader;
            }
            return shader;
        }
    }
}
