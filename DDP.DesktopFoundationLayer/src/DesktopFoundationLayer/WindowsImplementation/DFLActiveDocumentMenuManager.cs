/*
 * Keeps the active document window's menu attached to the active-document menu slot. Activate
 * subscribes to the document window manager's events, and Deactivate unsubscribes and clears the
 * slot references. Each Activate therefore needs one matching Deactivate; a second Activate would
 * subscribe the handlers twice.
 */
#region Using directives

using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.DesktopServices.DocumentWindowManager;

#endregion

namespace Callalor.DDP.DesktopFoundationLayer.WindowsImplementation
{
  public class DFLActiveDocumentMenuManager
  {
    private readonly IDocumentWindowManager docWindowManager;

    public DFLActiveDocumentMenuManager(IDocumentWindowManager docWindowManager)
    {
      this.docWindowManager = docWindowManager;
    }

    public void Activate()
    {
      docWindowManager.Events.ActiveDocumentWindowChanged += Events_ActiveDocumentWindowChanged;
      docWindowManager.Events.DocumentWindowClosed += Events_DocumentWindowClosed;
    }

    public void Deactivate()
    {
      docWindowManager.Events.ActiveDocumentWindowChanged -= Events_ActiveDocumentWindowChanged;
      docWindowManager.Events.DocumentWindowClosed -= Events_DocumentWindowClosed;
      ClearAllReferences();
    }

    private void Events_ActiveDocumentWindowChanged(object sender, DocumentWindowManagerActiveDocumentChangedEventArgs args)
    {
      // Every open document's reference is cleared first, so at most the new active window stays
      // bound.
      ClearAllReferences();

      DocumentWindow window = args.NewWindow as DocumentWindow;
      if (window == null)
        return;

      ActionGroup menu = window.Menu;
      // A window whose menu has no sub items is left unbound, which keeps an empty menu out of the
      // slot.
      if (menu.SubItems.Count > 0)
        menu.ActionGroupSlotItemReference.SetByGUID(DocumentWindowManagerGUIDs.ActiveDocumentMenuGUID);
    }

    private void ClearAllReferences()
    {
      for(int i = 0; i < docWindowManager.Documents.Count; i++)
      {
        DocumentWindow mDiChildWindow = docWindowManager.Documents.GetAt(i);
        mDiChildWindow.Menu.ActionGroupSlotItemReference.SetByObject(null);
      }
    }

    private static void Events_DocumentWindowClosed(object sender, DocumentWindowManagerEventArgs args)
    {
      DocumentWindow window = args.Source;
      // The closed window's reference is cleared even if it was not the active one.
      if (window != null)
        window.Menu.ActionGroupSlotItemReference.SetByObject(null);
    }

  }
}
