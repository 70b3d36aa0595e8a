namespace MelmeNix.Application.lorveZa.Integration.Interface
{
    /// <summary>
    /// The address of the store and the account the frame logs in with.
    /// </summary>
    public interface ILorveZaSettings
    {
        string Url { get; set; }

        string User { get; set; }

        string Password { get; set; }

        void Save();
    }
}
