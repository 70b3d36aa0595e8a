using System;
using System.Collections.Generic;
using System.Linq;
using MelmeNix.Runtime;
using MelmeNix.DtmRuntime;

internal sealed class FactoryRegistry<T> where T : IDtmInteropFactory
{
    private readonly IBaseAspects baseAspects;

    private readonly List<T> factories = [];

    public FactoryRegistry(IBaseAspects baseAspects)
    {
        this.baseAspects = baseAspects ?? throw new ArgumentNullException(nameof(baseAspects));
    }

    public void Register(Type type)
    {
        // The type must have a public parameterless constructor and implement T, or this throws.
        T factory = (T)Activator.CreateInstance(type);
        factory.Initialize(this.baseAspects);

        this.factories.Add(factory);
    }

    /// <summary>
    /// When several factories share a version, the first registered wins; returns default when none
    /// matches.
    /// </summary>
    public T FindByVersion(int fdtVersion)
    {
        return this.factories.FirstOrDefault(factory => factory.SourceFdtVersion == fdtVersion);
    }
}
