namespace torneTec.SessionManagerInterfaces.Plugins
{
    /// <summary>
    /// Present the InstallationSet plugin functionality for removing an InstallationSet.
    /// </summary>
    /// <remarks> 
    /// If you remove an InstallationSet, dependencies are not resolved - 
    /// it is the plugin's decision if  these removals should be
    /// prevented or not. For example,<br />
    /// Real-Time Testing cannot be removed if ControlDesk is removed.
    /// </remarks>
    public interface IRemovable
    {
        /// <summary>
        /// Removes the InstallationSet from the system.
        /// </summary>
        void Remove();
    };
}
