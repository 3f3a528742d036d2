// Part of the stand-in for the Unity engine: GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true, _prefabAsset;
        readonly Transform _transform;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Engine.GameObjects.Add(this);
            _transform = new Transform();
            Attach(_transform);
            foreach (Type t in components) AddComponent(t);
        }

        /// <summary>
        /// This stub stores any string as the tag, while Unity throws when the tag is not defined
        /// in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public Transform transform => _transform;
        public GameObject gameObject => this;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && !_destroyed && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy);
        /// <summary>False for prefab assets and destroyed objects: only scene objects get messages.</summary>
        internal bool inScene => !_destroyed && !_transform.root.gameObject._prefabAsset;

        /// <summary>OnEnable/OnDisable in the subtree; deactivation stops the subtree's coroutines. A repeated call is a no-op.</summary>
        public void SetActive(bool value)
        {
            if (_activeSelf == value || _destroyed) return;
            _activeSelf = value;
            Engine.RefreshTree(this);
        }

        internal void Attach(Component c)
        {
            c._gameObject = this;
            _components.Add(c);
            Engine.Components.Add(c);
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Engine.Refresh(c);
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component GetComponent(Type type) => _components.FirstOrDefault(c => type.IsInstanceOfType(c) && IsAlive(c));
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T[] GetComponents<T>() => Typed<T>(typeof(T), _components.Where(c => c is T && IsAlive(c)));

        /// <summary>Self and descendants (active ones unless includeInactive), depth first.</summary>
        internal IEnumerable<GameObject> Tree(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (Transform ch in _transform._children.ToArray())
                foreach (GameObject g in ch.gameObject.Tree(includeInactive)) yield return g;
        }
        public Component GetComponentInChildren(Type type) =>
            Tree(false).SelectMany(g => g._components).FirstOrDefault(c => type.IsInstanceOfType(c) && IsAlive(c));
        public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T));
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Typed<T>(typeof(T), Tree(includeInactive).SelectMany(g => g._components).Where(c => c is T && IsAlive(c)));

        /// <summary>An array whose runtime element type is the asked type, so it casts like Unity's.</summary>
        static T[] Typed<T>(Type type, IEnumerable<Component> items)
        {
            Component[] list = items.ToArray();
            Array a = Array.CreateInstance(typeof(T).IsAssignableFrom(type) ? type : typeof(T), list.Length);
            for (int i = 0; i < list.Length; i++) a.SetValue(list[i], i);
            return (T[])(object)a;
        }

        public Renderer renderer => GetComponent<Renderer>();
        public Collider collider => GetComponent<Collider>();
        public Animation animation => GetComponent<Animation>();
        public Camera camera => GetComponent<Camera>();

        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) =>
            Messages.Send(new[] { this }, methodName, value, options);
        public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) =>
            Messages.Send(Tree(false).ToArray(), methodName, parameter, options);
        public void SendMessageUpwards(string methodName, SendMessageOptions options) => SendMessageUpwards(methodName, null, options);
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            List<GameObject> chain = new List<GameObject>();
            for (Transform t = _transform; t != null; t = t.parent) chain.Add(t.gameObject);
            Messages.Send(chain.ToArray(), methodName, value, options);
        }

        /// <summary>An active scene object by name, or by path "a/b" from a root.</summary>
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (GameObject root in Engine.GameObjects.Where(g => IsAlive(g) && g.inScene && g.transform.parent == null && g.name == parts[0]))
                {
                    Transform t = root.transform.Find(parts[1]);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return Engine.GameObjects.FirstOrDefault(g => IsAlive(g) && g.inScene && g.activeInHierarchy && g.name == name);
        }
    }

    public class Component : Object
    {
        internal GameObject _gameObject;
        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject?.transform;
        public override string name { get => _gameObject?.name; set { if (_gameObject != null) _gameObject.name = value; } }

        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => _gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentsInChildren<T>(includeInactive);

        public Renderer renderer => _gameObject.renderer;
        public Collider collider => _gameObject.collider;
        public Animation animation => _gameObject.animation;
        public Camera camera => _gameObject.camera;

        public void SendMessage(string methodName, object value) => _gameObject.SendMessage(methodName, value);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => _gameObject.SendMessage(methodName, value, options);

        /// <summary>Engine components copy their own state in Instantiate; map turns references into the copy's.</summary>
        internal virtual void CopyFrom(Component src, Func<object, object> map) { }
        /// <summary>Engine components react to becoming active/enabled or not.</summary>
        internal virtual void RefreshEngine() { }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        /// <summary>Toggles OnEnable/OnDisable and Update; coroutines keep running.</summary>
        public bool enabled
        {
            get => _enabled;
            set { if (_enabled == value) return; _enabled = value; if (_gameObject != null) Engine.Refresh(this); }
        }
        public bool isActiveAndEnabled => _enabled && _gameObject != null && _gameObject.activeInHierarchy;
        internal override void CopyFrom(Component src, Func<object, object> map) { _enabled = ((Behaviour)src)._enabled; }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>False skips the Layout event of OnGUI.</summary>
        public bool useGUILayout { get; set; } = true;
        internal bool _awoken, _onEnabled, _started;

        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value) => Coroutines.StartByName(this, methodName, value);
        public void StopCoroutine(string methodName) => Coroutines.Stop(this, c => c.name == methodName);
        public void StopAllCoroutines() => Coroutines.Stop(this, c => true);

        internal override void CopyFrom(Component src, Func<object, object> map)
        {
            base.CopyFrom(src, map);
            useGUILayout = ((MonoBehaviour)src).useGUILayout;
            Cloner.CopyFields(src, this, typeof(MonoBehaviour), map);
        }
    }
}
