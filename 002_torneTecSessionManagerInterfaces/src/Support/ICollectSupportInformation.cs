namespace torneTec.SessionManagerInterfaces.Support
{
    /// <summary>
    /// Common interface of information services that collect support information
    /// on request.
    /// </summary>
    public interface ICollectSupportInformation
    {
        /// <summary>
        /// Collects the support information.
        /// </summary>
        void CollectNow();

        /// <summary>
        /// Determines whether the support information has been collected.
        /// </summary>
        bool IsCollected { get; }
    }
}
