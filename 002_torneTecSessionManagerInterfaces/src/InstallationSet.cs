/*
 * Declares the API view of an installed installation set, plus an accessor for its licence state.
 * IInstallationSet combines descriptive data, products, extensions, app extensions, licences and
 * MATLAB support data. It also offers activation, deactivation, removal and factory reset, each
 * paired with a Can property that a caller can check before invoking it. IInstallationSetAccessor
 * exposes licences as ILicenseAccessor items, which also carry expiry and activity state.
 */
using torneTec.SessionManagerInterfaces.Enums;
using System.Collections.Generic;

namespace torneTec.SessionManagerInterfaces
{
    /// <summary>
    /// An InstallationSet as it is exported to the API client.
    /// </summary>
    public interface IInstallationSet
    {
        string RootDirectory { get; }

        string Version { get; }

        string DisplayName { get; }

        string Description { get; }

        /// <summary>
        /// Kept in string form; this is the value ISessionManager.CanStartProduct expects as
        /// installationSetGUID.
        /// </summary>
        string GUID { get; }

        string Release { get; }

        string OperatingSystem { get; }

        string InstallationUser { get; }

        string InstallationDate { get; }

        string SetupBuildNumber { get; }

        IEnumerable<IProduct> Products { get; }

        InstallationSetKind Type { get; }

        bool IsActive { get; }

        IEnumerable<string> FileAssociations { get; }

        bool StartMenuEntry { get; }

        IEnumerable<string> DefaultAutomationServer { get; }

        IEnumerable<IInstallationSet> InstallationSetsToDeactivateOnActivate { get; }

        void Activate();

        void Deactivate();

        bool CanUserDeactivate { get; }

        void RestoreToFactorySettings();

        bool CanActivate { get; }

        bool CanRestoreToFactorySettings { get; }

        IEnumerable<string> LicenseFilePaths { get; }

        IEnumerable<IInstallationSetExtension> InstallationSetExtensions { get; }

        IEnumerable<IAppExtension> AppExtensions { get; }

        IEnumerable<ILicense> Licenses { get; }

        /// <summary>
        /// The MATLAB version is passed as a string and the bitness as a flag, and the bool result
        /// reports the outcome.
        /// </summary>
        bool LaunchForMatlabVersion(string matlabVersion, bool is64Bit);

        void Remove();

        bool CanRemove { get; }

        /// <summary>
        /// The MlPlatformSupport values Initial, Error and None all share 0, so a 0 here cannot
        /// tell them apart.
        /// </summary>
        MlPlatformSupport MlPlatformSupport { get; }

        IEnumerable<string> SupportedMatlabVersions32Bit { get; }

        IEnumerable<string> SupportedMatlabVersions64Bit { get; }

        string LeastSupportedMatlabVersion32Bit { get; }

        string LeastSupportedMatlabVersion64Bit { get; }

        bool IsPreRelease { get; }

        int MajorVersion { get; }

        int MinorVersion { get; }

        int MaintenanceVersion { get; }

        int BuildVersion { get; }

        PlatformType PlatformType { get; }
    }

    /// <summary>
    /// Access to the license information of an InstallationSet.
    /// </summary>
    public interface IInstallationSetAccessor
    {
        void RefreshLicenseInformation();

        IEnumerable<ILicenseAccessor> Licenses { get; }
    }
}
