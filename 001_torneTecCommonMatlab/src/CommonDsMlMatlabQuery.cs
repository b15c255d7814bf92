using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Principal;

namespace torneTec.Common.Matlab
{
    #region Declaration of interface IMatlabQuery
    /// <summary>
    /// Allows to query MATLAB installation.
    /// </summary>
    public interface IMatlabQuery
    {
        /// <summary>
        /// Determine the currently running MATLAB.
        /// </summary>
        /// <returns>
        /// Path to MATLAB environment if MATLAB is running, 
        /// otherwise <c>null</c>.
        /// </returns>
        string ActiveMatlab();

        /// <summary>
        /// Determines the local MATLAB installations.
        /// </summary>
        /// <returns>
        /// An enumerable of all MATLAB installations found by local queries
        /// </returns>
        [Obsolete("This method is obsolete; use GetLocalMatlabInstallations instead")]
        IList<string> LocalMatlabInstallations();

        /// <summary>
        /// Determines the local MATLAB installations.
        /// </summary>
        /// <param name="platforms">platforms of interest</param>
        /// <returns>
        /// List of MATLAB installations found by local queries
        /// for the given platforms.
        /// </returns>
        IList<string> GetLocalMatlabInstallations(MatlabPlatformFilter platforms);

        /// <summary>
        /// Compares given MATLAB revisions.
        /// Precision is the most recent revision (i.e. R2010a is not equal to R2010ap1).
        /// Definition of greater:
        /// <list type="list">
        ///     <item>
        ///		R2010aP1 greater R2010a,
        ///	</item>
        ///	<item>
        ///		R2010bP2 greater R2010aP45,
        ///	</item>
        ///	<item>
        ///		R2011a greater R2010bP4711
        ///	</item>
        ///	<item>
        ///		R2009b greater R2008aP4712
        ///	</item>
        /// </list>
        /// </summary>
        /// <param name="sourceRevision">The source to be checked against the destination, i.e. this is greater the destination</param>
        /// <param name="destinationRevision">The destination to check against the source, i.e. the destination is smaller than the source.</param>
        /// <returns><c>true</c>, if the given MATLAB revision is greater than the revision to compare, otherwise false.</returns>
        bool IsSourceVersionGreaterDestinationVersion(string sourceRevision, string destinationRevision);

        /// <summary>
        /// Compares given MATLAB versions.
        /// Definition of equal:
        /// <list type="list">
        ///     <item>
        ///		R2010aP1 equal R2010aP45,
        ///	</item>
        ///	<item>
        ///		R2010bP2 not equal R2010a
        ///	</item>
        ///	<item>
        ///		R2011a not equal R2010b
        ///	</item>
        /// </list>
        /// </summary>
        /// <param name="sourceVersion">The source to be checked against the destination, i.e. this is greater the destination</param>
        /// <param name="destinationVersion">The destination to check against the source, i.e. the destination is smaller than the source.</param>
        /// <returns><c>true</c> if and only if both versions are equal.</returns>
		/// <exception cref="FormatException">
		/// thrown if a passed version string can't be parsed
        /// </exception>
        bool AreVersionsEqual(string sourceVersion, string destinationVersion);


		/// <summary>
		/// Returns <c>true</c> and sets the MATLAB root in this case to the
		/// corresponding MATLAB installation for the given installation set root if the given 
		/// installation set has an installation of MATLAB, otherwise <c>false</c>.
		/// </summary>
		/// <param name="tornetecRoot">The given installation set</param>
		/// <param name="matlabRoot">The corresponding MATLAB installation within the installation set.</param>
        /// <returns>
        /// <c>true</c>, if the given installation set has an installation of MATLAB, otherwise false.
        /// </returns>
        bool GetMatlabInstallationForClassicTornetecInstallation(string tornetecRoot, out string matlabRoot);
		
        /// <summary>
        /// Checks, whether the given string is a valid MATLAB version.
        /// </summary>
        /// <param name="versionToCheck">The version string to check (like R2011bp1)</param>
        /// <returns>
        /// <c>true</c>, if the given string is a valid MATLAB version, otherwise <c>false</c>.
        /// </returns>
        bool IsValidVersion(string versionToCheck);
    }
    
    /// <summary>
    /// Flag-based enumeration for restricting a list of MATLAB installations
    /// against the platform in which MATLAB has been installed.
    /// </summary>
    [Flags]
    public enum MatlabPlatformFilter
    {
        /// <summary>
        /// MATLAB installations for x86 platform are of interest.
        /// </summary>
        MatlabX86 = 0x01,
        /// <summary>
        /// MATLAB installations for x64 platform are of interest.
        /// </summary>
        MatlabX64 = 0x02,
    }
    #endregion
}
