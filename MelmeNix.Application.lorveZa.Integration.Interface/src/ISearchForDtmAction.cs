using MelmeNix.Application.Infrastructure;

namespace MelmeNix.Application.lorveZa.Integration.Interface
{
    /// <summary>
    /// Searches the store for DTM setups of one DTM type.
    /// </summary>
    public interface ISearchForDtmAction
    {
        #region Public Methods

        void Run(IDtmInfo dtmInfo);

        #endregion Public Methods
    }
}
