/*
 * Exposes a connected dongle's serial number as two int parts, plus its licence identification
 * number.
 */
namespace torneTec.SessionManagerInterfaces
{
    /// <summary>
    /// A dongle that is connected to the system.
    /// </summary>
    public interface IDongle
    {
        int SerialHigh { get; }

        int SerialLow { get; }

        int LicenseIdentificationNumber { get; }
    }
}
