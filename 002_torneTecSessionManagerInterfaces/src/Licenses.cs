/*
 * Declares two read-only licence views. ILicense carries static licence data, and ILicenseAccessor
 * adds Kind plus the IsExpired and IsActive state. ExpirationDate is a string in both, so expiry
 * checks need IsExpired or parsing of their own.
 */
namespace torneTec.SessionManagerInterfaces
{
    /// <summary>
    /// A license that belongs to an InstallationSet or an extension.
    /// </summary>
    public interface ILicense
    {
        string Name { get; }

        string Type { get; }

        string ExpirationDate { get; }

        string IdentificationNumber { get; }

        string Version { get; }

        string CleanedVersion { get; }

        string Info { get; }
    }

    /// <summary>
    /// A license with its current state.
    /// </summary>
    public interface ILicenseAccessor
    {
        string Name { get; }

        string Type { get; }

        string Kind { get; }

        string ExpirationDate { get; }

        bool IsExpired { get; }

        bool IsActive { get; }

        string IdentificationNumber { get; }

        string Version { get; }

        string CleanedVersion { get; }

        string Info { get; }
    }
}
