/*
 * Tests the install service returned by InstallServiceProvider against a MATLAB folder tree that
 * StandInMachine builds. xUnit creates a new class instance per test, so each test gets its own
 * StandInMachine, which Dispose releases. A test may delete or overwrite files in the tree without
 * affecting the next test. The areas covered are verification and its reasons, version strings
 * from contents.m files, paths, search paths and adding and removing the start hook.
 */
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace torneTec.Common.Matlab.Tests
{
    /// <summary>
    /// Parallel test runs are switched off for the assembly because tests change process-wide
    /// state, such as the CommonProgramW6432 environment variable.
    /// </summary>
    public sealed class InstallServiceTests : IDisposable
    {
        private readonly StandInMachine machine = new StandInMachine();

        public void Dispose()
        {
            this.machine.Dispose();
        }

        /// <summary>
        /// A new service is created per call, and tests change the tree before calling this.
        /// </summary>
        private IInstallService Create()
        {
            return new InstallServiceProvider().CreateInstallService(this.machine.MatlabRoot);
        }

        [Fact]
        public void VerifyMatlabInstallation_StubTree_IsValid()
        {
            IInstallService service = this.Create();

            Assert.True(service.VerifyMatlabInstallation());
            Assert.Equal(string.Empty, service.InvalidMatlabInstallationReason);
        }

        /// <summary>
        /// Each case breaks the tree in one way and expects its reason text. The cases remove
        /// matlabrc.m, remove the only matlab.exe under bin/win64, add a second one under
        /// bin/win32, or give contents.m a version that is not numeric. AddDsMatlabHook must then
        /// throw.
        /// </summary>
        [Theory]
        [InlineData("matlabrc", "is missing")]
        [InlineData("exe", "No MATLAB executable")]
        [InlineData("both exe", "Both 32- and 64-bit")]
        [InlineData("contents", "unknown format")]
        public void VerifyMatlabInstallation_BrokenTree_IsInvalidWithReason(string broken, string reason)
        {
            switch (broken)
            {
                case "matlabrc":
                    File.Delete(this.machine.MatlabFile("toolbox/local/matlabrc.m"));
                    break;
                case "exe":
                    File.Delete(this.machine.MatlabFile("bin/win64/matlab.exe"));
                    break;
                case "both exe":
                    Directory.CreateDirectory(this.machine.MatlabFile("bin/win32"));
                    File.WriteAllText(this.machine.MatlabFile("bin/win32/matlab.exe"), string.Empty);
                    break;
                default:
                    // This branch handles "contents", and any other value would land here too.
                    File.WriteAllText(this.machine.MatlabFile("toolbox/matlab/general/contents.m"), "% MATLAB\n% Version unknown\n");
                    break;
            }

            IInstallService service = this.Create();

            Assert.False(service.VerifyMatlabInstallation());
            Assert.Contains(reason, service.InvalidMatlabInstallationReason);
            Assert.Throws<InstallServiceException>(() => service.AddDsMatlabHook());
        }

        [Fact]
        public void VersionStrings_StubTree_AreReadFromContentsFiles()
        {
            IInstallService service = this.Create();

            // Each product has three forms. Short is the bare number such as 9.5, Normal adds the
            // product name and "Version", and Long also adds the release in parentheses and the
            // rest of the contents.m line. MatlabRelease is the text inside the parentheses.
            Assert.Equal("9.5", service.MatlabVersionShort);
            Assert.Equal("MATLAB Version 9.5", service.MatlabVersionNormal);
            Assert.Equal("MATLAB Version 9.5 (R2018b) 24-Aug-2018", service.MatlabVersionLong);
            Assert.Equal("R2018b", service.MatlabRelease);
            Assert.Equal("Simulink Version 9.2 (R2018b) 24-Aug-2018", service.SimulinkVersionLong);
            Assert.Equal("Stateflow Version 9.2", service.StateflowVersionNormal);
            Assert.Equal("9.0", service.RealTimeWorkshopVersionShort);
            Assert.Equal("Simulink Coder Version 9.0 (R2018b) 24-Aug-2018", service.RealTimeWorkshopVersionLong);
        }

        [Fact]
        public void RealTimeWorkshopVersion_RtwContentsPresent_WinsOverCoderContents()
        {
            // A contents.m under toolbox/rtw/rtw takes precedence over the Simulink Coder one, so
            // Normal becomes "Real-Time Workshop Version 7.3".
            Directory.CreateDirectory(this.machine.MatlabFile("toolbox/rtw/rtw"));
            File.WriteAllText(this.machine.MatlabFile("toolbox/rtw/rtw/contents.m"), "% Real-Time Workshop\n% Version 7.3 (R2009a) 15-Jan-2009\n");

            Assert.Equal("Real-Time Workshop Version 7.3", this.Create().RealTimeWorkshopVersionNormal);
        }

        [Fact]
        public void Paths_StubTree_AreRootPlatformBinAndLocal()
        {
            // Registration is what makes IsLocalInstallation true here, and the next test expects
            // false without it.
            this.machine.RegisterMatlab(this.machine.MatlabRoot);
            IInstallService service = this.Create();

            Assert.Equal(this.machine.MatlabRoot, service.MatlabRootFullPath);
            // The expected string mixes separators: the root as given, then "/bin\win64". The
            // assertion therefore checks exact string building, not a normalized path.
            Assert.Equal(this.machine.MatlabRoot + @"/bin\win64", service.PlatformSpecificBinPath);
            Assert.Equal(string.Empty, service.MatlabBinPath);
            Assert.True(service.IsNative64Bit);
            Assert.True(service.IsLocalInstallation);
        }

        [Fact]
        public void IsLocalInstallation_NotRegistered_IsFalse()
        {
            Assert.False(this.Create().IsLocalInstallation);
        }

        [Fact]
        public void GetMatlabSearchPaths_StubPathdef_ReturnsEntriesBelowMatlabRoot()
        {
            var paths = this.Create().GetMatlabSearchPaths();

            // The stub pathdef yields five entries, each prefixed with the root and using
            // backslashes. Only the first and last entries are checked.
            Assert.Equal(5, paths.Count);
            Assert.Equal(this.machine.MatlabRoot + @"\toolbox\matlab\general", paths[0]);
            Assert.Equal(this.machine.MatlabRoot + @"\toolbox\coder\simulinkcoder", paths[4]);
        }

        [Fact]
        public void AddAndRemoveHook_StubTree_ChangesAndRestoresMatlabrc()
        {
            string matlabrc = this.machine.MatlabFile("toolbox/local/matlabrc.m");
            string original = File.ReadAllText(matlabrc);
            IInstallService service = this.Create();

            Assert.True(service.CanAddDsMatlabHook);
            service.AddDsMatlabHook();
            // Adding the hook a second time must not insert a second block, and the exact
            // comparison below proves there is only one.
            service.AddDsMatlabHook();

            string hooked = File.ReadAllText(matlabrc);
            Assert.True(service.IsDSMatlabHookInstalled);
            Assert.True(service.CanRemoveDsMatlabHook);
            // The block is appended after the original text between begin and end comment lines.
            // RemoveDsMatlabHook must then restore the original exactly and delete the hook
            // script.
            Assert.Equal(original + "% --- torneTec MATLAB integration: begin ---\nrehash toolboxcache;\ndspacerc;\n% --- torneTec MATLAB integration: end ---\n", hooked);
            Assert.True(File.Exists(this.machine.MatlabFile("toolbox/local/dspacerc.m")));
            Assert.Equal(string.Empty, service.MatlabHookStatus);

            service.RemoveDsMatlabHook();

            Assert.False(service.IsDSMatlabHookInstalled);
            Assert.Equal(original, File.ReadAllText(matlabrc));
            Assert.False(File.Exists(this.machine.MatlabFile("toolbox/local/dspacerc.m")));
        }

        [Fact]
        public void AddHook_NewerHookInMatlab_IsNotOverwritten()
        {
            string installed = this.machine.MatlabFile("toolbox/local/dspacerc.m");
            // A hook script that already has revision 2.0 in MATLAB must stay unchanged after
            // AddDsMatlabHook.
            File.WriteAllText(installed, "% $Revision: 2.0 $\n");

            this.Create().AddDsMatlabHook();

            Assert.Equal("% $Revision: 2.0 $\n", File.ReadAllText(installed));
        }

        [Fact]
        public void Hook_ErrorPaths_AreReported()
        {
            IInstallService service = this.Create();
            service.AddDsMatlabHook();

            Assert.False(service.CanAddDsMatlabHook);
            // Once the hook is installed, the refusal reason appears in
            // InvalidMatlabInstallationReason.
            Assert.Contains("already installed", service.InvalidMatlabInstallationReason);

            service.RemoveDsMatlabHook();
            // Pointing CommonProgramW6432 at a folder that does not exist leaves no hook source.
            // The status then names the hook script, and AddDsMatlabHook throws.
            Environment.SetEnvironmentVariable("CommonProgramW6432", Path.Combine(this.machine.Root, "missing"));

            Assert.False(service.CanAddDsMatlabHook);
            Assert.Contains("dspacerc.m", service.MatlabHookStatus);
            var missingSource = Assert.Throws<InstallServiceException>(() => service.AddDsMatlabHook());
            Assert.Contains("source file of the MATLAB hook", missingSource.Message);

            File.Delete(this.machine.MatlabFile("toolbox/local/matlabrc.m"));
            // The service is reused, so the status must reflect the deleted matlabrc.m without a
            // new instance.
            Assert.Contains("matlabrc.m", service.MatlabHookStatus);
        }

        [Fact]
        public void EnsureTorneTecIntegration_StubTree_InstallsHook()
        {
            // This is called with only the MATLAB root, yet it must leave the hook installed.
            Implementation.MatlabIntegrationInfo.EnsureTorneTecIntegration(this.machine.MatlabRoot);

            Assert.True(this.Create().IsDSMatlabHookInstalled);
        }
    }
}
