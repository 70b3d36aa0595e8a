using System;
using System.Collections.Generic;
using System.Linq;
using MelmeNix.Runtime;
using MelmeNix.DtmRuntime;

internal sealed class FactoryRegistry<T> where T : IDtmInteropFactory
{
    private readonly IBaseAspects baseAspects;

    private readonly List<T> speakers = [];

    public FactoryRegistry(IBaseAspects baseAspects)
    {
        this.baseAspects = baseAspects ?? throw new ArgumentNullException(nameof(baseAspects));
    }

    public void Register(Type type)
    {
        // The type must have a public parameterless constructor and implement T, or this throws.
        T communicationSpeaker = (T)Activator.CreateInstance(type);
        communicationSpeaker.Initialize(this.baseAspects);

        this.speakers.Add(communicationSpeaker);
    }

    /// <summary>
    /// When several speakers share a version, the first registered wins; returns default when none
    /// matches.
    /// </summary>
    public T FindByVersion(int fdtVersion)
    {
        return this.speakers.FirstOrDefault(speaker => speaker.SourceFdtVersion == fdtVersion);
    }
}
