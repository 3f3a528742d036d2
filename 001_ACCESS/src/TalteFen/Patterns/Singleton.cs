/*
 * Creates one instance of T lazily and shares it, using double-checked locking on a volatile field
 * so only one thread runs the constructor. T needs a parameterless instance constructor that is
 * private or protected. A public one is not found, since the search covers non-public members
 * only, and IsAssembly rejects an internal one. Reflection errors are wrapped in
 * SingletonException.
 */
using System;
using System.Reflection;

namespace TalteFen.Patterns {
    public static class Singleton<T> where T : class {
        private static volatile T _instance;
        private static object _lock = new object();

        public static T Instance {
            get {
                if (_instance == null) {
                    lock (_lock) {
                        if (_instance == null) {
                            ConstructorInfo ctor = null;
                            try {
                                ctor = typeof(T).GetConstructor(
                                    BindingFlags.Instance | BindingFlags.NonPublic,
                                    null, new System.Type[0], null);
                            }
                            catch (Exception ex) {
                                throw new SingletonException(ex);
                            }
                            if (ctor == null || ctor.IsAssembly)
                                throw new SingletonException(string.Format(
                                    "A private or protected constructor is missing for '{0}'.", typeof(T).Name));
                            _instance = (T)ctor.Invoke(null);
                        }
                    }
                }
                return _instance;
            }
        }
    }
}
