/*
 * Declares the root contract through which a client reaches the session manager's data.
 * Installation sets and connected dongles hang off it, licence and dongle data can be reloaded on
 * demand, and a product's startup feasibility can be checked without starting it. The interface
 * itself cannot enforce that Initialize runs before the other members are used.
 */
using torneTec.SessionManagerInterfaces.Enums;
using System.Collections.Generic;

namespace torneTec.SessionManagerInterfaces
{
    /// <summary>
    /// This represents the outermost level of entities that is exported from
    /// a session manager API. All instances must be obtainable by starting the 
    /// iteration at a method of the top level interface.
    /// </summary>
    /// <remarks>
    /// This interface is added to the export list of the session manager API by
    /// default.
    /// </remarks>
    public interface ISessionManager
    {
        void Initialize();

        /// <summary>
        /// Entry point for walking the object graph: from here a client reaches each set's
        /// products, extensions and licences.
        /// </summary>
        IEnumerable<IInstallationSet> InstallationSets { get; }

        void RefreshLicenseInformation();
        /// <summary>
        /// Returns nothing, so the reloaded data has to be read back through Dongles afterwards.
        /// </summary>
        void RefreshDongleInformation();
        IEnumerable<IDongle> Dongles { get; }

        /// <summary>
        /// Determines whether it is possible to start a product within an
        /// InstallationSet.
        /// 
        /// Checks if a product can be started without actually starting it.
        /// It also returns the reasons if the startup is not possible.
        /// </summary>
        /// <param name="installationSetGUID">
        /// The Globally unique identifier of the InstallationSet in which the product 
        /// resides.
        /// </param>
        /// <param name="productName">Unique name of the product</param>
        /// <exception cref="SessionManagerException">If a product is not found with the given UniqueName.</exception>
        /// <returns>An IProductStartupInfo instance with startup feasibility informations.</returns>
        /// <remarks>
        /// The IProductStartupInfo instance contains these informations.
        /// </remarks>
        IProductStartupInfo CanStartProduct(
                                  string installationSetGUID,
                                  string productName);

        /// <summary>
        /// Tells a failed dongle read apart from an empty Dongles sequence, because the sequence by
        /// itself cannot signal an error.
        /// </summary>
        bool ReadingDongleInfoFailed { get; }

    }

}
