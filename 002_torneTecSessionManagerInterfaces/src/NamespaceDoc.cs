namespace torneTec.SessionManagerInterfaces
{
    /// <summary>
    /// It is the naming context for all interfaces that are exported
    /// to the API client.
    /// These interfaces represent entities in the environment of a
    /// torneTec Product.
    /// </summary>
    class NamespaceDoc
    {
    }
}
