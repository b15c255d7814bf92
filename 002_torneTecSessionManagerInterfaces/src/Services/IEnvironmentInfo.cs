using Microsoft.Win32;

namespace torneTec.SessionManagerInterfaces.Services
{
    /// <summary>
    /// The service allows access to the registry for a product without the need
    /// to manually decide whether to use the 32 bit or the 64 bit registry. It
    /// should use the specialized service interfaces (IEnvironmentAccess32 or
    /// IEnvironmenAccess64)that  are provided in 32 and 64 bit processes. Only
    /// a few properties (like Is64BitOperatingSystem) and methods that do not 
    /// require direct access to the registry are available in this interface.
    /// </summary>
    public interface IEnvironmentInfo
    {
        /// <summary>
        /// Determines wheter the operating system is 64 bit or not.
        /// </summary>
        bool Is64BitOperatingSystem { get; }

        /// <summary>
        /// Determines whether the process is running in 64 bit mode or not.
        /// </summary>
        bool Is64BitProcess { get; }
    }
}
