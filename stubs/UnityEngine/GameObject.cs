// Plain stand-in for the Unity engine, not the engine itself: objects, components and the player
// loop that the game's scripts use, driven frame by frame by a host program (example/).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class GameObject
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;

        public string name;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>Calls the named method, public or not, on every script of this object.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // A method that no component has is skipped silently, while Unity's SendMessage by
            // default logs an error when nothing receives it.
            foreach (Component component in components.ToList())
                Engine.Send(component, methodName, value);
        }

        internal static IEnumerable<GameObject> Active => all.Where(o => o.activeInHierarchy).ToList();

        public static GameObject Find(string name) => Active.FirstOrDefault(o => o.name == name);
        public static GameObject FindWithTag(string tag) => Active.FirstOrDefault(o => o.tag == tag);
        /// <summary>
        /// An undefined tag gives null here, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Active.Where(o => o.tag == tag).ToArray();
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>Calls the named method after the given seconds of scaled time.</summary>
        public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Call { target = this, method = methodName, time = time });
    }

    /// <summary>Position is the parent's position plus localPosition; only turns about z are kept.</summary>
    public class Transform : Component, IEnumerable
    {
        readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation = new Quaternion(0, 0, 0, 1);

        public Transform parent
        {
            get => parentTransform;
            set
            {
                // Setting parent keeps localPosition, so the world position moves with the new
                // parent; Unity's parent setter keeps the world position instead.
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Transform root => parent == null ? this : parent.root;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        float Turn => 2 * (float)Math.Atan2(rotation.z, rotation.w);

        public Vector3 eulerAngles => new Vector3(0, 0, Turn * 180 / (float)Math.PI);

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            float turn = Turn + zAngle * (float)Math.PI / 180;
            rotation = new Quaternion(0, 0, (float)Math.Sin(turn / 2), (float)Math.Cos(turn / 2));
        }

        public void Translate(float x, float y, float z)
        {
            float cos = (float)Math.Cos(Turn), sin = (float)Math.Sin(Turn);
            position += new Vector3(x * cos - y * sin, x * sin + y * cos, z);
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    /// <summary>The player loop: the host launches the game once and then steps frames.</summary>
    public static class Engine
    {
        internal class Call { public MonoBehaviour target; public string method; public float time; }

        internal static readonly List<Call> invokes = new List<Call>();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>A new run of the game, as a process start: time runs, the first scene loads.</summary>
        public static void Launch()
        {
            Time.timeScale = 1;
            GoogleMobileAds.Api.RewardBasedVideoAd.NewRun();
            SceneManager.LoadScene(0);
        }

        internal static void Clear()
        {
            Scripts().ForEach(script => Send(script, "OnDestroy"));
            GameObject.all.ForEach(o => o.destroyed = true);
            GameObject.all.Clear();
            invokes.Clear();
            contacts.Clear();
        }

        static List<MonoBehaviour> Scripts() => GameObject.Active.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        /// <summary>One frame: Start where due, Update, due invokes, then gravity and contacts.</summary>
        public static void Frame(float seconds)
        {
            Time.frameTime = seconds;
            // Disabled scripts on active objects also get Start here; Unity calls Start only once
            // a script is enabled.
            foreach (MonoBehaviour script in Scripts().Where(s => !s.started))
            {
                script.started = true;
                Send(script, "Start");
            }
            foreach (MonoBehaviour script in Scripts())
                if (script.enabled && script.gameObject.activeInHierarchy)
                    Send(script, "Update");
            foreach (Call call in invokes.ToList())
                if ((call.time -= Time.deltaTime) <= 0 && invokes.Remove(call))
                    Send(call.target, call.method);
            // Physics does not step while the game is paused.
            if (Time.deltaTime > 0)
                Physics();
            Input.touches.Clear();
        }

        static void Physics()
        {
            List<Collider2D> colliders = GameObject.Active.SelectMany(o => o.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();
            var touching = new HashSet<(Collider2D, Collider2D)>();
            foreach (Rigidbody2D body in GameObject.Active.Select(o => o.GetComponent<Rigidbody2D>()).Where(b => b != null))
            {
                body.fallSpeed = body.gravityScale > 0 ? body.fallSpeed + 9.81f * body.gravityScale * Time.deltaTime : 0;
                body.transform.position -= new Vector3(0, body.fallSpeed * Time.deltaTime, 0);

                Collider2D own = body.GetComponent<Collider2D>();
                if (own == null || !own.enabled)
                    continue;
                // Enter messages go only to the body's object and never stop it. Unity also sends
                // them to the other object, sends Stay and Exit messages too, and pushes solid
                // colliders apart.
                foreach (Collider2D other in colliders.Where(c => c.gameObject != body.gameObject && Overlap(own, c)))
                {
                    touching.Add((own, other));
                    if (!contacts.Contains((own, other)))
                    {
                        if (other.isTrigger)
                            body.gameObject.SendMessage("OnTriggerEnter2D", other);
                        else
                            body.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = other.gameObject });
                    }
                }
            }
            contacts = touching;
        }

        /// <summary>Boxes of the collider's size times the object's scale, around its position.</summary>
        static bool Overlap(Collider2D a, Collider2D b)
        {
            Vector3 pa = a.transform.position, pb = b.transform.position, sa = a.transform.localScale, sb = b.transform.localScale;
            return Math.Abs(pa.x - pb.x) * 2 < a.size.x * sa.x + b.size.x * sb.x
                && Math.Abs(pa.y - pb.y) * 2 < a.size.y * sa.y + b.size.y * sb.y;
        }

        internal static void Send(Component target, string message, object value = null)
        {
            MethodInfo method = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null)
                return;
            // An exception in a script is printed and the run goes on, as Unity logs it.
            try
            {
                method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Exception error = e.InnerException;
                Console.WriteLine(error.GetType().Name + ": " + error.Message + " (in " + error.TargetSite?.DeclaringType?.Name + "." + error.TargetSite?.Name + ")");
            }
        }
    }
}
