using Microsoft.Win32;
using System;
using System.Collections.Generic;

namespace torneTec.SessionManagerInterfaces.Support.Services
{
    #region Documents Info service interface
    /// <summary>
    /// Support service to collect information about the documents folder
    /// and application settings (of all users).
    /// </summary>
    public interface IDocumentsAndSettingsInfoService
    {
        /// <summary>
        /// Determines the prudct name by identifying its root folder from
        /// the file manifest.
        /// </summary>
        string ProductName { get; set; }

        /// <summary>
        /// The path to the root directory of the product installation. 
        /// This may be of the form C:\Program Files\torneTec\[product] etc.
        /// This is a output parameter and should be externally provided.
        /// </summary>
        string ProductRoot { get; set; }

        /// <summary>
        /// This string contains a human readable representation of the file list.
        /// It is expected that the output is formatted with tabs and LF.
        /// Under Windows a combination of tab (0x9) and LF (0xA) is used for
        /// defining a new line (seenOS independence).
        /// This might be an empty string if no files are collected..root
        /// path is null
        /// </summary>
        string DisplayRepresentation { get; }

        /// <summary>
        /// A string holding the standardized XML format for support information.
        /// This might be an empty string.
        /// If the root path is null or empty, it will return an empty string.
        /// </summary>
        string XMLRepresentation { get; }
    }
    #endregion
    #region File dependency services (marker interface)
    /// <summary>
    /// Information services provide support information in a centralized way
    /// for use by all support plugins and the support UI. 
    /// Common members are: 
    ///  - RootFolders. String array property containing the folders from where
    /// information should be collected.
    ///  - GetVersions. Determines whether the information service should try
    /// to find version information for the entries in the list or not.
    /// - DisplayRepresentation. This string contains a human readable
    /// Information service to collect the list of files for a product.
    /// </summary>
    /// <example>
    ///  - <see cref="IDependencyInfoService" /> For search dependencies between files
    /// - <see cref="IManifestResourceInfoService" /> For searching manifests.
    /// </example>
    public interface IFileListService : ICollectSupportInformation
    {

        /// <summary>
        /// Root folders where to look for files to collect.
        /// </summary>
        String[] RootFolders { get; set; }

        /// <summary>
        /// File patterns (without directories, for example *.dll) that should be used to
        /// search for files in the root folders..
        /// </summary>
        String[] SearchPatterns { get; set; }

        /// <summary>
        /// Determines wheter the information service should search the root folders
        /// recursively.
        /// </summary>
        Boolean SearchRecursively { get; set; }

        /// <summary>
        /// Determines wheter the information service should collect the versions (if available)
        /// for the entries in the returned list or not.
        /// </summary>
        Boolean GetVersions { get; set; }

        /// <summary>
        /// A list of full file paths that have been collected during support
        /// collection.
        /// </summary>
        IEnumerable<String> Files { get; }

        /// <summary>
        /// This string contains a human readable representation of the file list.
        /// It is expected that the output is formatted with tabs and LF.
        /// Physical paths are displayed for symbolic links. This might be an
        /// empty string.
        /// </summary>
        String DisplayRepresentation { get; }

        /// <summary>
        /// A string holding the standardized XML format for support information.
        /// This might be an empty string.
        /// </summary>
        String XMLRepresentation { get; }
    }
    #endregion
    #region File dependency services
    /// <summary>
    /// Information service to collect the list of files for a product.
    /// <br />This service collects a central inventory list of all
    /// files that are installed on the machine belonging to the InstallationSets
    /// that are under the control of the session manager. This service collects
    /// a file list by calling the GetProductInventory method on some or all of the installation sets
    /// that are admissible for support information collection. This depends on the respective
    /// InstallationSet type. If a set does not provide an inventory it is not mentionned.
    /// </summary>
    public interface IDependencyInfoService : IFileListService, ICollectSupportInformation
    {
        /// <summary>
        /// A list of IFileDependencies implementations which contain information
        /// about the dependencies between files (all *.dll and *.exe in the root folders
        /// are searched for dependencies.
        /// </summary>
        IEnumerable<IFileDependencies> Dependencies { get; }
    }
    #endregion
    #region Manifest resource information services
    /// <summary>
    /// Experimental implementation for collecting support information from
    /// the UninstallMe (uninstaller) manifest files. This service should provide
    /// a list of manifests that should be collected along with their (matching)
    /// dlls.
    /// </summary>
    public interface IManifestResourceInfoService : IFileListService, ICollectSupportInformation
    {
        /// <summary>
        /// List of manifest strings that contain the text of the embedded
        /// manifest resources....manifests are files with filenames,
        /// specified in the search patterns
        /// </summary>
        IEnumerable<String> Manifests { get; }
    }
    #endregion

