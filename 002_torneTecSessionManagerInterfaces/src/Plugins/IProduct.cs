/*
 * Plugin-side product contract that exposes run state, a startup check and open-ended information
 * queries. CanStart returns an IProductStartupInfo stating whether a start is possible and, if
 * not, why. GetInformation takes an untyped query and returns an untyped object, so the caller and
 * the plugin must agree on query keys and result types. This interface shares its name with the
 * API IProduct, and code in this namespace that uses the bare name gets this one.
 */
namespace torneTec.SessionManagerInterfaces.Plugins
{
    /// <summary>
    /// The plugin interface for a product. It is the optional layer of product installation 
    /// sets in the session manager structure between installation set <see cref="IInstallationSet"/>,
    /// product <see cref="torneTec.SessionManagerInterfaces.IProduct"/>, and product extension 
    /// <see cref="torneTec.SessionManagerInterfaces.IProductExtension"/> plugin interfaces.
    /// </summary>
    public interface IProduct
    {
        /// <summary>
        /// Same name and type as IsRunning on the API IProduct, which also exposes CanStart.
        /// </summary>
        bool IsRunning { get; }

        /// <summary>
        /// This method must be called before a product can get started. 
        /// The plugin has to check whether it is possible to start the product or not 
        /// (for example, check the dongle). If not, it can return detailed information why the product cannot get started. 
        /// </summary>
        /// <returns>
        ///  Interface with 2 boolean properties whether it is possible to start the product or not <see cref="IProductStartupInfo"/>
        ///  and an internal reasoning if product start is not possible.
        /// </returns>
        IProductStartupInfo CanStart { get; }

        /// <summary>
        /// Additional product specific information functionality.
        /// This method can be used to request additional information from
        /// the product. If the product can respond to this information request
        /// by the specified query string it should return an instance of the
        /// requested information object. If the query is not known, it
        /// should return null.
        /// This method can be implemented by product specific session manager
        /// plugins to provide this information to the zip installer, if the
        /// product should be started from it after unpacking.
        /// </summary>
        /// <param name="query">Name of the information to query.</param>
        /// <returns>
        /// Product specific information object or null if query failed.
        /// </returns>
        object GetInformation(object query);
    }
}
