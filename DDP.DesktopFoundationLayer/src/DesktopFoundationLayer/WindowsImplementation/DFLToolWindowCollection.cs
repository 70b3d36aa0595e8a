/*
 * A tool-window list keyed by each window's GUID, built on NameObjectCollectionBase so that
 * windows can be read by position or by key through the IToolWindowList interface.
 */
using System.Collections.Specialized;
using Callalor.DDP.DesktopObjects.Windows;

using IToolWindowList = Callalor.DDP.DesktopServices.ToolWindowManager.IToolWindowList;

namespace Callalor.DDP.DesktopFoundationLayer.WindowsImplementation
{
    #region DFLToolWindowCollection
    public class DFLToolWindowCollection : NameObjectCollectionBase, IToolWindowList
    {
        public void Add(ToolWindow newWindow)
        {
            // BaseAdd does not reject duplicate keys, and a lookup by that GUID returns the first
            // window added.
            this.BaseAdd(newWindow.GUID, newWindow);
        }

        #region IToolWindowList Members

        int IToolWindowList.Count { get { return this.Count; } }
        ToolWindow IToolWindowList.GetAt(int index) { return (ToolWindow)this.BaseGet(index); }
        ToolWindow IToolWindowList.GetByGUID(string guid) { return (ToolWindow)this.BaseGet(guid); }

        #endregion

    }
    #endregion
}
