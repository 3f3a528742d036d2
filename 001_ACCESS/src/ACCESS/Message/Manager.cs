using System;
using System.Collections.Generic;

namespace ACCESS.Message
{
    /// <summary>
    /// Static message bus. Listeners are kept per string key and per owner; a MessageName key is
    /// its ConvertToString text, so string and MessageName registrations of one name meet.
    /// </summary>
    public static class Manager
    {
        public delegate void AllInOne();
        public delegate void AllInOne<T>(T arg);
        public delegate void AllInOne<T1, T2>(T1 arg1, T2 arg2);

        private class Listener
        {
            public object owner;
            public Delegate handler;
            public Action<object[]> invoke;
        }

        private static readonly Dictionary<string, List<Listener>> listeners = new Dictionary<string, List<Listener>>();
        private static readonly List<AllInOne> onClearListeners = new List<AllInOne>();

        /// <summary>
        /// The sender of the message being delivered; null outside MessageCall.
        /// </summary>
        public static object CurrentSender { get; private set; }

        public static void MessageRegister(object owner, MessageName key, AllInOne handler)
        {
            MessageRegister(owner, key.ConvertToString(), handler);
        }

        public static void MessageRegister(object owner, string key, AllInOne handler)
        {
            Add(owner, key, handler, args => handler());
        }

        public static void MessageRegister<T>(object owner, string key, AllInOne<T> handler)
        {
            Add(owner, key, handler, args => handler(Arg<T>(args, 0)));
        }

        public static void MessageRegister<T1, T2>(object owner, string key, AllInOne<T1, T2> handler)
        {
            Add(owner, key, handler, args => handler(Arg<T1>(args, 0), Arg<T2>(args, 1)));
        }

        public static void MessageUnRegister(object owner, MessageName key, AllInOne handler)
        {
            Remove(owner, key.ConvertToString(), handler);
        }

        public static void MessageUnRegister(object owner, string key, AllInOne handler)
        {
            Remove(owner, key, handler);
        }

        public static void MessageUnRegister<T>(object owner, string key, AllInOne<T> handler)
        {
            Remove(owner, key, handler);
        }

        public static void MessageCall(object sender, MessageName key, params object[] args)
        {
            Call(sender, key.ConvertToString(), args);
        }

        public static void MessageCall<T>(object sender, string key, T arg)
        {
            Call(sender, key, new object[] { arg });
        }

        public static void MessageCall<T1, T2>(object sender, string key, T1 arg1, T2 arg2)
        {
            Call(sender, key, new object[] { arg1, arg2 });
        }

        /// <summary>
        /// The callback runs once, at the next ClearListeners.
        /// </summary>
        public static void OnClearListenersRegister(AllInOne callback)
        {
            onClearListeners.Add(callback);
        }

        /// <summary>
        /// Drops every listener, then runs and forgets the clear callbacks.
        /// </summary>
        public static void ClearListeners()
        {
            listeners.Clear();
            AllInOne[] callbacks = onClearListeners.ToArray();
            onClearListeners.Clear();
            foreach (AllInOne callback in callbacks)
            {
                callback();
            }
        }

        private static void Add(object owner, string key, Delegate handler, Action<object[]> invoke)
        {
            List<Listener> list;
            if (!listeners.TryGetValue(key, out list))
            {
                listeners.Add(key, list = new List<Listener>());
            }
            list.Add(new Listener { owner = owner, handler = handler, invoke = invoke });
        }

        private static void Remove(object owner, string key, Delegate handler)
        {
            List<Listener> list;
            if (listeners.TryGetValue(key, out list))
            {
                list.RemoveAll(l => l.owner == owner && l.handler.Equals(handler));
            }
        }

        /// <summary>
        /// Each listener gets the leading arguments it takes; a missing or mistyped one is passed
        /// as its type's default. Listeners whose owner was destroyed are dropped, and the list is
        /// copied first so listeners may register or unregister while it runs.
        /// </summary>
        private static void Call(object sender, string key, object[] args)
        {
            List<Listener> list;
            if (!listeners.TryGetValue(key, out list))
            {
                return;
            }
            list.RemoveAll(l => l.owner is UnityEngine.Object && (UnityEngine.Object)l.owner == null);
            object previous = CurrentSender;
            CurrentSender = sender;
            try
            {
                foreach (Listener listener in list.ToArray())
                {
                    listener.invoke(args);
                }
            }
            finally
            {
                CurrentSender = previous;
            }
        }

        private static T Arg<T>(object[] args, int index)
        {
            return args != null && args.Length > index && args[index] is T ? (T)args[index] : default(T);
        }
    }
}
