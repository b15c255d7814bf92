/*
 * Declares the API view of a product inside an installation set, with a back link to that set, its
 * product extensions, its run state and a startup check. IProductStartupInfo says whether the
 * product can start and gives a rejection reason. IProductStartupAdditonalInfo offers extra items
 * looked up by the object keys listed in AvailableKeys.
 */
using System.Collections.Generic;

namespace torneTec.SessionManagerInterfaces
{
    /// <summary>
    /// A product that is contained in an InstallationSet.
    /// </summary>
    public interface IProduct
    {
        string RootDirectory { get; }

        bool IsRunning { get; }

        IProductStartupInfo CanStart { get; }

        string UniqueName { get; }

        string DisplayName { get; }

        string Description { get; }

        string Version { get; }

        string InstallationUser { get; }

        string InstallationDate { get; }

        IInstallationSet InstallationSet { get; }

        IEnumerable<IProductExtension> ProductExtensions { get; }

        bool DependsOnMatlab { get; }

        string GetProductMatlabIntegrationFolder();

        int MajorVersion { get; }

        int MinorVersion { get; }

        int MaintenanceVersion { get; }

        int BuildVersion { get; }

        string Tag { get; }
    }

    /// <summary>
    /// Additional information items about the startup of a product.
    /// </summary>
    public interface IProductStartupAdditonalInfo
    {
        /// <summary>
        /// Keys are untyped objects, so callers take them from AvailableKeys rather than building
        /// their own.
        /// </summary>
        object GetInfoItem(object key);

        IEnumerable<object> AvailableKeys { get; }
    }

    /// <summary>
    /// Tells whether a product can be started and, if not, why.
    /// </summary>
    public interface IProductStartupInfo
    {
        bool CanStart { get; }

        string StartupRejectionReason { get; }
    }
}
