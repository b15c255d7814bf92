using System.Runtime.InteropServices;

namespace torneTec.SessionManagerInterfaces.Services
{
    /// <summary>
    /// The service provides an API to register/unregister COM servers at 
    /// platform level without elevation. If the component is already registered
    /// this method returns immediately with success. The method call is blocked 
    /// while registration is in progress. The component is exported by the type 
    /// library interface IRegistryComServer in the registry file RegistryComServer.dll.
    /// Registration of a file-based server is transparent (the file extension 
    /// decides whether it is a Itserver, exe, or dll), registration of a \
    /// package-based COM server must be done by calling RegisterCOMServer (package based). 
    /// </summary>
    /// <example>
    /// RegistryComService is an example of file based registration.
    /// ex - IRegistryComServer.RegisterComServer(ExecutableDir + "RegistryCOMServer.dll");
    /// MyHmisAutomationServer is an example for package-based registration
    /// RegisterComServer(ExecutableDir + "MyHmisAutomationServer.dll");
    /// </example>
    /// 
    public interface IComRegistration64
    {
        /// <summary>
        /// Determines whether the given automation server is active or not and registered
        /// to the given path.
        /// </summary>
        /// <param name="progID">Programmatic Identifier of the automation server.</param>
        /// <param name="myAutomationServerPath">Path where the automation server should reside.</param>
        /// <returns>True if the server is active and it resides in the given path.</returns>
        bool IsAutomationServerActive(string progID, string myAutomationServerPath);

        /// <summary>
        /// Unregisters a MyHmis automation server identified by its programmatic id that must also be
        /// contained in the manifest.
        /// </summary>
        /// <param name="progid">Programmatic identifier.</param>
        void UnregisterProgID(string progid);

        /// <summary>
        /// Registers a COM server. The registration process is transparent, that means that 
        /// you need not to care about registering an automation server or a COM server. Both
        /// can be registered by this method. However, if you register a COM server by this method
        /// you will not get information back on which ProgIDs have been registered or what
        /// changes have been done by the registration which is important for automation servers.
        /// The MyHmis automation server needs this information to keep track.
        /// </summary>
        /// <param name="server">Path to the file</param>
        /// <remarks>
        /// A COM server file can have the following extensions:
        /// .exe, .dll, .itserver (Interface Technologies File server). 
        /// In case of a .dll, the process attempts LoadLibrary and fails if the
        /// function needed for registration (LIBNAME_DllRegisterServerFunc in Interfaces::gsRegistryComServerTypeLibName,
        /// default is DllRegisterServer) is not contained. For .itserver format, see the type library
        /// gsRegistryComServerTypeLibName of RegistryComServer.dll for information about this format.
        /// </remarks>
        void RegisterComServer(string server);
    }
}
