/*
 * Models hotfixes, patches and service packs. IExtension holds the common data and licences, and
 * two derived interfaces bind it to either an installation set or a product. Version, IssueId,
 * User and Date are plain strings, while the product variant adds a separate int for each version
 * level.
 */
using torneTec.SessionManagerInterfaces.Enums;
using System.Collections.Generic;

namespace torneTec.SessionManagerInterfaces
{
    /// <summary>
    /// Common information of an extension (hotfix, patch or service pack).
    /// </summary>
    public interface IExtension
    {
        ExtensionKind Kind { get; }

        /// <summary>
        /// Because this is a string, ordering extensions needs the int components on
        /// IProductExtension or parsing of its own.
        /// </summary>
        string Version { get; }

        string IssueId { get; }

        string User { get; }

        string Date { get; }

        IEnumerable<ILicense> Licenses { get; }
    }

    /// <summary>
    /// An extension that is installed for an InstallationSet.
    /// </summary>
    public interface IInstallationSetExtension : IExtension
    {
        IInstallationSet InstallationSet { get; }
    }

    /// <summary>
    /// An extension that is installed for a product.
    /// </summary>
    public interface IProductExtension : IExtension
    {
        IProduct Product { get; }

        int MajorVersion { get; }

        int MinorVersion { get; }

        int MaintenanceVersion { get; }

        int BuildVersion { get; }

        int PatchLevel { get; }

        int HotfixLevel { get; }

        int SubBuildVersion { get; }

        int ServicePackLevel { get; }
    }
}
