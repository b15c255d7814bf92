namespace torneTec.SessionManagerInterfaces.Plugins
{
    /// <summary>
    /// This namespace contains all interfaces which have to be implemented
    /// by session manager plugins.
    /// </summary>
    class NamespaceDoc
    {
    }
}
