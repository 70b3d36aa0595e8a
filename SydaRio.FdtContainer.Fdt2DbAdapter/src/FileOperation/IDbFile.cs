/*
 * Declares a disposable project database file that can be created, opened in an access mode, saved
 * and checked for its state, and that exposes its IDataManager.
 */
using System;
using MelmeNix.Runtime;

namespace SydaRio.FdtContainer.Fdt2DbAdapter.FileOperation
{
    interface IDbFile : IDisposable
    {
        IDataManager DbConnection { get; }

        void CreateNew();
        bool OpenFile(DataAccessModeEnum dataAccessMode, string tempDbDirectory);
        void SaveFile();
        ProjectFileState GetProjectFileState(string tempDbDirectory);
    }
}
