using System;
using System.IO;

namespace GCL
{
    public static class GUtils
    {
        /// <summary>
        /// The program's folder, ending with a separator.
        /// </summary>
        public static string GetProgramFilePath()
        {
            string path = AppContext.BaseDirectory;
            return path.EndsWith(Path.DirectorySeparatorChar.ToString()) ? path : path + Path.DirectorySeparatorChar;
        }
    }
}
