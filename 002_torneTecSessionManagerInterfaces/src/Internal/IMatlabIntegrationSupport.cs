using System.Runtime.InteropServices;

namespace torneTec.SessionManagerInterfaces.Internal
{
    /// <summary>
    /// Several script operations of the zip installer require access to the path where a product installs its <br />
    /// MATLAB integration files for a specific MATLAB version. The product does normally not know that path. <br />
    /// This interface is used to reteive this path from any product service (i.e. the InstallationSet service). <br/>
    /// Use 32bit path formats in this interface, like C:\Program Files (x86) instead of  C:\Program Files <br/>
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IMatlabIntegrationSupport
    {
        /// <summary>
        /// Retrieve Product Config Path
        /// </summary>
        /// <param name="matlabRootPath">Full matlab root path directory</param>
        /// <returns>Product config path</returns>
        string GetProductConfigPath(string matlabRootPath);
    }
}
