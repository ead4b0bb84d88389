// Stand-in for the Unity engine: objects, the components they are made of and the GameObjects that hold them.
// Only what the scripts in src/Assets call; there is no hierarchy of parents and children.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        // copies the GameObject of the component given with all its components, field values copied,
        // and gives the copy's component of the same place
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            Component component = original as Component;
            GameObject source = component.gameObject;
            GameObject clone = new GameObject(source.name + "(Clone)");
            clone.components.Clear();
            foreach (Component c in source.components)
            {
                clone.components.Add(c.Clone(clone));
            }
            clone.SetActive(source.activeSelf);
            // rotation is not kept: nothing in these scenes turns
            clone.transform.position = position;
            return clone.components[source.components.IndexOf(component)] as T;
        }

        // the GameObject goes at the end of the frame; the scripts destroy nothing else
        public static void Destroy(Object obj)
        {
            ((GameObject)obj).destroyed = true;
        }

        // an object tests true while it exists
        public static implicit operator bool(Object obj)
        {
            // A destroyed object still tests true here, unlike Unity, where it tests false.
            return obj != null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        // Start has been sent
        internal bool started;

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        internal Component Clone(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            copy.started = false;
            copy.Cloned();
            return copy;
        }

        // what a copy must not share with its original
        internal virtual void Cloned()
        {
        }
    }

    public class MonoBehaviour : Component
    {
    }

    public class Transform : Component
    {
        public Vector3 position;

        // with no parents, the local position is the position
        public Vector3 localPosition { get { return position; } set { position = value; } }
    }

    public class GameObject : Object
    {
        public string name;
        public bool activeSelf { get; private set; } = true;
        internal bool destroyed;
        // active and not destroyed: what the frame loop and the physics step take part
        internal bool live { get { return activeSelf && !destroyed; } }
        internal List<Component> components = new List<Component>();

        // a new GameObject with its Transform, in the scene that the Player runs
        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Player.objects.Add(this);
        }

        public Transform transform { get { return GetComponent<Transform>(); } }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component c in components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return null;
        }

        // calls the method of that name on each script of this object, as the engine sends its messages
        public void SendMessage(string methodName, object value = null)
        {
            // A message that no script takes is dropped silently here; Unity by default logs an
            // error for it.
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour)
                {
                    Player.Send(c, methodName, value);
                }
            }
        }
    }
}
