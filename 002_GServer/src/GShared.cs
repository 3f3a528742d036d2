/*
 * Stores shared files received as ComSharedSetFile commands. GetSharedFiles subscribes
 * onSetSharedFile and then sends a ComSharedGetFile with FileName "*" on the given connection.
 * Each received file is written to <program folder><ProjectName>\SharedFiles\<FileName>, but only
 * after isInsideFolder confirms that both path parts stay inside their parent folders.
 */
namespace GServer
{
	using System;
	using System.IO;
    using System.Net.Sockets;
	using System.Runtime.CompilerServices;
    using GCL;
    
    public static class GShared
    {
        #region OnSetSharedFile
        private static void onSetSharedFile(ComSharedSetFile com)
        {
        	try
	        {
		        string basePath = GUtils.GetProgramFilePath();
		        string sharedPath = basePath + com.ProjectName + @"\SharedFiles\";
		        // Example: ProjectName "..\x" resolves outside basePath and is rejected; FileName
		        // "a\b.txt" stays inside sharedPath and passes this check.
		        if(!isInsideFolder(sharedPath, basePath) || !isInsideFolder(sharedPath + com.FileName, sharedPath))
		        {
		            GError.AddError("GShared.onSetSharedFile invalid file name: " + com.ProjectName + " " + com.FileName);
		            return;
		        }
		        if(!System.IO.Directory.Exists(GUtils.GetProgramFilePath() + com.ProjectName))
		        {
		            System.IO.Directory.CreateDirectory(GUtils.GetProgramFilePath() + com.ProjectName);
		        }
		         if(!System.IO.Directory.Exists(GUtils.GetProgramFilePath() + com.ProjectName + @"\SharedFiles\"))
		        {
		            System.IO.Directory.CreateDirectory(GUtils.GetProgramFilePath() + com.ProjectName + @"\SharedFiles\");
		        }
		        string fName = GUtils.GetProgramFilePath() + com.ProjectName + @"\SharedFiles\" + com.FileName;
                // Replaces any existing file of that name; failures such as a subfolder in
                // FileName that does not exist are caught and logged.
                System.IO.File.WriteAllBytes(fName, com.FileData);
	        }
	        catch(Exception ex)
	        {
	        	GError.AddError(ex);
	        }
        }

        /// <summary>
        /// A separator is appended to the folder (one ending in a backslash already has one), so "C:\a" does not match "C:\ab\x". The
        /// comparison ignores case. An empty folder means the current directory.
        /// </summary>
        private static bool isInsideFolder(string path, string folder)
        {
        	string fullFolder = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
        	if(!fullFolder.EndsWith(Path.DirectorySeparatorChar.ToString()) && !fullFolder.EndsWith("\\"))
        	{
        		fullFolder += Path.DirectorySeparatorChar;
        	}
        	// Both sides are made absolute first, so ".." segments are resolved before the prefix
        	// comparison.
        	return Path.GetFullPath(path).StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase);
        }        
        #endregion
        
		public static void GetSharedFiles(IGConnection con)
		{
			// The handler is attached before the request goes out, so no reply can arrive before
			// it is in place.
			ComSharedSetFile.AddEvent(new _ComSharedSetFileEvent(onSetSharedFile));
			con.SendCommand(new ComSharedGetFile{ FileName = "*"});
		}
    }
}
