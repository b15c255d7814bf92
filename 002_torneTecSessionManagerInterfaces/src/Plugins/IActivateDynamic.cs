namespace torneTec.SessionManagerInterfaces.Plugins
{
    /// <summary>
    /// Interface for modifying InstallationSet activation states based on the state of the referenced
    /// Products.
    /// </summary>
    public interface IActivateDynamic
    {
        /// <summary>
        /// Method for deciding if the InstallationSet should be activatable or not.
        /// </summary>
        /// <returns>True if the InstallationSet should be activatable, false otherwise.</returns>
        bool CanActivate();

        /// <summary>
        /// Method for deciding if the InstallationSet should be deactivatable or not
        /// </summary>
        /// <returns>True if the InstallationSet should be deactivatable, false otherwise.</returns>
        bool CanDeactivate();
    }
}
