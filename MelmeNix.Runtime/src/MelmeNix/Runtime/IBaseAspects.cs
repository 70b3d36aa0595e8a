using MelmeNix.Runtime.Callbacks;
using MelmeNix.Runtime.Utilities;

namespace MelmeNix.Runtime
{
    /// <summary>
    /// What every runtime service is given: the service container, the runtime's settings, its
    /// folders and its log.
    /// </summary>
    public interface IBaseAspects
    {
        IIocContainer IocContainer { get; }

        ISettings Settings { get; }

        IPathService PathService { get; }

        /// <summary>
        /// Receives the services' log events; may be null.
        /// </summary>
        ILogEventListener LogEventListener { get; }

        /// <summary>
        /// True when DTMs of HART Basic and of HART FSK may stand in for each other (setting
        /// "HartBasicAndFskInteroperabilityEnabled").
        /// </summary>
        bool HartBasicAndFskInteroperabilityEnabled { get; }
    }
}
