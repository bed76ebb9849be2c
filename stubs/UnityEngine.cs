// Stand-in for the Unity engine (not the engine itself): only the members that src/ and example/
// call, with plain behaviour. Engine is the player loop that plays Unity's part: one frame is 0.02 s.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Engine
    {
        public static List<GameObject> objects = new List<GameObject>();
        public static List<string> log = new List<string>();
        // lays out the named scene's objects, as its scene file would hold them
        public static Action<string> layout;
        public static string scene;
        public static bool quit;
        internal static string nextScene;
        internal static int frameCount;
        static List<Coroutine> routines = new List<Coroutine>();
        static Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();

        /// <summary>
        /// Clears everything the stand-ins keep, as a new start of the game would find it.
        /// </summary>
        public static void Reset(string prefsFile)
        {
            objects.Clear();
            log.Clear();
            routines.Clear();
            scene = nextScene = null;
            quit = false;
            Time.timeScale = 1;
            Time.deltaTime = 0;
            // The generator is seeded with 1 on every start, so runs repeat exactly. Unity seeds
            // its generator differently on each launch.
            Random.InitState(1);
            PlayerPrefs.Open(prefsFile);
            Input.Clear();
            Social.Reset();
            Advertisements.Advertisement.Reset();
            Soomla.Store.StoreInventory.Reset();
        }

        public static void Load(string name)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null && !go.kept)
                {
                    Object.Destroy(go);
                }
            }
            scene = name;
            layout(name);
            Wake();
        }

        // Awake for each component of an active object that has not had it
        static void Wake()
        {
            foreach (Component c in Live<Component>())
            {
                if (!c.awoken && c.live)
                {
                    c.awoken = true;
                    Send(c, "Awake");
                }
            }
        }

        public static void Frame()
        {
            frameCount++;
            Wake();
            // deltaTime is always 0.02 × timeScale, and FixedUpdate runs once per frame. Unity
            // measures real frame time and may run FixedUpdate zero or several times per frame.
            Time.deltaTime = 0.02f * Time.timeScale;
            foreach (Behaviour b in Live<Behaviour>())
            {
                if (!b.started && b.live)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            if (Time.timeScale > 0)
            {
                SendAll("FixedUpdate");
                Physics2D.Step();
            }
            SendAll("Update");
            foreach (Coroutine routine in routines.ToArray())
            {
                routine.Step(false);
            }
            SendAll("OnGUI");
            Input.Clear();
            if (nextScene != null)
            {
                string name = nextScene;
                nextScene = null;
                Load(name);
            }
        }

        internal static List<T> Live<T>() where T : Component
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).Where(c => c.live).ToList();
        }

        static void SendAll(string message)
        {
            foreach (Behaviour b in Live<Behaviour>())
            {
                if (b.live)
                {
                    Send(b, message);
                }
            }
        }

        static void Send(Component c, string message)
        {
            string key = c.GetType().FullName + "." + message;
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                method = messages[key] = c.GetType().GetMethod(message,
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            }
            method?.Invoke(c, null);
        }

        internal static Coroutine Run(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            routines.Add(c);
            c.Step(true);
            return c;
        }

        internal static void Stop(Coroutine c)
        {
            routines.Remove(c);
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        float wait;
        int frame;

        // Runs the routine to its next yield: on the frame it starts, then once its wait is over.
        internal void Step(bool first)
        {
            // A disabled owner also stops its coroutines here, because live includes enabled.
            // Unity keeps a disabled MonoBehaviour's coroutines running and stops them only when
            // the object is deactivated or destroyed.
            if (!owner.live)
            {
                Engine.Stop(this);
                return;
            }
            if (!first && (frame == Engine.frameCount || (wait -= routine.Current is WaitForSecondsRealtime ? 0.02f : Time.deltaTime) > 0.0001f))
            {
                return;
            }
            frame = Engine.frameCount;
            if (!routine.MoveNext())
            {
                Engine.Stop(this);
                return;
            }
            WaitForSeconds w = routine.Current as WaitForSeconds;
            wait = w == null ? 0 : w.seconds;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    // a wait in real time, which goes on while Time.timeScale is 0
    public class WaitForSecondsRealtime : WaitForSeconds
    {
        public WaitForSecondsRealtime(float seconds) : base(seconds)
        {
        }
    }

    public class Object
    {
        public string name;
        internal bool destroyed;

        public static void Destroy(Object obj)
        {
            // Destruction takes effect at once here, whereas Unity defers it to the end of the
            // frame. A destroyed component stays in its object's component list, so GetComponent
            // still returns it; Unity removes it.
            obj.destroyed = true;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                Engine.objects.Remove(go);
                foreach (Transform child in go.transform)
                {
                    Destroy(child.gameObject);
                }
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).kept = true;
        }

        public static implicit operator bool(Object obj)
        {
            return obj != null && !obj.destroyed;
        }
    }

    public class GameObject : Object
    {
        public Transform transform;
        public string tag = "Untagged";
        public int layer;
        internal bool kept;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeSelf { get; private set; }

        public bool activeInHierarchy
        {
            get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        /// <summary>
        /// Awake runs later, at Engine's next Load or Frame. Unity calls Awake inside AddComponent
        /// when the object is active.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // An undefined tag gives an empty array in this stub. Unity throws for an undefined
            // tag.
            return Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        internal bool awoken;

        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        internal virtual bool live
        {
            get { return !destroyed && gameObject.activeInHierarchy; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool started;

        internal override bool live
        {
            get { return enabled && base.live; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.Run(this, routine);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return StartCoroutine((IEnumerator)method.Invoke(this, null));
        }

        public void StopCoroutine(Coroutine routine)
        {
            Engine.Stop(routine);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    /// <summary>
    /// Position only: no rotation or scale. localPosition is kept relative to the parent.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        Transform parentTransform;
        List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                // The local position is kept, so the world position moves with the new parent.
                // Unity's parent setter keeps the world position instead.
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get { return Engine.Live<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera"); }
        }
    }

    public static class Time
    {
        public static float timeScale = 1;

        public static float deltaTime { get; internal set; }
    }

    public static class Application
    {
        // The scene is loaded at the end of the frame.
        public static void LoadLevel(string name)
        {
            Engine.nextScene = name;
        }

        public static void Quit()
        {
            Debug.Log("application quit");
            Engine.quit = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            // A null message throws a NullReferenceException here. Unity logs the text "Null".
            Engine.log.Add(message.ToString());
        }
    }

    public enum KeyCode { Escape }

    public enum TouchPhase { Began }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    /// <summary>
    /// Holds what the example gives for the current frame.
    /// </summary>
    public static class Input
    {
        public static Touch[] touches;
        public static List<KeyCode> keysDown = new List<KeyCode>();

        public static int touchCount
        {
            get { return touches.Length; }
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        internal static void Clear()
        {
            touches = new Touch[0];
            keysDown.Clear();
        }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 one
        {
            get { return new Vector2(1, 1); }
        }

        public static Vector2 operator -(Vector2 v)
        {
            return new Vector2(-v.x, -v.y);
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0);
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 d = target - current;
            float length = (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
            if (length <= maxDistanceDelta)
            {
                return target;
            }
            float f = maxDistanceDelta / length;
            return new Vector3(current.x + d.x * f, current.y + d.y * f, current.z + d.z * f);
        }
    }

    public static class Mathf
    {
        public static float Abs(float f)
        {
            return Math.Abs(f);
        }

        public static float PingPong(float t, float length)
        {
            // For negative t, C#'s % yields a negative remainder, so the result can fall below 0
            // (t -1, length 1 gives -1). Unity's PingPong stays within 0 to length.
            return length - Math.Abs(t % (2 * length) - length);
        }

        public static int RoundToInt(float f)
        {
            return (int)Math.Round(f);
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color black
        {
            get { return new Color(0, 0, 0, 1); }
        }

        public static Color white
        {
            get { return new Color(1, 1, 1, 1); }
        }
    }

    public static class Random
    {
        static System.Random generator;

        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        public static int Range(int min, int max)
        {
            return generator.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            return min + (float)generator.NextDouble() * (max - min);
        }
    }

    /// <summary>
    /// In memory, and kept in a file where one is named: read at start, written on each change.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> values = new Dictionary<string, int>();
        static string file;

        internal static void Open(string path)
        {
            values.Clear();
            file = path;
            if (path != null && File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    string[] pair = line.Split('=');
                    values[pair[0]] = int.Parse(pair[1]);
                }
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
            if (file != null)
            {
                File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
            }
        }
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int value)
        {
            return new LayerMask { value = value };
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class PolygonCollider2D : Collider2D
    {
    }

    /// <summary>
    /// A box centred on its object's position.
    /// </summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size;
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    /// <summary>
    /// Mass 1; AddForce acts for one fixed step.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;

        public void AddForce(Vector2 force)
        {
            velocity.x += force.x * 0.02f;
            velocity.y += force.y * 0.02f;
        }
    }

    /// <summary>
    /// No contacts are detected: only gravity, motion, and landing on top of a box.
    /// </summary>
    public static class Physics2D
    {
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            return Engine.Live<BoxCollider2D>().FirstOrDefault(box => (layerMask & (1 << box.gameObject.layer)) != 0
                && Math.Pow(Outside(point.x, box.transform.position.x, box.size.x), 2)
                + Math.Pow(Outside(point.y, box.transform.position.y, box.size.y), 2) <= radius * radius);
        }

        static float Outside(float p, float centre, float size)
        {
            return Math.Max(Math.Abs(p - centre) - size / 2, 0);
        }

        internal static void Step()
        {
            foreach (Rigidbody2D body in Engine.Live<Rigidbody2D>())
            {
                Vector3 from = body.transform.position;
                if (!body.isKinematic)
                {
                    body.velocity.y -= 9.81f * 0.02f;
                }
                Vector3 to = new Vector3(from.x + body.velocity.x * 0.02f, from.y + body.velocity.y * 0.02f, from.z);
                foreach (BoxCollider2D box in Engine.Live<BoxCollider2D>())
                {
                    float top = box.transform.position.y + box.size.y / 2;
                    if (!body.isKinematic && from.y >= top && to.y < top && Outside(to.x, box.transform.position.x, box.size.x) == 0)
                    {
                        to.y = top;
                        body.velocity = new Vector2(0, 0);
                    }
                }
                body.transform.position = to;
            }
        }
    }

    public struct AnimatorStateInfo
    {
        internal string state;

        public bool IsName(string name)
        {
            return name == state;
        }
    }

    /// <summary>
    /// Keeps parameters; each frame the scene's controller names the state to play.
    /// </summary>
    public class Animator : Behaviour
    {
        public Func<Animator, string> controller;
        Dictionary<string, float> parameters = new Dictionary<string, float>();
        HashSet<string> triggers = new HashSet<string>();
        string state;

        public bool GetBool(string name)
        {
            return GetFloat(name) != 0;
        }

        public void SetBool(string name, bool value)
        {
            parameters[name] = value ? 1 : 0;
        }

        public float GetFloat(string name)
        {
            return parameters.TryGetValue(name, out float value) ? value : 0;
        }

        public void SetFloat(string name, float value)
        {
            parameters[name] = value;
        }

        public void SetTrigger(string name)
        {
            // Triggers are cleared only by ResetTrigger. Unity also consumes a trigger when a
            // transition uses it.
            triggers.Add(name);
        }

        // Answers whether the trigger was set.
        public bool ResetTrigger(string name)
        {
            return triggers.Remove(name);
        }

        public void Play(string stateName)
        {
            state = stateName;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { state = state };
        }

        void Update()
        {
            Play(controller(this));
        }
    }

    public class Material
    {
        public Color color = Color.white;
    }

    public class SpriteRenderer : Component
    {
        public Material material = new Material();
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha;
    }

    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    /// <summary>
    /// Each sound writes a line naming its clip.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public bool isPlaying { get; private set; }

        public void PlayOneShot(AudioClip clip)
        {
            Debug.Log("sound: " + clip.name);
        }

        public void Play()
        {
            isPlaying = true;
            Debug.Log("music on: " + clip.name);
        }

        public void Stop()
        {
            isPlaying = false;
            Debug.Log("music off: " + clip.name);
        }
    }

    public struct Rect
    {
        public Rect(float x, float y, float width, float height)
        {
        }
    }

    public enum TextAnchor { UpperCenter }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        // the label's text, for the example to print
        public static string text;

        public static void Label(Rect position, string text, GUIStyle style)
        {
            GUI.text = text;
        }
    }

    public class SerializeField : Attribute
    {
    }

    public class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent)
        {
        }
    }

    /// <summary>
    /// Sign-in stand-in: accepted unless signInRefused is set. Scores are kept per board.
    /// </summary>
    public static class Social
    {
        public static bool signInRefused;
        internal static bool signedIn;
        internal static Dictionary<string, long> scores = new Dictionary<string, long>();

        public static ILocalUser localUser { get; } = new LocalUser();

        internal static void Reset()
        {
            signInRefused = signedIn = false;
            scores.Clear();
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (signedIn && (!scores.ContainsKey(board) || scores[board] < score))
            {
                scores[board] = score;
            }
            callback(signedIn);
        }

        public static void ShowAchievementsUI()
        {
            Debug.Log("achievements shown");
        }

        class LocalUser : ILocalUser
        {
            public void Authenticate(Action<bool> callback)
            {
                signedIn = !signInRefused;
                callback(signedIn);
            }
        }
    }
}
