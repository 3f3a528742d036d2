using System;

namespace TalteFen.Patterns {
    /// <summary>
    /// Thrown when Singleton cannot create its instance.
    /// </summary>
    public class SingletonException : Exception {
        public SingletonException(string message) : base(message) {
        }

        public SingletonException(Exception innerException) : base(innerException.Message, innerException) {
        }
    }
}
