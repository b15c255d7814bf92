namespace torneTec.SessionManagerInterfaces.Services
{
    /// <summary>
    /// Namespace that holds service interfaces that are provided through the
    /// ServiceProvider interface by the session manager core.
    /// </summary>
    class NamespaceDoc
    {
    }
}
