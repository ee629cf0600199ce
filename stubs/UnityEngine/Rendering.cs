// Stand-in for Unity's rendering, audio and UI parts: holders of the values scripts set. Nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public Material sharedMaterial = new Material();
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public float startWidth, endWidth;
        public int positionCount = 2;
        public readonly Dictionary<int, Vector3> positions = new Dictionary<int, Vector3>();
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class Material : Object
    {
        public Vector2 mainTextureScale = Vector2.one;
        public Vector2 mainTextureOffset;
    }

    public class Sprite : Object { }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Any Camera found counts here, while Unity's Camera.main gives the first enabled camera
        /// tagged MainCamera.
        /// </summary>
        public static Camera main => Object.FindObjectOfType<Camera>();
        /// <summary>
        /// The ray starts at the screen position itself and points along world forward, whereas
        /// Unity projects the pixel through the camera, so its ray starts on the near plane.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position) => new Ray { origin = position, direction = Vector3.forward };
    }

    public class ParticleSystem : Component
    {
        public EmissionModule emission => new EmissionModule(this);
        public MainModule main => new MainModule(this);
        [SerializeField] bool emitting = true;
        [SerializeField] float speed, size;

        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem s) { system = s; }
            public bool enabled { get => system.emitting; set => system.emitting = value; }
        }

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem s) { system = s; }
            public MinMaxCurve startSpeed { get => system.speed; set => system.speed = value.constant; }
            public MinMaxCurve startSize { get => system.size; set => system.size = value.constant; }
        }

        public struct MinMaxCurve
        {
            public float constant;
            public static implicit operator MinMaxCurve(float c) => new MinMaxCurve { constant = c };
        }
    }

    public class AudioClip : Object
    {
        public float length = 1;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        /// <summary>Every clip started on this source, in order (nothing is heard).</summary>
        public readonly List<AudioClip> played = new List<AudioClip>();
        public void Play() { if (!mute) played.Add(clip); }
        public void PlayOneShot(AudioClip c) { if (!mute) played.Add(c); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Text : Graphic
    {
        public string text = "";
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static string activeScene = "";
        public static Scene GetActiveScene() => new Scene { name = activeScene };
        /// <summary>Loads at the end of the frame: every object not kept by DontDestroyOnLoad is destroyed,
        /// then the host builds the named scene.</summary>
        public static void LoadScene(string sceneName) => EngineLoop.LoadScene(sceneName);
    }
}
