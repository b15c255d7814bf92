using System.Collections.Generic;

namespace torneTec.SessionManagerInterfaces.Support
{
    /// <summary>
    /// This interface should be implemented by objects that should handle support
    /// information to make more clear what the content of the different present
    /// strings and the file list mean.
    /// </summary>
    public interface ISupportInformation
    {
        /// <summary>
        /// The category for which the support information is collected.
        /// </summary>
        SupportCategory Category { get; }

        /// <summary>
        /// The list of files that might be collected for reviewing the information
        /// regarding a specific product.
        /// </summary>
        IEnumerable<string> Files { get; }

        /// <summary>
        /// The (optionally localized) name of the InstallationSet that should be displayed
        /// when the information is collected.
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Optional user manual documentation. If there is no documentation
        /// available it should return an empty string.
        /// </summary>
        string Documentation { get; }
        /// <summary>
        /// The representation providing GUI support which is contained in information.
        /// This might be an empty string.
        /// </summary>
        string DisplayRepresentation { get; }

        /// <summary>
        /// A string holding the standardized XML format for support information.
        /// This might be an empty string.
        /// </summary>
        string XMLRepresentation { get; }
    }
    /// <summary>
    /// This interface should be implemented by objects that should handle support
    /// information to make more clear what the content of the different present
    /// strings and the file list mean.
    /// Additional possibility to rank support information list entries is added
    /// by this interface.
    /// </summary>
    public interface ISupportInformationRanking
    {
        /// <summary>
        /// Denotes whether the information is to be interpreted as basic
        /// for a product. This is true for _all_ support information for
        /// the product by default, but there are several cases in which
        /// CCP is only able to provide a part of information. To inform the
        /// user,  that CCP contains only part of the information, it is necessary
        /// to set this flag to true for all information, that is basic, and false
        /// for all optional information. This database solution for the information
        /// rule is a substitution for CCPs poor filtering facilities.
        /// </summary>
        bool IsBasicInformation { get; }
    }
}
