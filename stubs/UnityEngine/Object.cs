// Stand-in for the Unity engine: objects, game objects, components and the transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>Takes effect at the end of the frame, or of the first frame after the delay.</summary>
        public static void Destroy(Object obj, float t = 0) => Engine.destroyLater(obj, t);

        /// <summary>
        /// Only a GameObject can be copied here, and passing a component throws
        /// InvalidCastException. Unity copies the component's object and returns the copied
        /// component.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)(Object)((GameObject)(Object)original).clone(null);

        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).keptOnLoad = true;

        /// <summary>A destroyed object compares equal to null and is false as a bool.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object other) => other is Object o ? this == o : other is null && this == null;
        public override int GetHashCode() => base.GetHashCode();
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }
        internal bool activeSelfValue = true;
        internal bool keptOnLoad;
        internal readonly List<Component> components = new List<Component>();

        /// <summary>Passing typeof(RectTransform) gives the object a RectTransform as its transform.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            foreach (Type type in components.Where(type => !typeof(Transform).IsAssignableFrom(type)))
            {
                AddComponent(type);
            }
            Engine.objects.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>Activating wakes the behaviours that now run: Awake once, then OnEnable.</summary>
        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            activeSelfValue = value;
            // Only activation is handled here, and deactivating just sets the flag. Unity calls
            // OnDisable when an object is deactivated.
            if (!wasActive && activeInHierarchy)
            {
                foreach (MonoBehaviour behaviour in GetComponentsInChildren<MonoBehaviour>())
                {
                    Engine.enable(behaviour);
                }
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            // Nothing runs on the new component here. Unity calls Awake and OnEnable at once when
            // the object is active.
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>In hierarchy order, this object first.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            tree().Where(go => includeInactive || go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToArray();

        internal IEnumerable<GameObject> tree() =>
            new[] { this }.Concat(transform.children.SelectMany(child => child.gameObject.tree()));

        /// <summary>
        /// The name must match exactly. Unity also reads a name that contains '/' as a path.
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);

        /// <summary>
        /// An unknown tag gives an empty array here. Unity throws for a tag that is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.objects.Where(go => go.tag == tag && go.activeInHierarchy).ToArray();

        internal GameObject clone(Transform parent)
        {
            GameObject copy = new GameObject(parent == null ? name + "(Clone)" : name) { tag = tag, layer = layer, activeSelfValue = activeSelfValue };
            copy.transform.SetParent(parent);
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            foreach (Component component in components.Skip(1))
            {
                copy.components.Add(component.cloneFor(copy));
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.clone(copy.transform);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);

        internal Component cloneFor(GameObject owner)
        {
            // This is a shallow copy, so fields still point at the original's objects, lists and
            // dictionaries. Unity deep-copies serialized fields and remaps references into the
            // copied hierarchy.
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            if (copy is MonoBehaviour behaviour)
            {
                behaviour.awoken = behaviour.started = false;
            }
            return copy;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.startCoroutine(this, routine);
        public void StopCoroutine(IEnumerator routine) => Engine.stopCoroutine(routine);
        public void Invoke(string methodName, float time) => Engine.invoke(this, methodName, time);
        public void CancelInvoke(string methodName) => Engine.cancelInvoke(this, methodName);
        public void StopAllCoroutines() => Engine.stopCoroutines(this);
    }

    public class Transform : Component
    {
        public Transform parent { get; private set; }
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        Quaternion unitRotation = Quaternion.identity;
        /// <summary>Kept as a unit quaternion, as the engine keeps it.</summary>
        public Quaternion localRotation
        {
            get => unitRotation;
            set { value.Normalize(); unitRotation = value; }
        }

        public Vector3 position
        {
            // There is no scale. Unity also applies each parent's scale here.
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 forward => rotation * Vector3.forward;

        /// <summary>Keeps the world position and rotation.</summary>
        public void SetParent(Transform newParent)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            position = worldPosition;
            rotation = worldRotation;
        }

        public Transform GetChild(int index) => children[index];

        /// <summary>A direct child by name, inactive ones included.</summary>
        public Transform Find(string childName) => children.FirstOrDefault(child => child.gameObject.name == childName);

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn * (position - point);
            rotation = turn * rotation;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 offsetMin;
        public Vector2 offsetMax;
        public Rect rect => new Rect(0, 0, sizeDelta.x, sizeDelta.y);
    }
}
