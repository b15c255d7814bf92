using System.Collections.Generic;

namespace torneTec.SessionManagerInterfaces.Plugins
{
    /// <summary>
    /// Interface for modifying InstallationSet activation states.
    /// </summary>
    public interface IActivate
    {
        /// <summary>
        /// Returns whether the installation set is currently active or not.
        /// <br />When an InstallationSet is active, its contents are visible
        /// for the system and can be run without further configuration. When
        /// an InstallationSet is inactive, it can be activated.
        /// </summary>
        bool IsActive { get; }

        /// <summary>
        /// A list of file types that are associated with the InstallationSet
        /// when it is active. The InstallationSet introduces additional
        /// handlers for these file types at system level in order to be
        /// able to launch this InstallationSet when double-clicking on these
        /// types. 
        /// </summary>
        IEnumerable<string> FileAssociations { get; }

        /// <summary>
        /// Determines whether the InstallationSet reserves an entry in the
        /// start menu or not.
        /// </summary>
        bool StartMenuEntry { get; }

        /// <summary>
        /// Returns a list of automation servers (i.e. used by MATLAB for
        /// automating data management tasks with this InstallationSet) that
        /// will be configured to this InstallationSet.
        /// </summary>
        IEnumerable<string> DefaultAutomationServer { get; }

        /// <summary>
        /// Activates the InstallationSet. If IsActive is false before calling
        /// Activate, this method activates the IS, otherwise the method call
        /// is ignored.
        /// </summary>
        void Activate();

        /// <summary>
        /// Deactivates the InstallationSet. If IsActive is true before calling
        /// Deactivate, this method deactivates the IS, otherwise the method
        /// call is ignored.
        /// </summary>
        void Deactivate();

        /// <summary>
        /// Returns whether the user can deactivate the product installation
        /// set.
        /// </summary>
        bool CanUserDeactivate { get; }
    }
}
