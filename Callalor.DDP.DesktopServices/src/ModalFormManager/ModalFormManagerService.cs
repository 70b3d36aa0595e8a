/*
 * Defines the modal form manager's lookup key, its created and closed events, and their args. Each
 * args type has two constructors, one for a framework ModalForm and one for a Windows Forms Form.
 * Only the matching property is filled and the other stays null, so handlers must check both.
 */
using System;
using System.Windows.Forms;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.DesktopServices.ModalFormManager
{
    public class ModalFormManagerService : IServiceInfo
    {
        // the guid
        public static readonly string GUID = "{DB4DD156-1D23-4c84-9638-BE19B5C9E5BE}";
    }

    public class ModalFormCreatedEventArgs : EventArgs
    {
        private readonly ModalForm _created;
        private readonly Form _createdForm;

        public ModalFormCreatedEventArgs(ModalForm created)
        {
            _created = created;
        }

        /// <summary>
        /// A Form passed here leaves Created null, just as the ModalForm constructor leaves
        /// CreatedForm null.
        /// </summary>
        public ModalFormCreatedEventArgs(Form created)
        {
            _createdForm = created;
        }

        public ModalForm Created => _created;

        public Form CreatedForm => _createdForm;
    }

    public class ModalFormClosedEventArgs : EventArgs
    {
        private readonly ModalForm _closed;
        private readonly Form _closedForm;

        public ModalFormClosedEventArgs(ModalForm closed)
        {
            _closed = closed;
        }

        public ModalFormClosedEventArgs(Form closed)
        {
            _closedForm = closed;
        }

        public ModalForm Closed => _closed;

        public Form ClosedForm => _closedForm;
    }

    public abstract class ModalFormManagerEvents
    {
        public abstract event ModalFormCreatedEventHandler ModalFormCreated;

        public abstract event ModalFormClosedEventHandler ModalFormClosed;
    }
}
