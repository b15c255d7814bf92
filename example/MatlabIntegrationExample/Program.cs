/*
 * Runs one pass over the MATLAB integration API for a MATLAB folder and an installation set folder
 * given on the command line. Main first writes the registry entries and XML files the library
 * reads. Run then verifies the installation, prints its versions and paths, adds and removes the
 * start hook, calls the query and the version comparison, and finally saves and rereads the
 * integration. Library errors arrive as InstallServiceException, Run rewraps them as
 * SessionManagerException, and Main turns those into exit code 1. The finally block deletes the
 * keys and the folder again on success and on any exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using torneTec.Common.Matlab;
using torneTec.Common.Matlab.Implementation;
using torneTec.SessionManagerInterfaces.Exceptions;

namespace MatlabIntegrationExample
{
    /// <summary>
    /// Example: checks a MATLAB installation, installs the torneTec start hook into it and integrates it with an installation set.
    /// Usage: MatlabIntegrationExample.exe &lt;MATLAB root&gt; &lt;installation set root&gt; &lt;version&gt; &lt;version&gt;
    /// </summary>
    public static class Program
    {
        private const string UninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\MATLAB R2018b";
        /// <summary>
        /// The path names Wow6432Node explicitly. Its InstallationRoot value is set to the
        /// installation set root from the command line.
        /// </summary>
        private const string InstanceKey = @"SOFTWARE\Wow6432Node\torneTec\InstallationInformation\InstallationInstances\Example";

        public static int Main(string[] args)
        {
            if (args.Length != 4)
            {
                Console.WriteLine("Usage: MatlabIntegrationExample <MATLAB root> <installation set root> <version> <version>");
                // This return comes before any registry or file change, so there is nothing to
                // clean up here.
                return 2;
            }

            string matlabRoot = args[0];
            string setRoot = args[1];
            // This call sits outside the try, so CleanUpStandInMachine only runs once setup has
            // finished.
            SetUpStandInMachine(matlabRoot, setRoot);
            try
            {
                // The last two arguments are used only by the version comparison, and they must be
                // numeric strings such as 9.5.
                Run(matlabRoot, setRoot, args[2], args[3]);
                return 0;
            }
            catch (SessionManagerException e)
            {
                Console.WriteLine("Failed: " + e.Message);
                return 1;
            }
            finally
            {
                CleanUpStandInMachine();
            }
        }

        /// <summary>
        /// Every InstallServiceException is rewrapped with the original kept as the inner
        /// exception, so Main has one exception type to catch.
        /// </summary>
        private static void Run(string matlabRoot, string setRoot, string version1, string version2)
        {
            try
            {
                InstallServiceProvider provider = new InstallServiceProvider();

                // 1. verify the installation
                IInstallService installService = provider.CreateInstallService(matlabRoot);
                // InvalidMatlabInstallationReason is empty when verification passes and names the
                // failing check otherwise. The tests show that AddDsMatlabHook throws on an
                // invalid tree.
                if (!installService.VerifyMatlabInstallation())
                {
                    throw new SessionManagerException("Invalid MATLAB installation: " + installService.InvalidMatlabInstallationReason);
                }

                // 2. versions and paths
                Console.WriteLine("MATLAB:    {0} | {1} | {2}", installService.MatlabVersionShort, installService.MatlabVersionNormal, installService.MatlabVersionLong);
                Console.WriteLine("Simulink:  {0} | {1} | {2}", installService.SimulinkVersionShort, installService.SimulinkVersionNormal, installService.SimulinkVersionLong);
                Console.WriteLine("Stateflow: {0} | {1} | {2}", installService.StateflowVersionShort, installService.StateflowVersionNormal, installService.StateflowVersionLong);
                Console.WriteLine("RTW:       {0} | {1} | {2}", installService.RealTimeWorkshopVersionShort, installService.RealTimeWorkshopVersionNormal, installService.RealTimeWorkshopVersionLong);
                Console.WriteLine("Release: {0}", installService.MatlabRelease);
                Console.WriteLine("Root: {0}, bin: {1}, platform bin: {2}", installService.MatlabRootFullPath, installService.MatlabBinPath, installService.PlatformSpecificBinPath);
                Console.WriteLine("64-bit: {0}, local installation: {1}", installService.IsNative64Bit, installService.IsLocalInstallation);
                Console.WriteLine("Search paths: " + string.Join(", ", installService.GetMatlabSearchPaths()));

                // 3. the start hook
                if (installService.CanAddDsMatlabHook)
                {
                    installService.AddDsMatlabHook();
                }
                Console.WriteLine("Hook added: installed={0}, problems: '{1}'", installService.IsDSMatlabHookInstalled, installService.MatlabHookStatus);
                installService.RemoveDsMatlabHook();
                Console.WriteLine("Hook removed: installed={0}, problems: '{1}'", installService.IsDSMatlabHookInstalled, installService.MatlabHookStatus);

                // 4. the MATLAB query
                IMatlabQuery query = provider.CreateMatlabQuery();
                Console.WriteLine("Local MATLAB installations: " + string.Join(", ", query.GetLocalMatlabInstallations(MatlabPlatformFilter.MatlabX86 | MatlabPlatformFilter.MatlabX64)));
                Console.WriteLine("Active MATLAB: " + query.ActiveMatlab());
                // A release name such as R2018b makes either call throw InstallServiceException,
                // and that ends as exit code 1.
                Console.WriteLine("{0} > {1}: {2}, equal: {3}", version1, version2,
                    query.IsSourceVersionGreaterDestinationVersion(version1, version2), query.AreVersionsEqual(version1, version2));

                // 5. the integration with the installation set
                MatlabIntegrationInfo info = new MatlabIntegrationInfo();
                // SetIntegrated, SetPreferredMatlabInstallation and SaveChanges throw unless the
                // instance was initialized for write access.
                info.InitializeForWriteAccess();
                Console.WriteLine("Installation sets: " + string.Join(", ", info.InstallationSets));
                info.SetIntegrated(setRoot, matlabRoot);
                info.SetPreferredMatlabInstallation(setRoot, matlabRoot);
                // Nothing is persisted before SaveChanges. The tests show it also installs the
                // hook into the integrated MATLAB, so the hook status printed below can read true
                // after RemoveDsMatlabHook.
                info.SaveChanges();

                // A new read-access instance shows what was saved, not the in-memory state of
                // info.
                MatlabIntegrationInfo readBack = new MatlabIntegrationInfo();
                readBack.InitializeForReadAccess();
                Console.WriteLine("Integrated: {0}, preferred MATLAB: {1}, hook installed: {2}", readBack.IsIntegrated(setRoot, matlabRoot),
                    readBack.GetPreferredMatlabInstallation(setRoot), installService.IsDSMatlabHookInstalled);
            }
            catch (InstallServiceException e)
            {
                throw new SessionManagerException(e.Message, e);
            }
        }

        /// <summary>
        /// Writes what a MATLAB and a torneTec installer would have written on Windows: the uninstall entry of MATLAB, the
        /// installation set instance and the COM server of MATLAB in the registry, and the folders of the integration files.
        /// </summary>
        private static void SetUpStandInMachine(string matlabRoot, string setRoot)
        {
            SetValues(Registry.LocalMachine, UninstallKey, new Dictionary<string, string> { { "DisplayName", "MATLAB R2018b" }, { "InstallLocation", matlabRoot } });
            SetValues(Registry.LocalMachine, InstanceKey, new Dictionary<string, string> { { "InstallationRoot", setRoot } });
            // These three keys form a COM lookup chain. The ProgID names a versioned ProgID
            // through CurVer, that ProgID names a CLSID, and LocalServer32 holds the matlab.exe
            // command line under the MATLAB root. string.Empty as the value name writes the
            // default value of each key.
            SetValues(Registry.ClassesRoot, @"Matlab.Application\CurVer", new Dictionary<string, string> { { string.Empty, "Matlab.Application.9.5" } });
            SetValues(Registry.ClassesRoot, @"Matlab.Application.9.5\CLSID", new Dictionary<string, string> { { string.Empty, "{00000000-0000-0000-0000-000000000095}" } });
            SetValues(Registry.ClassesRoot, @"CLSID\{00000000-0000-0000-0000-000000000095}\LocalServer32",
                new Dictionary<string, string> { { string.Empty, matlabRoot + @"\bin\win64\matlab.exe /MLAutomation" } });

            // Each XML file starts as an empty root element, so the integration data and the
            // custom set list read as empty rather than missing.
            string commonAppData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "torneTec");
            Directory.CreateDirectory(Path.Combine(commonAppData, "MatlabIntegration"));
            File.WriteAllText(Path.Combine(commonAppData, "MatlabIntegration", "MatlabIntegration.xml"), "<MatlabIntegrationInfo />");
            Directory.CreateDirectory(Path.Combine(commonAppData, "CustomInstallationSets"));
            File.WriteAllText(Path.Combine(commonAppData, "CustomInstallationSets", "CustomInstallationSets.xml"), "<CustomInstallationSets />");
        }

        /// <summary>
        /// CreateSubKey opens the key or creates it together with any missing parents. A value that
        /// already exists under the same name is overwritten.
        /// </summary>
        private static void SetValues(RegistryKey hive, string keyPath, Dictionary<string, string> values)
        {
            using (RegistryKey key = hive.CreateSubKey(keyPath))
            {
                foreach (KeyValuePair<string, string> value in values)
                {
                    key.SetValue(value.Key, value.Value);
                }
            }
        }

        private static void CleanUpStandInMachine()
        {
            // With false, DeleteSubKeyTree ignores keys that do not exist. The recursive
            // Directory.Delete also removes whatever the library wrote under the torneTec folder.
            Registry.LocalMachine.DeleteSubKeyTree(UninstallKey, false);
            Registry.LocalMachine.DeleteSubKeyTree(InstanceKey, false);
            Registry.ClassesRoot.DeleteSubKeyTree(@"Matlab.Application", false);
            Registry.ClassesRoot.DeleteSubKeyTree(@"Matlab.Application.9.5", false);
            Registry.ClassesRoot.DeleteSubKeyTree(@"CLSID\{00000000-0000-0000-0000-000000000095}", false);
            Directory.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "torneTec"), true);
        }
    }
}
