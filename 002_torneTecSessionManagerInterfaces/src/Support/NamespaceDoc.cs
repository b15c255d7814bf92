namespace torneTec.SessionManagerInterfaces.Support
{
    /// <summary>
    /// Naming context that encapsulates interface declarations required for the 
    /// typed library.
    /// </summary>
    class NamespaceDoc
    {
    }
}
