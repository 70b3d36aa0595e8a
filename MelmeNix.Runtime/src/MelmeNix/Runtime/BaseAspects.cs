/*
 * Holds the runtime's settings, parsed from its XML configuration, together with a path service
 * and a log listener. It also serves as its own service container: Register stores one instance
 * per type key and Resolve looks it up. Both methods lock the same dictionary.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using MelmeNix.Runtime.Callbacks;
using MelmeNix.Runtime.Utilities;

namespace MelmeNix.Runtime
{
    /// <summary>
    /// The aspects of the runtime's services, made from the runtime's XML configuration.
    /// </summary>
    public sealed class BaseAspects : IBaseAspects, IIocContainer
    {
        /// <summary>
        /// Settings key read on every access. GetSetting receives false as the default.
        /// </summary>
        private const string HartBasicAndFskInteroperabilityEnabledKey = "HartBasicAndFskInteroperabilityEnabled";

        private readonly Dictionary<Type, object> m_services = new Dictionary<Type, object> ();

        public BaseAspects (string xmlConfiguration, ILogEventListener logEventListener)
        {
            this.Settings = new RuntimeSettings (xmlConfiguration);
            this.PathService = new PathService ();
            this.LogEventListener = logEventListener;
        }

        public IIocContainer IocContainer
        {
            // Returns this object, so services reached through either interface share m_services.
            get { return this; }
        }

        public ISettings Settings { get; private set; }

        public IPathService PathService { get; private set; }

        public ILogEventListener LogEventListener { get; private set; }

        public bool HartBasicAndFskInteroperabilityEnabled
        {
            get { return this.Settings.GetSetting (HartBasicAndFskInteroperabilityEnabledKey, false); }
        }

        /// <summary>
        /// The lookup uses the exact typeof(T) key, not assignability: a service registered as
        /// Register&lt;IFoo&gt; is found only by Resolve&lt;IFoo&gt;. When the service is missing
        /// and mandatory is false, the result is null.
        /// </summary>
        public T Resolve<T> (bool mandatory = true) where T : class
        {
            object service;
            lock (this.m_services)
            {
                this.m_services.TryGetValue (typeof (T), out service);
            }

            if (service == null && mandatory)
            {
                throw new InvalidOperationException (string.Format (CultureInfo.InvariantCulture, "No service {0} is registered.", typeof (T)));
            }

            return (T) service;
        }

        public void Register<T> (T service) where T : class
        {
            lock (this.m_services)
            {
                // The indexer replaces any earlier registration for the same type. A registered
                // null is stored, and Resolve then treats it as missing.
                this.m_services [ typeof (T) ] = service;
            }
        }
    }
}
