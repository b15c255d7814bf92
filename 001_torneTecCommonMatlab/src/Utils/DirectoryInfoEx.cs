using System.IO;

namespace torneTec.Common.Matlab.Utils
{
    /// <summary>
    /// Extension methods for DirectoryInfo objects
    /// </summary>
    public static class DirectoryInfoEx
    {
        /// <summary>
        /// Returns the full name of a directory without trailing directory separators, e.g. C:\Program Files\MATLAB for C:\Program Files\MATLAB\
        /// </summary>
        /// <param name="directoryInfo">The directory</param>
        public static string NormalizedFullName(this DirectoryInfo directoryInfo)
        {
            return directoryInfo.FullName.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }
    }
}
