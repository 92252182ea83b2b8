// Stand-in for the Unity engine, written for running the game's scripts here: physics bodies and
// colliders, renderers, particles, audio, UI, camera, input, logging and scene loading.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        internal Vector2? target;

        public Vector2 position { get => transform.position; set => transform.position = value; }

        //Moves there in the next physics step
        public void MovePosition(Vector2 position) => target = position;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    //An axis-aligned box centred on its transform
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class Collision2D
    {
        public GameObject gameObject { get; }
        internal Collision2D(GameObject other) => gameObject = other;
    }

    public class Sprite : Object
    {
        public Sprite(string name) => this.name = name;
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public int sortingOrder;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float value) ? value : 0;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Play only sets isPlaying and nothing here clears it, while in Unity a system that does
        /// not loop stops once its duration ends.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) => this.name = name;
    }

    //Prints what it plays: the host's speaker
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public float pitch = 1;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("[sound] " + clip?.name);
        }

        public void Stop()
        {
            isPlaying = false;
            Console.WriteLine("[sound stops] " + clip?.name);
        }
    }

    //One screen unit is one world unit, with the screen's origin at the camera
    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        /// <summary>
        /// Adds the camera's x and y to the input and gives z 0, where Unity projects screen pixels
        /// through the camera and uses the given z as distance from it.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => new Vector3(position.x + transform.position.x, position.y + transform.position.y, 0);
    }

    public enum KeyCode { Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Escape }

    //State set by the host side
    public static class Input
    {
        internal static readonly HashSet<string> held = new HashSet<string>(), pressed = new HashSet<string>();
        internal static float scroll;

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKeyDown(string name) => pressed.Contains(name);
        public static bool GetKeyDown(KeyCode key) => GetKeyDown(key.ToString().Replace("Alpha", "").ToLower());
        public static bool GetMouseButton(int button) => held.Contains("mouse" + button) || GetMouseButtonDown(button);
        public static bool GetMouseButtonDown(int button) => pressed.Contains("mouse" + button);

        public static float GetAxisRaw(string axisName) => axisName == "Horizontal" ? Held("d", "right") - Held("a", "left") : Held("w", "up") - Held("s", "down");
        /// <summary>
        /// GetAxis gives the same -1, 0 or 1 as GetAxisRaw for key axes, with none of the gradual
        /// smoothing that Unity applies to keyboard input.
        /// </summary>
        public static float GetAxis(string axisName) => axisName == "Mouse ScrollWheel" ? scroll : GetAxisRaw(axisName);

        static int Held(string key, string arrow) => held.Contains(key) || held.Contains(arrow) ? 1 : 0;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
    }

    public static class Application
    {
        public static void Quit() => Host.quit = true;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}

namespace UnityEngine.UI
{
    using System;

    public class Slider : Behaviour
    {
        float current;
        public float maxValue = 1;

        //Held between 0 and maxValue
        public float value { get => current; set => current = Math.Clamp(value, 0, maxValue); }
    }

    public class Text : Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        //Loads at the end of the frame
        public static void LoadScene(int sceneBuildIndex) => Host.pending = sceneBuildIndex;
    }
}
