using System.IO;
using System.Collections.Generic;

namespace torneTec.Common.Matlab
{
    /// <summary>
    /// Interface defining the publicly available procedures and properties of the MATLAB install service
    /// </summary>
    public interface IInstallService
    {
        /// <summary>
        /// Verifies the correctness of the MATLAB installation
        /// </summary>
        /// <returns>True, if MATLAB installation has been verified correctly, else false</returns>
        bool VerifyMatlabInstallation();

        #region Properties
        /// <summary>
        /// Short version of currently installed MATLAB (version no.)
        /// </summary>
        string MatlabVersionShort
        {
            get;
        }

        /// <summary>
        /// Normal version of currently installed MATLAB (version no. and release no.)
        /// </summary>
        string MatlabVersionNormal
        {
            get;
        }

        /// <summary>
        /// Long version of currently installed MATLAB (includes all other version info)
        /// </summary>
        string MatlabVersionLong
        {
            get;
        }

        /// <summary>
        /// MATLAB release version (e.g. R2011a etc.)
        /// </summary>
        string MatlabRelease
        {
            get;
        }

        /// <summary>
        /// Short version of currently installed SIMULINK (version no.)
        /// </summary>
        string SimulinkVersionShort
        {
            get;
        }

        /// <summary>
        /// Normal version of currently installed SIMULINK (version no. and release no.)
        /// </summary>
        string SimulinkVersionNormal
        {
            get;
        }

        /// <summary>
        /// Long version of currently installed SIMULINK (includes all other version info)
        /// </summary>
        string SimulinkVersionLong
        {
            get;
        }

        /// <summary>
        /// Short version of currently installed STATEFLOW (version no.)
        /// </summary>
        string StateflowVersionShort
        {
            get;
        }

        /// <summary>
        /// Normal version of currently installed STATEFLOW (version no. and release no.)
        /// </summary>
        string StateflowVersionNormal
        {
            get;
        }
        /// <summary>
        /// Long version of currently installed STATEFLOW (includes all other version info)
        /// </summary>
        string StateflowVersionLong
        {
            get;
        }

        /// <summary>
        /// Gets the complete root path to the installed MATLAB based on the MATLABROOT env variable.
        /// </summary>
        string MatlabRootFullPath
        {
            get;
        }

        /// <summary>
        /// Path to machine specific bin directory depending on 32 or 64 Bit Switch and Operating System
        /// </summary>
        string PlatformSpecificBinPath
        {
            get;
        }

        /// <summary>
        /// Gets the complete path to the MATLAB bin directory relative to the TargetLink root location
        /// </summary>
        string MatlabBinPath
        {
            get;
        }

        /// <summary>
        /// Short version of currently installed Real-Time Workshop (version no.)
        /// </summary>
        string RealTimeWorkshopVersionShort
        {
            get;
        }

        /// <summary>
        /// Normal version of currently installed Real-Time Workshop (version no. and release no.)
        /// </summary>
        string RealTimeWorkshopVersionNormal
        {
            get;
        }

        /// <summary>
        /// Long version of currently installed Real-Time Workshop (includes all other version info)
        /// </summary>
        string RealTimeWorkshopVersionLong
        {
            get;
        }

        /// <summary>
        /// Native 64 Bit Flag to indicate if the currently running Operating System is 64 Bit based
        /// </summary>
        bool IsNative64Bit
        {
            get;
        }

        #endregion

        #region Matlabpath hook
        /// <summary>
        /// Adds the TargetLink hook to the MATLAB path
        /// </summary>
        void AddDsMatlabHook();

        /// <summary>
        /// Removes the TargetLink hook from the MATLAB path
        /// </summary>
        void RemoveDsMatlabHook();

        /// <summary>
        /// Getter if the MATLAB hook can be added to MATLAB.
        /// </summary>
        bool CanAddDsMatlabHook
        {
            get;
        }

        /// <summary>
        /// Getter if the MATLAB hook can be removed from MATLAB.
        /// </summary>
        bool CanRemoveDsMatlabHook
        {
            get;
        }

        /// <summary>
        /// Message indicating the reason if the tool does not provide or remove
        /// the MATLAB path hook for TargetLink in MATLAB.
        /// </summary>
        string MatlabHookStatus
        {
            get;
        }

        /// <summary>
        /// Getter for checking if the DS MATLAB hook (for MATLAB path) has been installed
        /// </summary>
        bool IsDSMatlabHookInstalled
        {
            get;
        }

        /// <summary>
        /// Retrieves the full list of directories added to the MATLAB path
        /// </summary>
        IList<string> GetMatlabSearchPaths();
        #endregion

        #region Network properties

        /// <summary>
        /// Indicates if MATLAB is installed locally (true indicates yes)
        /// </summary>
        bool IsLocalInstallation
        {
            get;
        }

        /// <summary>
        /// Reason why the MATLAB installation is invalid
        /// </summary>
        string InvalidMatlabInstallationReason
        {
            get;
        }
        #endregion
    }
}
