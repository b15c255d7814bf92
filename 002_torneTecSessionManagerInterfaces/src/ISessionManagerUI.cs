/*
 * Exposes the custom configurators offered at session manager level as one read-only sequence that
 * callers enumerate but cannot change.
 */
using torneTec.SessionManagerInterfaces.Plugins;
using System.Collections.Generic;

namespace torneTec.SessionManagerInterfaces
{
    /// <summary>
    /// Root interface of SessionManagerUI of the session manager.
    /// It has the property which returns the custom configurators.
    /// </summary>
    public interface ISessionManagerUI
    {
        IEnumerable<ICustomConfigurator> CustomConfigurations { get; }
    }
}
