// Stand-in for Unity: objects, components, behaviours and the transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        // A destroyed object compares equal to null and converts to false.
        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        // Removes the object (a GameObject with its children) at the end of the frame.
        public static void Destroy(Object obj) => Engine.destroyQueue.Add(obj);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;
        public string tag { get; set; } = "Untagged";
        public Transform transform { get; }

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (value != active) Engine.ChangeHierarchy(this, () => active = value);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            foreach (RequireComponent r in typeof(T).GetCustomAttributes(typeof(RequireComponent), true))
                if (!components.Any(c => r.type.IsInstanceOfType(c)))
                    AddComponent((Component)Activator.CreateInstance(r.type));
            T component;
            Application.constructing = true;
            try { component = new T(); } finally { Application.constructing = false; }
            return (T)AddComponent(component);
        }

        Component AddComponent(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            Engine.components.Add(c);
            if (activeInHierarchy && c is Behaviour b) Engine.GoLive(b);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default;
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in transform)
            {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            if (includeInactive || activeInHierarchy)
            {
                found.AddRange(components.OfType<T>());
                foreach (Transform child in transform) found.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
            }
            return found.ToArray();
        }

        // Active objects only.
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.name == name);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.activeInHierarchy && o.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public bool CompareTag(string t) => gameObject.CompareTag(t);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        bool on = true;
        internal bool awoken, started;

        public bool enabled
        {
            get => on;
            set
            {
                if (value == on) return;
                on = value;
                if (!gameObject.activeInHierarchy) return;
                if (value) Engine.GoLive(this);
                else Engine.Call(this, "OnDisable");
            }
        }

        public bool isActiveAndEnabled => on && gameObject.activeInHierarchy;
        internal bool live => !destroyed && isActiveAndEnabled;
        internal virtual void Tick(float dt) { }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine);
        public void StopCoroutine(IEnumerator routine) => Engine.StopRoutines(r => r.owner == this && r.body == routine);
        public void StopCoroutine(Coroutine routine) => Engine.StopRoutines(r => r == routine);
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.now + time));
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
    }

    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; } = Vector3.zero;
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get => parentT; set => SetParent(value); }

        // Keeps the world pose.
        public void SetParent(Transform newParent)
        {
            Vector3 p = position, s = lossyScale;
            Quaternion r = rotation;
            Engine.ChangeHierarchy(gameObject, () =>
            {
                parentT?.children.Remove(this);
                parentT = newParent;
                newParent?.children.Add(this);
            });
            position = p;
            rotation = r;
            Vector3 ps = parentT == null ? Vector3.one : parentT.lossyScale;
            localScale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
        }

        public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);

        public Vector3 position
        {
            get => parentT == null ? localPosition : parentT.position + parentT.rotation * Vector3.Scale(parentT.lossyScale, localPosition);
            set
            {
                if (parentT == null) { localPosition = value; return; }
                Vector3 l = Quaternion.Inverse(parentT.rotation) * (value - parentT.position), s = parentT.lossyScale;
                localPosition = new Vector3(l.x / s.x, l.y / s.y, l.z / s.z);
            }
        }

        public Quaternion rotation
        {
            get => parentT == null ? localRotation : parentT.rotation * localRotation;
            set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        // Direct children only, inactive ones too.
        public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < children.Count; i++) yield return children[i];
        }

        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self) localRotation *= Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self) localRotation *= Quaternion.Euler(eulers);
            else rotation = Quaternion.Euler(eulers) * rotation;
        }

        // The axis is in local space and the angle in radians.
        public void RotateAroundLocal(Vector3 axis, float angle) => localRotation *= Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis);

        public void Translate(Vector3 translation, Space relativeTo = Space.Self) =>
            position += relativeTo == Space.Self ? rotation * translation : translation;
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator body;
        internal int frame;
        internal double due;
        internal bool stopped;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
