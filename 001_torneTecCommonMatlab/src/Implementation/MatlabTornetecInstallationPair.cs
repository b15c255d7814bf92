namespace torneTec.Common.Matlab.Implementation;

/// <summary>
/// A MATLAB installation that is integrated with a torneTec installation set.
/// </summary>
public class MatlabTornetecInstallationPair
    {
    /// <summary>
    /// Initializes a new instance of the <see cref="MatlabTornetecInstallationPair"/> class.
    /// </summary>
    /// <param name="installationSetRoot">The root folder of the installation set</param>
    /// <param name="matlabRoot">The root folder of the MATLAB installation</param>
    /// <param name="isPreferred">True if the MATLAB installation is the preferred one of the installation set</param>
    public MatlabTornetecInstallationPair(string installationSetRoot, string matlabRoot, bool isPreferred)
        {
        this.InstallationSetRoot = installationSetRoot;
        this.MatlabInstallationRoot = matlabRoot;
        this.IsPreferredMatlabInstallation = isPreferred;
        }

    /// <summary>
    /// Gets the root folder of the installation set
    /// </summary>
    public string InstallationSetRoot { get; }

    /// <summary>
    /// Gets the root folder of the MATLAB installation
    /// </summary>
    public string MatlabInstallationRoot { get; }

    /// <summary>
    /// Gets or sets a value indicating whether the MATLAB installation is the preferred one of the installation set
    /// </summary>
    public bool IsPreferredMatlabInstallation { get; set; }
    }
