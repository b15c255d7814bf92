/*
 * Lists the support information categories as consecutive values from 0 to 12, with User as the
 * default 0.
 */
namespace torneTec.SessionManagerInterfaces.Support
{
    /// <summary>
    /// Categories of support information.
    /// </summary>
    public enum SupportCategory
    {
        User = 0,
        System = 1,
        Dependencies = 2,
        Manifest = 3,
        Python = 4,
        Matlab = 5,
        Hardware = 6,
        UserSettings = 7,
        InstallationSettings = 8,
        License = 9,
        Logging = 10,
        Crashes = 11,
        Misc = 12,
    }
}
