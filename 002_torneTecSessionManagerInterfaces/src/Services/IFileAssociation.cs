namespace torneTec.SessionManagerInterfaces.Services
{
    /// <summary>
    /// FileAssociation is a service class for registering a single file type.
    /// Never create an instance of this class directly,
    /// but use <see cref="IFileAssociations" /> for the association of
    /// file extensions.
    /// </summary>
    public interface IFileAssociation
    {
        /// <summary>
        /// Adds a verb (command) to a file type. This command is added
        /// to the file type's context menu.
        /// InstallShield bug: InstallShield does not execute the
        /// command when defining the verbs as 64 bit registry components.
        /// It is necessary to convert the component to 32 bit (the bitness
        /// will not change when 64 bit process code is executed).
        /// </summary>
        /// <param name="name">The verb's name (will be visible in the context menu).</param>
        /// <param name="action">The executable command that is executed when the verb is chosen
        /// in the context menu.</param>
        /// <param name="isDefault">The default verb (there should not be more than one verb in a
        /// file type with this flag set to true. Otherwise the behaviour may be driven by chance.
        /// </param>
        void AddVerb( string name, string action, bool isDefault );
    }
}
