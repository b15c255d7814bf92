using System;
using System.IO;

namespace torneTec.Common.Matlab.Implementation
{
    /// <summary>
    /// The class contains extension methods for string objects
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Determines whether a specified string contains a specified substring using the provided comparison type
        /// </summary>
        /// <param name="source">A string to be checked for containing a substring</param>
        /// <param name="toCheck">A substring to be checked for</param>
        /// <param name="comp">String comparison rule to be used (case sensitive or insensitive)</param>
        /// <returns>true if the string contains the substring and false otherwise</returns>
        public static bool Contains(this string source, string toCheck, StringComparison comp)
        {
            return source.IndexOf(toCheck, comp) >= 0;
        }

        /// <summary>
        /// Returns true if two paths are equal, e.g. C:\Program Files\MATLAB\ and C:\Program Files\MATLAB
        /// </summary>
        /// <param name="firstPath">the first path</param>
        /// <param name="secondPath">the second path</param>
        /// <param name="comp">String comparison rule to be used (case sensitive or insensitive)</param>
        /// <returns>result of the comparison</returns>
        public static bool PathEquals(this string firstPath, string secondPath, StringComparison comp = StringComparison.OrdinalIgnoreCase)
        {
            string cutFirstPath = firstPath.TrimEnd(new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar });
            string cutSecondPath = secondPath.TrimEnd(new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar });

            try
            {
                cutFirstPath = Path.GetFullPath(cutFirstPath);
            }
            catch (Exception exc)
            {
                System.Diagnostics.Trace.WriteLine(@"GetFullPath failed for " + firstPath + ". Exception: " + exc.ToString());
            }

            try
            {
                cutSecondPath = Path.GetFullPath(cutSecondPath);
            }
            catch (Exception exc)
            {
                System.Diagnostics.Trace.WriteLine(@"GetFullPath failed for " + secondPath + ". Exception: " + exc.ToString());
            }

            return cutFirstPath.Equals(cutSecondPath, comp);
        }
    }
}
