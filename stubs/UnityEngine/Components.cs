// Stand-in for the engine's rendering, audio, animation and physics components. Nothing is drawn: they
// hold the state that the game sets (colours, materials, sprites) and report what is played.
using System;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color { get; set; } = Color.white;

        public Material(string name) { this.name = name; }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
        }

        public void CopyPropertiesFromMaterial(Material mat) { color = mat.color; }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Renderer : Component
    {
        [NonSerialized] bool ownsMaterial;

        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get; set; }

        /// <summary>As in the engine, reading it makes this renderer's own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (!ownsMaterial && sharedMaterial != null)
                {
                    sharedMaterial = new Material(sharedMaterial);
                    ownsMaterial = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                ownsMaterial = true;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Animator : Behaviour
    {
        public void Play(string stateName) { }
    }

    public class ParticleSystem : Component
    {
        public void Play() { }
    }

    public class AudioSource : Behaviour
    {
        public void Play() { Console.WriteLine("[sound] " + name); }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        /// <summary>The body on this object or a parent; trigger overlaps are looked for only around bodies.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null)
                        return body;
                }
                return null;
            }
        }
    }

    public class Rigidbody : Component
    {
    }

    /// <summary>A box along the world axes (rotation is not applied), scaled by the object's scale.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;

        internal bool Overlaps(BoxCollider other)
        {
            Vector3 a = transform.position, b = other.transform.position;
            Vector3 ea = Vector3.Scale(transform.lossyScale, size), eb = Vector3.Scale(other.transform.lossyScale, other.size);
            return Math.Abs(a.x - b.x) * 2 < Math.Abs(ea.x) + Math.Abs(eb.x)
                && Math.Abs(a.y - b.y) * 2 < Math.Abs(ea.y) + Math.Abs(eb.y)
                && Math.Abs(a.z - b.z) * 2 < Math.Abs(ea.z) + Math.Abs(eb.z);
        }
    }

    public class Canvas : Behaviour
    {
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor { get; set; }
        public float fieldOfView { get; set; } = 60f;

        /// <summary>The enabled camera tagged MainCamera on an active object.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (c.enabled && c.CompareTag("MainCamera"))
                        return c;
                }
                return null;
            }
        }

        /// <summary>A pinhole projection onto the screen in pixels; z is the depth in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            float depth = Math.Max(v.z, 0.01f);
            float f = Screen.height * 0.5f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
            return new Vector3(Screen.width * 0.5f + v.x * f / depth, Screen.height * 0.5f + v.y * f / depth, v.z);
        }
    }
}
