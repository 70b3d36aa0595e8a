using System.Collections.Specialized;
using Callalor.DDP.DesktopObjects.Windows;

using IDocumentWindowList = Callalor.DDP.DesktopServices.DocumentWindowManager.IDocumentWindowList;

namespace Callalor.DDP.DesktopFoundationLayer.WindowsImplementation
{
    #region DFLDocumentWindowCollection
    /// <summary>
    /// The document windows of a window manager, as DFLToolWindowCollection holds its tool windows.
    /// </summary>
    public class DFLDocumentWindowCollection : NameObjectCollectionBase, IDocumentWindowList
    {
        /// <summary>
        /// The GUID is the key, so GetByGUID finds the window.
        /// </summary>
        public void Add(DocumentWindow newWindow)
        {
            this.BaseAdd(newWindow.GUID, newWindow);
        }

        #region IDocumentWindowList Members

        int IDocumentWindowList.Count { get { return this.Count; } }
        DocumentWindow IDocumentWindowList.GetAt(int index) { return (DocumentWindow)this.BaseGet(index); }
        DocumentWindow IDocumentWindowList.GetByGUID(string guid) { return (DocumentWindow)this.BaseGet(guid); }

        #endregion
    }
    #endregion
}
