// Part of the stand-in for the Unity engine: the host side (frame loop, scenes, resources, page callbacks, log).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>Time.deltaTime of every frame (before Time.timeScale).</summary>
        public static float frameTime = 0.02f;
        /// <summary>Application.ExternalEval hands the JavaScript text here.</summary>
        public static Action<string> ExternalEvalHandler;
        /// <summary>Debug.Log* lines go here.</summary>
        public static Action<string> Log = Console.WriteLine;

        static readonly List<KeyValuePair<string, Action>> _scenes = new List<KeyValuePair<string, Action>>();
        internal static readonly Dictionary<string, Object> Resources = new Dictionary<string, Object>();
        static readonly List<(string go, string method, object value)> _pageMessages = new List<(string, string, object)>();
        internal static string PendingLevel;

        /// <summary>Application.LoadLevel(name) and LoadScene run build after destroying the scene objects.</summary>
        public static void RegisterScene(string name, Action build)
        {
            _scenes.RemoveAll(p => p.Key == name);
            _scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        internal static int SceneIndex(string name) => _scenes.FindIndex(p => p.Key == name);

        /// <summary>Destroys the scene's objects (not the prefab assets) and builds the named scene now.</summary>
        public static void LoadScene(string name)
        {
            int i = SceneIndex(name);
            if (i < 0)
            {
                Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been registered.");
                return;
            }
            Engine.DestroyAll(false);
            Application.loadedLevel = i;
            Application.loadedLevelName = name;
            Time.levelLoadTime = Time.time;
            _scenes[i].Value();
        }

        public static void RegisterResource(string path, Object asset) => Resources[path] = asset;

        /// <summary>A prefab asset: its hierarchy gets no messages, is not found by Find*, survives LoadScene, and
        /// Instantiate copies it into the scene. Parent children under it before adding their components.</summary>
        public static GameObject CreatePrefab(string name)
        {
            GameObject go = new GameObject(name);
            go._prefabAsset = true;
            return go;
        }

        /// <summary>The page calls a method of an active object by name; delivered at the start of the next frame.</summary>
        public static void SendMessage(string gameObjectName, string method, object value)
        {
            lock (_pageMessages) _pageMessages.Add((gameObjectName, method, value));
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void RunSeconds(float seconds)
        {
            double end = Time._realtime + seconds - 1e-6;
            do Frame(); while (Time._realtime < end);
        }

        /// <summary>Destroys everything and clears scenes, resources, input, time and queued messages.</summary>
        public static void Reset()
        {
            Engine.DestroyAll(true);
            Coroutines.All.Clear();
            _scenes.Clear();
            Resources.Clear();
            lock (_pageMessages) _pageMessages.Clear();
            PendingLevel = null;
            Input.Reset();
            Time.Reset();
            Screen.Reset();
            Application.loadedLevel = 0;
            Application.loadedLevelName = "";
            RenderTexture.active = null;
            Random.seed = 0;
            PlayerPrefs.Unload();
            Dispatch.Reset();
            IMGUIDriver.Reset();
        }

        static IEnumerable<MonoBehaviour> Live() =>
            Engine.Components.ToArray().OfType<MonoBehaviour>().Where(b => b._onEnabled && !b._destroyed);

        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                MonoBehaviour[] pending = Live().Where(b => !b._started).ToArray();
                if (pending.Length == 0) return;
                foreach (MonoBehaviour b in pending)
                {
                    if (b._started || !b._onEnabled) continue;
                    b._started = true;
                    Messages.Invoke(b, "Start");
                }
            }
        }

        static void CallAll(string message)
        {
            foreach (MonoBehaviour b in Live().Where(b => b._started && Messages.HasMethod(b.GetType(), message)).ToArray())
                if (b._onEnabled && !b._destroyed) Messages.Invoke(b, message);
        }

        /// <summary>One frame: input, page messages, Start, FixedUpdate, Update, coroutines, animation and agents,
        /// LateUpdate, mouse/trigger/visibility messages, OnGUI, WaitForEndOfFrame, deferred Destroy, level load.</summary>
        static void Frame()
        {
            Time.BeginFrame(frameTime);
            Input.BeginFrame();
            (string go, string method, object value)[] msgs;
            lock (_pageMessages) { msgs = _pageMessages.ToArray(); _pageMessages.Clear(); }
            foreach (var m in msgs)
            {
                GameObject target = GameObject.Find(m.go);
                if (target == null) Debug.LogError("SendMessage: object " + m.go + " not found!");
                else target.SendMessage(m.method, m.value, SendMessageOptions.RequireReceiver);
            }
            RunStarts();
            CallAll("FixedUpdate");
            Coroutines.ResumeFixed();
            CallAll("Update");
            Coroutines.ResumeAfterUpdate();
            foreach (Component c in Engine.Components.ToArray())
                if (c is Behaviour b && b.isActiveAndEnabled && c.gameObject.inScene && !c._destroyed)
                {
                    if (c is Animation a) a.Tick(Time.deltaTime);
                    else if (c is NavMeshAgent n) n.Tick(Time.deltaTime);
                }
            RunStarts();
            CallAll("LateUpdate");
            Dispatch.Mouse();
            Dispatch.Triggers();
            Dispatch.Visibility();
            List<MonoBehaviour> gui = Live().Where(b => b._started && Messages.HasMethod(b.GetType(), "OnGUI")).ToList();
            IMGUIDriver.RunOnGUI(gui, b => { if (b._onEnabled && !b._destroyed) Messages.Invoke(b, "OnGUI"); });
            Coroutines.ResumeEndOfFrame();
            Engine.FlushDestroys();
            if (PendingLevel != null)
            {
                string level = PendingLevel;
                PendingLevel = null;
                LoadScene(level);
            }
        }
    }
}
