using System;
using System.Collections.Generic;

namespace GServer
{
    /// <summary>
    /// Error log: each error is kept in Errors and printed to the error output.
    /// </summary>
    public static class GError
    {
        /// <summary>
        /// Every error logged so far, oldest first. Lock it while reading.
        /// </summary>
        public static readonly List<string> Errors = new List<string>();

        public static void AddError(string error)
        {
            lock (Errors)
            {
                Errors.Add(error);
            }
            Console.Error.WriteLine("GError: " + error);
        }

        public static void AddError(Exception ex)
        {
            AddError(ex.GetType().Name + ": " + ex.Message);
        }
    }
}
