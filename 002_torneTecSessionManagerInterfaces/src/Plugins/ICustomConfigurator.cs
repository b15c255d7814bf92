/*
 * Declares a custom configurator as callers see it, which exposes only the name shown for it.
 */
namespace torneTec.SessionManagerInterfaces.Plugins
{
    /// <summary>
    /// Custom configurators are additional user interfaces that are launched
    /// when the user requesting product specific configurations. 
    /// Custom configuration interface has a string property referring the name
    /// of the configurator.
    /// </summary>
    public interface ICustomConfigurator
    {
        string DisplayName { get; }
    }
}
