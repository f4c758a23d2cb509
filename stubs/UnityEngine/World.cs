// Stand-in for Unity's engine: the world, cloning, messages, frames, physics, Resources and Animator.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class World
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<GameObject> doomed = new List<GameObject>();
        static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

        // A fresh world whose scene roots are these, entered in this order.
        public static void Load(params GameObject[] roots)
        {
            objects.Clear();
            doomed.Clear();
            touching.Clear();
            foreach (GameObject root in roots)
            {
                Enter(root);
            }
        }

        public static void Step(float seconds)
        {
            Time.deltaTime = seconds;
            Behaviour[] behaviours = Object.FindObjectsOfType<Behaviour>();
            foreach (Behaviour behaviour in behaviours)
            {
                if (!behaviour.started && Running(behaviour))
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            foreach (Behaviour behaviour in behaviours)
            {
                if (Running(behaviour)) Send(behaviour, "Update");
            }
            Triggers();
            foreach (GameObject gone in doomed)
            {
                gone.transform.parent = null;
                foreach (GameObject part in Tree(gone))
                {
                    part.inWorld = false;
                    objects.Remove(part);
                }
            }
            doomed.Clear();
        }

        internal static T Clone<T>(T original, Transform parent, Action<Transform> place) where T : Object
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject root = Copy(original as GameObject ?? ((Component)(Object)original).gameObject, copies);
            foreach (Object copy in copies.Values)
            {
                for (Type type = copy.GetType(); type != typeof(Object); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.GetValue(copy) is Object value && copies.TryGetValue(value, out Object own))
                        {
                            field.SetValue(copy, own);
                        }
                    }
                }
            }
            root.transform.parent = parent;
            place?.Invoke(root.transform);
            Enter(root);
            return (T)copies[original];
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> copies)
        {
            GameObject copy = (GameObject)original.Copy();
            copy.inWorld = false;
            copies[original] = copy;
            copy.components = new List<Component>();
            foreach (Component component in original.components)
            {
                Component own = (Component)component.Copy();
                if (own is Behaviour behaviour) behaviour.awake = behaviour.started = false;
                copies[component] = own;
                copy.components.Add(own);
            }
            copy.transform.children = original.transform.children.Select(child => Copy(child.gameObject, copies).transform).ToList();
            return copy;
        }

        static List<GameObject> Tree(GameObject root)
        {
            return new[] { root }.Concat(root.transform.children.SelectMany(child => Tree(child.gameObject))).ToList();
        }

        static void Enter(GameObject root)
        {
            foreach (GameObject part in Tree(root))
            {
                part.inWorld = true;
                objects.Add(part);
            }
            Wake(root);
        }

        // Awake once, then OnEnable, for the behaviours of the active objects in this tree.
        internal static void Wake(GameObject root)
        {
            foreach (Component component in Tree(root).Where(part => part.activeInHierarchy).SelectMany(part => part.components).ToList())
            {
                Wake(component);
            }
        }

        internal static void Wake(Component component)
        {
            if (component is Behaviour behaviour)
            {
                if (!behaviour.awake)
                {
                    behaviour.awake = true;
                    Send(behaviour, "Awake");
                }
                if (behaviour.enabled) Send(behaviour, "OnEnable");
            }
        }

        static bool Running(Behaviour behaviour) => behaviour.enabled && behaviour.gameObject.activeInHierarchy;

        static void Send(Component component, string message, params object[] args)
        {
            MethodInfo method = component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        // OnTriggerEnter(other) to both objects of each pair that starts to overlap.
        static void Triggers()
        {
            BoxCollider[] boxes = Object.FindObjectsOfType<BoxCollider>().Where(box => box.enabled).ToArray();
            HashSet<(BoxCollider, BoxCollider)> was = touching;
            touching = new HashSet<(BoxCollider, BoxCollider)>();
            foreach (BoxCollider a in boxes)
            {
                foreach (BoxCollider b in boxes)
                {
                    // Pairs meet here without any Rigidbody, and only OnTriggerEnter is sent.
                    // Unity needs a Rigidbody on one of the pair and also sends OnTriggerStay and
                    // OnTriggerExit.
                    if (a != b && (a.isTrigger || b.isTrigger) && a.Overlaps(b.worldCenter, b.size * 0.5f) && touching.Add((a, b)) && !was.Contains((a, b)))
                    {
                        foreach (MonoBehaviour behaviour in a.gameObject.components.OfType<MonoBehaviour>().ToList())
                        {
                            Send(behaviour, "OnTriggerEnter", b);
                        }
                    }
                }
            }
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    // A box that stays aligned with the axes; only its center turns with the transform.
    public class BoxCollider : Collider
    {
        public Vector3 center;
        /// <summary>
        /// The size ignores the transform's scale, which Unity applies to a BoxCollider.
        /// </summary>
        public Vector3 size = Vector3.one;

        internal Vector3 worldCenter => transform.position + transform.rotation * center;

        internal bool Overlaps(Vector3 otherCenter, Vector3 halfExtents)
        {
            Vector3 gap = worldCenter - otherCenter;
            return Mathf.Abs(gap.x) < size.x / 2 + halfExtents.x && Mathf.Abs(gap.y) < size.y / 2 + halfExtents.y
                && Mathf.Abs(gap.z) < size.z / 2 + halfExtents.z;
        }
    }

    public static class Physics
    {
        /// <summary>
        /// The orientation is ignored and boxes are tested axis-aligned, whereas Unity rotates the
        /// query box.
        /// </summary>
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask)
        {
            return Object.FindObjectsOfType<BoxCollider>()
                .Where(box => box.enabled && (layerMask & 1 << box.gameObject.layer) != 0 && box.Overlaps(center, halfExtents))
                .ToArray<Collider>();
        }
    }

    public static class LayerMask
    {
        /// <summary>
        /// Only these two names exist, so any other name gives -1. Unity has more built-in layers
        /// and puts user layers from 8 up, so Player is layer 1 only here.
        /// </summary>
        static List<string> names = new List<string> { "Default", "Player" };

        public static int NameToLayer(string layerName) => names.IndexOf(layerName);

        public static int GetMask(params string[] layerNames) => layerNames.Sum(layerName => 1 << NameToLayer(layerName));
    }

    public static class Resources
    {
        // The host registers each prefab under its path.
        public static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        public static T Load<T>(string path) where T : Object
        {
            // An unknown path throws KeyNotFoundException here, whereas Unity's Resources.Load
            // returns null.
            GameObject prefab = prefabs[path];
            return prefab as T ?? prefab.GetComponent<T>();
        }
    }

    public class Animator : Behaviour
    {
        // Each state, in place of a clip: what it does to the object at a time since it began.
        public Dictionary<string, Action<GameObject, float>> states = new Dictionary<string, Action<GameObject, float>>();
        string state;
        float time;

        public void Play(string stateName)
        {
            state = stateName;
            time = 0;
        }

        // Advances with the frame's Updates.
        void Update()
        {
            if (state != null)
            {
                time += Time.deltaTime;
                states[state](gameObject, time);
            }
        }
    }
}
