/*
 * Keeps a window list control in step with the desktop's document window manager. An ArrayList
 * parallel to the control's items maps each item index to its window, so every add and remove must
 * change both at the same index. Manager events add and remove items and move the active mark; a
 * click on the control activates the matching window; title changes update the item text. Dispose
 * undoes every subscription, and until it runs the manager's events keep this object alive.
 */
using System;
using System.Collections;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.DesktopServices.DocumentWindowManager;
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.WindowListControlLibrary
{
	/// <summary>
	/// Joins a <see cref="WindowListControl"/> to the desktop's document window manager: the
	/// control lists the open document windows by title, marks the active one, and a click on a
	/// window's button activates it. Without a document window manager the control stays empty.
	/// </summary>
	internal class DesktopIntegrator : IDisposable
	{
		private readonly WindowListControl control;
		private readonly IDocumentWindowManager manager;

		// The document window of each item, at the item's index
		private readonly ArrayList windows = new ArrayList();

		public DesktopIntegrator(WindowListControl control)
		{
			this.control = control;
			this.manager = ServiceManager.GetInstance().QueryService(DocumentWindowManagerService.GUID) as IDocumentWindowManager;
			// With no manager nothing is subscribed, the control stays empty, and Dispose returns
			// at once.
			if (this.manager == null)
			{
				return;
			}
			for (int i = 0; i < this.manager.Documents.Count; i++)
			{
				// Windows already open are listed first, in the manager's order, before any events
				// are subscribed.
				this.AddWindow(this.manager.Documents.GetAt(i));
			}
			this.manager.Events.DocumentWindowOpened += new DocumentWindowManagerEventHandler(this.DocumentWindowOpened);
			this.manager.Events.DocumentWindowClosed += new DocumentWindowManagerEventHandler(this.DocumentWindowClosed);
			this.manager.Events.ActiveDocumentWindowChanged += new DocumentWindowManagerActiveDocumentWindowChangedEventHandler(this.ActiveDocumentWindowChanged);
			this.control.ActiveItemChangedEvent += new WindowListControl.ActiveItemChangedHandler(this.ActiveItemChanged);
			// IndexOf gives -1 when there is no active document or it isn't listed.
			this.control.ActiveItem = this.windows.IndexOf(this.manager.ActiveDocument);
		}

		public void Dispose()
		{
			if (this.manager == null)
			{
				return;
			}
			// Removing a new delegate works because delegates with the same target and method
			// compare equal.
			this.manager.Events.DocumentWindowOpened -= new DocumentWindowManagerEventHandler(this.DocumentWindowOpened);
			this.manager.Events.DocumentWindowClosed -= new DocumentWindowManagerEventHandler(this.DocumentWindowClosed);
			this.manager.Events.ActiveDocumentWindowChanged -= new DocumentWindowManagerActiveDocumentWindowChangedEventHandler(this.ActiveDocumentWindowChanged);
			this.control.ActiveItemChangedEvent -= new WindowListControl.ActiveItemChangedHandler(this.ActiveItemChanged);
			foreach (Window window in this.windows)
			{
				window.Title.ResourceItemChanged -= new ResourceItemChangedEventHandler(this.TitleChanged);
			}
			this.windows.Clear();
		}

		private void AddWindow(Window window)
		{
			// Null windows and windows already listed are skipped, so an Opened event for a window
			// loaded in the constructor adds no second item.
			if (window == null || this.windows.Contains(window))
			{
				return;
			}
			this.windows.Add(window);
			// A null title is listed as an empty string.
			this.control.AddItem(window.Title.Text ?? string.Empty);
			window.Title.ResourceItemChanged += new ResourceItemChangedEventHandler(this.TitleChanged);
		}

		private void DocumentWindowOpened(object sender, DocumentWindowManagerEventArgs args)
		{
			this.AddWindow(args.Source);
		}

		private void DocumentWindowClosed(object sender, DocumentWindowManagerEventArgs args)
		{
			int index = this.windows.IndexOf(args.Source);
			if (index < 0)
			{
				return;
			}
			// The title subscription is dropped before the removal, and the list entry and control
			// item are removed at the same index to keep them parallel.
			args.Source.Title.ResourceItemChanged -= new ResourceItemChangedEventHandler(this.TitleChanged);
			this.windows.RemoveAt(index);
			this.control.RemoveItem(index);
			// Later items moved down by one, so the active index is computed again from the
			// manager. For example, closing item 1 while item 3 is active makes the active index
			// 2.
			this.control.ActiveItem = this.windows.IndexOf(this.manager.ActiveDocument);
		}

		private void ActiveDocumentWindowChanged(object sender, DocumentWindowManagerActiveDocumentChangedEventArgs args)
		{
			this.control.ActiveItem = this.windows.IndexOf(args.NewWindow);
		}

		private void ActiveItemChanged(object sender, ActiveItemChangedEventArgs args)
		{
			// A negative index, meaning no item, is not passed on to the manager.
			if (args.ActiveItem >= 0)
			{
				this.manager.ActiveDocument = (Window)this.windows[args.ActiveItem];
			}
		}

		private void TitleChanged(ResourceItem sender, EventArgs args)
		{
			for (int i = 0; i < this.windows.Count; i++)
			{
				Window window = (Window)this.windows[i];
				// Finds the window by comparing its title object to the sender by reference, then
				// copies the new text into the item at the same index.
				if (window.Title == sender)
				{
					this.control[i].Text = window.Title.Text;
				}
			}
		}
	}
}
