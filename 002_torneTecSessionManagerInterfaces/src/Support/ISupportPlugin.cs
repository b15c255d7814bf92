/*
 * Declares the contract a support plugin fulfils when collecting support information about one
 * installation set. Initialize receives the installation set and a service provider for support
 * services. The plugin then exposes its ISupportInformation items, may exclude categories, states
 * whether it collects for inactive sets and decides per product whether support data is relevant.
 * The interface does not enforce that Initialize runs before the other members are read.
 */
using torneTec.SessionManagerInterfaces.Services;
using System;
using System.Collections.Generic;

namespace torneTec.SessionManagerInterfaces.Support
{
    /// <summary>
    /// To make sysInfo a default support plugin then the SessionManager has to implement this interface.
    /// This interface holds the summary of support information and its initialize itself
    /// </summary>
    public interface ISupportPlugin
    {
        /// <summary>
        /// Each item carries its own SupportCategory, so entries can be matched against
        /// ExcludedCategories.
        /// </summary>
        IEnumerable<ISupportInformation> SupportInformationList { get; }

        /// <summary>
        /// Both inputs arrive only here, so a plugin must keep them if its later members need them.
        /// </summary>
        void Initialize(IInstallationSet currentInstallationSet, IServiceProvider supportServices);

        /// <summary>
        /// Optionally excludes a set of support categories from the information
        /// provided by the support plugin.
        /// 
        /// Plugins for products will use this to reduce the amount of collected
        /// information if SYSINFO is automatically collected by products at error.
        /// </summary>
        IEnumerable<SupportCategory> ExcludedCategories { get; }

        /// <summary>
        /// Denotes wether the support information for an InstallationSet is to be collected
        /// even if the InstallationSet is not active. If true, there is an optional
        /// interface that allows to actually collect information for an active InstallationSet
        /// as well.
        /// </summary>
        bool CollectableWhenInactive { get; }

        /// <summary>
        /// Support information are gathered for any InstallationSet that is installed
        /// independent of the activation state of the InstallationSet if CollectableWhenInactive
        /// is set to true. Otherwise information is only collected for active InstallationSets.
        /// CCP does not know the meaning of different types of IS, thus this plugin can
        /// return false and log messages (see use for IProduct) that this product is
        /// not relevant for support.
        /// </summary>
        /// <returns>
        /// True, if this product type should be inspected for further information,
        /// false if this is not necessary (for example a custom type that has
        /// no torneTec Software components contained). Inspecting generates log
        /// entries in the event viewer that tell the user that the XXX type
        /// plugin was inspecting "mysoftware" and decided that information for
        /// it is not needed.
        /// </returns>
        bool GetSupportRelevance(IProduct product);
    }
}
