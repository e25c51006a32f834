// Stand-in for Unity: GameObject, Transform and RectTransform (hierarchy, activation, components, SendMessage).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, dying;

        public GameObject(string name)
        {
            this.name = name;
            // Every object here gets a RectTransform; Unity gives a new GameObject a plain
            // Transform.
            transform = (Transform)AddRaw(new RectTransform());
            EngineLoop.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (destroyed || active == value) return;
            active = value;
            Refresh();
        }

        public T AddComponent<T>() where T : Component
        {
            var c = AddRaw((Component)Activator.CreateInstance(typeof(T), true));
            (c as MonoBehaviour)?.Sync();
            return (T)c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T found) return found;
            return default;
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (var c in components)
                if (c is T t) found.Add(t);
            return found.ToArray();
        }

        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (var c in components.ToArray())
            {
                var m = Messages.Receiver(c.GetType(), methodName, value);
                if (m == null) continue;
                received = true;
                Messages.Invoke(c, m, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            if (!received) Debug.LogError($"SendMessage {methodName} has no receiver!");
        }

        internal Component AddRaw(Component c)
        {
            c.owner = this;
            components.Add(c);
            return c;
        }

        internal void Collect(List<GameObject> list)
        {
            list.Add(this);
            foreach (var child in transform.children) child.gameObject.Collect(list);
        }

        internal void Refresh()
        {
            var list = new List<GameObject>();
            Collect(list);
            foreach (var go in list)
                foreach (var c in go.components.ToArray())
                    if (c is MonoBehaviour b && b.owner == go) b.Sync();
        }

        internal void DestroyNow()
        {
            if (dying) return;
            var list = new List<GameObject>();
            Collect(list);
            foreach (var go in list) go.dying = true;
            foreach (var go in list)
                foreach (var c in go.components.ToArray()) (c as MonoBehaviour)?.Teardown();
            foreach (var go in list)
            {
                go.destroyed = true;
                foreach (var c in go.components) c.destroyed = true;
                EngineLoop.objects.Remove(go);
            }
            transform.Detach();
        }

        internal void RemoveComponent(Component c)
        {
            (c as MonoBehaviour)?.Teardown();
            components.Remove(c);
            c.destroyed = true;
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent => parentTransform;
        public Transform root => parentTransform == null ? this : parentTransform.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform parent) => SetParent(parent, true);

        /// <summary>
        /// worldPositionStays is ignored here, as the stub keeps no separate local and world
        /// values; Unity recomputes local position, rotation and scale to keep the world pose when
        /// it is true.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (destroyed) return;
            Detach();
            if (parent != null) Attach(parent);
            gameObject.Refresh();
        }

        internal void Attach(Transform parent)
        {
            parentTransform = parent;
            parent.children.Add(this);
        }

        internal void Detach()
        {
            parentTransform?.children.Remove(this);
            parentTransform = null;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }
}
