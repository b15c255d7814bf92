/*
 * Tests MatlabIntegrationInfo, which records which installation sets are integrated with which
 * MATLAB folders and the preferred MATLAB of each set. The constructor registers the stub MATLAB
 * so it counts as installed, and each test creates its sets through StandInMachine before
 * initializing. Initialize opens an instance for read or write access and fails the test if
 * IsProperlyInitialized is false. Write-access instances change state in memory until SaveChanges
 * persists it for later read-access instances.
 */
using System;
using System.IO;
using torneTec.Common.Matlab.Implementation;
using Xunit;

namespace torneTec.Common.Matlab.Tests
{
    public sealed class MatlabIntegrationInfoTests : IDisposable
    {
        private readonly StandInMachine machine = new StandInMachine();

        public MatlabIntegrationInfoTests()
        {
            this.machine.RegisterMatlab(this.machine.MatlabRoot);
        }

        public void Dispose()
        {
            this.machine.Dispose();
        }

        private static MatlabIntegrationInfo Initialize(bool writeAccess)
        {
            MatlabIntegrationInfo info = new MatlabIntegrationInfo();
            if (writeAccess)
            {
                info.InitializeForWriteAccess();
            }
            else
            {
                info.InitializeForReadAccess();
            }

            // The message from IsProperlyInitialized becomes the assertion message, so a failed
            // initialization shows its cause.
            Assert.True(info.IsProperlyInitialized(out _, out string message), message);
            return info;
        }

        [Fact]
        public void InstallationSets_RegistryAndCustomFile_ListsSetsThatExist()
        {
            // One set has an instance key, one is listed only in the custom file, and the custom
            // file also names a folder that does not exist. Only the two existing sets are
            // expected, in this order.
            string registered = this.machine.CreateInstallationSet("registered", "Custom", "Instance1");
            string custom = this.machine.CreateInstallationSet("custom", "Custom", null);
            this.machine.WriteCustomInstallationSets(custom, Path.Combine(this.machine.Root, "removed"));

            MatlabIntegrationInfo info = Initialize(false);

            Assert.Equal(new[] { registered, custom }, info.InstallationSets);
            // With the x64 filter the registered MATLAB is found, while the MatlabInstallations
            // property stays empty for this read-access instance.
            Assert.Equal(new[] { this.machine.MatlabRoot }, info.GetMatlabInstallations(MatlabPlatformFilter.MatlabX64));
            Assert.Empty(info.MatlabInstallations);
        }

        [Fact]
        public void SaveChanges_IntegratedAndPreferred_AreReadBackAndHookInstalled()
        {
            string setA = this.machine.CreateInstallationSet("a", "Custom", "A");
            string setB = this.machine.CreateInstallationSet("b", "Custom", "B");
            MatlabIntegrationInfo info = Initialize(true);

            info.SetIntegrated(setA, this.machine.MatlabRoot);
            info.SetIntegrated(setB, this.machine.MatlabRoot);
            // ClearIntegrated undoes the integration of set B before saving, so only set A reads
            // back as integrated and associated.
            info.ClearIntegrated(setB, this.machine.MatlabRoot);
            info.SetPreferredMatlabInstallation(setA, this.machine.MatlabRoot);
            info.SaveChanges();

            MatlabIntegrationInfo readBack = Initialize(false);
            Assert.True(readBack.IsIntegrated(setA, this.machine.MatlabRoot));
            Assert.False(readBack.IsIntegrated(setB, this.machine.MatlabRoot));
            Assert.True(readBack.IsPreferredMatlabInstallation(setA, this.machine.MatlabRoot));
            Assert.Equal(this.machine.MatlabRoot, readBack.GetPreferredMatlabInstallation(setA));
            Assert.Equal(new[] { setA }, readBack.GetAssociatedInstallationsSets(this.machine.MatlabRoot));
            // SaveChanges also installs the hook into the integrated MATLAB.
            Assert.True(new InstallServiceProvider().CreateInstallService(this.machine.MatlabRoot).IsDSMatlabHookInstalled);
        }

        /// <summary>
        /// With TargetLinkBS followed by TargetLink, integrating the second set drops the first
        /// one's integration with the same MATLAB. Two Custom sets both stay integrated.
        /// </summary>
        [Theory]
        [InlineData("TargetLinkBS", "TargetLink", false)]
        [InlineData("Custom", "Custom", true)]
        public void SaveChanges_TwoSetsOfOneKind_KeepsBothOnlyForNonExclusiveKinds(string kindA, string kindB, bool bothKept)
        {
            string setA = this.machine.CreateInstallationSet("a", kindA, "A");
            string setB = this.machine.CreateInstallationSet("b", kindB, "B");
            MatlabIntegrationInfo info = Initialize(true);

            info.SetIntegrated(setA, this.machine.MatlabRoot);
            info.SetIntegrated(setB, this.machine.MatlabRoot);
            info.SaveChanges();

            MatlabIntegrationInfo readBack = Initialize(false);
            Assert.Equal(bothKept, readBack.IsIntegrated(setA, this.machine.MatlabRoot));
            Assert.True(readBack.IsIntegrated(setB, this.machine.MatlabRoot));
        }

        [Fact]
        public void InitializeForWriteAccess_IntegrationOfUnknownMatlab_IsRemoved()
        {
            string setA = this.machine.CreateInstallationSet("a", "Custom", "A");
            // The XML names a MATLAB folder that was never registered. Read access reports it
            // unchanged, while write access removes it during initialization.
            string unknownMatlab = Path.Combine(this.machine.Root, "MATLAB", "R2017a");
            File.WriteAllText(Path.Combine(this.machine.CommonAppData, "MatlabIntegration", "MatlabIntegration.xml"),
                "<MatlabIntegrationInfo><MatlabIntegrationItem InstallationSetRoot=\"" + setA + "\" MatlabRoot=\"" + unknownMatlab + "\" IsPreferredMatlab=\"true\" /></MatlabIntegrationInfo>");

            Assert.Equal(new[] { unknownMatlab }, Initialize(false).GetAssociatedMatlabInstallations(setA));
            Assert.Empty(Initialize(true).GetAssociatedMatlabInstallations(setA));
        }

        [Fact]
        public void Calls_WithoutInitializeOrWriteAccess_Throw()
        {
            MatlabIntegrationInfo info = new MatlabIntegrationInfo();

            // A new instance reports NotInitialized and throws on both property and method access.
            // After read-only initialization, writes and SaveChanges throw, and the code becomes
            // NotInitializedForWriteAccess.
            Assert.False(info.IsProperlyInitialized(out MatlabIntegrationErrorCode code, out _));
            Assert.Equal(MatlabIntegrationErrorCode.NotInitialized, code);
            Assert.Throws<InstallServiceException>(() => info.InstallationSets);
            Assert.Throws<InstallServiceException>(() => info.IsIntegrated(this.machine.Root, this.machine.MatlabRoot));

            info.InitializeForReadAccess();

            Assert.Throws<InstallServiceException>(() => info.SetIntegrated(this.machine.Root, this.machine.MatlabRoot));
            Assert.Throws<InstallServiceException>(() => info.SaveChanges());
            info.IsProperlyInitialized(out code, out _);
            Assert.Equal(MatlabIntegrationErrorCode.NotInitializedForWriteAccess, code);
        }
    }
}
