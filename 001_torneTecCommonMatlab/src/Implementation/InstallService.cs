/*
 * Inspects a MATLAB installation rooted at a given folder and installs or removes a startup hook
 * that makes matlabrc.m call the dspacerc script. The constructor checks that matlabrc.m and a
 * matlab.exe exist and that the 32/64-bit layout is unambiguous. It then reads version lines from
 * the contents.m files of MATLAB, Simulink, Stateflow and Real-Time Workshop or its coder
 * successor, and caches the outcome in matlabInstallationValid, which gates most getters and both
 * hook operations. Adding the hook copies the script from the common program files folder when its
 * revision is newer, then rewrites matlabrc.m with a marked block. Removing rewrites matlabrc.m
 * without that block and deletes the copy. CanAddDsMatlabHook writes its reason into
 * lastErrorMessage, the same field InvalidMatlabInstallationReason returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Security.Principal;

using Microsoft.Win32;
using System.Runtime.InteropServices;
using torneTec.Common.Matlab.Utils;

namespace torneTec.Common.Matlab.Implementation
{
  /// <summary>Provides methods for installing torneTec specific MATLAB Hooks.</summary>
  public class InstallService : IInstallService
  {
    /// <summary>
    /// Holds the latest failure text. The constructor, ReadMatlabVersionStrings and
    /// CanAddDsMatlabHook all write it, and InvalidMatlabInstallationReason returns it as is, so a
    /// later CanAddDsMatlabHook call replaces the reason recorded at construction.
    /// </summary>
    private string lastErrorMessage = string.Empty;
    /// <summary>
    /// Root folder exactly as passed in. Every subpath below is joined to it with Path.Combine,
    /// while GetMatlabSearchPaths prefixes it by plain string concatenation.
    /// </summary>
    private readonly string path = null;

    /// <summary>
    /// The version fields stay null until the Read*VersionStrings methods run. After a read that
    /// finds no file or no matching line, the short form is "0.0" and the normal and long forms are
    /// empty.
    /// </summary>
    private string simulinkVersionShort = null;
    private string simulinkVersionNormal = null;
    private string simulinkVersionLong = null;

    private string matlabVersionShort = null;
    private string matlabVersionNormal = null;
    private string matlabVersionLong = null;
    private string stateflowVersionShort = null;
    private string stateflowVersionNormal = null;
    private string stateflowVersionLong = null;
    /// <summary>
    /// Release label taken from the parenthesised part of the MATLAB version line without its
    /// brackets, e.g. R2007a; it is empty when that part is absent.
    /// </summary>
    private string matlabRelease = null;

    private string realTimeWorkshopVersionShort = null;
    private string realTimeWorkshopVersionNormal = null;
    private string realTimeWorkshopVersionLong = null;

    /// <summary>
    /// Set once during construction. It is true only when matlabrc.m and a matlab.exe exist, the
    /// exe layout is accepted and a MATLAB version line was parsed. While it is false, version
    /// getters return null and the hook operations throw.
    /// </summary>
    private bool matlabInstallationValid = false;

    /// <summary>
    /// All subpaths are relative to the installation root and are joined to it with Path.Combine.
    /// </summary>
    private static readonly string ConstMatlabRcSubpath = @"toolbox\local\matlabrc.m";
    private static readonly string ConstSimulinkContentsSubpath = @"toolbox\simulink\simulink\contents.m";
    private static readonly string ConstMatlabContentsSubpath = @"toolbox\matlab\general\contents.m";
    private static readonly string ConstStateflowContentsSubpath = @"toolbox\stateflow\stateflow\contents.m";
    private static readonly string ConstMatlabexeSubpath = @"bin\matlab.exe";
    private static readonly string ConstMatlab32ExeSubpath = @"bin\win32\matlab.exe";
    private static readonly string ConstMatlab64ExeSubpath = @"bin\win64\matlab.exe";
    private static readonly string ConstMatlabBinSubpath = @"bin";
    private static readonly string ConstMatlab32BinSubpath = @"bin\win32";
    private static readonly string ConstMatlab64BinSubpath = @"bin\win64";
    private static readonly string ConstTornetecRcSubpath = @"toolbox\local\dspacerc.m";
    private static readonly string ConstTornetecRcDirectory = @"toolbox\local";
    private static readonly string ConstPathdefsSubpath = @"toolbox\local\pathdef.m";
    private static readonly string ConstRtwContentsSubpath = @"toolbox\rtw\rtw\contents.m";
    /// <summary>
    /// Tried in this order only when the Real-Time Workshop contents file is absent; the first file
    /// whose second line parses supplies the version.
    /// </summary>
    private static readonly string[] ConstCoderContentsSubpaths = new string[] {@"toolbox\coder\simulinkcoder\Contents.m",
                                                                                 @"toolbox\simulinkcoder\Contents.m" };
    /// <summary>
    /// The hook script's source lies under the common program files folder chosen by
    /// GetTorneTecRcSourcePath, not under the MATLAB root.
    /// </summary>
    private static readonly string ConstTornetecRcSource = @"torneTec\MATLAB Integration Base\Integration Files" + @"\" + "dspacerc.m";
    /// <summary>
    /// Bare script name. It is the substring searched for in matlabrc.m and the call written into
    /// the hook block as "dspacerc;", so any matlabrc.m line containing it is treated as part of
    /// the hook.
    /// </summary>
    private static readonly string ConstTornetecRc = "dspacerc";
    /// <summary>
    /// These marker lines from the resources delimit the hook block in matlabrc.m. Matching uses
    /// Contains, so any line that includes a marker text opens or closes the block.
    /// </summary>
    private static readonly string TornetecRcBeginLine = torneTec.Common.Matlab.Properties.Resources.InstallServiceDspacercBegin;
    private static readonly string TornetecRcEndLine = torneTec.Common.Matlab.Properties.Resources.InstallServiceDspacercEnd;
    private static readonly string TornetecRcRehashCodeLines = torneTec.Common.Matlab.Properties.Resources.InstallServiceDspacercRehashCode;
 
    /// <summary>Initializes a new InstallService instance.</summary>
    /// <param name="path">Full file system path to the root MATLAB installation.</param>
    public InstallService(string path)
    {
      this.path = path;

      // Any exception not handled inside verification becomes the reason only if no reason was
      // recorded yet, so a specific message wins over a generic one. The instance still
      // constructs, with matlabInstallationValid left false.
      try
      {
        this.InitVerifyMatlabInstallation();
      }
      catch (Exception e)
      {
        if(this.lastErrorMessage.Length==0)
        {
          this.lastErrorMessage = e.Message;
        }
      }
    }

    /// <summary>Performs some initial checks when a new InstallService object is created.</summary>
    private void InitVerifyMatlabInstallation()
    {
      // Checks run in a fixed order and stop at the first failure: matlabrc.m must exist, then at
      // least one of three matlab.exe locations, then the layout check and the version read.
      // Example: a root holding only bin\win64\matlab.exe on a 32-bit OS passes the first two
      // checks, then IsMatlab64BitNative throws and its message becomes the reason.
      string matlabrcFile = this.MatlabRcPath;

      // Any one of these three executables is enough at this stage; IsMatlab64BitNative later
      // decides which combination is acceptable.
      string matlab32exepath = Path.Combine(this.path, ConstMatlab32ExeSubpath);
      string matlab64exepath = Path.Combine(this.path, ConstMatlab64ExeSubpath);
      string matlabexepath = Path.Combine(this.path, ConstMatlabexeSubpath);

      FileInfo matlabrcInfo = new FileInfo(matlabrcFile);
      FileInfo matlab32exeInfo = new FileInfo(matlab32exepath);
      FileInfo matlab64exeInfo = new FileInfo(matlab64exepath);
      FileInfo matlabexeInfo = new FileInfo(matlabexepath);

      if (matlabrcInfo.Exists)
      {
        if (matlab32exeInfo.Exists || matlab64exeInfo.Exists || matlabexeInfo.Exists)
        {
          try
          {   
            // The result is discarded. When it throws, ReadVersionStrings is skipped and the
            // exception message is kept as the reason.
            this.IsMatlab64BitNative(); // throws possible exception early
            // Validity depends only on the MATLAB version line. Missing Simulink, Stateflow or
            // Real-Time Workshop files leave their defaults without failing.
            this.matlabInstallationValid = this.ReadVersionStrings();
          }
          catch (InstallServiceException exc)
          {
            this.matlabInstallationValid = false;
            this.lastErrorMessage = exc.Message;
          }
        }
        else
        {
          this.matlabInstallationValid = false;
          this.lastErrorMessage = string.Format(
            torneTec.Common.Matlab.Properties.Resources.ErrorMatlabExeNotFound, this.path);
        }
      }
      else
      {
        this.matlabInstallationValid = false;
        this.lastErrorMessage = string.Format(
          torneTec.Common.Matlab.Properties.Resources.ErrorMissingFile, matlabrcFile);
      }
    }

    /// <summary>Verifies the MATLAB installation at the configured root path.</summary>
    /// <returns>True if the installation could be validated, false otherwise.</returns>
    bool IInstallService.VerifyMatlabInstallation()
    {
      // Returns the value cached by the constructor; nothing on disk is checked again, so later
      // changes to the installation are not seen.
      return this.matlabInstallationValid;
    }

    /// <summary>Describes why a MATLAB installation is not valid.</summary>
    /// <remarks>Can only be successfully called if the MATLAB installation is invalid,
    /// otherwise an empty string is returned.</remarks>
    string IInstallService.InvalidMatlabInstallationReason
    {
      get
      {
        // Also returns whatever CanAddDsMatlabHook last wrote, so it can be non-empty for a valid
        // installation.
        return this.lastErrorMessage;
      }
    }

    /// <summary>Returns the Simulink short version string e.g. "6.4"</summary>
    string IInstallService.SimulinkVersionShort
    {
      get
      {
        // Every version getter returns null, not the "0.0" default, while the installation is
        // invalid.
        if (!this.matlabInstallationValid) { return null; }
        return this.simulinkVersionShort;
      }
    }

    /// <summary>Returns the Simulink normal version string e.g. "Simulink Version 6.4"</summary>
    string IInstallService.SimulinkVersionNormal
    {
      get
      {
        if (!this.matlabInstallationValid) { return null; }
        return this.simulinkVersionNormal;
      }
    }

    /// <summary>Returns the Simulink long version string e.g. "Simulink Version 6.4 (R2007a) 06-Feb-2007"</summary>
    string IInstallService.SimulinkVersionLong
    {
      get
      {
        if (!this.matlabInstallationValid) { return null; }
        return this.simulinkVersionLong;
      }
    }

    /// <summary>Returns the MATLAB short version string e.g. "7.4"</summary>
    string IInstallService.MatlabVersionShort
    {
      get
      {
        if (!this.matlabInstallationValid) { return null; }
        return this.matlabVersionShort;
      }
    }

    /// <summary>Returns the MATLAB normal version string e.g. "MATLAB Version 7.4"</summary>
    string IInstallService.MatlabVersionNormal
    {
      get
      {
        if (!this.matlabInstallationValid) { return null; }
        return this.matlabVersionNormal;
      }
    }

    /// <summary>Returns the MATLAB long version string e.g. "MATLAB Version 7.4 (R2008a) 11-Aug-2007"</summary>
    string IInstallService.MatlabVersionLong
    {
      get
      {
        if (!this.matlabInstallationValid) { return null; }
        return this.matlabVersionLong;
      }
    }

    /// <summary>Returns the MATLAB release string e.g. "R2007a"</summary>
    string IInstallService.MatlabRelease
    {
      get
      {
        if (!this.matlabInstallationValid) { return null; }
        return this.matlabRelease;
      }
    }

    /// <summary>Returns the Stateflow short version string e.g. "6.4"</summary>
    string IInstallService.StateflowVersionShort
    {
      get
      {
        if (!this.matlabInstallationValid) { return null; }
        return this.stateflowVersionShort;
      }
    }

    /// <summary>Returns the Stateflow normal version string e.g. "Stateflow Version 6.4"</summary>
    string IInstallService.StateflowVersionNormal
    {
      get
      {
        if (!this.matlabInstallationValid) { return null; }
        return this.stateflowVersionNormal;
      }
    }

    /// <summary>Returns the Stateflow long version string e.g. "Stateflow Version 6.4 (R2007a) 02-Feb-2007"</summary>
    string IInstallService.StateflowVersionLong
    {
      get
      {
        if (!this.matlabInstallationValid) { return null; }
        return this.stateflowVersionLong;
      }
    }

    /// <summary>Returns the root installation path e.g. "C:\Program Files\Matlab70"</summary>
    string IInstallService.MatlabRootFullPath
    {
      get
      {
        // Returned even for an invalid installation, unlike the version getters.
        return this.path;
      }
    }

    /// <summary>Returns the platform specific binary path e.g. "&lt;Root&gt;\bin\win32"</summary>
    string IInstallService.PlatformSpecificBinPath
    {
      get
      {
        if (!this.matlabInstallationValid) { return null; }

        // IsMatlab64BitNative is evaluated again on every call, so a layout that changed since
        // construction can make this getter throw. Example: root C:\M with a 64-bit native layout
        // gives C:\M\bin\win64. If libmex.dll is not there, the result becomes an empty string,
        // distinct from the null returned for an invalid installation.
        string path = Path.Combine(this.path, this.IsMatlab64BitNative() ? ConstMatlab64BinSubpath : ConstMatlab32BinSubpath);

        // are there binaries at the expected location?
        using (new DisableWow64Redirect())
        {
          if (!File.Exists(Path.Combine(path, @"libmex.dll")))
          {
            path = string.Empty;
          }
        }

        return path;
      }
    }

    /// <summary>The MATLAB binary path</summary>
    string IInstallService.MatlabBinPath
    {
      get
      {
        if (!this.matlabInstallationValid) { return null; }

        // Uses the plain bin folder regardless of bitness and returns an empty string when
        // matlab.exe is not directly inside it.
        string path = Path.Combine(this.path, ConstMatlabBinSubpath);

        // is matlab.exe at the expected location?
        using (new DisableWow64Redirect())
        {
          string filepath = Path.Combine(path, @"matlab.exe");
          if (!File.Exists(filepath))
          {
            path = string.Empty;
          }
        }

        return path;
      }
    }

    /// <summary>Returns whether the MATLAB installation is 64 bit native.</summary>
    bool IInstallService.IsNative64Bit
    {
      get 
      {
        // An invalid installation reports false instead of running the layout check, which could
        // throw.
        if (!this.matlabInstallationValid) { return false; }

        return this.IsMatlab64BitNative(); 
      }
    }

    /// <summary>Performs the DS MATLAB hook installation.</summary>
    void IInstallService.AddDsMatlabHook()
    {
      if (!this.matlabInstallationValid)
      {
        throw new InstallServiceException(torneTec.Common.Matlab.Properties.Resources.InvalidMatlabInstallation);
      }

      try
      {
        // The script is copied before matlabrc.m is edited, so a copy failure leaves matlabrc.m
        // unchanged. The copy runs even when matlabrc.m already references the script, which lets
        // a newer revision replace an older copy.
        this.CopyTornetecRc();

        // If the name already appears anywhere in matlabrc.m, the file is left untouched, so
        // repeated calls do not add a second block.
        if (!this.IsTornetecRcInMatlabRc())
        {
          string matlabrcFile = this.MatlabRcPath;
          List<string> lines = new List<string>();

          // delete existing references to 'dspacerc'
          bool isInTornetecRcBlock = false;
          // The filter drops both marker lines, every line between them, and any other line
          // containing the script name; the remaining lines keep their order. Example: lines A,
          // begin, X, end, B become A, B.
          using (StreamReader sr = new StreamReader(matlabrcFile))
          {
            while (!sr.EndOfStream)
            {
              string line = sr.ReadLine();
              if (line == null) { break; }

              if (line.Contains(TornetecRcBeginLine))
              {
                isInTornetecRcBlock = true; // enter multi line comment
              }
              else if (line.Contains(TornetecRcEndLine))
              {
                isInTornetecRcBlock = false; // exit multi line comment
              }
              else if ((!isInTornetecRcBlock) && (!line.Contains(InstallService.ConstTornetecRc)))
              {
                // if it isn't newly created by using AddDsMatlabHook() we collect it
                lines.Add(line);
              }
            }
          }

          // Opening the StreamWriter without append truncates matlabrc.m, which is why all kept
          // lines are read into memory first. The new block is then written at the end of the
          // file.
          using (StreamWriter sw = new StreamWriter(matlabrcFile))
          {
            // restore lines
            foreach (string line in lines)
            {
              sw.WriteLine(line);
            }

            // insert dsmh reference
            sw.WriteLine(TornetecRcBeginLine);

            IMatlabQuery mq = new InstallServiceProvider().CreateMatlabQuery();

            // The rehash lines go into the block only when the query reports the MATLAB short
            // version as greater than 9.3.
            if (mq.IsSourceVersionGreaterDestinationVersion(matlabVersionShort, "9.3"))
            {
              sw.WriteLine(TornetecRcRehashCodeLines);
            }

            // IsTornetecRcInMatlabRc later finds this call line, so after a successful write
            // IsDSMatlabHookInstalled reports true as long as the copied script exists.
            sw.WriteLine(InstallService.ConstTornetecRc + ";");
            sw.WriteLine(TornetecRcEndLine);
          }
        }
      }
      catch (UnauthorizedAccessException)
      {
        // UnauthorizedAccessException derives from SystemException, so it must be caught first. It
        // is rethrown with a fixed message and no inner exception, while other system errors keep
        // the original as inner exception.
        throw new InstallServiceException("UnauthorizedAccessException");
      }
      catch (SystemException e)
      {
        throw new InstallServiceException("SystemException", e);
      }
    }

    /// <summary>Performs the DS MATLAB hook deinstallation.</summary>
    void IInstallService.RemoveDsMatlabHook()
    {
      // Refuses to touch any file unless the constructor validated the installation.
      if (!this.matlabInstallationValid)
      {
        throw new InstallServiceException(torneTec.Common.Matlab.Properties.Resources.InvalidMatlabInstallation);
      }

      try
      {
        // Uses the same filter as AddDsMatlabHook (markers, everything between them and any line
        // naming the script are dropped), then writes the rest back with no new block.
        string matlabrcFile = this.MatlabRcPath;
        List<string> lines = new List<string>();

        using (new DisableWow64Redirect()) 
        {
          // delete existing references to 'dspacerc'
          using (StreamReader sr = new StreamReader(matlabrcFile))
          {
            bool isInTornetecRcBlock = false;

            while (!sr.EndOfStream)
            {
              string line = sr.ReadLine();
              if (line == null) { break; }

              if (line.Contains(TornetecRcBeginLine))
              {
                isInTornetecRcBlock = true; // enter multi line comment
              }
              else if (line.Contains(TornetecRcEndLine))
              {
                isInTornetecRcBlock = false; // exit multi line comment
              }
              else if ((!isInTornetecRcBlock) && (!line.Contains(InstallService.ConstTornetecRc)))
              {
                lines.Add(line);
              }
            }
          }

          using (StreamWriter sw = new StreamWriter(matlabrcFile))
          {
            // restore lines
            foreach (string line in lines)
            {
              sw.WriteLine(line);
            }
          }
        } 

        // The copied script is deleted only after matlabrc.m no longer references it. If the
        // rewrite throws, the script stays in place.
        this.RemoveTornetecRc();
      }
      catch (UnauthorizedAccessException)
      {
        throw new InstallServiceException("UnauthorizedAccessException");
      }
      catch (SystemException e)
      {
        throw new InstallServiceException("SystemException", e);
      }
    }

    /// <summary>A new DS MATLAB Hook can be installed.</summary>
    bool IInstallService.CanAddDsMatlabHook
    {
      get
      {
        bool result = false;

        // Clearing the shared reason first means that afterwards it holds only this check's
        // outcome, or stays empty on success.
        this.lastErrorMessage = string.Empty;
        try
        {
          bool dspacercsrcexists;
          bool matlabrcexists;

          using (new DisableWow64Redirect())
          {
            // GetTorneTecRcSourcePath can throw InstallServiceException for an unaccepted layout
            // or a missing environment variable. The final catch appends that message, and the
            // result stays false.
            dspacercsrcexists = File.Exists(this.GetTorneTecRcSourcePath());
            matlabrcexists = File.Exists(this.MatlabRcPath);
          }

          // Only the first failing condition is recorded, in this priority: matlabrc.m missing,
          // hook source missing, folder not writable, matlabrc.m not writable, hook already
          // installed.
          if (!matlabrcexists)
          {
            if (!string.IsNullOrEmpty(this.lastErrorMessage))
            {
              this.lastErrorMessage += System.Environment.NewLine;
            }
            this.lastErrorMessage += string.Format(Matlab.Properties.Resources.ErrorFileNotFound, this.MatlabRcPath);
          }
          else if (!dspacercsrcexists)
          {
            if (!string.IsNullOrEmpty(this.lastErrorMessage))
            {
              this.lastErrorMessage += System.Environment.NewLine;
            }
            this.lastErrorMessage += Matlab.Properties.Resources.ErrorDspacercSourceFileMissing + " (" + this.GetTorneTecRcSourcePath() + ")";
          }
          else
          {
            string errorMessage;
            // Both probes run before either result is checked. The folder probe creates and
            // deletes a temporary file in toolbox\local, and the file probe opens matlabrc.m for
            // appending.
            bool fileAccessRightsForMatlabFolder = this.IsMatlabFolderWritable(out errorMessage);
            bool fileAccessRightsForMatlabrc = this.IsMatlabRcWritable();
            if (!fileAccessRightsForMatlabFolder)
            {
              if (!string.IsNullOrEmpty(this.lastErrorMessage))
              {
                this.lastErrorMessage += System.Environment.NewLine;
              }
              this.lastErrorMessage += string.Format(Matlab.Properties.Resources.ErrorWriteAccessDeniedToMatlabFolder, errorMessage);
            }
            else if (!fileAccessRightsForMatlabrc)
            {
              if (!string.IsNullOrEmpty(this.lastErrorMessage)) { this.lastErrorMessage += System.Environment.NewLine; }
              this.lastErrorMessage += string.Format(Matlab.Properties.Resources.ErrorWriteAccessDeniedToFile, this.MatlabRcPath);
            }
            else if (!((IInstallService)this).IsDSMatlabHookInstalled)
            {
              result = true;
            }
            else
            {
              // This branch assigns the reason rather than appending it. The hook being installed
              // still makes the result false.
              this.lastErrorMessage = Matlab.Properties.Resources.InstallServiceHookAlreadyInstalledInMatlabrc;
            }
          }
        }
        catch (Exception e)
        {
          // Appends to any message built before the exception occurred.
          this.lastErrorMessage += e.Message;
        }

        return result;
      }
    }

    /// <summary>An existing DS MATLAB hook can be deleted.</summary>
    bool IInstallService.CanRemoveDsMatlabHook
    {
      get
      {
        bool result = false;

        bool matlabrc_exists;
        using (new DisableWow64Redirect()) 
        {
          matlabrc_exists = File.Exists(this.MatlabRcPath);
        }
        // The expression parses as (A & B) && C, so the write probe runs only after the hook and
        // matlabrc.m are confirmed; the append-mode open therefore never creates a missing
        // matlabrc.m here. Unlike CanAddDsMatlabHook, no reason is recorded.
        if (((IInstallService)this).IsDSMatlabHookInstalled &
          matlabrc_exists &&
          this.IsMatlabRcWritable())
        {
          result = true;
        }

        return result;
      }
    }

    /// <summary>Detailed information about the DS MATLAB hook state.</summary>
    string IInstallService.MatlabHookStatus
    {
      get
      {
        // Both existence checks are made up front inside the redirect scope and reused below.
        bool dspacercsrcexists, matlabrcexists;
        string errorMessages = string.Empty;
        using (new DisableWow64Redirect()) 
        {
          dspacercsrcexists = File.Exists(this.GetTorneTecRcSourcePath());
          matlabrcexists = File.Exists(this.MatlabRcPath);
        }
        
        // && binds tighter than ||, so reasons are gathered only in a blocked state: hook
        // installed but not removable, or not installed and not addable; otherwise the result is
        // empty. Evaluating CanAddDsMatlabHook here also overwrites lastErrorMessage.
        if ((((IInstallService)this).IsDSMatlabHookInstalled) && (!((IInstallService)this).CanRemoveDsMatlabHook) ||
            (!((IInstallService)this).IsDSMatlabHookInstalled) && (!((IInstallService)this).CanAddDsMatlabHook))
        {
          // Unlike CanAddDsMatlabHook, every failing condition is listed. Each message ends with a
          // space except the last, the matlabrc.m write-access message. Example: a missing source
          // file plus a read-only matlabrc.m yields those two messages in that order.
          if (!dspacercsrcexists)
          {
            errorMessages += string.Format(Matlab.Properties.Resources.ErrorFileNotFound + " ", this.GetTorneTecRcSourcePath());
          }

          if (!matlabrcexists)
          {
            errorMessages += string.Format(Matlab.Properties.Resources.ErrorFileNotFound + " ", this.MatlabRcPath);
          }

          string errorMessage;
          bool fileAccessRightsForMatlabFolder = this.IsMatlabFolderWritable(out errorMessage);
          if (!fileAccessRightsForMatlabFolder)
          {
            errorMessages += string.Format(Matlab.Properties.Resources.ErrorWriteAccessDeniedToMatlabFolder + " ", errorMessage);
          }

          bool fileAccessRightsForMatlabrc = this.IsMatlabRcWritable();
          if (!fileAccessRightsForMatlabrc)
          {
            errorMessages += string.Format(Matlab.Properties.Resources.ErrorWriteAccessDeniedToFile, this.MatlabRcPath);
          }          
        }

        return errorMessages;
      }
    }

    /// <summary>Gets a value indicating whether the DS MATLAB Hook is installed.</summary>
    bool IInstallService.IsDSMatlabHookInstalled
    {
      get
      {
        bool dspacerc_exists;
        using (new DisableWow64Redirect())
        {
          // Both parts must be present: the copied script in toolbox\local and a reference in
          // matlabrc.m. Either one alone counts as not installed.
          dspacerc_exists = File.Exists(this.TorneTecRcDestinationPath);
        }

        return dspacerc_exists && this.IsTornetecRcInMatlabRc();
      }
    }

    /// <summary>
    /// Reports whether the root equals, ignoring case, one of the local installations the query
    /// lists for x86 or x64. The comparison is on exact text, so a trailing backslash on only one
    /// side gives false. It does not consult matlabInstallationValid.
    /// </summary>
    bool IInstallService.IsLocalInstallation
    {
      get
      {
        bool result = false;
        InstallServiceProvider isp = new InstallServiceProvider();
        IMatlabQuery mq = isp.CreateMatlabQuery();

        IList<string> paths = mq.GetLocalMatlabInstallations(MatlabPlatformFilter.MatlabX86 | MatlabPlatformFilter.MatlabX64);
        foreach (string p in paths)
        {
          if (string.Compare(p, this.path, StringComparison.OrdinalIgnoreCase) == 0)
          {
            result = true;
            break;
          }
        }

        return result;
      }
    }

    /// <summary>The Real Time Workshop short version string e.g. "6.6"</summary>
    string IInstallService.RealTimeWorkshopVersionShort
    {
      // Filled from the Real-Time Workshop contents file, or from the first coder contents file
      // that parses when that file is missing; null while the installation is invalid.
      get { if (!this.matlabInstallationValid) { return null; } return this.realTimeWorkshopVersionShort; }
    }

    /// <summary>The Real Time Workshop normal version string e.g. "Real-Time Workshop Version 6.6"</summary>
    string IInstallService.RealTimeWorkshopVersionNormal
    {
      get { if (!this.matlabInstallationValid) { return null; } return this.realTimeWorkshopVersionNormal; }
    }

    /// <summary>The Real Time Workshop long version string e.g. "Real-Time Workshop Version 6.6 (R2007a) 08-Feb-2007"</summary>
    string IInstallService.RealTimeWorkshopVersionLong
    {
      get { if (!this.matlabInstallationValid) { return null; } return this.realTimeWorkshopVersionLong; }
    }

    /// <summary>
    /// Parses pathdef.m into folder entries. It skips to the line that opens the entry list, then
    /// reads one entry per line until an end marker, a line containing "];" or the end of the
    /// stream.
    /// </summary>
    IList<string> IInstallService.GetMatlabSearchPaths()
    {
      if(!this.matlabInstallationValid)
      {
        throw new InstallServiceException(torneTec.Common.Matlab.Properties.Resources.InvalidMatlabInstallation);
      }
      IList<string> paths = new List<string>();
      try
      {
        string pathdefsfile = Path.Combine(this.path, ConstPathdefsSubpath);
        using (StreamReader sr = new StreamReader(pathdefsfile))
        {
          // The header search compares against the line with all blanks removed, so both "p = ["
          // and "p=[" match.
          string line = sr.ReadLine();
          while ((! sr.EndOfStream) && (line != null))
          {
            line = line.Replace(" ", string.Empty); // remove all blanks
            if (line.Contains("p=[") || line.Contains("%%% BEGIN ENTRIES %%%")) 
            { 
              break; 
            }
            line = sr.ReadLine();
          }
          // If the stream ends during the header search, the result is an empty list rather than
          // an error.
          if ((! sr.EndOfStream) && (line != null))
          {
            line = sr.ReadLine();

            if ((line != null) && (line.Contains("%%% BEGIN ENTRIES %%%")))
            {
              line = sr.ReadLine(); // ignore this line, there is some garbage inside
            }

            while ((line != null) && (! line.Contains("%%% END ENTRIES %%%")) && (! line.Contains("];")) && ! sr.EndOfStream)
            {
              line = line.TrimStart((char[])null); // MATLAB 7.3 unzipped writes lines in the form of
              line = line.TrimEnd((char[])null); // p{268}=[matlabroot '\toolbox\simulink\simulink\blocks\']; % Simulink CPU
              line = line.TrimEnd(new char[] { '.' }); // WARNING:MATLAB 764 ADI p=['C:\Program Files\Matlab76\toolbox\matlab\external\interfaces\activex' char(10)... 
              // Example: "matlabroot,'\toolbox\matlab\general;', ..." after trimming whitespace
              // and trailing dots splits on commas into matlabroot, '\toolbox\matlab\general;' and
              // a blank tail.
              string[] split = line.Split(new char[] { ',' });

              string entry = string.Empty;
              if (split.Length > 1)
              {
                if (line.Contains("matlabroot"))
                {
                  // With matlabroot on the line, the relative part is the second field. Example:
                  // '\toolbox\matlab\general;' loses its quotes and then its semicolon, leaving
                  // \toolbox\matlab\general.
                  entry = split[1];
                }
                else
                {
                  // Absolute entries sit in the first field. Example: 'C:\tools;' becomes C:\tools
                  // after the same trims.
                  entry = split[0];
                }

                entry = entry.TrimStart(new char[] { '\'' }); // skip ',' and one or more ' (e.g. ', '', '' -skip-)
                entry = entry.TrimEnd(new char[] { '\'' }); // end ',', ' and one or more ' (e.g., ' ';...' -end-)
                entry = entry.TrimEnd(new char[] { ';' }); // end ';' (e.g., '] ... ;')

                if (line.Contains("matlabroot"))
                {
                  // Plain concatenation adds no separator. Example: root C:\M and
                  // \toolbox\matlab\general give C:\M\toolbox\matlab\general.
                  entry = this.path + entry;
                }
              }
              // A line without a comma leaves entry empty and adds nothing.
              if (entry.Length > 0)
              {
                paths.Add(entry);
              }
              line = sr.ReadLine();
            }
          }
        }
      }
      catch (ArgumentException)
      {
        // Each failure is mapped to InstallServiceException carrying only the type name.
        // FileNotFoundException must precede IOException because it derives from it.
        throw new InstallServiceException("ArgumentException");
      }
      catch (FileNotFoundException)
      {
        throw new InstallServiceException("FileNotFoundException");
      }
      catch (IOException)
      {
        throw new InstallServiceException("IOException");
      }

      return paths;
    }

    /// <summary>Gets a value indicating whether the MATLAB settings file is writable.</summary>
    /// <returns>True if the file is writable, false otherwise.</returns>
    private bool IsMatlabRcWritable()
    {
      // Opening in append mode changes no content, and any exception gives false. If matlabrc.m
      // does not exist, this open creates it empty.
      try
      {
        using (new DisableWow64Redirect())
        {
          using (StreamWriter sw = new StreamWriter(this.MatlabRcPath, true)) { } // just open it for writing
          return true;
        }
      }
      catch (Exception)
      {
        return false;
      }
    }

    /// <summary>Determines whether a MATLAB installation is using the native format.</summary>
    /// <remarks>Determines whether a native MATLAB installation (32 or 64 bit) is present.
    /// Throws an InstallServiceException if neither 32 nor 64 bit,
    /// or both native MATLAB installations are present.
    /// </remarks>
    /// <returns>True if a 64 bit native installation is present, false otherwise.</returns>
    private bool IsMatlab64BitNative()
    {
      // Decision table: only the win32 exe gives 32-bit, and only the win64 exe gives 64-bit on a
      // 64-bit OS but throws on a 32-bit OS. Neither of them but bin\matlab.exe gives 32-bit. Both
      // win32 and win64, or no exe at all, throws. Example: win32 plus bin\matlab.exe without
      // win64 returns false through the first branch.
      bool matlab64bitinstallation;
      bool exists32, exists_bin;

      using (new DisableWow64Redirect())
      {
        exists32 = File.Exists(Path.Combine(this.path, InstallService.ConstMatlab32ExeSubpath));
        exists_bin = File.Exists(Path.Combine(this.path, InstallService.ConstMatlabexeSubpath));
      }
      bool exists64 = File.Exists(Path.Combine(this.path, InstallService.ConstMatlab64ExeSubpath));

      const string missingExecutableException = "Both 32- and 64-bit matlab.exe or none of them available.";

      if (exists32 && !exists64) // bin\win32\matlab.exe
      {
        matlab64bitinstallation = false;
      }
      else if (exists64 && !exists32 && DisableWow64Redirect.Is64BitOperatingSystem()) // bin\win64\matlab.exe
      {
        matlab64bitinstallation = true;
      }
      else if (exists64 && !exists32 && !DisableWow64Redirect.Is64BitOperatingSystem()) // bin\win64\matlab.exe
      {
        throw new InstallServiceException("64-bit matlab.exe found but OS is 32-bit Windows.");
      }
      else if (!exists64 && exists_bin) // bin\matlab.exe
      {
        matlab64bitinstallation = false;
      }
      else // something is wrong
      {
        throw new InstallServiceException(missingExecutableException);
      }

      return matlab64bitinstallation;
    }

    /// <summary>Determines whether the matlab folder is writable.</summary>
    /// <param name="errorMessage">Out parameter is assigned with a message that can be used for debugging.</param>
    /// <returns>True if the command yields no exception, false otherwise.</returns>
    private bool IsMatlabFolderWritable(out string errorMessage)
    {
      // Probes by creating and deleting a GUID-named .m file in toolbox\local, so no existing file
      // is touched. Any exception from create or delete gives false with its message in
      // errorMessage, which is empty on success.
      errorMessage = string.Empty;
      bool result;

      try
      {    
        System.Guid guid = System.Guid.NewGuid();

        string subdir = System.IO.Path.Combine(this.path, ConstTornetecRcDirectory);
        string fullpath = System.IO.Path.Combine(subdir, guid.ToString() + ".m");

        using (new DisableWow64Redirect()) 
        { 
          System.IO.File.Create(fullpath).Close();
          System.IO.File.Delete(fullpath);
        }

        result = true;
      }
      catch (Exception e) 
      { 
        result = false;
        errorMessage = e.Message;
      }

      return result;
    }

    /// <summary>The path of the dspacerc.m file in the local file system.</summary>
    private string GetTorneTecRcSourcePath()
    {
      // The common program files folder follows MATLAB's bitness: a 64-bit native layout uses
      // CommonProgramW6432, 32-bit MATLAB on a 64-bit OS uses CommonProgramFiles(x86), and a
      // 32-bit OS uses the CommonProgramFiles special folder. The layout check can also throw
      // here.
      string result;

      if (this.IsMatlab64BitNative())
      {
        // CommonProgramW6432 is the common 64 bit program files dir
        result = Environment.GetEnvironmentVariable("CommonProgramW6432");
      }
      else if (DisableWow64Redirect.Is64BitOperatingSystem())
      {
        result = Environment.GetEnvironmentVariable("CommonProgramFiles(x86)");
      }
      else
      {
        result = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
      }

      // A missing environment variable yields null or empty, which becomes an exception instead of
      // a relative path.
      if (string.IsNullOrEmpty(result))
      {
        throw new InstallServiceException(Matlab.Properties.Resources.ErrorFolderCommonProgramFilesCouldNotBeDetermined);
      }

      // Example: base D:\Common gives D:\Common\torneTec\MATLAB Integration Base\Integration
      // Files\dspacerc.m.
      result = Path.Combine(result, ConstTornetecRcSource);

      return result;
    }

    /// <summary>The path of the dspacerc.m file in the MATLAB installation folder.</summary>
    private string TorneTecRcDestinationPath
    {
      get
      {
        // The destination copy lives in toolbox\local beside matlabrc.m.
        return System.IO.Path.Combine(this.path, ConstTornetecRcSubpath);
      }
    }

    /// <summary>The file path of the matlabrc.m file in the MATLAB installation folder.</summary>
    private string MatlabRcPath
    {
      get
      {
        return System.IO.Path.Combine(this.path, ConstMatlabRcSubpath);
      }
    }

    /// <summary>Copies the dspacerc.m file to the MATLAB installation folder.</summary>
    private void CopyTornetecRc()
    {
      // Copy rule: the source must exist and carry a $Revision: tag. It overwrites the destination
      // when the destination is missing or untagged, or when the query reports the source revision
      // as greater. An equal or older source leaves the destination untouched.
      using (new DisableWow64Redirect())
      {
        // files from
        FileInfo sourceFile = new FileInfo(this.GetTorneTecRcSourcePath());
        string sourceVersionString = string.Empty;
        string destinationVersionString = string.Empty;
        try
        {
          if (sourceFile.Exists)
          {
            // get the version string from the installation files
            using (StreamReader sr = new StreamReader(sourceFile.FullName))
            {
              while (!sr.EndOfStream)
              {
                string line = sr.ReadLine();

                if (line != null)
                {
                  // Only the first line containing $Revision: is used, and the token after the one
                  // holding $Revision: is the revision. Example: "% $Revision: 12 $" splits on
                  // spaces into %, $Revision:, 12, $ and gives 12.
                  if (line.Contains("$Revision:"))
                  {
                    line = line.TrimStart((char[])null);
                    string[] split = line.Split(new char[] { ' ' });
                    for (int i = 0; i < split.Length; i++)
                    {
                      if (split[i].Contains("$Revision:"))
                      {
                        sourceVersionString = split[i + 1];
                        break;
                      }
                    }
                    break;
                  }
                }
              }
            }

            // get the version string of a potential dspacerc in the matlab folder
            FileInfo destinationFile = new FileInfo(this.TorneTecRcDestinationPath);
            // A missing destination leaves destinationVersionString empty, which later forces the
            // copy.
            if (destinationFile.Exists)
            {
              // get the version string from the installation files
              using (StreamReader sr = new StreamReader(this.TorneTecRcDestinationPath))
              {
                while (!sr.EndOfStream)
                {
                  string line = sr.ReadLine();

                  if (line != null)
                  {
                    if (line.Contains("$Revision:"))
                    {
                      line = line.TrimStart((char[])null);
                      string[] split = line.Split(new char[] { ' ' });
                      for (int i = 0; i < split.Length; i++)
                      {
                        if (split[i].Contains("$Revision:"))
                        {
                          destinationVersionString = split[i + 1];
                          break;
                        }
                      }
                      break;
                    }
                  }
                }
              }
            }
          }
          else
          {
            // A missing source throws before any revision comparison.
            throw new InstallServiceException(torneTec.Common.Matlab.Properties.Resources.ErrorDspacercSourceFileMissing);
          }

          if (sourceVersionString.Length > 0)
          {
            if (destinationVersionString.Length > 0)
            {
              IMatlabQuery mq = new InstallServiceProvider().CreateMatlabQuery();
              // Example: source 12 over destination 11 copies if the query ranks 12 above 11. A
              // destination of 12 or 13 keeps the existing file.
              if (mq.IsSourceVersionGreaterDestinationVersion(sourceVersionString, destinationVersionString))
              {
                File.Copy(sourceFile.FullName, this.TorneTecRcDestinationPath, true);
              }
            }
            else
            {
              File.Copy(sourceFile.FullName, this.TorneTecRcDestinationPath, true);
            }
          }
          else
          {
            throw new InstallServiceException(torneTec.Common.Matlab.Properties.Resources.ErrorNoRevisionEntryInDspacerc);
          }
        }
        catch (UnauthorizedAccessException e)
        {
          // The derived types DirectoryNotFound, FileNotFound and PathTooLong must be caught
          // before IOException. Each is wrapped with its type name and kept as the inner
          // exception.
          throw new InstallServiceException("UnauthorizedAccessException.", e);
        }
        catch (ArgumentException e)
        {
          throw new InstallServiceException("ArgumentException.", e);
        }
        catch (PathTooLongException e)
        {
          throw new InstallServiceException("PathTooLongException.", e);
        }
        catch (DirectoryNotFoundException e)
        {
          throw new InstallServiceException("DirectoryNotFoundException.", e);
        }
        catch (FileNotFoundException e)
        {
          throw new InstallServiceException("FileNotFoundException.", e);
        }
        catch (IOException e)
        {
          throw new InstallServiceException("IOException.", e);
        }
        catch (NotSupportedException e)
        {
          throw new InstallServiceException("NotSupportedException.", e);
        }
      }
    }

    /// <summary>Removes the dspacerc.m file from the MATLAB installation folder.</summary>
    private void RemoveTornetecRc()
    {
      using (new DisableWow64Redirect())
      {
        // The existence check makes removing an absent script a no-op.
        if (File.Exists(this.TorneTecRcDestinationPath))
        {
          File.Delete(this.TorneTecRcDestinationPath);
        }
      }
    }

    /// <summary>Determines whether a reference to 'dspacerc' is present in matlabrc.m</summary>
    /// <returns>True if a reference is present, false otherwise.</returns>
    private bool IsTornetecRcInMatlabRc()
    {
      bool result = false;

      using (new DisableWow64Redirect()) 
      {
        // Reads the whole file and looks for the bare name anywhere, including comments or longer
        // identifiers that contain it. A missing matlabrc.m gives false.
        if (File.Exists(this.MatlabRcPath))
        {
          using (StreamReader sr = new StreamReader(this.MatlabRcPath))
          {
            result = sr.ReadToEnd().Contains(InstallService.ConstTornetecRc);
          }
        }
      }

      return result;
    }

    /// <summary>Reads version strings from the current MATLAB installation.</summary>
    /// <returns>True if version strings could be read, false otherwise.</returns>
    private bool ReadVersionStrings()
    {
      bool result;

      // All four reads share one redirect scope, and only the MATLAB read decides the result. An
      // InstallServiceException from any read propagates to the constructor's handler.
      using (new DisableWow64Redirect())
      {
        result = this.ReadMatlabVersionStrings();
        this.ReadSimulinkVersionStrings();
        this.ReadStateflowVersionStrings();
        this.ReadRealTimeWorkshopVersionStrings();
      }

      return result;
    }

    /// <summary>Reads version strings from the MATLAB installation contents.m file.</summary>
    private bool ReadMatlabVersionStrings()
    {
      // Defaults are set first, so a missing file or an unmatched line leaves short "0.0" and
      // empty strings. The return value tests the normal string, which is set only on a match.
      this.matlabVersionShort = "0.0";
      this.matlabVersionNormal = string.Empty;
      this.matlabVersionLong = string.Empty;
      this.matlabRelease = string.Empty;

      try
      {
        string path;
        path = Path.Combine(this.path, InstallService.ConstMatlabContentsSubpath);
        if (File.Exists(path))
        {
          using (StreamReader sr = new StreamReader(path))
          {
            // The first line is discarded and the version is read from the second. A file with
            // fewer than two lines yields an empty line that cannot match.
            string line = sr.ReadLine();
            line = sr.ReadLine();

            if (line != null) { line = line.TrimStart((char[])null); } else { line = string.Empty; }

            // Sample: MATLAB Version 7.3.0.298 (R2006b) 09-Aug-2007
            Match matchResult = Regex.Match(line, @"\ (?<Short>\d+\.\d+(\.\d+)?)\ +((?<Display>\([A-z].*\))\ +)?(?<Date>\d+\-\w+\-\d+)");
            
            // Example: second line "% MATLAB Version 7.4 (R2007a)" followed by the date token. The
            // match needs a space before the version, so Short is 7.4, Display is (R2007a) and
            // Date is the trailing token. Here Short requires at least major.minor.
            if (matchResult.Success && matchResult.Groups.Count >= 3)
            {
              this.matlabVersionShort = matchResult.Groups["Short"].Value;
              this.matlabVersionNormal = @"MATLAB Version " + this.matlabVersionShort;
              // Without a Display group, the concatenation leaves two adjacent spaces, which the
              // Replace below collapses to one.
              this.matlabVersionLong = this.matlabVersionNormal + @" " + matchResult.Groups["Display"].Value + @" " + matchResult.Groups["Date"].Value;
              // if no display string was read, there remains a double whitespace that needs to be removed
              this.matlabVersionLong = this.matlabVersionLong.Replace(@"  ", @" ");
              this.matlabRelease = matchResult.Groups["Display"].Value;
              // Trimming the brackets turns (R2007a) into R2007a; without a Display group the
              // release stays empty.
              this.matlabRelease = this.matlabRelease.TrimStart(new char[] { '(' });
              this.matlabRelease = this.matlabRelease.TrimEnd(new char[] { ')' });
            }
            else
            {
              // Records the unparsed line as the reason; validity then becomes false through the
              // empty normal string.
              this.lastErrorMessage = string.Format(
                torneTec.Common.Matlab.Properties.Resources.ErrorReadMatlabVersionStringsUnknownMATLABVersionStringFormat, line);
            }
          }
        }
        else
        {
          this.lastErrorMessage = string.Format(
            torneTec.Common.Matlab.Properties.Resources.ErrorReadMatlabVersionStringsFileNotFound, path);
        }
      }
      catch (ArgumentException)
      {
        throw new InstallServiceException("ArgumentException");
      }
      catch (FileNotFoundException)
      {
        throw new InstallServiceException("FileNotFoundException");
      }
      catch (IOException)
      {
        throw new InstallServiceException("IOException");
      }

      return !string.IsNullOrEmpty(this.matlabVersionNormal);
    }

    /// <summary>Reads version strings from the Simulink installation contents.m file.</summary>
    private void ReadSimulinkVersionStrings()
    {
      // Same scheme as the MATLAB read, but failures are silent: no reason is recorded and the
      // defaults remain.
      this.simulinkVersionShort = "0.0";
      this.simulinkVersionNormal = string.Empty;
      this.simulinkVersionLong = string.Empty;

      try
      {
        string path;

        path = Path.Combine(this.path, InstallService.ConstSimulinkContentsSubpath);
        if (File.Exists(path))
        {
          using (StreamReader sr = new StreamReader(path))
          {
            string line = sr.ReadLine();
            line = sr.ReadLine() ?? string.Empty;
            line = line.TrimStart((char[])null);

            // Sample: Simulink Version 6.4 (R2006b) 09-Aug-2007
            Match matchResult = Regex.Match(line, @"\ (?<Short>\d+(\.\d+(\.\d+)?)?)\ +((?<Display>\([A-z].*\))\ +)?(?<Date>\d+\-\w+\-\d+)");
            
            // This pattern also accepts a bare major number, so "Simulink Version 7 (R2008a)" plus
            // a date gives Short 7.
            if (matchResult.Success && matchResult.Groups.Count >= 3)
            {
              this.simulinkVersionShort = matchResult.Groups["Short"].Value;
              this.simulinkVersionNormal = @"Simulink Version " + matchResult.Groups["Short"].Value;
              this.simulinkVersionLong = this.simulinkVersionNormal + @" " + matchResult.Groups["Display"].Value + @" " + matchResult.Groups["Date"].Value;
              // if no display string was read, there remains a double whitespace that needs to be removed
              this.simulinkVersionLong = this.simulinkVersionLong.Replace(@"  ", @" ");
            }
          }
        }
      }
      catch (ArgumentException)
      {
        throw new InstallServiceException("ArgumentException");
      }
      catch (FileNotFoundException)
      {
        throw new InstallServiceException("FileNotFoundException");
      }
      catch (IOException)
      {
        throw new InstallServiceException("IOException");
      }
    }

    /// <summary>Reads version strings from the Stateflow installation contents.m file.</summary>
    private void ReadStateflowVersionStrings()
    {
      // Mirrors the Simulink read for the Stateflow contents file, with the same silent defaults.
      this.stateflowVersionShort = "0.0";
      this.stateflowVersionNormal = string.Empty;
      this.stateflowVersionLong = string.Empty;

      try
      {
        string path;

        path = Path.Combine(this.path, InstallService.ConstStateflowContentsSubpath);
        if (File.Exists(path))
        {
          using (StreamReader sr = new StreamReader(path))
          {
            string line = sr.ReadLine();
            line = sr.ReadLine() ?? string.Empty;
            line = line.TrimStart((char[])null);

            // Sample: Stateflow Version 6.4 (R2006b) 09-Aug-2007
            Match matchResult = Regex.Match(line, @"\ (?<Short>\d+(\.\d+(\.\d+)?)?)\ +((?<Display>\([A-z].*\))\ +)?(?<Date>\d+\-\w+\-\d+)");
            
            if (matchResult.Success && matchResult.Groups.Count >= 3)
            {
              this.stateflowVersionShort = matchResult.Groups["Short"].Value;
              this.stateflowVersionNormal = @"Stateflow Version " + matchResult.Groups["Short"].Value;
              this.stateflowVersionLong = this.stateflowVersionNormal + @" " + matchResult.Groups["Display"].Value + @" " + matchResult.Groups["Date"].Value;
              // if no display string was read, there remains a double whitespace that needs to be removed
              this.stateflowVersionLong = this.stateflowVersionLong.Replace(@"  ", @" ");
            }
          }
        }
      }
      catch (ArgumentException)
      {
        throw new InstallServiceException("ArgumentException");
      }
      catch (FileNotFoundException)
      {
        throw new InstallServiceException("FileNotFoundException");
      }
      catch (IOException)
      {
        throw new InstallServiceException("IOException");
      }
    }

    /// <summary>Reads version strings from the Real-Time Workshop installation contents.m file.</summary>
    private void ReadRealTimeWorkshopVersionStrings()
    {
      // The defaults remain when neither the Real-Time Workshop file nor any coder file yields a
      // matching second line.
      this.realTimeWorkshopVersionShort = "0.0";
      this.realTimeWorkshopVersionNormal = string.Empty;
      this.realTimeWorkshopVersionLong = string.Empty;

      try
      {
        string path;

        path = Path.Combine(this.path, InstallService.ConstRtwContentsSubpath);
        if (File.Exists(path))
        {
          using (StreamReader sr = new StreamReader(path))
          {
            // The first line supplies the product name. Example: "% Real-Time Workshop" loses its
            // leading % and spaces and, with short 6.6, gives "Real-Time Workshop Version 6.6".
            string firstLine = sr.ReadLine() ?? string.Empty;
            string secondline = sr.ReadLine();

            if (secondline != null) { secondline = secondline.TrimStart((char[])null); } else { secondline = string.Empty; }

            // Sample: Real-Time Workshop Version 9.82 (R2006b) 09-Aug-2007

            Match matchResult = Regex.Match(secondline, @"\ (?<Short>\d+(\.\d+(\.\d+)?)?)\ +((?<Display>\([A-z].*\))\ +)?(?<Date>\d+\-\w+\-\d+)");
            if (matchResult.Success && matchResult.Groups.Count >= 3)
            {
              this.realTimeWorkshopVersionShort = matchResult.Groups["Short"].Value;
              this.realTimeWorkshopVersionNormal = firstLine.TrimStart(new char[]{'%'}).TrimStart(new char[]{' '}) + " Version " + matchResult.Groups["Short"].Value;
              this.realTimeWorkshopVersionLong = this.realTimeWorkshopVersionNormal + @" " + matchResult.Groups["Display"].Value + @" " + matchResult.Groups["Date"].Value;
              // if no display string was read, there remains a double whitespace that needs to be removed
              this.realTimeWorkshopVersionLong = this.realTimeWorkshopVersionLong.Replace(@"  ", @" ");
            }
          }
        }
        else // no Real-Time Workshop contents file, try the coder contents files
        {
          // The coder fallback runs only when the Real-Time Workshop file is missing, not when it
          // exists but fails to parse. A coder file that exists without matching passes control to
          // the next subpath.
          foreach (string coderContentsSubpath in InstallService.ConstCoderContentsSubpaths)
          {
            string coderContentsPath = Path.Combine(this.path, coderContentsSubpath);
            if (File.Exists(coderContentsPath))
            {
              using (StreamReader sr = new StreamReader(coderContentsPath))
              {
                string firstLine = sr.ReadLine() ?? string.Empty;
                string secondline = sr.ReadLine();

                if (secondline != null) 
                { 
                  secondline = secondline.TrimStart((char[])null); 
                } 
                else 
                { 
                  secondline = string.Empty; 
                }

                Match matchResult = Regex.Match(secondline, @"\ (?<Short>\d+(\.\d+(\.\d+)?)?)\ +((?<Display>\([A-z].*\))\ +)?(?<Date>\d+\-\w+\-\d+)");
                if (matchResult.Success && matchResult.Groups.Count >= 3)
                {
                  this.realTimeWorkshopVersionShort = matchResult.Groups["Short"].Value;
                  this.realTimeWorkshopVersionNormal = firstLine.TrimStart(new char[] { '%' }).TrimStart(new char[] { ' ' }) +
                                                       " Version " + matchResult.Groups["Short"].Value;
                  this.realTimeWorkshopVersionLong = this.realTimeWorkshopVersionNormal + @" " +
                                                     matchResult.Groups["Display"].Value + @" " + matchResult.Groups["Date"].Value;
                  // if no display string was read, there remains a double whitespace that needs to be removed
                  this.realTimeWorkshopVersionLong = this.realTimeWorkshopVersionLong.Replace(@"  ", @" ");
                  // Stops at the first matching file, so an earlier subpath wins.
                  break;
                }
              }
            }
          }
        }
      }
      catch (ArgumentException)
      {
        // Same mapping as the other readers: only the exception type name is kept.
        throw new InstallServiceException("ArgumentException");
      }
      catch (FileNotFoundException)
      {
        throw new InstallServiceException("FileNotFoundException");
      }
      catch (IOException)
      {
        throw new InstallServiceException("IOException");
      }
    }
  }
}
