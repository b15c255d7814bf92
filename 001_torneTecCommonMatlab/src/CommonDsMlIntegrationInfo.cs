using System;
using System.Collections.Generic;
using System.Linq;

namespace torneTec.Common.Matlab
{
    #region Declaration of interface IMatlabIntegrationInfo

    /// <summary>
    /// Declaration of interface <c>IMatlabIntegrationInfo</c>.
    /// </summary>
    public interface IMatlabIntegrationInfo
    {
        /// <summary>
        /// Initializes MATLAB integration info evaluating the MATLAB integration info file
        /// </summary>
        [Obsolete("Initialize is deprecated, use InitializeForReadAccess or InitializeForWriteAccess instead.")]
        void Initialize();
        /// <summary>
        /// Initializes MATLAB integration info evaluating the MATLAB integration info file
        /// </summary>
        /// <remarks>
        /// After a successful initialization, no modification possible.
        /// </remarks>
        void InitializeForReadAccess();

        /// <summary>
        /// Initializes MATLAB integration info evaluating the MATLAB integration info file, 
        /// while an error is caught.
        /// </summary>
        [Obsolete("Initialize is deprecated, use TryInitializeForReadAccess or TryInitializeForWriteAccess instead.")]
        void TryInitialize();
        /// <summary>
        /// Initializes MATLAB integration info evaluating the XML file
        /// while an error is caught.
        /// </summary>
        /// <remarks>
        /// After a successful initialization, no modification possible.
        /// </remarks>
        void TryInitializeForReadAccess();

        /// <summary>
        /// Initializes MATLAB integration info evaluating the XML file.
        /// </summary>
        /// <remarks>
        /// If MATLAB integration info file does not exist, it will be created
        /// and all existing MATLAB installations are evaluated and taken over into
        /// MATLAB integration info data.
        /// This operation changes MATLAB integration info data and needs write access
        /// to the file system.
        /// </remarks>
        void InitializeForWriteAccess();

        /// <summary>
        /// Initializes MATLAB integration info evaluating the file while catching occuring errors.
        /// </summary>
        /// <remarks>
        /// If MATLAB integration info file does not exist, it will be created
        /// and all existing MATLAB installations are evaluated and taken over into
        /// MATLAB integration info data.
        /// This operation changes MATLAB integration info data and needs write access
        /// to the file system.
        /// </remarks>
        void TryInitializeForWriteAccess();

        /// <summary>
        /// Returns if MATLAB integration info has been initialized properly
        /// with required access rights.
        /// </summary>
        /// <param name="errorCode">error code if returned value is <c>false</c></param>
        /// <param name="errorMessage">error message if returned value is <c>false</c></param>
        /// <returns>
        /// <c>true</c> if MATLAB integration has been properly initialized,
        /// otherwise <c>false</c>.
        /// </returns>
        bool IsProperlyInitialized(out MatlabIntegrationErrorCode errorCode,
                                   out string errorMessage);

        /// <summary>
        /// Clears the MATLAB integration info.
        /// </summary>
        void Clear();

        /// <summary>
        /// Saves changes of MATLAB integration info.
        /// </summary>
        void SaveChanges();

        /// <summary>
        /// Returns the list of all installation sets.
        /// </summary>
        IList<string> InstallationSets
        {
            get;
        }
        /// <summary>
        /// Returns the list of all known MATLAB installations.
        /// </summary>
        IList<string> MatlabInstallations
        {
            get;
        }

        /// <summary>
        /// return the list of known MATLAB installations.
        /// </summary>
        /// <returns>List of MATLAB installations (path) for the given platform.</returns>
        IList<string> GetMatlabInstallations(MatlabPlatformFilter platforms);

        /// <summary>
        /// Determines if the given installation set is connected to a the Simulink model Explorer.
        /// </summary>
        /// <param name="installationSetRoot">root of installation set</param>
        /// <param name="matlabRoot">root of MATLAB installation</param>
        bool IsIntegrated(string installationSetRoot, string matlabRoot);

        /// <summary>
        /// Marks the combination of installation set and MATLAB installation for being integrated.
        /// </summary>
        /// <param name="installationSetRoot">root of installation set</param>
        /// <param name="matlabRoot">root of MATLAB installation</param>
        void SetIntegrated(string installationSetRoot, string matlabRoot);

        /// <summary>
        /// Clears the given installation set connection with a Simulink model Explorer.
        /// </summary>
        /// <param name="installationSetRoot">root of installation set</param>
        /// <param name="matlabRoot">root of MATLAB installation</param>
        void ClearIntegrated(string installationSetRoot, string matlabRoot);

        /// <summary>
        /// Adds MATLAB installation and marks it as to be integrated for the given
        /// set of installations.
        /// </summary>
        /// <param name="matlabRoot">root of MATLAB installation</param>
        void AddMatlabInstallation(string matlabRoot);

        /// <summary>
        /// Removes MATLAB installation from MATLAB integration info.
        /// </summary>
        /// <param name="matlabRoot">root of MATLAB installation</param>
        void RemoveMatlabInstallation(string matlabRoot);

        /// <summary>
        /// Returns the list of associated MATLAB installations
        /// for a given installation set.
        /// </summary>
        /// <param name="installationSetRoot">root of the installation set</param>
        IList<string> GetAssociatedMatlabInstallations(string installationSetRoot);

        /// <summary>
        /// Returns the list of associated installations sets
        /// for a given MATLAB installation.
        /// </summary>
        /// <param name="matlabRoot">root of MATLAB installation</param>
        IList<string> GetAssociatedInstallationsSets(string matlabRoot);

        /// <summary>
        /// Returns the preferred MATLAB installation for a given installation set.
        /// </summary>
        /// <param name="installationSetRoot">Root of the installation set</param>
        /// <returns>Root of MATLAB installations</returns>
        string GetPreferredMatlabInstallation(string installationSetRoot);

        /// <summary>
        /// Sets the preferred MATLAB installation for a given installation set.
        /// </summary>
        /// <param name="installationSetRoot">Root of the installation set</param>
        /// <param name="matlabRoot">Root of MATLAB installation</param>
        void SetPreferredMatlabInstallation(string installationSetRoot, string matlabRoot);

        /// <summary>
        /// Determines whether the givenMatlab installation is the prefered
        /// one for the given installation set.
        /// </summary>
        /// <param name="installationSetRoot">root of the installation set</param>
        /// <param name="matlabRoot">root of MATLAB installation</param>
        /// <returns>
        /// <c>true</c> if given MATLAB installation is the preffered one,
        /// otherwise <c>false</c>.
        /// </returns>
        bool IsPreferredMatlabInstallation(string installationSetRoot, string matlabRoot);
    }

    /// <summary>
    /// Enumeration of error codes for failures with MATLAB integration info.
    /// </summary>
    public enum MatlabIntegrationErrorCode
    {
        /// <summary>
        /// no error
        /// </summary>
        None = 0,
        /// <summary>
        /// MATLAB integration info initialization required
        /// </summary>
        NotInitialized = 1,
        /// <summary>
        /// MATLAB integration info not initialized for write access
        /// </summary>
        NotInitializedForWriteAccess = 2,
        /// <summary>
        /// MATLAB integration info file corrupted
        /// </summary>
        FileCorrupted = 3,
        /// <summary>
        /// no read/write access to MATLAB integration info file
        /// </summary>
        NoAccessRights = 4,
        /// <summary>
        /// other failures while handling MATLAB integration info file
        /// </summary>
        UnexpectedFailure = 5
    };
    #endregion
}
