// Part of the stand-in for the Unity engine: the object registry, lifetime, messages by reflection, and Instantiate's copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> GameObjects = new List<GameObject>();
        internal static readonly List<Component> Components = new List<Component>();
        internal static readonly List<Object> Others = new List<Object>();
        static readonly List<KeyValuePair<Object, float>> _destroyQueue = new List<KeyValuePair<Object, float>>();

        internal static void DestroyLater(Object o, float at) => _destroyQueue.Add(new KeyValuePair<Object, float>(o, at));

        /// <summary>End of frame: destroys what is due (also what OnDestroy destroys in turn).</summary>
        internal static void FlushDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var due = _destroyQueue.Where(p => p.Value < 0 || p.Value <= Time.time).ToList();
                if (due.Count == 0) return;
                _destroyQueue.RemoveAll(p => p.Value < 0 || p.Value <= Time.time);
                foreach (var p in due) DestroyNow(p.Key);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (!Object.IsAlive(o)) return;
            if (o is Transform)
            {
                Debug.LogError("Destroying the Transform component is not permitted; destroy the GameObject instead.");
                return;
            }
            if (o is GameObject go)
            {
                List<GameObject> tree = go.Tree(true).ToList();
                go._activeSelf = false;
                RefreshTree(go);
                foreach (GameObject g in tree)
                    foreach (Component c in g._components.ToArray())
                        if (c is MonoBehaviour mb && mb._awoken && !mb._destroyed) Messages.Invoke(mb, "OnDestroy");
                go.transform.DetachForDestroy();
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g._components) { c._destroyed = true; Coroutines.Stop(c as MonoBehaviour, _ => true); }
                    g._destroyed = true;
                }
                Components.RemoveAll(c => c._destroyed);
                GameObjects.RemoveAll(g => g._destroyed);
                return;
            }
            if (o is Component comp)
            {
                if (comp is Behaviour b) b.enabled = false;
                Coroutines.Stop(comp as MonoBehaviour, _ => true);
                if (comp is MonoBehaviour m && m._awoken) Messages.Invoke(m, "OnDestroy");
                comp._destroyed = true;
                comp.gameObject._components.Remove(comp);
                Components.Remove(comp);
                return;
            }
            // Only OnDestroy is called here; Unity also calls OnDisable on a ScriptableObject
            // before destroying it.
            if (o is ScriptableObject so) Messages.Invoke(so, "OnDestroy");
            o._destroyed = true;
            Others.Remove(o);
        }

        /// <summary>Awake the first time the object is active in the scene; OnEnable/OnDisable on change;
        /// coroutines stop when the object goes inactive.</summary>
        internal static int Suspended;

        internal static void Refresh(Component c)
        {
            if (c._destroyed || Suspended > 0) return;
            if (!(c is MonoBehaviour b))
            {
                c.RefreshEngine();
                return;
            }
            GameObject go = b.gameObject;
            bool active = go.activeInHierarchy && go.inScene;
            if (active && !b._awoken)
            {
                b._awoken = true;
                Messages.Invoke(b, "Awake");
                active = !b._destroyed && go.activeInHierarchy && go.inScene;
            }
            bool want = active && b.enabled;
            if (want && !b._onEnabled)
            {
                b._onEnabled = true;
                Messages.Invoke(b, "OnEnable");
            }
            else if (!want && b._onEnabled)
            {
                b._onEnabled = false;
                Messages.Invoke(b, "OnDisable");
            }
            if (!go.activeInHierarchy || !go.inScene) Coroutines.Stop(b, _ => true);
        }

        internal static void RefreshTree(GameObject go)
        {
            foreach (GameObject g in go.Tree(true).ToList())
                foreach (Component c in g._components.ToArray()) Refresh(c);
        }

        /// <summary>Destroys every object at once (scene change or host reset).</summary>
        internal static void DestroyAll(bool includeAssets)
        {
            foreach (GameObject g in GameObjects.ToArray())
                if (Object.IsAlive(g) && g.transform.parent == null && (includeAssets || !g._prefabAsset))
                    DestroyNow(g);
            _destroyQueue.RemoveAll(p => !Object.IsAlive(p.Key));
            if (includeAssets)
            {
                _destroyQueue.Clear();
                foreach (Object o in Others.ToArray()) DestroyNow(o);
            }
        }
    }

    /// <summary>Unity messages and SendMessage: methods found by name at any access level; the most-derived declaration wins.</summary>
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo[]> _cache = new Dictionary<(Type, string), MethodInfo[]>();
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static MethodInfo[] Candidates(Type type, string name)
        {
            if (_cache.TryGetValue((type, name), out MethodInfo[] found)) return found;
            found = new MethodInfo[0];
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                MethodInfo[] ms = t.GetMethods(All).Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition).ToArray();
                if (ms.Length > 0) { found = ms; break; }
            }
            _cache[(type, name)] = found;
            return found;
        }

        internal static bool HasMethod(Type type, string name) => Candidates(type, name).Length > 0;

        /// <summary>Calls target.name() (or name(arg) when hasArg); false when there is no such method. Exceptions are logged.</summary>
        internal static bool Invoke(object target, string name, object arg = null, bool hasArg = false) =>
            TryInvoke(target, name, arg, hasArg, out _);

        internal static bool TryInvoke(object target, string name, object arg, bool hasArg, out object result)
        {
            result = null;
            MethodInfo[] ms = Candidates(target.GetType(), name);
            MethodInfo m = (hasArg && arg != null ? ms.FirstOrDefault(x => x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType.IsInstanceOfType(arg)) : null)
                ?? ms.FirstOrDefault(x => x.GetParameters().Length == 0)
                ?? (hasArg && arg == null ? ms.FirstOrDefault(x => !x.GetParameters()[0].ParameterType.IsValueType) : null);
            if (m == null)
            {
                if (ms.Length > 0) Debug.LogError("Failed to call function " + name + " of class " + target.GetType().Name + ": the argument does not match.");
                return false;
            }
            try
            {
                result = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator e && target is MonoBehaviour mb && m.ReturnType == typeof(IEnumerator))
                    result = mb.StartCoroutine(e);
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException ?? ex);
            }
            return true;
        }

        /// <summary>SendMessage to every MonoBehaviour of the given active objects.</summary>
        internal static void Send(GameObject[] targets, string name, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (GameObject go in targets)
            {
                if (!Object.IsAlive(go) || !go.activeInHierarchy) continue;
                foreach (Component c in go._components.ToArray())
                    if (c is MonoBehaviour mb && Object.IsAlive(mb) && Invoke(mb, name, value, true)) received = true;
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }
    }

    /// <summary>Instantiate: copies a hierarchy with the serialized fields and remaps references into the copy.</summary>
    internal static class Cloner
    {
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                Object copy = CloneAsset(original);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root;
            Engine.Suspended++;
            try
            {
                root = CopyTree(srcGo, map);
                root.name = srcGo.name + "(Clone)";
                Func<object, object> remap = o => o != null && map.TryGetValue(o, out object c) ? c : o;
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component sc) ((Component)pair.Value).CopyFrom(sc, remap);
                if (position.HasValue) root.transform.position = position.Value;
                if (rotation.HasValue) root.transform.rotation = rotation.Value;
            }
            finally { Engine.Suspended--; }
            Engine.RefreshTree(root);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            go._activeSelf = src._activeSelf;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src._components)
            {
                if (c is Transform || !Object.IsAlive(c)) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform ch in src.transform._children)
                CopyTree(ch.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        static Object CloneAsset(Object original)
        {
            if (original is Material mat) return new Material(mat);
            Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, copy, typeof(Object), o => o);
            if (copy is ScriptableObject)
            {
                Messages.Invoke(copy, "Awake");
                Messages.Invoke(copy, "OnEnable");
            }
            return copy;
        }

        /// <summary>Copies the fields Unity serializes (public or [SerializeField], not static/readonly/[NonSerialized])
        /// declared below stopAt; the others keep the values the new instance's initializers gave them.</summary>
        internal static void CopyFields(object src, object dst, Type stopAt, Func<object, object> map, int depth = 0)
        {
            for (Type t = src.GetType(); t != null && t != stopAt && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                    if (!Serializable(f.FieldType)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, depth));
                }
        }

        static bool IsCustomSerializable(Type t) =>
            t.IsDefined(typeof(SerializableAttribute), false) && !t.IsPrimitive && !t.IsEnum && t != typeof(string)
            && !typeof(Delegate).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && !t.IsGenericType;

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsValueType && t.Assembly == typeof(Object).Assembly) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType()) && !t.GetElementType().IsArray;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return Serializable(t.GetGenericArguments()[0]) && !t.GetGenericArguments()[0].IsArray;
            return IsCustomSerializable(t) || t == typeof(AnimationCurve);
        }

        static object CopyValue(object v, Type type, Func<object, object> map, int depth)
        {
            if (typeof(Object).IsAssignableFrom(type)) return Object.IsAlive(v as Object) ? map(v) : null;
            if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return v;
            if (type.IsValueType && type.Assembly == typeof(Object).Assembly) return v;
            if (type == typeof(AnimationCurve)) return v == null ? new AnimationCurve() : new AnimationCurve(((AnimationCurve)v).keys);
            if (type.IsArray)
            {
                Type et = type.GetElementType();
                Array a = v as Array ?? Array.CreateInstance(et, 0), r = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), et, map, depth + 1), i);
                return r;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = type.GetGenericArguments()[0];
                IList r = (IList)Activator.CreateInstance(type);
                if (v != null) foreach (object item in (IList)v) r.Add(CopyValue(item, et, map, depth + 1));
                return r;
            }
            // [Serializable] class or struct: a fresh instance (never null, as after Unity's deserialization) with copied fields.
            if (depth > 7) return v == null ? null : v;
            object copy = CreateInstance(type);
            if (copy == null) return v;
            if (v != null) CopyFields(v, copy, typeof(object), map, depth + 1);
            return copy;
        }

        static object CreateInstance(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return t.IsValueType ? Activator.CreateInstance(t) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
        }
    }
}
