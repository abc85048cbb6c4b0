// Plain stand-in for the Unity engine, not the engine itself: the components, assets and physics
// types that the game's scripts use. Sprites and clips are named blank placeholders.
namespace UnityEngine
{
    public class Sprite
    {
        public readonly string name;

        public Sprite(string name) { this.name = name; }
    }

    public class AudioClip
    {
        public readonly string name;

        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public bool mute;
        public float volume = 1;
        public AudioClip lastPlayed;

        public void PlayOneShot(AudioClip clip, float volumeScale) => lastPlayed = clip;
    }

    public class Animator : Behaviour
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    /// <summary>Falls while gravityScale is above 0; with 0 it keeps no falling speed.</summary>
    public class Rigidbody2D : Component
    {
        public float gravityScale = 1;
        internal float fallSpeed;
    }

    /// <summary>Tested as a box of this size times the object's scale.</summary>
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 size = new Vector2(1, 1);
    }

    public class PolygonCollider2D : Collider2D
    {
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        /// <summary>The host's scene builder, given the scene's build index.</summary>
        public static System.Action<int> builder;
        static int active;

        public static Scene GetActiveScene() => new Scene { buildIndex = active };

        /// <summary>Drops every object, after OnDestroy on the active ones, and builds the scene again.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.Clear();
            active = sceneBuildIndex;
            builder(sceneBuildIndex);
        }
    }
}
