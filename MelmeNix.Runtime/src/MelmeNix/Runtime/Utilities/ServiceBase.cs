using System;

namespace MelmeNix.Runtime.Utilities
{
    /// <summary>
    /// Base of the runtime's services: gives them their aspects and a log.
    /// </summary>
    public abstract class ServiceBase
    {
        protected ServiceBase (IBaseAspects baseAspects)
        {
            this.BaseAspects = baseAspects ?? throw new ArgumentNullException ("baseAspects");
        }

        protected IBaseAspects BaseAspects { get; private set; }

        protected IIocContainer IocContainer
        {
            get { return this.BaseAspects.IocContainer; }
        }

        protected ISettings Settings
        {
            get { return this.BaseAspects.Settings; }
        }

        protected IPathService PathService
        {
            get { return this.BaseAspects.PathService; }
        }

        /// <summary>
        /// Hands the event to the aspects' log listener, the source being the service's type; the
        /// exception, if any, goes with it as its data.
        /// </summary>
        protected void LogEvent (LogEventTypeEnum eventType, string message, Exception exception = null)
        {
            var listener = this.BaseAspects.LogEventListener;
            if (listener == null)
            {
                return;
            }

            listener.LogEvent (new LogEvent { Type = eventType, Source = this.GetType ().Name, Message = message, Data = exception });
        }
    }
}
