/*
 * Option objects passed to the AddNewItem and AddExistingItem overloads of IItemManager that take
 * a configuration. They bundle the values that the other overloads pass as separate parameters.
 */
namespace Callalor.DDP.DocumentManager
{
	using System;

	using Callalor.DDP.DesktopObjects.Contexts;
	using Callalor.DDP.DesktopObjects.Actions;

	public class AddItemConfigurationBase
	{
		/// <summary>
		/// Defaults to true, so the added item is opened unless a caller clears it.
		/// </summary>
		private bool _openDocument = true;
		/// <summary>
		/// Empty rather than null by default, while Parent stays null until it is set.
		/// </summary>
		private string _editorID = string.Empty;
        private object _parentObject;

        public bool OpenDocument
        {
            get { return _openDocument; }
            set { _openDocument = value; }
        }

        public string EditorID
        {
            get { return _editorID; }
            set { _editorID = value; }
        }

        public object Parent
        {
            get { return _parentObject; }       
            set { _parentObject = value; }
        }
	}

	public class AddNewItemConfiguration:AddItemConfigurationBase
	{
		private string _templateID;

        public string TemplateID
        {
            get { return _templateID; }
            set { _templateID = value; }
        }
	}

	public class AddExistingItemConfiguration:AddItemConfigurationBase
	{
		/// <summary>
		/// Stays IntPtr.Zero until set, so no owner window handle is given by default.
		/// </summary>
		private IntPtr _hwndOwner = IntPtr.Zero;
		/// <summary>
		/// CopyFile defaults to false, and DialogTitle and FileName start as null.
		/// </summary>
		private bool _copyFile;
		private string _dialogTitle;
		private string _fileName;

        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }

        public bool CopyFile
        {
            get { return _copyFile; }
            set { _copyFile = value; }
        }

        public string DialogTitle
        {
            get { return _dialogTitle; }
            set { _dialogTitle = value; }
        }

        public IntPtr HwndOwner
        {
            get { return _hwndOwner; }
            set { _hwndOwner = value; }
        }
	}

	public class TemplatesIDs
	{
		/// <summary>
		/// Declared static readonly rather than const, so the value is read at run time instead of
		/// being copied into the assemblies that reference it.
		/// </summary>
		public static readonly string ProjectTemplateID = "{C0C00688-1D30-4d4b-8E78-F879EDD48A3D}";
	}
}
