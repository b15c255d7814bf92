namespace torneTec.SessionManagerInterfaces.Plugins
{
    /// <summary>
    /// Interface with information needed by the MATLAB version support solution to integrate a 
    /// product into the shall not block farm. The MATLAB version support plugin must implement this 
    /// interface.
    /// </summary>
    public interface IMatlabDependentProduct
    {
        /// <summary>
        /// Retrieve the product configuration folder.
        /// </summary>
        string GetProductConfigurationFolder();
    }
}
