namespace MelmeNix.Application.Services
{
    /// <summary>
    /// How a DTM on this machine compares with the lorveZa store.
    /// </summary>
    public enum LorveZaState
    {
        Unknown,
        NotRegistered,
        NotExists,
        Available,
        UpToDate,
        Updateable,
        NeedToUpdate,
        LocalVersionMoreRecent,
        OnlyExistsInLocal,
        OnlyExistsInLorveZa,
        InLorveZaButNotFoundLocally,
        SameVerisonExistsInBothSides,
        NewerVerisonOnlyExistsInLorveZa,
        OlderVerisonOnlyExistsInLorveZa,
        NoVersionActivatedInLorveZa,
        NoVersionDeactivatedInLorveZa
    }
}
