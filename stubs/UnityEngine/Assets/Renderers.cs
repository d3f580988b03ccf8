// Stand-in for UnityEngine rendering assets and components: Material, Mesh, Renderer, MeshRenderer, SpriteRenderer, LineRenderer, Light.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private Dictionary<string, float> floats = new Dictionary<string, float>();

        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }

        /// <summary>
        /// Values are only stored by name in this stub, and nothing reads them back, whereas in
        /// Unity the value sets a shader property that rendering uses.
        /// </summary>
        public void SetFloat(string name, float value) => floats[name] = value;

        internal Material Copy()
        {
            var m = (Material)MemberwiseCloneAsNew();
            m.floats = new Dictionary<string, float>(floats);
            m.name = name + " (Instance)";
            return m;
        }
    }

    public class Mesh : Object { }

    public class Renderer : Component
    {
        private Material shared;
        private bool instanced;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get => shared;
            set
            {
                shared = value;
                instanced = false;
            }
        }

        public Material material
        {
            get
            {
                if (!instanced)
                {
                    shared = shared == null ? new Material() : shared.Copy();
                    instanced = true;
                }
                return shared;
            }
            set => sharedMaterial = value;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class LineRenderer : Renderer
    {
        private readonly Vector3[] positions = { Vector3.zero, Vector3.forward };

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }
}
