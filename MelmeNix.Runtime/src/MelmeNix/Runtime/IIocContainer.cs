using System;

namespace MelmeNix.Runtime
{
    /// <summary>
    /// The services of the runtime, by the type they are asked for.
    /// </summary>
    public interface IIocContainer
    {
        /// <summary>
        /// Returns the service registered for T; when none is, throws if mandatory, else returns
        /// null.
        /// </summary>
        T Resolve<T> (bool mandatory = true) where T : class;

        void Register<T> (T service) where T : class;
    }
}
