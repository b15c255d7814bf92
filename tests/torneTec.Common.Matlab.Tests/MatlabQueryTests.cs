/*
 * Tests the MATLAB query from InstallServiceProvider. It covers local installations found through
 * uninstall entries, the active MATLAB found through COM registration, numeric version comparison,
 * and the MATLAB of a classic installation found through a master setup entry. Each test gets a
 * fresh StandInMachine, which Dispose releases.
 */
using System;
using Microsoft.Win32;
using Xunit;

namespace torneTec.Common.Matlab.Tests
{
    public sealed class MatlabQueryTests : IDisposable
    {
        private readonly StandInMachine machine = new StandInMachine();
        private readonly IMatlabQuery query = new InstallServiceProvider().CreateMatlabQuery();

        public void Dispose()
        {
            this.machine.Dispose();
        }

        [Fact]
        public void GetLocalMatlabInstallations_UninstallEntry_ListsExistingFolderOnly()
        {
            // The location is registered with a trailing backslash, yet the root is expected
            // without it under both platform filters.
            this.machine.RegisterMatlab(this.machine.MatlabRoot + @"\");

            Assert.Contains(this.machine.MatlabRoot, this.query.GetLocalMatlabInstallations(MatlabPlatformFilter.MatlabX64));
            Assert.Contains(this.machine.MatlabRoot, this.query.GetLocalMatlabInstallations(MatlabPlatformFilter.MatlabX86));

            this.machine.RegisterMatlab(this.machine.MatlabRoot + "-removed");
            // An uninstall entry whose folder does not exist is left out.
            Assert.DoesNotContain(this.machine.MatlabRoot + "-removed", this.query.GetLocalMatlabInstallations(MatlabPlatformFilter.MatlabX64));
        }

        [Fact]
        public void ActiveMatlab_ComServerOfInstalledMatlab_ReturnsItsRoot()
        {
            this.machine.RegisterMatlab(this.machine.MatlabRoot);
            // An uninstall entry alone gives an empty string, because no COM server is registered
            // yet.
            Assert.Equal(string.Empty, this.query.ActiveMatlab());

            // The chain runs from CurVer to a versioned ProgID, then to its CLSID, then to the
            // LocalServer32 command line. The root must come back with bin\win64\matlab.exe, the
            // /MLAutomation switch and the trailing space all stripped.
            Registry.ClassesRoot.CreateSubKey(@"Matlab.Application\CurVer").SetValue(string.Empty, "Matlab.Application.Test");
            Registry.ClassesRoot.CreateSubKey(@"Matlab.Application.Test\CLSID").SetValue(string.Empty, "{00000000-0000-0000-0000-00000000feed}");
            Registry.ClassesRoot.CreateSubKey(@"CLSID\{00000000-0000-0000-0000-00000000feed}\LocalServer32")
                .SetValue(string.Empty, this.machine.MatlabRoot + @"\bin\win64\matlab.exe /MLAutomation ");

            Assert.Equal(this.machine.MatlabRoot, this.query.ActiveMatlab());
        }

        [Fact]
        public void VersionCompare_NumericParts_ComparedAsNumbersWithMissingPartsZero()
        {
            // Parts are compared as numbers, so 9.10 is greater than 9.9. A missing part counts as
            // 0, so 9.5 equals 9.5.0 and is not greater. 9.4.9 is less than 9.5 because the second
            // part decides first.
            Assert.True(this.query.IsSourceVersionGreaterDestinationVersion("9.10", "9.9"));
            Assert.False(this.query.IsSourceVersionGreaterDestinationVersion("9.5", "9.5.0"));
            Assert.False(this.query.IsSourceVersionGreaterDestinationVersion("9.4.9", "9.5"));
            Assert.True(this.query.AreVersionsEqual("9.5", "9.5.0"));
            Assert.False(this.query.AreVersionsEqual("9.5", "9.6"));
            Assert.True(this.query.IsValidVersion("8.3.0.532"));
            Assert.False(this.query.IsValidVersion("R2018b"));
        }

        [Fact]
        public void VersionCompare_InvalidVersionString_Throws()
        {
            // An invalid version is reported as InstallServiceException wrapping an
            // ArgumentException, and an empty string also throws.
            var greater = Assert.Throws<InstallServiceException>(() => this.query.IsSourceVersionGreaterDestinationVersion("9.5", "R2018b"));
            Assert.IsType<ArgumentException>(greater.InnerException);
            Assert.Throws<InstallServiceException>(() => this.query.AreVersionsEqual(string.Empty, "9.5"));
        }

        [Fact]
        public void GetMatlabInstallationForClassicTornetecInstallation_MasterSetupEntry_ReturnsMatlabDir()
        {
            string setRoot = this.machine.CreateInstallationSet("classic", "Classic", null);
            // The entry stores the set path with a trailing slash, yet the lookup must still match
            // the root without it. A folder with no entry returns false.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(StandInMachine.MasterSetupKey + @"\RLS2018\Set1"))
            {
                key.SetValue("torneTecPath", setRoot + "/");
                key.SetValue("MatlabDir", this.machine.MatlabRoot);
            }

            Assert.True(this.query.GetMatlabInstallationForClassicTornetecInstallation(setRoot, out string matlabRoot));
            Assert.Equal(this.machine.MatlabRoot, matlabRoot);
            Assert.False(this.query.GetMatlabInstallationForClassicTornetecInstallation(this.machine.Root, out _));
        }
    }
}
