// Part of the stand-in for the Unity engine: UnityEngine.Object (lifetime, Destroy, Instantiate, Find) and ScriptableObject.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Object follows Unity's null rules through a destroyed flag: a destroyed object compares
    /// equal to null and converts to false. Destroy only marks the object and hands it to Engine
    /// for later removal. FindObjectsOfType searches live scene components and game objects; for
    /// any other type it looks only at objects in Engine.Others, which ScriptableObject's
    /// constructor adds itself to.
    /// </summary>
    public class Object
    {
        static int _nextId;
        readonly int _id = System.Threading.Interlocked.Increment(ref _nextId);
        internal bool _destroyed, _destroyPending;
        string _name = "";

        public virtual string name { get => _name; set => _name = value; }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => _id;

        /// <summary>A destroyed object equals null, as in Unity.</summary>
        internal static bool IsAlive(Object o) => !ReferenceEquals(o, null) && !o._destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = !IsAlive(a), bn = !IsAlive(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => IsAlive(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !IsAlive(this);
        public override int GetHashCode() => _id;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        /// <summary>Destroyed at the end of the frame (or after t seconds).</summary>
        public static void Destroy(Object obj) => Destroy(obj, 0);
        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj)) return;
            if (t <= 0) obj._destroyPending = true;
            Engine.DestroyLater(obj, t > 0 ? Time.time + t : -1);
        }
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

        public static Object Instantiate(Object original) => Cloner.Clone(original, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, null);

        /// <summary>Objects of the scene (not prefab assets), active ones for components and game objects.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            IEnumerable<Object> found;
            if (typeof(Component).IsAssignableFrom(type))
                found = Engine.Components.Where(c => type.IsInstanceOfType(c) && IsAlive(c) && c.gameObject.activeInHierarchy && c.gameObject.inScene);
            else if (type == typeof(GameObject))
                found = Engine.GameObjects.Where(g => IsAlive(g) && g.activeInHierarchy && g.inScene);
            else
                found = Engine.Others.Where(o => type.IsInstanceOfType(o) && IsAlive(o));
            List<Object> list = found.Cast<Object>().ToList();
            Array result = Array.CreateInstance(type, list.Count);
            for (int i = 0; i < list.Count; i++) result.SetValue(list[i], i);
            return (Object[])result;
        }
        public static T[] FindObjectsOfType<T>() where T : Object => (T[])FindObjectsOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
    }

    public class ScriptableObject : Object
    {
        protected ScriptableObject() { Engine.Others.Add(this); }
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            Messages.Invoke(so, "Awake");
            Messages.Invoke(so, "OnEnable");
            return so;
        }
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    }
}
