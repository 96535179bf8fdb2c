// Stand-in for the Unity engine (UnityEngine): renderers, materials, textures, sprites,
// particles, cloth, the canvas group and the camera. They hold the values the code sets and do the
// math it reads (the camera's projections); nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; } = 1;
        public int height { get; protected set; } = 1;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; set; }
        public Rect rect { get; set; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Unlike Unity, whose Shader.Find gives null for a name it has no shader for, this stub
        /// returns a new shader for any name, so a lookup here never fails.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Material(Shader shader) { this.shader = shader; }

        public Shader shader { get; set; }
        public Vector2 mainTextureOffset { get; set; }
    }

    public class Renderer : Component
    {
        bool m_Enabled = true;
        Material m_Material;
        public string sortingLayerName = "Default";
        public int sortingOrder;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public Material material { get => m_Material; set => m_Material = value; }
        /// <summary>
        /// Unity keeps one material per submesh, and the materials setter stores the whole array;
        /// this stub holds a single material, so the setter keeps only the first element, and the
        /// getter returns an array of one element, or an empty array when none is set.
        /// </summary>
        public Material[] materials { get => m_Material == null ? new Material[0] : new[] { m_Material }; set => m_Material = value.FirstOrDefault(); }
        /// <summary>
        /// Unity's bounds enclose the drawn geometry in world space; here they are always a box of
        /// zero size at the transform's position, whatever the sprite, mesh or line.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public bool flipY;
        public Vector2 size = Vector2.one;
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[2];
        public AnimationCurve widthCurve = AnimationCurve.Constant(0f, 1f, 1f);
        public Color startColor = Color.white;
        public Color endColor = Color.white;
        public bool loop;

        public int positionCount
        {
            get => m_Positions.Length;
            set => Array.Resize(ref m_Positions, Math.Max(0, value));
        }
        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
        public Vector3 GetPosition(int index) => m_Positions[index];
        public void SetPositions(Vector3[] positions)
        {
            for (int i = 0; i < Math.Min(positions.Length, m_Positions.Length); i++) m_Positions[i] = positions[i];
        }
    }

    public class TrailRenderer : Renderer
    {
        public Color startColor = Color.white;
        public Color endColor = Color.white;
        public float time = 5f;
        [NonSerialized] int m_Cleared;

        public void Clear() { m_Cleared++; }
    }

    public class ParticleSystem : Component
    {
        float m_Duration = 5f;
        bool m_Loop = true;
        bool m_PlayOnAwake = true;
        [NonSerialized] bool? m_Playing;
        [NonSerialized] float m_Time;
        [NonSerialized] int m_Plays;

        public struct MainModule
        {
            internal ParticleSystem m_Owner;
            public float duration { get => m_Owner.m_Duration; set => m_Owner.m_Duration = value; }
            public bool loop { get => m_Owner.m_Loop; set => m_Owner.m_Loop = value; }
            public bool playOnAwake { get => m_Owner.m_PlayOnAwake; set => m_Owner.m_PlayOnAwake = value; }
        }

        public MainModule main => new MainModule { m_Owner = this };
        public bool isPlaying => (m_Playing ?? (m_PlayOnAwake && gameObject.activeInHierarchy)) && gameObject.activeInHierarchy;
        public float time => m_Time;

        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            m_Playing = true;
            m_Time = 0f;
            m_Plays++;
            if (withChildren) foreach (ParticleSystem p in Children()) p.Play(false);
        }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren)
        {
            m_Playing = false;
            if (withChildren) foreach (ParticleSystem p in Children()) p.Stop(false);
        }
        public void Clear() => Clear(true);
        public void Clear(bool withChildren)
        {
            m_Time = 0f;
            if (withChildren) foreach (ParticleSystem p in Children()) p.Clear(false);
        }
        public void Pause() { m_Playing = false; }

        IEnumerable<ParticleSystem> Children() => GetComponentsInChildren<ParticleSystem>(true).Where(p => p != this);

        /// <summary>
        /// No particles are emitted or simulated in this stub: only the elapsed time advances. A
        /// non-looping system stops itself once that time reaches the duration.
        /// </summary>
        internal void Tick(float dt)
        {
            if (!isPlaying) return;
            m_Playing = true;
            m_Time += dt;
            if (!m_Loop && m_Time >= m_Duration) m_Playing = false;
        }
    }

    public class Cloth : Component
    {
        public Vector3 externalAcceleration;
        public Vector3 randomAcceleration;
        public float friction = 0.5f;
        public float worldVelocityScale = 0.5f;
        public float worldAccelerationScale = 1f;
        public bool enabled = true;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool ignoreParentGroups;
    }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public class GUIContent
    {
        public string text = "";
        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
    }

    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float depth;
        float m_Aspect = -1f;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main => Engine.ActiveComponents<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));

        /// <summary>
        /// Unity sizes pixelWidth and pixelHeight from the camera's viewport rect; this camera has
        /// no rect, so both are always the full Screen size.
        /// </summary>
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public float aspect { get => m_Aspect > 0f ? m_Aspect : (float)pixelWidth / pixelHeight; set => m_Aspect = value; }

        // View space: x right, y up, z forward (depth).
        Vector3 ToView(Vector3 world) => Quaternion.Inverse(transform.rotation) * (world - transform.position);
        Vector3 FromView(Vector3 view) => transform.position + transform.rotation * view;

        Vector2 HalfExtents(float depth)
        {
            float h = orthographic ? orthographicSize : depth * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(h * aspect, h);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 v = ToView(position);
            Vector2 half = HalfExtents(v.z);
            if (half.y == 0f) return new Vector3(0.5f, 0.5f, v.z);
            return new Vector3(0.5f + v.x / (2f * half.x), 0.5f + v.y / (2f * half.y), v.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

    }
}
