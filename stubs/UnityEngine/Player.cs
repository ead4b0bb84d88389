// Stand-in for the Unity engine, which no registry serves: the player's frame loop over the one scene it holds,
// a 2D physics step, Time, Input and Debug. Own code written from what src/Assets calls; nothing is rendered.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Player
    {
        internal static List<GameObject> objects = new List<GameObject>();
        private static HashSet<(Rigidbody2D, Rigidbody2D)> contacts = new HashSet<(Rigidbody2D, Rigidbody2D)>();
        private static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // drops the scene held so far: the GameObjects made after it are the new scene
        public static void NewScene()
        {
            objects.Clear();
            contacts.Clear();
            Input.keysDown.Clear();
            Time.frameCount = 0;
        }

        // one frame: Start on the scripts that have not had it, Update, the physics step, LateUpdate,
        // then the destroyed objects go
        public static void Frame()
        {
            foreach (Component c in Scripts())
            {
                if (!c.started && c.gameObject.live)
                {
                    c.started = true;
                    Send(c, "Start", null);
                }
            }
            SendAll("Update");
            Step();
            SendAll("LateUpdate");
            objects.RemoveAll(o => o.destroyed);
            Input.keysDown.Clear();
            Time.frameCount++;
        }

        // the scripts of the scene, as it stands before the pass
        private static List<Component> Scripts()
        {
            List<Component> scripts = new List<Component>();
            foreach (GameObject o in objects)
            {
                scripts.AddRange(o.components.FindAll(c => c is MonoBehaviour));
            }
            return scripts;
        }

        private static void SendAll(string message)
        {
            foreach (Component c in Scripts())
            {
                if (c.started && c.gameObject.live)
                {
                    Send(c, message, null);
                }
            }
        }

        // calls the script's own method of that name, private ones included, if it has one
        internal static void Send(Component target, string message, object value)
        {
            MethodInfo method;
            if (!methods.TryGetValue((target.GetType(), message), out method))
            {
                method = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                methods[(target.GetType(), message)] = method;
            }
            method?.Invoke(target, value == null ? null : new[] { value });
        }

        // each body moves by its velocity; two that begin to touch each get OnCollisionEnter2D once
        private static void Step()
        {
            List<Rigidbody2D> bodies = new List<Rigidbody2D>();
            foreach (GameObject o in objects)
            {
                Rigidbody2D body = o.GetComponent<Rigidbody2D>();
                if (body != null && o.live)
                {
                    // Velocity stays as it was set: no gravity, drag or bounce acts here, unlike a
                    // dynamic Rigidbody2D in Unity.
                    body.transform.position += new Vector3(body.velocity.x * Time.deltaTime, body.velocity.y * Time.deltaTime, 0);
                    bodies.Add(body);
                }
            }

            // sweep along x: only bodies closer than two radii in x can touch
            bodies.Sort((a, b) => a.transform.position.x.CompareTo(b.transform.position.x));
            float reach = 2 * Rigidbody2D.radius;
            HashSet<(Rigidbody2D, Rigidbody2D)> touching = new HashSet<(Rigidbody2D, Rigidbody2D)>();
            for (int i = 0; i < bodies.Count; i++)
            {
                Vector3 a = bodies[i].transform.position;
                for (int j = i + 1; j < bodies.Count && bodies[j].transform.position.x - a.x < reach; j++)
                {
                    Vector3 b = bodies[j].transform.position;
                    // Only a Rigidbody2D is needed to touch here; Unity also needs a Collider2D on
                    // each body.
                    if ((b.x - a.x) * (b.x - a.x) + (b.y - a.y) * (b.y - a.y) < reach * reach)
                    {
                        touching.Add((bodies[i], bodies[j]));
                        touching.Add((bodies[j], bodies[i]));
                        if (!contacts.Contains((bodies[i], bodies[j])))
                        {
                            bodies[i].gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(bodies[j].gameObject));
                            bodies[j].gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(bodies[i].gameObject));
                        }
                    }
                }
            }
            contacts = touching;
        }
    }

    public class Rigidbody2D : Component
    {
        // every body is a circle of this radius
        public const float radius = 0.5f;

        public Vector2 velocity;
    }

    public class Collision2D
    {
        // the other object of the contact
        public GameObject gameObject { get; private set; }

        public Collision2D(GameObject other)
        {
            gameObject = other;
        }
    }

    public static class Time
    {
        // a fixed frame time: 50 frames a second
        public static float deltaTime { get { return 0.02f; } }
        public static int frameCount { get; internal set; }
    }

    public static class Input
    {
        internal static HashSet<string> keysDown = new HashSet<string>();

        // the player presses the key during the next frame
        public static void Press(string key)
        {
            keysDown.Add(key);
        }

        public static bool GetKeyDown(string name)
        {
            // An unknown key name gives false here; Unity throws an ArgumentException.
            return keysDown.Contains(name);
        }
    }

    public static class Debug
    {
        public static void LogWarning(object message, Object context)
        {
            Console.Error.WriteLine("Warning: " + message);
        }
    }
}
