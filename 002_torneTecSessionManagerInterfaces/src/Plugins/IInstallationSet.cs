/*
 * Plugin contract that an installation set implements so the session manager can host it. The
 * session manager passes its ISessionManager to InitPlugin, after which the plugin serves products
 * by unique name, lists custom configurators and answers open-ended information queries with an
 * object or null. Inside this namespace the unqualified IProduct refers to the plugin IProduct,
 * not the API interface of the same name.
 */
using System.Collections.Generic;

namespace torneTec.SessionManagerInterfaces.Plugins
{
    /// <summary>
    /// Plugin interface for the InstallationSet of a product. 
    /// This plugin is IInstallation set from the torneTec SessionManager plugin insall sets.
    /// </summary>
    /// <remarks>
    /// The session manager creates a new instance of a plugin class for every
    /// InstallationSet in the system (and in the zip installer for starting
    /// the product), that implements this interface and calls InitPlugin on
    /// it to provide it with a service interface for accessing the API. The
    /// InstallationSet plugin must store this instance of ISessionManager
    /// internally for later use.
    /// </remarks>
    public interface IInstallationSet
    {
        /// <summary>
        /// This is the only member that receives the ISessionManager, so the other members depend
        /// on it having been called.
        /// </summary>
        void InitPlugin(ISessionManager sessionManager);

        /// <summary>
        /// Returns the plugin-side IProduct, and the contract does not say what comes back for an
        /// unknown name.
        /// </summary>
        IProduct GetProduct(string uniqueProductName);

        /// <summary>
        /// Returns a list of <see cref="ICustomConfigurator"/> objects that are available
        /// for starting at session manager level. The list might be empty.
        /// </summary>
        IEnumerable<ICustomConfigurator> CustomConfigurations { get; }

        /// <summary>
        /// Additional product specific information functionality.
        /// This method can be used to request additional information from
        /// the product. If the product can respond to this information request
        /// by the specified query string it should return an instance of the
        /// requested information object. If the query is not known, it
        /// should return null.
        /// This method can be implemented by product specific session manager
        /// plugins to provide this information to the application environment.
        /// </summary>
        /// <param name="query">Name of the information to query.</param>
        /// <returns>
        /// Product specific information object or null if query failed.
        /// </returns>
        object GetInformation(object query);
    }
}
