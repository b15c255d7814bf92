namespace torneTec.Common.Matlab.Implementation;

using Microsoft.Win32;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Xml;
using System.Xml.Linq;

using torneTec.Common.Matlab.Utils;

/// <summary>
/// Static utility class that provides information about torneTec installation sets and global MATLAB integrations.
/// </summary>
#pragma warning disable MA0048 // File name must match type name
public class MatlabIntegrationInfo : IMatlabIntegrationInfo
#pragma warning restore MA0048 // File name must match type name
    {
    private readonly List<string> installationSets = new();
    private readonly List<string> matlabInstallations = new();
    private readonly List<string> customMatlabInstallations = new();
    private readonly List<MatlabTornetecInstallationPair> matlabTornetecInstallationPairs = new();
    private string fileErrorMessage = string.Empty;
    private bool initialized;
    private MatlabIntegrationErrorCode fileErrorCode;
    private string currentInstallationSetRoot = string.Empty;
    private string registrySoftwarePath = @"SOFTWARE\torneTec\";

    /// <summary>
    /// Gets the path of the file that stores the integration info
    /// </summary>
    public virtual string SerializationFilePath
        {
        get
            {
            return Path.Combine(GetSerializationFolder(), "MatlabIntegration.xml");
            }
        }

    /// <summary>
    /// Ensures that the torneTec functions are integrated in the specified MATLAB installation.
    /// </summary>
    /// <param name="matlabRoot">
    /// The root folder of the MATLAB installation, given e.g. by <c>MatlabQuery.GetLocalMatlabInstallations()</c>.
    /// </param>
    public static void EnsureTorneTecIntegration(string matlabRoot)
        {
        System.Diagnostics.Trace.WriteLine("MatlabIntegrationInfo.EnsureTorneTecIntegration(" + matlabRoot + ")");

        using (var _ = new DisableWow64Redirect())
            {
            InstallServiceProvider provider = new();
            IInstallService installService = provider.CreateInstallService(matlabRoot);
            if (installService.VerifyMatlabInstallation() && installService.CanAddDsMatlabHook)
                {
                installService.AddDsMatlabHook();
                }
            }
        }

    /// <summary>
    /// Initalizes this instance.
    /// </summary>
    /// <remarks>
    /// This method is deprecated, use <see cref="MatlabIntegrationInfo.InitializeForReadAccess"/> or <see cref="MatlabIntegrationInfo.InitializeForWriteAccess"/> instead.
    /// As write access to the file is required, torneTec administrator rights are needed when this method is called inside a process without administrator rights.
    /// </remarks>
    [Obsolete("Initialize is deprecated, use InitializeForReadAccess or InitializeForWriteAccess instead.")]
    public void Initialize()
        {
        System.Diagnostics.Trace.WriteLine("MatlabIntegrationInfo.Initialize() - OBSOLETE");
        this.InternalInitialize(IsInAdminMode());
        }

    /// <summary>
    /// Initalizes this instance only for read access.
    /// </summary>
    /// <remarks>
    /// The file is initialized in a read-only manner. Write access methods are not allowed and will fail.
    /// If <see cref="MatlabIntegrationInfo.GetMatlabInstallations"/> and <see cref="MatlabIntegrationInfo.GetAssociatedMatlabInstallations"/> are called, the values of <see cref="MatlabIntegrationInfo.MatlabInstallations"/> and <see cref="MatlabIntegrationInfo.GetAssociatedMatlabInstallations"/> will also be available after that method returns.
    /// </remarks>
    public void InitializeForReadAccess()
        {
        System.Diagnostics.Trace.WriteLine("MatlabIntegrationInfo.InitializeForReadAccess()");
        this.InternalInitialize(false);
        }

    /// <summary>
    /// Initalizes this instance only for write access.
    /// </summary>
    /// <remarks>
    /// Write access methods (like <see cref="MatlabIntegrationInfo.ClearIntegrated"/>, <see cref="MatlabIntegrationInfo.SetIntegrated"/> etc.) are allowed.
    /// If <see cref="MatlabIntegrationInfo.GetMatlabInstallations"/> and <see cref="MatlabIntegrationInfo.GetAssociatedMatlabInstallations"/> are called, the values of <see cref="MatlabIntegrationInfo.MatlabInstallations"/> and <see cref="MatlabIntegrationInfo.GetAssociatedMatlabInstallations"/> will also be available after that method returns.
    /// </remarks>
    public void InitializeForWriteAccess()
        {
        System.Diagnostics.Trace.WriteLine("MatlabIntegrationInfo.InitializeForWriteAccess()");
        this.InternalInitialize(true);
        }

    /// <summary>
    /// Initializes this instance.
    /// </summary>
    /// <remarks>
    /// This method is deprecated, use <see cref="MatlabIntegrationInfo.TryInitializeForReadAccess"/> or <see cref="MatlabIntegrationInfo.TryInitializeForWriteAccess"/> instead.
    /// As write access to the file is required, torneTec administrator rights are needed when this method is called inside a process without administrator rights.
    /// The exact result of the method call can be determined by checking the user provided parameter (errorCode) and the property (FileErrorMessage).
    /// </remarks>
    [Obsolete("TryInitialize is deprecated, use TryInitializeForReadAccess or TryInitializeForWriteAccess instead.")]
    public void TryInitialize()
        {
        System.Diagnostics.Trace.WriteLine("MatlabIntegrationInfo.TryInitialize() - OBSOLETE");
        try
            {
            this.InternalInitialize(IsInAdminMode());
            }
        catch (Exception ex)
            {
            if (this.fileErrorCode == MatlabIntegrationErrorCode.None)
                {
                this.fileErrorMessage = ex.Message;
                this.fileErrorCode = MatlabIntegrationErrorCode.UnexpectedFailure;
                }
            }
        }

    /// <summary>
    /// Initializes this instance for read access without throwing an exception (for details see <see cref="MatlabIntegrationInfo.InitializeForReadAccess"/>).
    /// </summary>
    public void TryInitializeForReadAccess()
        {
        System.Diagnostics.Trace.WriteLine("MatlabIntegrationInfo.TryInitializeForReadAccess()");
        try
            {
            this.InternalInitialize(false);
            }
        catch (Exception ex)
            {
            if (this.fileErrorCode == MatlabIntegrationErrorCode.None)
                {
                this.fileErrorMessage = ex.Message;
                this.fileErrorCode = MatlabIntegrationErrorCode.UnexpectedFailure;
                }
            }
        }

    /// <summary>
    /// Initializes this instance for write access without throwing an exception (for details see <see cref="MatlabIntegrationInfo.InitializeForWriteAccess"/>).
    /// </summary>
    public void TryInitializeForWriteAccess()
        {
        System.Diagnostics.Trace.WriteLine("MatlabIntegrationInfo.TryInitializeForWriteAccess()");
        try
            {
            this.InternalInitialize(true);
            }
        catch (Exception ex)
            {
            if (this.fileErrorCode == MatlabIntegrationErrorCode.None)
                {
                this.fileErrorMessage = ex.Message;
                this.fileErrorCode = MatlabIntegrationErrorCode.UnexpectedFailure;
                }
            }
        }

    /// <summary>
    /// Checks if the instance is properly initialized.
    /// </summary>
    /// <param name="errorCode"><see cref="MatlabIntegrationErrorCode"/> describing the concrete problem or <see cref="MatlabIntegrationErrorCode.None"/>.</param>
    /// <param name="errorMessage">Holds an error message in case something went wrong during initialization.</param>
    /// <returns>
    /// True if the instance is properly initialized and ready to use, false otherwise.
    /// </returns>
    [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "2#")]
    [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "1#")]
    public bool IsProperlyInitialized(out MatlabIntegrationErrorCode errorCode, out string errorMessage)
        {
        errorCode = MatlabIntegrationErrorCode.None;
        errorMessage = string.Empty;
        var result = true;

        if (this.fileErrorCode != MatlabIntegrationErrorCode.None)
            {
            errorCode = this.fileErrorCode;
            errorMessage = this.fileErrorMessage;
            result = false;
            }
        else if (!this.initialized)
            {
            errorCode = MatlabIntegrationErrorCode.NotInitialized;
            result = false;
            }

        return result;
        }

    /// <summary>
    /// Clears torneTec integration information. Afterwards this instance can be initialized again.
    /// </summary>
    /// <exception cref="ArgumentException">
    /// Thrown if an argument is not valid.
    /// </exception>
    /// <exception cref="NotSupportedException">
    /// Thrown if registry access is not possible.
    /// </exception>
    /// <exception cref="InstallServiceException">
    /// Thrown if the user does not have write access or the file cannot be read.
    /// </exception>
    public void Clear()
        {
        System.Diagnostics.Trace.WriteLine("MatlabIntegrationInfo.Clear()");
        var createIfNotExists = this.WriteAccessInitialized;
        bool writeAccessRequested = this.WriteAccessInitialized;
        if (!writeAccessRequested)
            {
            try
                {
                this.ReadMatlabIntegrationXmlFile();
                }
            catch (Exception)
                {
                createIfNotExists = true;
                System.Diagnostics.Trace.WriteLine("Clear was called but no write access was requested. For corrupted files this is o.k.");
                }

            if (!createIfNotExists)
                {
                System.Diagnostics.Trace.WriteLine("Clear was called but no write access was requested.");
                this.fileErrorCode = MatlabIntegrationErrorCode.NotInitializedForWriteAccess;
                this.fileErrorMessage =
                    Matlab.Properties.Resources.ErrorWriteAccessNotRequestedOrDenied;
                throw new InstallServiceException(
                    Matlab.Properties.Resources.ErrorWriteAccessNotRequestedOrDenied,
                    null);
                }
            }

        this.InternalClear(true);

        if (this.WriteAccessInitialized && !writeAccessRequested)
            {
            this.WriteAccessInitialized = false;
            }
        }

    /// <summary>
    /// Saves all integration information.
    /// </summary>
    public void SaveChanges()
        {
        System.Diagnostics.Trace.WriteLine("MatlabIntegrationInfo.SaveChanges()");
        if (!this.WriteAccessInitialized)
            {
            System.Diagnostics.Trace.WriteLine("SaveChanges() was called but no write access was requested.");
            this.fileErrorCode = MatlabIntegrationErrorCode.NotInitializedForWriteAccess;
            this.fileErrorMessage =
                Matlab.Properties.Resources.ErrorWriteAccessNotRequestedOrDenied;
            throw new InstallServiceException(
                Matlab.Properties.Resources.ErrorWriteAccessNotRequestedOrDenied,
                null);
            }

        this.VerifyInitialized();

        if (!File.Exists(this.SerializationFilePath))
            {
            this.WriteEmptySerializaionFile();
            }

        CheckWritePermission(this.SerializationFilePath);

        // The following lines fix double integrations for one installation set kind, which may occurs when installation sets have
        // identical version numbers, the same feature selection and are both integrated in the same MATLAB installation.
        // In this case the last connection wins.
        // As installation sets are often integrated by updating existing installations the check is part of SaveChanges().
        this.RemoveDoubleInstallationsForCurrentKind();

        XmlWriter xmlWriter = null;
        try
            {
            // create XML document
            XmlWriterSettings settings = new() { Indent = true, IndentChars = "  ", NewLineOnAttributes = true };
            xmlWriter = XmlWriter.Create(this.SerializationFilePath, settings);
            XmlDocument xmlDoc = new();
            XmlNode root = xmlDoc.CreateNode(Matlab.Properties.Resources.NodeTypeElement, Matlab.Properties.Resources.NodeMatlabIntegrationInfo, string.Empty);
            xmlDoc.AppendChild(root);

            // serialize MATLAB installations added by end-users
            foreach (string installationPath in this.customMatlabInstallations)
                {
                XmlNode element = xmlDoc.CreateNode(Matlab.Properties.Resources.NodeTypeElement, Matlab.Properties.Resources.NodeUserDefinedMatlabInstallation, string.Empty);
                XmlAttributeCollection nodeAttributes = element.Attributes;
                XmlAttribute matlabRootAtt = xmlDoc.CreateAttribute(Matlab.Properties.Resources.AttributeMatlabRoot);
                matlabRootAtt.InnerText = installationPath;
                if (nodeAttributes != null)
                    {
                    _ = nodeAttributes.Append(matlabRootAtt);
                    }

                _ = root.AppendChild(element);
                }

            InstallServiceProvider provider = new();
            foreach (MatlabTornetecInstallationPair pair in this.matlabTornetecInstallationPairs)
                {
                XmlNode node = xmlDoc.CreateNode(Matlab.Properties.Resources.NodeTypeElement, Matlab.Properties.Resources.NodeMatlabIntegrationItem, string.Empty);
                XmlAttributeCollection nodeAttributes = node.Attributes;
                XmlAttribute installSetRootAtt = xmlDoc.CreateAttribute(Matlab.Properties.Resources.AttributeInstallationSetRoot);
                installSetRootAtt.InnerText = pair.InstallationSetRoot;
                _ = nodeAttributes?.Append(installSetRootAtt);
                XmlAttribute matlabRootAtt = xmlDoc.CreateAttribute(Matlab.Properties.Resources.AttributeMatlabRoot);
                matlabRootAtt.InnerText = pair.MatlabInstallationRoot;
                _ = nodeAttributes?.Append(matlabRootAtt);
                XmlAttribute isPreferredMatlabAtt = xmlDoc.CreateAttribute(Matlab.Properties.Resources.AttributeIsPreferredMatlab);
                isPreferredMatlabAtt.InnerText = XmlConvert.ToString(pair.IsPreferredMatlabInstallation);
                _ = nodeAttributes?.Append(isPreferredMatlabAtt);
                _ = root.AppendChild(node);

                IInstallService installService = provider.CreateInstallService(pair.MatlabInstallationRoot);
                if (installService.VerifyMatlabInstallation() && installService.CanAddDsMatlabHook)
                    {
                    installService.AddDsMatlabHook();
                    }
                }

            xmlDoc.Save(xmlWriter);
            System.Diagnostics.Trace.WriteLine(" --> SaveChanges successfully finished.");
            }
        catch (Exception ex)
            {
            System.Diagnostics.Trace.WriteLine(" --> SaveChanges failed: " + ex.Message);
            throw new InstallServiceException(
                Matlab.Properties.Resources.ErrorSaveChangesFailed, ex);
            }
        finally
            {
            xmlWriter?.Close();
            }
        }

    /// <summary>
    /// Gets the installation sets.
    /// </summary>
    /// <remarks>
    /// Could cause an access to the registry.
    /// </remarks>
    /// <exception cref="ArgumentException">
    /// Thrown if an argument is not valid.
    /// </exception>
    /// <exception cref="NotSupportedException">
    /// Thrown if registry access is not possible.
    /// </exception>
    /// <exception cref="InstallServiceException">
    /// Thrown if the user does not have write access or the file cannot be read.
    /// </exception>
    /// <exception cref="InvalidOperationException">
    /// Thrown if this instance is / was in an invalid state.
    /// </exception>
    public IList<string> InstallationSets
        {
        get
            {
            this.VerifyInitialized();
            return this.installationSets;
            }
        }

    /// <summary>
    /// Gets the local MATLAB x86 installations.
    /// </summary>
    /// <remarks>
    /// Could cause an access to the registry.
    /// </remarks>
    /// <remarks>
    /// The returned collection also contains MATLAB x86 installations when they are specified by the end-user.
    /// </remarks>
    /// <exception cref="InstallServiceException">
    /// Thrown if the user does not have write access or the file cannot be read.
    /// </exception>
    /// <exception cref="InvalidOperationException">
    /// Thrown if this instance is / was in an invalid state.
    /// </exception>
    public IList<string> MatlabInstallations
        {
        get
            {
            this.VerifyInitialized();
            return this.GetMatlabInstallations(MatlabPlatformFilter.MatlabX86);
            }
        }

    /// <summary>
    /// Gets all known local MATLAB installations which match the specified platforms.
    /// </summary>
    /// <param name="platforms">
    /// Platforms with the platform formats of interest for the method.
    /// </param>
    /// <remarks>
    /// Could cause an access to the registry.
    /// </remarks>
    /// <remarks>
    /// The returned collection also contains local MATLAB installations when they are specified by the end-user.
    /// </remarks>
    /// <exception cref="ArgumentException">
    /// Thrown if an argument is not valid.
    /// </exception>
    /// <exception cref="InstallServiceException">
    /// Thrown if the user does not have write access or the file cannot be read.
    /// </exception>
    /// <exception cref="InvalidOperationException">
    /// Thrown if this instance is / was in an invalid state.
    /// </exception>
    public IList<string> GetMatlabInstallations(MatlabPlatformFilter platforms)
        {
        this.VerifyInitialized();
        InstallServiceProvider installServiceProvider = new();
        List<string> result = new();
        foreach (var matlabInstallation in this.customMatlabInstallations)
            {
            if (!ContainsPath(result, matlabInstallation) &&
                this.IsPlatformApplicable(installServiceProvider, matlabInstallation, platforms))
                {
                result.Add(matlabInstallation);
                }
            }

        foreach (var matlabInstallation in this.matlabInstallations)
            {
            if (!ContainsPath(result, matlabInstallation) &&
                this.IsPlatformApplicable(installServiceProvider, matlabInstallation, platforms))
                {
                result.Add(matlabInstallation);
                }
            }

        return result;
        }

    /// <summary>
    /// Checks if the specified installation set root is integrated in the specified MATLAB installation.
    /// </summary>
    /// <param name="installationSetRoot">Path to the torneTec installation set root folder.</param>
    /// <param name="matlabRoot">Path to the MATLAB installation root folder.</param>
    /// <returns>
    /// True if the integration is available, false otherwise.
    /// </returns>
    /// <exception cref="InstallServiceException">
    /// Thrown if the user does not have write access or the file cannot be read.
    /// </exception>
    /// <exception cref="InvalidOperationException">
    /// Thrown if this instance is / was in an invalid state.
    /// </exception>
    public bool IsIntegrated(string installationSetRoot, string matlabRoot)
        {
        this.VerifyInitialized();

        var result = CheckIdzIntegration(installationSetRoot, matlabRoot);
        if (!result)
            {
            result = IsClassicTornetecIntegrated(installationSetRoot, matlabRoot);
            }

        System.Diagnostics.Trace.WriteLine("MatlabIntegrationInfo.IsIntegrated(" + installationSetRoot + ", " + matlabRoot + ") returns " + result.ToString());
        return result;
        }

    /// <summary>
    /// Declares the specified installation set as connected with the specified local MATLAB.
    /// </summary>
    /// <param name="installationSetRoot">Path to the torneTec installation set root folder.</param>
    /// <param name="matlabRoot">Path to the MATLAB installation root folder.</param>
    /// <exception cref="InstallServiceException">
    /// Thrown if the user does not have write access or the file cannot be read.
    /// </exception>
    /// <exception cref="InvalidOperationException">
    /// Thrown if this instance is / was in an invalid state.
    /// </exception>
    public void SetIntegrated(string installationSetRoot, string matlabRoot)
        {
        System.Diagnostics.Trace.WriteLine("MatlabIntegrationInfo.SetIntegrated(" + installationSetRoot + ", " + matlabRoot + ")");
        if (!this.WriteAccessInitialized)
            {
            System.Diagnostics.Trace.WriteLine("SetIntegrated was called but no write access was requested.");
            this.fileErrorCode = MatlabIntegrationErrorCode.NotInitializedForWriteAccess;
            this.fileErrorMessage =
                Matlab.Properties.Resources.ErrorWriteAccessNotRequestedOrDenied;
            throw new InstallServiceException(
                Matlab.Properties.Resources.ErrorWriteAccessNotRequestedOrDenied,
                null);
            }

        this.VerifyInitialized();

        // remove integrations of same torneTec installation set kind like "database service" or "target integration", since they are exclusive
        this.SetCurrentInstallationSetRoot(installationSetRoot);
        _ = this.AddInstallationPair(installationSetRoot, matlabRoot, false);
        }

    /// <summary>
    /// Declares the specified installation set as not connected with the specified MATLAB.
    /// </summary>
    /// <param name="installationSetRoot">Path to the torneTec installation set root folder.</param>
    /// <param name="matlabRoot">Path to the MATLAB installation root folder.</param>
    /// <exception cref="InstallServiceException">
    /// Thrown if the user does not have write access or the file cannot be read.
    /// </exception>
    /// <exception cref="InvalidOperationException">
    /// Thrown if this instance is / was in an invalid state.
    /// </exception>
    public void ClearIntegrated(string installationSetRoot, string matlabRoot)
        {
        System.Diagnostics.Trace.WriteLine("MatlabIntegrationInfo.ClearIntegrated(" + installationSetRoot + ", " + matlabRoot + ")");
        if (!this.WriteAccessInitialized)
            {
            System.Diagnostics.Trace.WriteLine("ClearIntegrated was called but no write access was requested.");
            this.fileErrorCode = MatlabIntegrationErrorCode.NotInitializedForWriteAccess;
            this.fileErrorMessage =
                Matlab.Properties.Resources.ErrorWriteAccessNotRequestedOrDenied;
            throw new InstallServiceException(
                Matlab.Properties.Resources.ErrorWriteAccessNotRequestedOrDenied,
                null);
            }

        System.Diagnostics.Trace.Indent();
        this.VerifyInitialized();
        List<MatlabTornetecInstallationPair> toBeRemoved = new();
        foreach (MatlabTornetecInstallationPair integrated in this.matlabTornetecInstallationPairs)
            {
            if (integrated.InstallationSetRoot.PathEquals(installationSetRoot, StringComparison.OrdinalIgnoreCase) &&
                integrated.MatlabInstallationRoot.PathEquals(matlabRoot, StringComparison.OrdinalIgnoreCase))
                {
                toBeRemoved.Add(integrated);
                }
            }

        foreach (MatlabTornetecInstallationPair removeMe in toBeRemoved)
            {
            System.Diagnostics.Trace.WriteLine("Remove installation pair " + removeMe.InstallationSetRoot + " - " + removeMe.MatlabInstallationRoot + ".");
            _ = this.matlabTornetecInstallationPairs.Remove(removeMe);
            }

        System.Diagnostics.Trace.Unindent();
        }

    /// <summary>
    /// Adds a local MATLAB installation.
    /// </summary>
    /// <param name="matlabRoot">Path to MATLAB installation root folder.</param>
    /// <remarks>
    /// Use this method only together with <see cref="MatlabIntegrationInfo.RemoveMatlabInstallation"/>.
    /// </remarks>
    /// <exception cref="InstallServiceException">
    /// Thrown if a user error occurred or something went wrong.
    /// </exception>
    /// <exception cref="InvalidOperationException">
    /// Thrown if this instance is / was in an invalid state.
    /// </exception>
    public void AddMatlabInstallation(string matlabRoot)
        {
        System.Diagnostics.Trace.WriteLine("MatlabIntegrationInfo.AddMatlabInstallation(" + matlabRoot + ")");
        if (!this.WriteAccessInitialized)
            {
            System.Diagnostics.Trace.WriteLine("AddMatlabInstallation() was called but no write access was requested.");
            this.fileErrorCode = MatlabIntegrationErrorCode.NotInitializedForWriteAccess;
            this.fileErrorMessage =
                Matlab.Properties.Resources.ErrorWriteAccessNotRequestedOrDenied;
            throw new InstallServiceException(
                Matlab.Properties.Resources.ErrorWriteAccessNotRequestedOrDenied,
                null);
            }

        this.VerifyInitialized();
        if (!ContainsPath(this.customMatlabInstallations, matlabRoot) &&
            !ContainsPath(this.matlabInstallations, matlabRoot))
            {
            this.customMatlabInstallations.Add(matlabRoot);
            }
        }

    /// <summary>
    /// Removes a MATLAB installation.
    /// </summary>
    /// <param name="matlabRoot">Path to MATLAB installation root folder.</param>
    /// <remarks>
    /// Use this method only together with <see cref="MatlabIntegrationInfo.AddMatlabInstallation"/>.
    /// </remarks>
    /// <exception cref="InstallServiceException">
    /// Thrown if a user error occurred or something went wrong.
    /// </exception>
    /// <exception cref="InvalidOperationException">
    /// Thrown if this instance is / was in an invalid state.
    /// </exception>
    public void RemoveMatlabInstallation(string matlabRoot)
        {
        System.Diagnostics.Trace.WriteLine("MatlabIntegrationInfo.RemoveMatlabInstallation(" + matlabRoot + ")");
        if (!this.WriteAccessInitialized)
            {
            System.Diagnostics.Trace.WriteLine("RemoveMatlabInstallation() was called but no write access was requested.");
            this.fileErrorCode = MatlabIntegrationErrorCode.NotInitializedForWriteAccess;
            this.fileErrorMessage =
                Matlab.Properties.Resources.ErrorWriteAccessNotRequestedOrDenied;
            throw new InstallServiceException(
                Matlab.Properties.Resources.ErrorWriteAccessNotRequestedOrDenied,
                null);
            }

        this.VerifyInitialized();

        // remove also all integration info stored for this MATLAB installation
        this.ClearAllIntegrated(matlabRoot);

        _ = this.customMatlabInstallations.Remove(matlabRoot);
        }

    /// <summary>
    /// Removes a local MATLAB installation.
    /// </summary>
    /// <param name="matlabRoot">Path to MATLAB installation root folder.</param>
    /// <remarks>
    /// Use this method only to remove local installations which have been previously added by <see cref="MatlabIntegrationInfo.GetMatlabInstallations"/>.
    /// </remarks>
    /// <exception cref="InstallServiceException">
    /// Thrown if a user error occurred or something went wrong.
    /// </exception>
    /// <exception cref="InvalidOperationException">
    /// Thrown if this instance is / was in an invalid state.
    /// </exception>
    public void RemoveLocalMatlabInstallation(string matlabRoot)
        {
        System.Diagnostics.Trace.WriteLine("MatlabIntegrationInfo.RemoveLocalMatlabInstallation(" + matlabRoot + ")");
        if (!this.WriteAccessInitialized)
            {
            System.Diagnostics.Trace.WriteLine("RemoveLocalMatlabInstallation() was called but no write access was requested.");
            this.fileErrorCode = MatlabIntegrationErrorCode.NotInitializedForWriteAccess;
            this.fileErrorMessage =
                Matlab.Properties.Resources.ErrorWriteAccessNotRequestedOrDenied;
            throw new InstallServiceException(
                Matlab.Properties.Resources.ErrorWriteAccessNotRequestedOrDenied,
                null);
            }

        this.VerifyInitialized();

        // remove also all integration info stored for this MATLAB installation
        this.ClearAllIntegrated(matlabRoot);

        _ = this.matlabInstallations.Remove(matlabRoot);
        }

    /// <summary>
    /// Determines the associated (local) MATLAB installations for a specified torneTec installation set.
    /// </summary>
    /// <param name="installationSetRoot">Path to the torneTec installation set root folder.</param>
    /// <remarks>
    /// This method could cause an access to the registry.
    /// </remarks>
    /// <exception cref="InstallServiceException">
    /// Thrown if something went wrong.
    /// </exception>
    /// <exception cref="InvalidOperationException">
    /// Thrown if this instance is / was in an invalid state.
    /// </exception>
    public IList<string> GetAssociatedMatlabInstallations(string installationSetRoot)
        {
        List<string> result = new();

        foreach (MatlabTornetecInstallationPair integrated in this.matlabTornetecInstallationPairs)
            {
            if (integrated.InstallationSetRoot.PathEquals(installationSetRoot, StringComparison.OrdinalIgnoreCase))
                {
                result.Add(integrated.MatlabInstallationRoot);
                }
            }

        if (result.Count == 0 && MatlabQuery.GetMatlabInstallationForClassicTornetecInstallation(installationSetRoot, out var matlab, true))
            {
            result.Add(matlab);
            }

        return result;
        }

    /// <summary>
    /// Determines the associated torneTec installation sets for a specified MATLAB installation.
    /// </summary>
    /// <param name="matlabRoot">Path to the MATLAB installation root folder.</param>
    /// <remarks>
    /// This method could cause an access to the registry.
    /// </remarks>
    /// <exception cref="InstallServiceException">
    /// Thrown if something went wrong.
    /// </exception>
    /// <exception cref="InvalidOperationException">
    /// Thrown if this instance is / was in an invalid state.
    /// </exception>
    public IList<string> GetAssociatedInstallationsSets(string matlabRoot)
        {
        List<string> result = new();

        foreach (MatlabTornetecInstallationPair integrated in this.matlabTornetecInstallationPairs)
            {
            if (integrated.MatlabInstallationRoot.PathEquals(matlabRoot, StringComparison.OrdinalIgnoreCase))
                {
                result.Add(integrated.InstallationSetRoot);
                }
            }

        var activeVersionKey = this.registrySoftwarePath + "torneTec Master Setup";
        using (RegistryKey key = Registry.LocalMachine.OpenSubKey(activeVersionKey))
            {
            if (key != null)
                {
                var activeVersionString = key.GetValue("ActiveVersion") as string;
                if (!string.IsNullOrEmpty(activeVersionString))
                    {
                    using (RegistryKey activeVersionSubKey = key.OpenSubKey(activeVersionString))
                        {
                        if (activeVersionSubKey != null)
                            {
                            var activeSetString = activeVersionSubKey.GetValue("ActiveSet") as string;
                            if (!string.IsNullOrEmpty(activeSetString))
                                {
                                using (RegistryKey activeSetSubKey = activeVersionSubKey.OpenSubKey(activeSetString))
                                    {
                                    if (activeSetSubKey != null)
                                        {
                                        var matlabDirString = activeSetSubKey.GetValue("MatlabDir") as string;
                                        if (!string.IsNullOrEmpty(matlabDirString) && DirectoryInfoEx.NormalizedFullName(new DirectoryInfo(matlabDirString)) == DirectoryInfoEx.NormalizedFullName(new DirectoryInfo(matlabRoot)))
                                            {
                                            var torneTecPathString = activeSetSubKey.GetValue("torneTecPath") as string;
                                            if (!string.IsNullOrEmpty(torneTecPathString))
                                                {
                                                result.Add(torneTecPathString);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

        return result;
        }

    /// <summary>
    /// Sets a new preferred MATLAB installation for the specified installation set.
    /// </summary>
    /// <param name="installationSetRoot">Path to the torneTec installation set root folder.</param>
    /// <param name="matlabRoot">Path to the MATLAB installation root folder.</param>
    /// <exception cref="InstallServiceException">
    /// Thrown if something went wrong.
    /// </exception>
    /// <exception cref="InvalidOperationException">
    /// Thrown if this instance is / was in an invalid state.
    /// </exception>
    [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "0#")]
    public void SetPreferredMatlabInstallation(string installationSetRoot, string matlabRoot)
        {
        this.VerifyInitialized();

        if (string.IsNullOrEmpty(installationSetRoot) || string.IsNullOrEmpty(matlabRoot))
            {
            return;
            }

        System.Diagnostics.Trace.WriteLine("MatlabIntegrationInfo.SetPreferredMatlabInstallation(" + installationSetRoot + ", " + matlabRoot + ")");
        if (!this.WriteAccessInitialized)
            {
            System.Diagnostics.Trace.WriteLine("SetPreferredMatlabInstallation() was called but no write access was requested.");
            this.fileErrorCode = MatlabIntegrationErrorCode.NotInitializedForWriteAccess;
            this.fileErrorMessage =
                Matlab.Properties.Resources.ErrorWriteAccessNotRequestedOrDenied;
            throw new InstallServiceException(
                Matlab.Properties.Resources.ErrorWriteAccessNotRequestedOrDenied,
                null);
            }

        System.Diagnostics.Trace.Indent();
        this.SetCurrentInstallationSetRoot(installationSetRoot);
        if (!CheckIdzIntegration(installationSetRoot, matlabRoot))
            {
            MatlabTornetecInstallationPair newPair = new(installationSetRoot, matlabRoot, true);
            System.Diagnostics.Trace.WriteLine("Add installation pair: " + installationSetRoot + " - " + matlabRoot + " (pref.).");
            this.matlabTornetecInstallationPairs.Add(newPair);
            }

        foreach (MatlabTornetecInstallationPair pair in this.matlabTornetecInstallationPairs)
            {
            if (pair.InstallationSetRoot.PathEquals(installationSetRoot, StringComparison.OrdinalIgnoreCase))
                {
                var preferred = pair.MatlabInstallationRoot.PathEquals(matlabRoot, StringComparison.OrdinalIgnoreCase);
                System.Diagnostics.Trace.WriteLine("Set 'IsPreferredMatlabInstallation to " + (preferred ? "true" : "false") + " for " + pair.InstallationSetRoot + " - " + pair.MatlabInstallationRoot + ".");
                pair.IsPreferredMatlabInstallation = preferred;
                }
            }

        System.Diagnostics.Trace.Unindent();
        }

    /// <summary>
    /// Gets the preferred MATLAB installation for the specified torneTec installation set.
    /// </summary>
    /// <param name="installationSetRoot">Path to the torneTec installation set root folder.</param>
    /// <exception cref="InstallServiceException">
    /// Thrown if something went wrong.
    /// </exception>
    /// <exception cref="InvalidOperationException">
    /// Thrown if this instance is / was in an invalid state.
    /// </exception>
    [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "1#")]
    public string GetPreferredMatlabInstallation(string installationSetRoot)
        {
        this.VerifyInitialized();
        var matlabRoot = string.Empty;

        foreach (MatlabTornetecInstallationPair pair in this.matlabTornetecInstallationPairs)
            {
            if (pair.InstallationSetRoot.PathEquals(installationSetRoot, StringComparison.OrdinalIgnoreCase) && pair.IsPreferredMatlabInstallation)
                {
                if (string.IsNullOrEmpty(matlabRoot))
                    {
                    matlabRoot = pair.MatlabInstallationRoot;
                    }
                else
                    {
                    System.Diagnostics.Trace.WriteLine("Set 'IsPreferredMatlabInstallation to 'false' for " + pair.InstallationSetRoot + " - " + pair.MatlabInstallationRoot + ".");
                    pair.IsPreferredMatlabInstallation = false;
                    }
                }
            }

        System.Diagnostics.Trace.WriteLine("GetPreferredMatlabInstallation for " + installationSetRoot + " returns " + matlabRoot + ".");
        return matlabRoot;
        }

    /// <summary>
    /// Gets if the specified MATLAB installation is the preferred MATLAB installation for the specified torneTec installation set.
    /// </summary>
    /// <param name="installationSetRoot">Path to the torneTec installation set root folder.</param>
    /// <param name="matlabRoot">Path to the MATLAB installation root folder.</param>
    /// <exception cref="InstallServiceException">
    /// Thrown if something went wrong.
    /// </exception>
    /// <exception cref="InvalidOperationException">
    /// Thrown if this instance is / was in an invalid state.
    /// </exception>
    public bool IsPreferredMatlabInstallation(string installationSetRoot, string matlabRoot)
        {
        var isPreferred = false;

        this.VerifyInitialized();
        foreach (MatlabTornetecInstallationPair pair in this.matlabTornetecInstallationPairs)
            {
            if (pair.InstallationSetRoot.PathEquals(installationSetRoot, StringComparison.OrdinalIgnoreCase)
                && pair.MatlabInstallationRoot.PathEquals(matlabRoot, StringComparison.OrdinalIgnoreCase)
                && pair.IsPreferredMatlabInstallation)
                {
                isPreferred = true;
                }
            }

        return isPreferred;
        }

    /// <summary>
    /// Gets a value indicating whether write access to the XML file is requested.
    /// </summary>
    public bool WriteAccessInitialized { get; private set; }

    private static void CheckWritePermission(string filePath)
        {
        var attributes = File.GetAttributes(filePath);
        if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
            try
                {
                attributes &= ~FileAttributes.ReadOnly;
                File.SetAttributes(filePath, attributes);
                }
            catch (Exception ex)
                {
                System.Diagnostics.Trace.WriteLine("CheckWritePermission failed: " + ex.Message);
                throw new InstallServiceException(Matlab.Properties.Resources.ErrorReadOnlyFlagClearException, ex);
                }
            }

        StreamWriter sw = null;
        try
            {
            sw = File.AppendText(filePath);
            }
        catch (Exception ex)
            {
            System.Diagnostics.Trace.WriteLine("CheckWritePermission failed: " + ex.Message);
            throw new InstallServiceException(Matlab.Properties.Resources.ErrorXmlFileAccessException, ex);
            }
        finally
            {
            sw?.Close();
            sw = null;
            }
        }

    /// <summary>
    /// Gets the absolute path of the folder that stores the serialization file.
    /// </summary>
    /// <exception cref="InstallServiceException">
    /// Thrown if the user does not have write access or the file cannot be read.
    /// </exception>
    protected static string GetSerializationFolder()
        {
        var commonAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        if (string.IsNullOrEmpty(commonAppDataPath))
            {
            throw new InstallServiceException(
                Matlab.Properties.Resources.ErrorCommonApplicationDataEmpty);
            }

        return commonAppDataPath + @"\torneTec\MatlabIntegration\";
        }

    private static string GetInstallationSetKind(string installationSetRoot)
        {
        var result = string.Empty;
        var fileName = installationSetRoot + @"\InstallationSet\Info\InstallationSetInstance.xml";
        if (File.Exists(fileName))
            {
            try
                {
                var document = XElement.Load(fileName);
                var uniqueNameAttribute = document.Attribute("UniqueName");
                if (uniqueNameAttribute != null)
                    {
                    result = uniqueNameAttribute.Value;
                    result = result.Replace("TargetLinkBS", "TargetLink");
                    }
                }
            catch
                {
                }
            }

        return result;
        }

    private static bool IsClassicTornetecIntegrated(string installationSetRoot, string matlabRoot)
        {
        var result = false;
        if (!string.IsNullOrEmpty(matlabRoot) && !string.IsNullOrEmpty(installationSetRoot))
            {
            DirectoryInfo mr = new(matlabRoot);
            matlabRoot = DirectoryInfoEx.NormalizedFullName(mr);

            if (MatlabQuery.GetMatlabInstallationForClassicTornetecInstallation(installationSetRoot, out var matlabInstallation, true)
                && matlabRoot.PathEquals(matlabInstallation, StringComparison.OrdinalIgnoreCase))
                {
                result = true;
                }
            }

        return result;
        }

    private static void CanonicalizeDacl(NativeObjectSecurity objectSecurity)
        {
        if (objectSecurity == null)
            {
            throw new ArgumentNullException("objectSecurity");
            }

        if (objectSecurity.AreAccessRulesCanonical)
            {
            return;
            }

        RawSecurityDescriptor descriptor = new(objectSecurity.GetSecurityDescriptorSddlForm(AccessControlSections.Access));

        List<CommonAce> deniedObjectAces = new();
        List<CommonAce> deniedAces = new();
        List<CommonAce> inheritedAces = new();
        List<CommonAce> allowedAces = new();
        List<CommonAce> allowedObjectAces = new();
        AceEnumerator enumerator = descriptor.DiscretionaryAcl.GetEnumerator();
        while (enumerator.MoveNext())
            {
            CommonAce ace = (CommonAce)enumerator.Current;

            if ((ace.AceFlags & AceFlags.Inherited) == AceFlags.Inherited)
                {
                inheritedAces.Add(ace);
                }
            else
                {
                switch (ace.AceType)
                    {
                    case AceType.AccessAllowed:
                        allowedAces.Add(ace);
                        break;
                    case AceType.AccessDenied:
                        deniedAces.Add(ace);
                        break;
                    case AceType.AccessAllowedObject:
                        allowedObjectAces.Add(ace);
                        break;
                    case AceType.AccessDeniedObject:
                        deniedObjectAces.Add(ace);
                        break;
                    }
                }
            }

        int aceIndex = 0;
        RawAcl newDacl = new(descriptor.DiscretionaryAcl.Revision, descriptor.DiscretionaryAcl.Count);
        deniedAces.ForEach(x => newDacl.InsertAce(aceIndex++, x));
        deniedObjectAces.ForEach(x => newDacl.InsertAce(aceIndex++, x));
        allowedAces.ForEach(x => newDacl.InsertAce(aceIndex++, x));
        allowedObjectAces.ForEach(x => newDacl.InsertAce(aceIndex++, x));
        inheritedAces.ForEach(x => newDacl.InsertAce(aceIndex++, x));

        if (aceIndex != descriptor.DiscretionaryAcl.Count)
            {
            return;
            }

        descriptor.DiscretionaryAcl = newDacl;

        objectSecurity.SetSecurityDescriptorSddlForm(descriptor.GetSddlForm(AccessControlSections.Access), AccessControlSections.Access);
        }

    private static void AddRightsToDirectory(string folderName)
        {
        DirectoryInfo directoryInfo = new(folderName);

        try
            {
            DirectorySecurity accessControl = directoryInfo.GetAccessControl();
            CanonicalizeDacl(accessControl);
            accessControl.AddAccessRule(new FileSystemAccessRule(GetEveryoneAccountName(), FileSystemRights.Modify, AccessControlType.Allow));
            directoryInfo.SetAccessControl(accessControl);
            }
        catch (Exception ex)
            {
            System.Diagnostics.Trace.WriteLine(ex.Message);
            throw new InstallServiceException(Matlab.Properties.Resources.ErrorAddingAccessRightsException, ex);
            }
        }

    private static bool AddModifyRightForEveryone(string fileName, out Exception exception)
        {
        exception = null;
        var result = false;

        FileInfo fileInfo = new(fileName);
        try
            {
            FileSecurity accessControl = fileInfo.GetAccessControl();
            CanonicalizeDacl(accessControl);
            accessControl.AddAccessRule(new FileSystemAccessRule(GetEveryoneAccountName(), FileSystemRights.Modify, AccessControlType.Allow));
            fileInfo.SetAccessControl(accessControl);
            result = true;
            }
        catch (Exception ex)
            {
            System.Diagnostics.Trace.WriteLine(ex.Message);
            exception = ex;
            }

        return result;
        }

    private static string GetEveryoneAccountName()
        {
        SecurityIdentifier identifier = new(WellKnownSidType.WorldSid, null);
        if (identifier.Translate(typeof(NTAccount)) is NTAccount accountName)
            {
            return accountName.ToString();
            }

        return string.Empty;
        }

    private static bool CheckPathEqual(string path1, string path2)
        {
        return path1.PathEquals(path2, StringComparison.OrdinalIgnoreCase);
        }

    private static bool ContainsPath(IEnumerable<string> pathList, string path)
        {
        var result = false;
        foreach (var matlabPath in pathList)
            {
            if (CheckPathEqual(matlabPath, path))
                {
                result = true;
                break;
                }
            }

        return result;
        }

    private static bool IsInAdminMode()
        {
        var isAdmin = false;
        using (WindowsIdentity wid = WindowsIdentity.GetCurrent())
            {
            WindowsPrincipal princ = new(wid);
            isAdmin = princ.IsInRole(WindowsBuiltInRole.Administrator);
            }

        return isAdmin;
        }

    private void InternalInitialize(bool writeAccess)
        {
        this.fileErrorCode = MatlabIntegrationErrorCode.None;
        this.fileErrorMessage = string.Empty;
        this.WriteAccessInitialized = false;
        var createIfNotExists = false;

        if (DisableWow64Redirect.Is64BitProcess())
            {
            this.registrySoftwarePath = @"SOFTWARE\Wow6432Node\torneTec\";
            }

        try
            {
            this.ReadMatlabIntegrationXmlFile();
            }
        catch (InstallServiceException)
            {
            if (this.fileErrorCode == MatlabIntegrationErrorCode.FileCorrupted
                && writeAccess)
                {
                createIfNotExists = true;
                }
            else
                {
                throw;
                }
            }
        catch (Exception ex)
            {
            if (this.fileErrorCode == MatlabIntegrationErrorCode.None)
                {
                this.fileErrorCode = MatlabIntegrationErrorCode.UnexpectedFailure;
                this.fileErrorMessage = ex.Message;
                }

            System.Diagnostics.Trace.WriteLine("ReadMatlabIntegrationXmlFile failed: " + ex.Message);
            throw new InstallServiceException(Matlab.Properties.Resources.ErrorUnexpectedExceptionInInitialize, ex);
            }

        if (createIfNotExists)
            {
            try
                {
                this.InternalClear(false);
                this.ReadMatlabIntegrationXmlFile();
                }
            catch (Exception ex)
                {
                if (this.fileErrorCode == MatlabIntegrationErrorCode.None)
                    {
                    this.fileErrorCode = MatlabIntegrationErrorCode.UnexpectedFailure;
                    this.fileErrorMessage = ex.Message;
                    }

                System.Diagnostics.Trace.WriteLine("ReadMatlabIntegrationXmlFile failed: " + ex.Message);
                throw new InstallServiceException(Matlab.Properties.Resources.ErrorUnexpectedExceptionInInitialize, ex);
                }
            }

        this.initialized = true;

        try
            {
            this.ReadLocalMatlabInstallations();
            this.ReaddSPACEInstallations();
            }
        catch (Exception ex)
            {
            this.fileErrorCode = MatlabIntegrationErrorCode.UnexpectedFailure;
            this.fileErrorMessage = ex.Message;
            }

        if (writeAccess && this.fileErrorCode == MatlabIntegrationErrorCode.None)
            {
            try
                {
                this.WriteAccessInitialized = true;
                CheckWritePermission(this.SerializationFilePath);

                // If the file has been created new or corrupted, the torneTec and MATLAB installations are not known and everything that
                // remains in fact is the names of the installed torneTec installation sets. Therefore all old integration information
                // become invalid and have to be removed.
                this.RemoveObsoleteIntegrations();

                this.SaveChanges();
                }
            catch (Exception ex)
                {
                this.WriteAccessInitialized = false;
                this.fileErrorCode = MatlabIntegrationErrorCode.NoAccessRights;
                this.fileErrorMessage = ex.Message;
                }
            }
        }

    private void InternalClear(bool initialize)
        {
        this.fileErrorCode = MatlabIntegrationErrorCode.None;
        this.fileErrorMessage = string.Empty;
        try
            {
            this.BackupSerializationFile();

            this.WriteEmptySerializaionFile();

            if (initialize)
                {
                this.InternalInitialize(true);
                }
            }
        catch (Exception ex)
            {
            if (this.fileErrorCode == MatlabIntegrationErrorCode.None)
                {
                this.fileErrorCode = MatlabIntegrationErrorCode.UnexpectedFailure;
                this.fileErrorMessage = ex.Message;
                }
            }
        }

    private bool IsPlatformApplicable(InstallServiceProvider provider, string matlabInstallation, MatlabPlatformFilter platforms)
        {
        var result = true;
        IInstallService installService = provider.CreateInstallService(matlabInstallation);
        if (installService.VerifyMatlabInstallation())
            {
            var isX64 = installService.IsNative64Bit;
            if ((isX64 && (platforms & MatlabPlatformFilter.MatlabX64) == 0)
                || (!isX64 && (platforms & MatlabPlatformFilter.MatlabX86) == 0))
                {
                result = false;
                }
            }

        return result;
        }

    private void ReadMatlabIntegrationXmlFile()
        {
        var fileName = this.SerializationFilePath;
        System.Diagnostics.Trace.WriteLine("MatlabIntegrationInfo.ReadMatlabIntegrationXMLFile(" + fileName + ")");
        System.Diagnostics.Trace.Indent();
        XmlReader reader = null;
        this.customMatlabInstallations.Clear();
        this.matlabTornetecInstallationPairs.Clear();

        if (File.Exists(fileName))
            {
            try
                {
                reader = XmlReader.Create(fileName);

                XmlDocument xmlDoc = new();
                xmlDoc.Load(reader);
                XmlNode node = xmlDoc.SelectSingleNode("descendant::MatlabIntegrationInfo");

                if (node != null)
                    {
                    XmlNodeList childNodes = node.ChildNodes;
                    foreach (XmlNode childNode in childNodes)
                        {
                        if (childNode.Name == Matlab.Properties.Resources.NodeUserDefinedMatlabInstallation)
                            {
                            XmlAttributeCollection attributes = childNode.Attributes;
                            foreach (XmlAttribute attribute in attributes)
                                {
                                System.Diagnostics.Trace.WriteLine("Add to custom MATLAB installation: " + attribute.InnerText);
                                this.customMatlabInstallations.Add(attribute.InnerText);
                                }
                            }

                        if (childNode.Name == Matlab.Properties.Resources.NodeMatlabIntegrationItem)
                            {
                            var installationSetRoot = string.Empty;
                            var matlabRoot = string.Empty;
                            var isPreferredMatlabInstallation = false;

                            XmlAttributeCollection attributes = childNode.Attributes;
                            foreach (XmlAttribute attribute in attributes)
                                {
                                if (attribute.Name == Matlab.Properties.Resources.AttributeInstallationSetRoot)
                                    {
                                    installationSetRoot = attribute.InnerText;
                                    }

                                if (attribute.Name == Matlab.Properties.Resources.AttributeMatlabRoot)
                                    {
                                    matlabRoot = attribute.InnerText;
                                    }

                                if (attribute.Name == Matlab.Properties.Resources.AttributeIsPreferredMatlab)
                                    {
                                    try
                                        {
                                        isPreferredMatlabInstallation = XmlConvert.ToBoolean(attribute.Value.ToLowerInvariant());
                                        }
                                    catch (Exception)
                                        {
                                        isPreferredMatlabInstallation = false;
                                        }
                                    }
                                }

                            _ = this.AddInstallationPair(installationSetRoot, matlabRoot, isPreferredMatlabInstallation);
                            }
                        }
                    }
                }
            catch (XmlException ex)
                {
                System.Diagnostics.Trace.WriteLine("ReadMatlabIntegrationXMLFile failed: " + ex.Message);
                this.fileErrorCode = MatlabIntegrationErrorCode.FileCorrupted;
                this.fileErrorMessage = ex.Message;
                throw new InstallServiceException(Matlab.Properties.Resources.ErrorReadingXMLFileFailed, ex);
                }
            finally
                {
                reader?.Close();
                }
            }
        else
            {
            System.Diagnostics.Trace.WriteLine("Writing empty file");

            // if file does not exist, initialise with an empty dataset
            this.WriteEmptySerializaionFile();
            }

        System.Diagnostics.Trace.Unindent();
        }

    private MatlabTornetecInstallationPair AddInstallationPair(string installationSetRoot, string matlabRoot, bool isPreferredMatlab)
        {
        MatlabTornetecInstallationPair newPair = null;

        if (!CheckIdzIntegration(installationSetRoot, matlabRoot))
            {
            System.Diagnostics.Trace.WriteLine("AddInstallationPair: " + installationSetRoot + " - " + matlabRoot + "  " + (isPreferredMatlab ? "(pref.)" : string.Empty));
            newPair = new MatlabTornetecInstallationPair(installationSetRoot, matlabRoot, isPreferredMatlab);
            this.matlabTornetecInstallationPairs.Add(newPair);
            }

        return newPair;
        }

    private void ReadLocalMatlabInstallations()
        {
        this.matlabInstallations.Clear();
        IMatlabQuery query = new MatlabQuery();
        var matlabInstalls = query.GetLocalMatlabInstallations(MatlabPlatformFilter.MatlabX86 | MatlabPlatformFilter.MatlabX64);
        foreach (var installation in matlabInstalls)
            {
            this.matlabInstallations.Add(installation);
            }
        }

    /// <summary>
    /// Determines the available torneTec installation sets on the local machine and adds them to the installation list.
    /// </summary>
    protected virtual void ReaddSPACEInstallations()
        {
        this.installationSets.Clear();
        var keyPath = this.registrySoftwarePath + @"InstallationInformation\InstallationInstances";

        try
            {
            RegistryKey instanceKey = Registry.LocalMachine.OpenSubKey(keyPath);
            if (instanceKey != null)
                {
                string[] instances = instanceKey.GetSubKeyNames();

                foreach (var instance in instances)
                    {
                    using (RegistryKey instanceSubKey = Registry.LocalMachine.OpenSubKey(keyPath + @"\" + instance))
                        {
                        if (instanceSubKey != null)
                            {
                            var torneTecInstallationSet = (string)instanceSubKey.GetValue("InstallationRoot");
                            this.AdddSPACEInstallationSet(torneTecInstallationSet);
                            }
                        }
                    }
                }

            var customFile = GetCustomInstallationSetsFile();
            XElement doc = XElement.Load(customFile);
            foreach (XElement node in doc.Elements("CustomInstallationSet"))
                {
                var path = node?.Attribute("InstallationRoot")?.Value;
                if (!string.IsNullOrEmpty(path) && File.Exists(path + @"\InstallationSet\Info\InstallationSetInstance.xml"))
                    {
                    this.AdddSPACEInstallationSet(path);
                    }
                }
            }
        catch (Exception ex)
            {
            System.Diagnostics.Trace.WriteLine("ReaddSPACEInstallations failed: " + ex.Message);
            throw new InstallServiceException(Matlab.Properties.Resources.ErrorReadingTornetecInstallations, ex);
            }
        }

    /// <summary>
    /// Adds a torneTec installation set to the installation list.
    /// </summary>
    /// <param name="tornetecInstallationSet">Root path of a torneTec installation set.</param>
    protected void AdddSPACEInstallationSet(string tornetecInstallationSet)
        {
        this.installationSets.Add(tornetecInstallationSet);
        }

    /// <summary>
    /// Gets the path of the file storing the custom installation sets.
    /// </summary>
    /// <exception cref="InstallServiceException">
    /// Thrown if the user does not have write access or the file cannot be read.
    /// </exception>
    protected static string GetCustomInstallationSetsFile()
        {
        var commonAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        if (string.IsNullOrEmpty(commonAppDataPath))
            {
            throw new InstallServiceException(
                Matlab.Properties.Resources.ErrorCommonApplicationDataEmpty);
            }

        return commonAppDataPath + @"\torneTec\CustomInstallationSets\CustomInstallationSets.xml";
        }

    private IEnumerable<string> GetNonExclusiveMatlabIntegrationNames()
        {
        Assembly assembly = this.GetType().Assembly;
        XElement element;
        using (Stream s = assembly.GetManifestResourceStream(this.GetType().Namespace + ".InstallationSetKindInfo.xml"))
            {
            if (s != null)
                {
                TextReader tr = new StreamReader(s);
                element = XElement.Load(tr);
                }
            else
                {
                throw new InstallServiceException(Matlab.Properties.Resources.ErrorInternalResourceLoadFailure);
                }
            }

        IEnumerable<XElement> integrations = from integration in element.Descendants("SupportsNonExclusiveMatlabIntegrations").Descendants("InstallationSetKind")
                                             select integration;
        return (from integration in integrations
               select integration.Value).ToList();
        }

    private void RemoveIntegrationOfSameInstallationSetKind(string installationSetRoot, string matlabRoot)
        {
        var kind = GetInstallationSetKind(installationSetRoot);
        IEnumerable<string> nonExclusiveMatlabIntegrations = this.GetNonExclusiveMatlabIntegrationNames();

        if (!nonExclusiveMatlabIntegrations.Contains(kind, StringComparer.InvariantCultureIgnoreCase))
            {
            System.Diagnostics.Trace.WriteLine(
                string.Format(
                    "MatlabIntegrationInfo.RemoveIntegrationOfSameInstallationSetKind: Removing all connections to {1} for {2} (except for {0})",
                    this.currentInstallationSetRoot,
                    matlabRoot,
                    kind
                    ));

            foreach (var installSet in this.installationSets)
                {
                if (!string.IsNullOrEmpty(kind)
                 && !installSet.PathEquals(installationSetRoot, StringComparison.OrdinalIgnoreCase)
                 && kind == GetInstallationSetKind(installSet))
                    {
                    this.ClearIntegrated(installSet, matlabRoot);
                    }
                }
            }
        else
            {
            System.Diagnostics.Trace.WriteLine("MatlabIntegrationInfo.RemoveIntegrationOfSameInstallationSetKind: Removing skipped for " + kind + ", installed at: " + installationSetRoot);
            }
        }

    private void ClearAllIntegrated(string matlabRoot)
        {
        System.Diagnostics.Trace.WriteLine("ClearAllIntegrated for " + matlabRoot);
        List<MatlabTornetecInstallationPair> toBeRemoved = new();
        foreach (MatlabTornetecInstallationPair integrated in this.matlabTornetecInstallationPairs)
            {
            if (integrated.MatlabInstallationRoot.PathEquals(matlabRoot, StringComparison.OrdinalIgnoreCase))
                {
                toBeRemoved.Add(integrated);
                }
            }

        foreach (MatlabTornetecInstallationPair removeMe in toBeRemoved)
            {
            _ = this.matlabTornetecInstallationPairs.Remove(removeMe);
            }
        }

    private void VerifyInitialized()
        {
        if (!this.initialized)
            {
            throw new InstallServiceException(
                Matlab.Properties.Resources.ErrorInitializeCallMissing);
            }
        }

    /// <summary>
    /// Removes all installation pairs with the same installation set kind as stored in <see cref="MatlabIntegrationInfo.currentInstallationSetRoot"/>.
    /// </summary>
    /// <remarks>
    /// The method does nothing if <see cref="MatlabIntegrationInfo.currentInstallationSetRoot"/> is empty.
    /// </remarks>
    private void RemoveDoubleInstallationsForCurrentKind()
        {
        if (!string.IsNullOrEmpty(this.currentInstallationSetRoot))
            {
            List<string> matlabRoots = new();

            foreach (MatlabTornetecInstallationPair integrated in this.matlabTornetecInstallationPairs)
                {
                if (integrated.InstallationSetRoot.PathEquals(this.currentInstallationSetRoot, StringComparison.OrdinalIgnoreCase))
                    {
                    matlabRoots.Add(integrated.MatlabInstallationRoot);
                    }
                }

            foreach (var matlabRoot in matlabRoots)
                {
                this.RemoveIntegrationOfSameInstallationSetKind(this.currentInstallationSetRoot, matlabRoot);
                }
            }
        }

    private bool CheckIdzIntegration(string installationSetRoot, string matlabRoot)
        {
        var result = false;
        foreach (MatlabTornetecInstallationPair pair in this.matlabTornetecInstallationPairs)
            {
            if (pair.InstallationSetRoot.PathEquals(installationSetRoot, StringComparison.OrdinalIgnoreCase)
                && pair.MatlabInstallationRoot.PathEquals(matlabRoot, StringComparison.OrdinalIgnoreCase))
                {
                result = true;
                break;
                }
            }

        return result;
        }

    /// <summary>
    /// Sets the current installation set root.
    /// </summary>
    /// <remarks>
    /// If a different installation set root was stored before, double integrations of its installation set kind are removed first.
    /// </remarks>
    private void SetCurrentInstallationSetRoot(string installationSetRoot)
        {
        if (!string.IsNullOrEmpty(this.currentInstallationSetRoot)
            && this.currentInstallationSetRoot != installationSetRoot)
            {
            this.RemoveDoubleInstallationsForCurrentKind();
            }

        this.currentInstallationSetRoot = installationSetRoot;
        System.Diagnostics.Trace.WriteLine("Current installation set root is: " + installationSetRoot);
        }

    private void WriteEmptySerializaionFile()
        {
        XmlWriter xmlWriter = null;
        try
            {
            var path = GetSerializationFolder();
            if (!Directory.Exists(path))
                {
                _ = Directory.CreateDirectory(path);
                AddRightsToDirectory(path);
                }
            }
        catch (Exception ex)
            {
            System.Diagnostics.Trace.WriteLine("WriteEmptySerializaionFile failed: " + ex.Message);
            this.fileErrorCode = MatlabIntegrationErrorCode.NoAccessRights;
            this.fileErrorMessage = ex.Message;
            throw new InstallServiceException(Matlab.Properties.Resources.ErrorCreatingEmptySerializationFileException, ex);
            }

        try
            {
            // create XML document
            XmlWriterSettings settings = new() { Indent = true, IndentChars = "  ", NewLineOnAttributes = true };
            xmlWriter = XmlWriter.Create(this.SerializationFilePath, settings);
            XmlDocument xmlDoc = new();
            XmlNode root = xmlDoc.CreateNode(Matlab.Properties.Resources.NodeTypeElement, Matlab.Properties.Resources.NodeMatlabIntegrationInfo, string.Empty);
            _ = xmlDoc.AppendChild(root);
            xmlDoc.Save(xmlWriter);
            xmlWriter.Close();

            if (!AddModifyRightForEveryone(this.SerializationFilePath, out var exception))
                {
                this.fileErrorCode = MatlabIntegrationErrorCode.NoAccessRights;
                this.fileErrorMessage = exception.Message;
                }
            }
        catch (Exception ex)
            {
            System.Diagnostics.Trace.WriteLine("WriteEmptySerializaionFile failed: " + ex.Message);
            this.fileErrorCode = MatlabIntegrationErrorCode.UnexpectedFailure;
            this.fileErrorMessage = ex.Message;
            throw new InstallServiceException(Matlab.Properties.Resources.ErrorSaveChangesException, ex);
            }
        finally
            {
            xmlWriter?.Close();
            }
        }

    private void BackupSerializationFile()
        {
        try
            {
            if (!string.IsNullOrEmpty(this.SerializationFilePath)
                && File.Exists(this.SerializationFilePath))
                {
                var backupName = Path.ChangeExtension(this.SerializationFilePath, "bak");
                if (!string.IsNullOrEmpty(backupName))
                    {
                    if (File.Exists(backupName))
                        {
                        File.Delete(backupName);
                        }

                    File.Move(this.SerializationFilePath, backupName);
                    System.Diagnostics.Trace.WriteLine("File " + this.SerializationFilePath + " renamed to " + backupName + ".");
                    }
                }
            }
        catch (Exception ex)
            {
            System.Diagnostics.Trace.WriteLine("BackupSerializationFile failed: " + ex.Message);

            // Don't throw an exception, because this is an additional service that may not work.
            }
        }

    private void RemoveObsoleteIntegrations()
        {
        var redo = true;
        while (redo)
            {
            redo = false;

            foreach (MatlabTornetecInstallationPair pair in this.matlabTornetecInstallationPairs)
                {
                if (!ContainsPath(this.matlabInstallations, pair.MatlabInstallationRoot)
                 && !ContainsPath(this.customMatlabInstallations, pair.MatlabInstallationRoot))
                    {
                    this.RemoveLocalMatlabInstallation(pair.MatlabInstallationRoot);

                    // RemoveLocalMatlabInstallation() changes the collection of installation pairs, which invalidates the enumerator.
                    // Therefore the loop is left and the scan is restarted.
                    redo = true;
                    break;
                    }
                }
            }
        }
    }
