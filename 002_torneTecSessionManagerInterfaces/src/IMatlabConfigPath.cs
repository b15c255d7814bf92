/*
 * Pairs a product's configuration path for 32-bit MATLAB with its path for 64-bit MATLAB.
 */
namespace torneTec.SessionManagerInterfaces
{
    /// <summary>
    /// The configuration paths of a product for 32 bit and 64 bit MATLAB.
    /// </summary>
    public interface IMatlabConfigPath
    {
        string ConfigPathForMatlabX86 { get; }

        string ConfigPathForMatlabX64 { get; }
    }
}
