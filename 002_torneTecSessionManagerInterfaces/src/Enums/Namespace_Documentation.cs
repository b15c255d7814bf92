namespace torneTec.SessionManagerInterfaces.Enums
{
    /// <summary>
    /// Naming context that encapsulates enum declaration required for the 
    /// typed library.
    /// </summary>
    class NamespaceDoc
    {
    }
}


namespace torneTec.SessionManagerInterfaces.Exceptions
{
    /// <summary>
    /// A namespace containing exceptions which may be thrown in the session manager.
    /// </summary>
    class NamespaceDoc
    {
    }
}

namespace torneTec.SessionManagerInterfaces.Internal
{
    /// <summary>
    /// A namespace holding all interfaces that should be exported for the typed 
    /// library but not used elsewhere or not to be exported to the API client.
    /// </summary>
    class NamespaceDoc
    {
    }
}
