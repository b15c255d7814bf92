using System;

namespace torneTec.SessionManagerInterfaces.Support
{
    /// <summary>
    /// This interface gives access to support information collection on the
    /// API. If the IProductSupport interface is available for the 
    /// installed products for all referenced InstallationSets then the
    /// API provides support information.
    /// 
    /// Using this interface does not require IServiceProvider.
    /// </summary>
    public interface ISupportPluginAccess
    {
        /// <summary>
        /// The support plugin object is IRegistryInfoService plugin interface of the support maneger.
        /// </summary>
        ISupportPlugin SupportPlugin { get; }
    }
}