    #region Subinformation services

    /// <summary>
    /// Dependency information for a single file.
    /// </summary>
    public interface IFileDependencies
    {
        /// <summary>
        /// the full file path of the file whose dependencies should be inspected.
        /// </summary>
        String FullPath { get; }
        /// <summary>
        /// A list of full paths of dependencies that were found for the file.
        /// </summary>
        IEnumerable<String> Dependencies { get; }

        /// <summary>
        /// A list of module names (without path names) of dependencies, that
        /// were found in the import directory of the file, but could not
        /// be found on disk.
        /// </summary>
        IEnumerable<String> NotFoundDependencies { get; }
    }
    #endregion
    #region Registry info services (marker interface)
    /// <summary>
    /// This service collects registry information below a root key.
    /// </summary>
    [Obsolete("This interface is obsolete. Use the IRegistryInfoService32 interface to get info from the 32 bit registry and use the IRegistryInfoService64 interface to get info from the 64 bit registry. (The implementation for this interface in the SupportManager will always access the 32 bit registry! This is to avoid errors in legacy code when running in a 64 bit process.)")]
    public interface IRegistryInfoService
    {
        /// <summary>
        /// The base key above the registry root key for which support information
        /// should be collected.
        /// </summary>
        RegistryKey BaseKey { get; set; }

        /// <summary>
        /// The registry key below the base key above which all subkeys or
        /// values should be collected.
        /// </summary>
        String RootKey { get; set; }

        /// <summary>
        /// Determines whether the subkeys should be collected as well.
        /// </summary>
        bool GetSubKeys { get; set; }

        /// <summary>
        /// This string contains a human readable representation of the collected
        /// information. This might be an empty string.
        /// </summary>
        String DisplayRepresentation { get; }

        /// <summary>
        /// A string holding the standardized XML format for support information.
        /// This might be an empty string.
        /// </summary>
        String XMLRepresentation { get; }
    }
    /// <summary>
    /// This service collects registry information from the 64 bit and the 
    /// emulated 32 bit (using Wow6432 virtualization) registry separately.
    /// </summary>
    public interface IRegistryInfoService32
    {

        /// <summary>
        /// The base key above the registry subkey for which support information
        /// should be collected (HKEY_LOCAL_MACHINE, HKEY_CURRENT_USER,
        /// HKEY_CLASSES_ROOT).
        /// </summary>
        RegistryHive BaseKey { get; set; }

        /// <summary>
        /// The fully qualified registry subkey above which all subkeys or
        /// values should be collected.
        /// </summary>
        String SubKey { get; set; }

        /// <summary>
        /// Determines whether information should be collected recursively over
        /// all subkeys (the values of all subkeys). If this flag is false, only
        /// the specified key's direct subkeys and direct values are collected.
        /// </summary>
        bool Recursive { get; set; }

        /// <summary>
        /// This string contains a human readable representation of the file list.
        /// It is expected that the output is formatted with tabs and LF.
        /// Physical paths are displayed for symbolic links. This might be an
        /// empty string.
        /// </summary>
        String DisplayRepresentation { get; }

        /// <summary>
        /// A string holding the standardized XML format for support information.
        /// This might be an empty string.
        /// When the key could not be opened, it will return an empty string.
        /// </summary>
        String XMLRepresentation { get; }
    }
    /// <summary>
    /// This service collects registry information from the 64 bit and the 
    /// emulated 32 bit (using Wow6432 virtualization) registry separately.
    /// </summary>
    public interface IRegistryInfoService64
    {

        /// <summary>
        /// The base key above the registry subkey for which support information
        /// should be collected (HKEY_LOCAL_MACHINE, HKEY_CURRENT_USER,
        /// HKEY_CLASSES_ROOT).
        /// </summary>
        RegistryHive BaseKey { get; set; }

        /// <summary>
        /// The fully qualified registry subkey above which all subkeys or
        /// values should be collected.
        /// </summary>
        String SubKey { get; set; }

        /// <summary>
        /// Determines whether information should be collected recursively over
        /// all subkeys (the values of all subkeys). If this flag is false, only
        /// the specified key's direct subkeys and direct values are collected.
        /// </summary>
        bool Recursive { get; set; }

        /// <summary>
        /// This string contains a human readable representation of the file list.
        /// It is expected that the output is formatted with tabs and LF.
        /// Physical paths are displayed for symbolic links. This might be an
        /// empty string.
        /// </summary>
        String DisplayRepresentation { get; }

        /// <summary>
        /// A string holding the standardized XML format for support information.
        /// This might be an empty string.
        /// When the key could not be opened, it will return an empty string.
        /// </summary>
        String XMLRepresentation { get; }
    }
    #endregion
}
