using torneTec.Common.Matlab.Implementation;

namespace torneTec.Common.Matlab
{
    /// <summary>
    /// Creates the MATLAB query and the MATLAB install service
    /// </summary>
    public class InstallServiceProvider
    {
        /// <summary>
        /// Creates an object to query the installed MATLAB versions
        /// </summary>
        /// <returns>The MATLAB query</returns>
        public IMatlabQuery CreateMatlabQuery()
        {
            return new MatlabQuery();
        }

        /// <summary>
        /// Creates the install service for the MATLAB installation in the specified folder
        /// </summary>
        /// <param name="matlabRoot">The root folder of the MATLAB installation</param>
        /// <returns>The install service</returns>
        public IInstallService CreateInstallService(string matlabRoot)
        {
            return new InstallService(matlabRoot);
        }
    }
}
