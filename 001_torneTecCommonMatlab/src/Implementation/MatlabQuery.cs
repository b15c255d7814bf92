using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using System.Security;
using torneTec.Common.Matlab.Utils;
using torneTec.Common.Matlab.Properties;

namespace torneTec.Common.Matlab.Implementation
{
    /// <summary>
    /// Offers functionality to query information about the installed MATLAB versions.
    /// </summary>
    public class MatlabQuery : IMatlabQuery
    {
        /// <summary>
        /// Returns the installation path of the active MATLAB version.
        /// </summary>
        /// <returns>The installation path of the active MATLAB, or an empty string if none was found.</returns>
        string IMatlabQuery.ActiveMatlab()
        {
            string matlabBuild = string.Empty;
            try
            {
                using RegistryKey matlabAppCLSID = Registry.ClassesRoot.OpenSubKey(@"Matlab.Application\CurVer");
                //Get the CLSID subkey for the active version of Matlab.Application
                if (matlabAppCLSID != null)
                {
                    string activeMatlabAppCLSID = (string)matlabAppCLSID.GetValue(string.Empty);
                    using RegistryKey activeCLSID = Registry.ClassesRoot.OpenSubKey(activeMatlabAppCLSID + @"\CLSID");
                    if (activeCLSID != null)
                    {
                        string activeCLSIDValue = (string)activeCLSID.GetValue(string.Empty);

                        //Get the LocalServer32 subkey with the CLSID value of the active Matlab COM server
                        using RegistryKey activeLocalServer32 = Registry.ClassesRoot.OpenSubKey(@"CLSID\" + activeCLSIDValue + @"\LocalServer32");
                        if (activeLocalServer32 != null)
                        {
                            string activeLocalServer = (string)activeLocalServer32.GetValue(string.Empty);
                            string activeLocalServerPathOnly = activeLocalServer.Replace(@"/MLAutomation", string.Empty);//Cut the slash parameter at the end of the path
                            activeLocalServerPathOnly = activeLocalServerPathOnly.TrimEnd(' ');//Remove a space char which could appear at the end of the path

                            // The active local server path is expected to contain the installation path of one of the installed MATLAB versions
                            foreach (string installedVersion in ((IMatlabQuery)this).GetLocalMatlabInstallations(MatlabPlatformFilter.MatlabX86 | MatlabPlatformFilter.MatlabX64))
                            {
                                if (activeLocalServerPathOnly.ToLower().Contains(installedVersion.ToLower()))
                                {
                                    matlabBuild = installedVersion;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (ArgumentNullException exc)
            {
                throw new InstallServiceException("ArgumentNullException.", exc);
            }
            catch (ArgumentException exc)
            {
                throw new InstallServiceException("ArgumentException.", exc);
            }
            catch (ObjectDisposedException exc)
            {
                throw new InstallServiceException("ObjectDisposedException.", exc);
            }
            catch (SecurityException exc)
            {
                throw new InstallServiceException("SecurityException.", exc);
            }
            return matlabBuild;
        }

        /// <summary>
        /// Returns a collection of all locally installed MATLAB versions
        /// </summary>
        /// <returns></returns>
        public IList<string> GetLocalMatlabInstallations(MatlabPlatformFilter platforms)
        {
            IList<string> installedMatlabVersions = new List<string>();
            try
            {
                if ((platforms & MatlabPlatformFilter.MatlabX86) == MatlabPlatformFilter.MatlabX86)
                {
                    CollectMatlabInstallationsFromRegistryKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall", ref installedMatlabVersions, false);
                }

                if ((DisableWow64Redirect.Is64BitOperatingSystem()) && ((platforms & MatlabPlatformFilter.MatlabX64) == MatlabPlatformFilter.MatlabX64))
                {
                    CollectMatlabInstallationsFromRegistryKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall", ref installedMatlabVersions, true);
                }
            }
            catch (ArgumentNullException exc)
            {
                throw new InstallServiceException("ArgumentNullException.", exc);
            }
            catch (ArgumentException exc)
            {
                throw new InstallServiceException("ArgumentException.", exc);
            }
            catch (ObjectDisposedException exc)
            {
                throw new InstallServiceException("ObjectDisposedException.", exc);
            }
            catch (SecurityException exc)
            {
                throw new InstallServiceException("SecurityException.", exc);
            }
            return installedMatlabVersions;
        }

        /// <summary>
        /// Returns a collection of all locally installed MATLAB versions
        /// </summary>
        /// <returns></returns>
        [Obsolete("This method is obsolete; use GetLocalMatlabInstallations instead", false)]
        IList<string> IMatlabQuery.LocalMatlabInstallations()
        {
            return this.GetLocalMatlabInstallations(MatlabPlatformFilter.MatlabX86);
        }

        /// <summary>
        /// Checks, wether the source version is greater than the destination version.
        /// </summary>
        /// <param name="sourceRevision">Version string to check if it is greater.</param>
        /// <param name="destinationRevision">Version string to check against.</param>
        /// <returns>True, if the source version is greater than the destination version.</returns>
        bool IMatlabQuery.IsSourceVersionGreaterDestinationVersion(string sourceRevision, string destinationRevision)
        {
            bool returnValue = false;
            // Check for valid input string since this string is inserted in
            // an batch file where injection attacks are known. Note that the IMatlabQuery
            // interface does not specify the kind of version string to expect.
            // Nevertheless we run the risk to break the existing installer check.
            // But this should not happen since we will change the installer too.
            if (!IsValidMatlabVersion(sourceRevision))
            {
                ArgumentException configException = new ArgumentException(Resources.ErrorInvalidVersionString, "sourceRevision");
                throw new InstallServiceException("ArgumentException.", configException);
            }
            if (!IsValidMatlabVersion(destinationRevision))
            {
                ArgumentException configException = new ArgumentException(Resources.ErrorInvalidVersionString, "destinationRevision");
                throw new InstallServiceException("ArgumentException.", configException);
            }
            returnValue = false;
            EqualizeDigitCount(ref sourceRevision, ref destinationRevision);
            string[] digitsOfSourceRevision = sourceRevision.Split('.');
            string[] digitsOfDestinationRevision = destinationRevision.Split('.');
            for (int currentDigit = 0; (currentDigit < digitsOfSourceRevision.Length); currentDigit++)
            {
                try
                {
                    int currentDigitOfSourceRevision = System.Convert.ToInt32(digitsOfSourceRevision[currentDigit]);
                    int currentDigitOfDestinationRevision = System.Convert.ToInt32(digitsOfDestinationRevision[currentDigit]);
                    if (currentDigitOfSourceRevision > currentDigitOfDestinationRevision)
                    {
                        returnValue = true;
                        break;
                    }
                    else if (currentDigitOfSourceRevision < currentDigitOfDestinationRevision)
                    {
                        break;
                    }
                }
                catch (FormatException exc)
                {
                    throw new InstallServiceException("FormatException.", exc);
                }
                catch (OverflowException exc)
                {
                    throw new InstallServiceException("OverflowException.", exc);
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Checks, wether the source version is similar to the destination version.
        /// </summary>
        /// <param name="sourceVersion">Version string to check from.</param>
        /// <param name="destinationVersion">Version string to check against.</param>
        /// <returns>True, if the source version is similar to the destination version.</returns>
        bool IMatlabQuery.AreVersionsEqual(string sourceVersion, string destinationVersion)
        {
            bool returnValue = false;
            // Check for valid input string since this string is inserted in
            // an batch file where injection attacks are known. Note that the IMatlab
            // interface does not specify the kind of version string to expect.
            // Nevertheless we run the risk to break the existing installer check.
            // But this should not happen since we will change the installer too.
            if (!IsValidMatlabVersion(sourceVersion))
            {
                ArgumentException configException = new ArgumentException(Resources.ErrorInvalidVersionString, "sourceVersion");
                throw new InstallServiceException("ArgumentException.", configException);
            }
            if (!IsValidMatlabVersion(destinationVersion))
            {
                ArgumentException configException = new ArgumentException(Resources.ErrorInvalidVersionString, "destinationVersion");
                throw new InstallServiceException("ArgumentException.", configException);
            }
            returnValue = true;
            EqualizeDigitCount(ref sourceVersion, ref destinationVersion);
            string[] digitsOfSourceVersion = sourceVersion.Split('.');
            string[] digitsOfDestinationVersion = destinationVersion.Split('.');
            for (int currentDigit = 0; (currentDigit < digitsOfSourceVersion.Length); currentDigit++)
            {
                try
                {
                    int currentDigitOfSourceVersion = System.Convert.ToInt32(digitsOfSourceVersion[currentDigit]);
                    int currentDigitOfDestinationVersion = System.Convert.ToInt32(digitsOfDestinationVersion[currentDigit]);
                    if (currentDigitOfSourceVersion != currentDigitOfDestinationVersion)
                    {
                        returnValue = false;
                        break;
                    }
                }
                catch (FormatException exc)
                {
                    throw new InstallServiceException("FormatException.", exc);
                }
                catch (OverflowException exc)
                {
                    throw new InstallServiceException("OverflowException.", exc);
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Obtains the path of the MATLAB installation used for the classic torneTec installation specified by <paramref name="tornetecRoot"/>
        /// </summary>
        /// <param name="tornetecRoot">The classic torneTec installation directory</param>
        /// <param name="matlabRoot">Receives the path of the MATLAB installation directory</param>
        /// <returns>true if the function succeeds and false otherwise</returns>
        bool IMatlabQuery.GetMatlabInstallationForClassicTornetecInstallation(string tornetecRoot, out string matlabRoot)
        {
            return GetMatlabInstallationForClassicTornetecInstallation(tornetecRoot, out matlabRoot, false);
        }

        /// <summary>
        /// Checks if the version complies with the Matlab revision schema.
        /// </summary>
        /// <param name="versionToCheck">The version string to check</param>
        bool IMatlabQuery.IsValidVersion(string versionToCheck)
        {
            return IsValidMatlabVersion(versionToCheck);
        }

        private static readonly Regex regEx = new Regex("^\\d+(\\.\\d+)*$");

        private static bool IsValidMatlabVersion(string versionToCheck)
        {
            // Version strings are like "8.3.0.532"
            if (string.IsNullOrEmpty(versionToCheck))
            {
                return false;
            }

            return regEx.IsMatch(versionToCheck);
        }

        /// <summary>
        /// Obtains the path of the MATLAB installation used for the classic torneTec installation specified by <paramref name="tornetecRoot"/>
        /// </summary>
        /// <param name="tornetecRoot">The classic torneTec installation directory</param>
        /// <param name="matlabRoot">Receives the path of the MATLAB installation directory</param>
        /// <param name="forActiveInstallation">
        /// If this parameter is true, the function will only consider the active installation.
        /// Otherwise will be also inactive installation taken into account.
        /// </param>
        /// <returns>true if the function succeeds and false otherwise</returns>
        internal static bool GetMatlabInstallationForClassicTornetecInstallation(string tornetecRoot, out string matlabRoot, bool forActiveInstallation)
        {
            matlabRoot = string.Empty;

            if (string.IsNullOrEmpty(tornetecRoot))
            {
                return false;
            }

            DirectoryInfo tornetecRootDirInfo = new DirectoryInfo(tornetecRoot);
            tornetecRoot = tornetecRootDirInfo.NormalizedFullName();

            // Enumerate the installed feature sets
            List<string> featureSets = RegistryWow64.GetRegKeyList(RegistryWow64.HKEY_LOCAL_MACHINE, @"SOFTWARE\torneTec\torneTec Master Setup", false);
            string activeFeatureSet = RegistryWow64.GetRegKeyProperty(RegistryWow64.HKEY_LOCAL_MACHINE, @"SOFTWARE\torneTec\torneTec Master Setup", "ActiveVersion", false);

            // Check each feature set for the relevant installation and matlab paths
            foreach (string featureSet in featureSets)
            {
                string featureSetKeyPath = @"SOFTWARE\torneTec\torneTec Master Setup\" + featureSet;
                List<string> setSubkeys = RegistryWow64.GetRegKeyList(RegistryWow64.HKEY_LOCAL_MACHINE, featureSetKeyPath, false);
                string activeVersion = RegistryWow64.GetRegKeyProperty(RegistryWow64.HKEY_LOCAL_MACHINE, featureSetKeyPath, "ActiveSet", false);
                foreach (string featureSetVersion in setSubkeys)
                {
                    string fullRegistryPath = featureSetKeyPath + "\\" + featureSetVersion;
                    string registryPath = RegistryWow64.GetRegKeyProperty(RegistryWow64.HKEY_LOCAL_MACHINE, fullRegistryPath, "torneTecPath", false);
                    if (!string.IsNullOrEmpty(registryPath))
                    {
                        DirectoryInfo normalizedTornetecRootDirInfo = new DirectoryInfo(registryPath);
                        registryPath = normalizedTornetecRootDirInfo.NormalizedFullName();
                        if (registryPath == tornetecRoot)
                        {
                            bool consider = false;
                            matlabRoot = RegistryWow64.GetRegKeyProperty(RegistryWow64.HKEY_LOCAL_MACHINE, fullRegistryPath, "MatlabDir", false);
                            if (!string.IsNullOrEmpty(matlabRoot))
                            {
                                if (forActiveInstallation)
                                {
                                    // Check if the matlab path provided for this installation is active
                                    if ((null != activeFeatureSet) && (null != activeVersion) &&
                                          string.Equals(activeFeatureSet, featureSet, StringComparison.OrdinalIgnoreCase) &&
                                          string.Equals(activeVersion, featureSetVersion, StringComparison.OrdinalIgnoreCase))
                                    {
                                        consider = true;
                                    }
                                }
                                else
                                {
                                    consider = true;
                                }
                            }
                            if (consider)
                            {
                                matlabRoot = new DirectoryInfo(matlabRoot).NormalizedFullName();
                                return true;
                            }
                            else
                            {
                                matlabRoot = string.Empty;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Helper function that ensures that the both specified version numbers have the same number of digits.
        /// </summary>
        /// <param name="sourceRevision">Version to inhibit to the digit count of the other version.</param>
        /// <param name="destinationRevision">Version to inhibit to the digit count of the other version.</param>
        private static void EqualizeDigitCount(ref string sourceRevision, ref string destinationRevision)
        {
            string[] digitsSourceRevision = sourceRevision.Split('.');
            string[] digitsDestinationRevision = destinationRevision.Split('.');

            // inhibit source revison
            for (int currentDigit = digitsSourceRevision.Length; (currentDigit < digitsDestinationRevision.Length); currentDigit++)
            {
                sourceRevision += ".0";
            }
            // inhibit destination revison
            for (int currentDigit = digitsDestinationRevision.Length; (currentDigit < digitsSourceRevision.Length); currentDigit++)
            {
                destinationRevision += ".0";
            }
        }

        /// <summary>
        /// Returns the install location of a MATLAB installation in the given product registry path
        /// </summary>
        /// <param name="registryPath"></param>
        /// <param name="wow6464"></param>
        /// <returns></returns>
        private static string GetMatlabInstallationPathFromRegistryKey(string registryPath, bool wow6464)
        {
            string removeBackslashChar = @"\";
            char[] backslashChars = removeBackslashChar.ToCharArray();

            string matlabInstallationPath = RegistryWow64.GetRegKeyProperty(RegistryWow64.HKEY_LOCAL_MACHINE,
                registryPath, "InstallLocation", wow6464);

            if (string.IsNullOrEmpty(matlabInstallationPath))
            {
                matlabInstallationPath = RegistryWow64.GetRegKeyProperty(RegistryWow64.HKEY_LOCAL_MACHINE,
                registryPath, "UninstallString", wow6464);
                if (!string.IsNullOrEmpty(matlabInstallationPath))
                {
                    int lastColonIndex = matlabInstallationPath.LastIndexOf(':');
                    int lastColonSpaceIndex = lastColonIndex - 1;
                    if ((lastColonSpaceIndex > 0) && (matlabInstallationPath[lastColonSpaceIndex - 1] == ' '))
                    {
                        matlabInstallationPath = matlabInstallationPath.Substring(lastColonSpaceIndex);
                    }
                    else if ((lastColonSpaceIndex > 0) && (matlabInstallationPath.EndsWith(@"\deisl1.isu", StringComparison.OrdinalIgnoreCase)))
                    {
                        matlabInstallationPath = matlabInstallationPath.Substring(lastColonSpaceIndex);
                        matlabInstallationPath = matlabInstallationPath.Remove(matlabInstallationPath.Length - @"\deisl1.isu".Length);
                    }
                    else
                    {
                        matlabInstallationPath = string.Empty;
                    }
                }
            }

            if (!string.IsNullOrEmpty(matlabInstallationPath))
            {
                matlabInstallationPath = matlabInstallationPath.TrimEnd(backslashChars);

                try
                {
                    DirectoryInfo info = new DirectoryInfo(matlabInstallationPath); // let .NET verify whether it can be a valid path

                    if (!info.Exists)
                    {
                        matlabInstallationPath = string.Empty;
                    }
                }
                catch (SystemException)
                {
                    matlabInstallationPath = string.Empty;
                }
            }
            else
            {
                matlabInstallationPath = string.Empty;
            }

            return matlabInstallationPath;
        }

        /// <summary>
        /// Extracts MATLAB install dirs from the product mngr registry path and adds unique items to the list
        /// </summary>
        /// <param name="registryPath"></param>
        /// <param name="installedMatlabVersions"></param>
        /// <param name="wow6464"></param>
        private static void CollectMatlabInstallationsFromRegistryKey(string registryPath, ref IList<string> installedMatlabVersions, bool wow6464)
        {
            List<string> matlabKeyList = RegistryWow64.GetRegKeyList(RegistryWow64.HKEY_LOCAL_MACHINE, registryPath, wow6464);
            foreach (string subKeyValueString in matlabKeyList)
            {
                try
                {
                    // Matlab Compiler Runtime keeps it's registry information in Uninstall folder of registry admistration,
                    // the following lines excludes this registry section from analyzing
                    if (!subKeyValueString.Contains("compiler runtime", StringComparison.OrdinalIgnoreCase))
                    {
                        string entryLocationKey = registryPath + "\\" + subKeyValueString;
                        bool containsName = (!string.IsNullOrEmpty(entryLocationKey) && entryLocationKey.Contains("matlab", StringComparison.OrdinalIgnoreCase));
                        string foundInstallationPath = RegistryWow64.GetRegKeyProperty(RegistryWow64.HKEY_LOCAL_MACHINE, entryLocationKey, "InstallLocation", wow6464);
                        bool containsInstallationPathToken = (!string.IsNullOrEmpty(foundInstallationPath) && foundInstallationPath.Contains("matlab", StringComparison.OrdinalIgnoreCase));
                        string matlabKeyValue = RegistryWow64.GetRegKeyProperty(RegistryWow64.HKEY_LOCAL_MACHINE, entryLocationKey, "DisplayName", wow6464);
                        bool containsDisplayName = (!string.IsNullOrEmpty(matlabKeyValue) && matlabKeyValue.Contains("matlab", StringComparison.OrdinalIgnoreCase));
                        if (containsName || containsInstallationPathToken || containsDisplayName)
                        {
                            string installationPath = GetMatlabInstallationPathFromRegistryKey(entryLocationKey, wow6464);
                            if (!string.IsNullOrEmpty(installationPath) && !installedMatlabVersions.Contains(installationPath))
                            {
                                installedMatlabVersions.Add(installationPath);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    continue;
                }
            }
        }
    }
}
