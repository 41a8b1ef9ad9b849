// Stand-in for the game engine (not the engine itself): components that only hold state, since
// nothing is rendered or played here. Colliders are spheres.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public AudioClip clip;

        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }

        public void SetColor(string property, Color value) => m_colors[property] = value;

        public Color GetColor(string property) => m_colors.TryGetValue(property, out Color c) ? c : default;

        public void SetFloat(string property, float value) { }
    }

    /// <summary>
    /// Each renderer, copies included, has a material of its own.
    /// </summary>
    public class Renderer : Component
    {
        Material m_material;

        public Material material => m_material ??= new Material();
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class TrailRenderer : Renderer
    {
        public float time = 1f;
        public float startWidth = 1f;
    }

    public class Animator : Component
    {
        public float speed = 1f;

        /// <summary>
        /// The state last asked for by Play.
        /// </summary>
        public string playing;

        public void Play(string stateName) => playing = stateName;
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    /// <summary>
    /// Its world radius grows with the largest scale of its transform.
    /// </summary>
    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
    }

    public class Camera : Component
    {
        public float orthographicSize = 5f;

        /// <summary>
        /// The first camera on an active scene object.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject g in Host.objects)
                    if (g.activeInHierarchy && g.GetComponent<Camera>() is Camera c)
                        return c;
                return null;
            }
        }
    }

    public class Texture2D : Object
    {
        public readonly int width, height;

        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite();
    }
}
