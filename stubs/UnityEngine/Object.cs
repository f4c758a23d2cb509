// Stand-in for Unity: objects, their components and transforms, as src/ and the host use them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static T Instantiate<T>(T original) where T : Object => World.Clone(original, null, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => World.Clone(original, parent, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return World.Clone(original, null, root =>
            {
                root.position = position;
                root.rotation = rotation;
            });
        }

        /// <summary>
        /// Only a GameObject can be destroyed here: a component fails the cast, whereas Unity
        /// removes just that component.
        /// </summary>
        public static void Destroy(Object obj) => World.doomed.Add((GameObject)obj);

        // The components of T on the active objects of the world.
        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return World.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
        }

        internal Object Copy() => (Object)MemberwiseClone();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; internal set; } = true;
        internal List<Component> components = new List<Component>();
        internal bool inWorld;

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
        }

        public Transform transform => (Transform)components[0];

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            // Deactivating sends no OnDisable here, unlike Unity.
            activeSelf = value;
            if (inWorld && activeInHierarchy) World.Wake(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (inWorld && activeInHierarchy) World.Wake(component);
            return component;
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() where T : class
        {
            T found = GetComponent<T>();
            for (int i = 0; found == null && i < transform.childCount; i++)
            {
                found = transform.GetChild(i).GetComponentInChildren<T>();
            }
            return found;
        }

        public T GetComponentInParent<T>() where T : class => GetComponent<T>() ?? transform.parent?.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field here, so enabling or disabling sends no OnEnable or OnDisable, as
        /// Unity's property does.
        /// </summary>
        public bool enabled = true;
        internal bool awake, started;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    // Local values are kept; the world's position and rotation follow the parents.
    public class Transform : Component
    {
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        internal Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            // Parents' localScale is not applied to child positions here, though Unity scales
            // them.
            get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
            set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        public Vector3 forward => rotation * Vector3.forward;
        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];
    }
}
