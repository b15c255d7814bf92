/*
 * Defines the enums shared by these contracts. Every member has an explicit value, so the stored
 * or compared numbers do not depend on declaration order.
 */
namespace torneTec.SessionManagerInterfaces.Enums
{
    /// <summary>
    /// Kind of an extension.
    /// </summary>
    public enum ExtensionKind
    {
        /// <summary>
        /// Undefined is 0 and is therefore the value of an uninitialised ExtensionKind.
        /// </summary>
        Undefined = 0,
        Hotfix = 1,
        Patch = 2,
        ServicePack = 3,
    }

    /// <summary>
    /// Kind of an InstallationSet.
    /// </summary>
    public enum InstallationSetKind
    {
        Undefined = 0,
        Custom = 1,
        Application = 2,
        torneTec = 3,
        RCP_HIL = 4,
        TargetLink = 5,
        ModelCompare = 6,
        /// <summary>
        /// Values are not declared in numeric order (8 comes before 7, and 20 sits among the
        /// teens), so check the highest used value, 31 for HelpDesk, before adding a member.
        /// </summary>
        TargetLinkBS = 8,
        SystemDesk = 7,
        ControlDeskNG = 9,
        GlobalResource = 20,
        RealTimeTesting = 10,
        DsOffSim = 11,
        DsPythonExtensions = 12,
        AutomationDesk = 13,
        DsHILAPIDOTNET = 14,
        DCIGSIConfigurationPackage = 17,
        SYNECT = 15,
        ECUFlashProgrammingTool = 18,
        VEOS = 16,
        AUD_DOORSConnectAndSync = 19,
        DSCanAPI = 21,
        FirmwareArchives = 22,
        FirmwareManager = 23,
        MCD3Client = 24,
        SYNECTServer = 25,
        SYNECTTestExecuter = 26,
        MATLABCompatibilitySolution = 27,
        VariableEditor = 28,
        Profiler = 29,
        ContainerManager = 30,
        HelpDesk = 31,
    }

    /// <summary>
    /// Support state of a MATLAB version.
    /// </summary>
    public enum MatlabVersionSupport
    {
        NotSupported = 0,
        NotOfficiallySupported = 1,
        Supported = 2,
    }

    /// <summary>
    /// The MATLAB platforms that an InstallationSet supports.
    /// </summary>
    public enum MlPlatformSupport
    {
        /// <summary>
        /// Initial, Error and None all equal 0, so they cannot be told apart at runtime, and
        /// ToString on 0 may yield any of the three names.
        /// </summary>
        Initial = 0,
        Error = 0,
        None = 0,
        Ml32 = 1,
        Ml64 = 2,
        /// <summary>
        /// The value 3 equals Ml32 | Ml64 (1 | 2), although the enum has no Flags attribute.
        /// </summary>
        Ml3264 = 3,
        IdenticalInstallationSet = 4,
    }

    /// <summary>
    /// Bitness of the operating system.
    /// </summary>
    public enum PlatformType
    {
        OperatingSystem32Bit = 0,
        OperatingSystem64Bit = 1,
    }
}
