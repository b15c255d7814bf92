using Microsoft.Win32;

namespace torneTec.SessionManagerInterfaces.Services
{
    /// <summary>
    /// The service methods of this interface work independent of the bit-level of
    /// the process calling the methods.
    /// The service allows access to the registry for a product without the need
    /// to manually decide whether to use the 32 bit or the 64 bit registry. 
    /// Only a few properties (like Is64BitOperatingSystem) and methods that do not 
    /// require direct access to the registry are available in this interface.
    /// </summary>
    public interface IEnvironmentAccess32 : IEnvironmentInfo
    {
        /// <summary>
        /// The ProgramFiles directory on the system. This reflects the directory
        /// that normal 32bit processes think is Program Files.
        /// </summary>
        string ProgramFiles { get; }

        /// <summary>
        /// The CommonProgramFiles directory on the system. This reflects the 
        /// directory that the normal 32bit procsses think is CommonProgramFiles (X86).
        /// </summary>
        string CommonProgramFiles { get; }

        /// <summary>
        /// The System directory on the system. Same as sm.Environment.SystemDirectory
        /// This reflects the directory that the normal 32bit procsses think is 
        /// the system directory.
        /// </summary>
        string System { get; }

        /// <summary>
        /// Opens a key for reading or writing that exactly reflects the location 
        /// that the registry disectory has for 32bit processes (which are processes
        /// that are not running in native 64 bit mode). Accessing this registry
        /// node will always access the 32 bit nodes correctly.
        /// </summary>
        /// <example>
        /// The DirectorY HKLM\Software\torneTec in the 64 bit registry must be
        /// accessed via HKLM\Software\Wow6432Node\torneTec\. This is handled internally
        /// by the implementation of this method.
        /// </example>
        /// <param name="baseKey">
        /// HKLM or HKCU typically.
        /// </param>
        /// <param name="subKey">The registry subkey to open.</param>
        /// <returns>The appropriate key in the 32 bit registry.</returns>
        RegistryKey OpenRegistryKey(RegistryHive baseKey, string subKey);
    }

    /// <summary>
    /// The service methods of this interface work independent of the bit-level of
    /// the process calling the methods.
    /// The service allows access to the registry for a product without the need
    /// to manually decide whether to use the 32 bit or the 64 bit registry. 
    /// Only a few properties (like Is64BitOperatingSystem) and methods that do not 
    /// require direct access to the registry are available in this interface.
    /// </summary>
    public interface IEnvironmentAccess64 : IEnvironmentInfo
    {
        /// <summary>
        /// The ProgramFiles directory on the system. This reflects the directory
        /// that normal 32bit processes think is Program Files.
        /// </summary>
        string ProgramFiles { get; }

        /// <summary>
        /// The CommonProgramFiles directory on the system. This reflects the 
        /// directory that the normal 32bit procsses think is CommonProgramFiles (X86).
        /// </summary>
        string CommonProgramFiles { get; }

        /// <summary>
        /// The System directory on the system. Same as sm.Services.EnvironmentAccess.SystemDirectory
        /// This reflects the directory that the normal 32bit procsses think is 
        /// the system directory.
        /// </summary>
        string System { get; }

        /// <summary>
        /// Opens a key for reading or writing that exactly reflects the location 
        /// that the registry disectory has for 32bit processes (which are processes
        /// that are not running in native 64 bit mode). Accessing this registry
        /// node will always access the 32 bit nodes correctly.
        /// </summary>
        /// <example>
        /// The DirectorY HKLM\Software\torneTec in the 64 bit registry must be
        /// accessed via HKLM\Software\Wow6432Node\torneTec\. This is handled internally
        /// by the implementation of this method.
        /// </example>
        /// <param name="baseKey">
        /// HKLM or HKCU typically.
        /// </param>
        /// <param name="subKey">The registry subkey to open.</param>
        /// <returns>The appropriate key in the 32 bit registry.</returns>
        RegistryKey OpenRegistryKey(RegistryHive baseKey, string subKey);
    }
}
