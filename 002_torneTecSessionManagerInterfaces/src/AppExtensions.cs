/*
 * Describes app extensions shipped with an installation set and the applications they target,
 * together with a query contract for finding them. An IAppExtension links back to its
 * IInstallationSet and lists IApplication entries. Each IApplication carries IVersionRange items
 * that state which of its versions apply. IAppExtensionQuery filters the known extensions by
 * service name and System.Version bounds, or by target application.
 */
using System;
using System.Collections.Generic;

namespace torneTec.SessionManagerInterfaces
{
    /// <summary>
    /// An extension for applications that is shipped with an InstallationSet.
    /// </summary>
    public interface IAppExtension
    {
        string UniqueName { get; }

        /// <summary>
        /// This is a System.Version, unlike the string versions used by installation sets and
        /// extensions, so it compares numerically.
        /// </summary>
        Version Version { get; }

        string DisplayName { get; }

        string Description { get; }

        string RootPath { get; }

        string RelConfigPath { get; }

        IInstallationSet InstallationSet { get; }

        IEnumerable<IApplication> Applications { get; }
    }

    /// <summary>
    /// Queries for the app extensions that are known to the session manager.
    /// </summary>
    public interface IAppExtensionQuery
    {
        IEnumerable<IAppExtension> GetAllAppExtensions();

        IEnumerable<IAppExtension> GetAppExtensions(string serviceName);

        IEnumerable<IAppExtension> GetAppExtensions(string serviceName, Version serviceVersion);

        /// <summary>
        /// Bounds are System.Version values, which compare component by component and treat unset
        /// components as -1, so 1.2 sorts below 1.2.0.
        /// </summary>
        IEnumerable<IAppExtension> GetAppExtensionsWithVersionGreaterThan(string serviceName, Version serviceVersion);

        IEnumerable<IAppExtension> GetAppExtensionsWithVersionGreaterEqualThan(string serviceName, Version serviceVersion);

        /// <summary>
        /// Takes a lower and an upper limit, but the signature alone does not say whether either
        /// end is inclusive.
        /// </summary>
        IEnumerable<IAppExtension> GetAppExtensionsFromVersionToVersion(string serviceName, Version serviceVersionLowerLimit, Version serviceVersionUpperLimit);

        /// <summary>
        /// Matches on the application name alone, while GetAppExtensionsCompatibleWithApplication
        /// also takes a Version.
        /// </summary>
        IEnumerable<IAppExtension> GetAppExtensionsForApplicationNeglectAppVersion(string appName);

        IEnumerable<IAppExtension> GetAppExtensionsCompatibleWithApplication(string uniqueName, Version version);
    }

    /// <summary>
    /// An application that an app extension is meant for.
    /// </summary>
    public interface IApplication
    {
        string UniqueName { get; }

        string DisplayName { get; }

        string Description { get; }

        IEnumerable<IVersionRange> Versions { get; }
    }

    /// <summary>
    /// A range of versions of an application.
    /// </summary>
    public interface IVersionRange
    {
        bool IsAllRange { get; }

        bool IsDotRange { get; }

        Version DotRange { get; }

        bool IsUpperBoundaryUnlimited { get; }

        bool IsLowerBoundaryUnlimited { get; }

        bool IsUpperLimitIncluded { get; }

        bool IsLowerLimitIncluded { get; }

        Version UpperLimit { get; }

        Version LowerLimit { get; }

        bool IsExclusion { get; }
    }
}
