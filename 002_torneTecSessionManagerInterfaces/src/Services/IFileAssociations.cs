namespace torneTec.SessionManagerInterfaces.Services
{
    /// <summary>
    /// File associations allow the installation and removal of file types to
    /// products. Typically the installation of file types are some of the lasts
    /// steps in the install routine of a product, and removal of file types
    /// are some of the first things to do when removing a product.
    /// It is recommended that a product removes and installs its file types
    /// on application startup and shutdown when starting and closing.
    /// </summary>
    public interface IFileAssociations
    {
        /// <summary>
        /// Adds a set of file extensions to a file type given by the programmatic
        /// identifier, friendly name, and file icon.
        /// </summary>
        /// <param name="extensions">An array of file extensions with a preceding dot.</param>
        /// <param name="programmaticIdentifier">A programmatic identifier for the file
        /// type. This will be the key in the registry where the file handler is
        /// registered.</param>
        /// <param name="friendlyName">The human-readable name for the file type. This
        /// is the name that will be displayed in Windows Explorer.</param>
        /// <param name="defaultIcon">The filename of the icon representing the file type.
        /// Never use a path to a file that will be deleted when uninstalling this product.
        /// You can store the icon in the install directory but make sure it will be copied
        /// to a predefined location that is independent of your specific installation (like
        /// ProgramFiles)</param>
        /// <returns>The FileType instance that represents the file type handler to which
        /// extensions have been added.</returns>
        IFileAssociation Add(
            string[] extensions,
            string programmaticIdentifier,
            string friendlyName,
            string defaultIcon);

        /// <summary>
        /// Removes the file handler that is registered under the given programmatic
        /// identifier from the registry. After having removed all file extensions
        /// (that have been registered to the file handler), the product must
        /// remove handlers that have been defined by using Add with this method.
        /// </summary>
        /// <param name="programmaticIdentifier">The Programmatic identifier of the
        /// file handler to remove from the registry.</param>
        void Remove(string programmaticIdentifier);
    }
}
