/*
 * Tracks the order in which windows got focus, for restoring focus and for Ctrl-F6 cycling.
 * AddFocusedWindow moves a window to the end of two lists, so the most recent window is always
 * last. It also stores the focus hook's last active handle for that window and tells the frame to
 * refresh its window list. The cycling list is rotated in place by the tab-key methods, while the
 * focus list keeps pure recency for the GetLastFocused queries.
 */
using System;
using System.Collections.Generic;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.DesktopFoundationLayer.FocusHook;
using Callalor.DDP.EngineeringDesktop.FrameWindow;

namespace Callalor.DDP.EngineeringDesktop.WindowsImplementation
{
    internal class FocusedWindowsList
    {
        ENGFrameWindow _frameWindow = null;
        /// <summary>
        /// Focus order, oldest first; the last entry is the most recently focused window.
        /// </summary>
        private readonly List<Window> _windowsList = new List<Window>();
        /// <summary>
        /// Ctrl-F6 order; it starts in focus order but is rotated by GetTabKeyWindow.
        /// </summary>
        private readonly List<Window> _tabWindowsList = new List<Window>();
        /// <summary>
        /// Maps a window to the IntPtr of the focused native handle recorded for it.
        /// </summary>
        private readonly System.Collections.Hashtable _focusedHandleHashTable = new System.Collections.Hashtable();
        /// <summary>
        /// Always this object, set in the constructor.
        /// </summary>
        private readonly FocusedWindowsList _theInstance;
        private readonly DFLFocusHook _focusHook;

        internal FocusedWindowsList(DFLFocusHook focusHook, ENGFrameWindow frameWindow)
        {
            _frameWindow = frameWindow;
            _focusHook = focusHook;
            _theInstance = this;
        }

        internal FocusedWindowsList GetInstance()
        {
            return _theInstance;
        }

        /// <summary>
        /// A handle is stored only when the window was already in the focus list, that is, on a
        /// repeated focus, not on its first one.
        /// </summary>
        internal void AddFocusedWindow(Window window)
        {
            if (_windowsList.Contains(window))
            {
                _windowsList.Remove(window);
                if (_focusedHandleHashTable.Contains(window))
                {
                    _focusedHandleHashTable[window] = new IntPtr(_focusHook.lastActiveWindow);
                }
                else
                {
                    _focusedHandleHashTable.Add(window, new IntPtr(_focusHook.lastActiveWindow));
                }
            }
            _windowsList.Add(window);
            /* fuer Ctrl-F6 -> oberstes Fenster aus liste nehmen und hinten wieder anhaengen */
            if (_tabWindowsList.Contains(window))
            {
                _tabWindowsList.Remove(window);
            }
            _tabWindowsList.Add(window);
            if (_frameWindow != null)
            {
                _frameWindow.UpdateWindowListManager();
            }
        }

        /// <summary>
        /// Rotates left and returns the old first entry: [A, B, C] becomes [B, C, A] and A is
        /// returned. Returns null for zero or one entries.
        /// </summary>
        private Window ShiftLeftTabWindowsList()
        {
            if (_tabWindowsList.Count <= 1) return null;
            Window tempWnd = _tabWindowsList[0];
            for (int i = 1; i < _tabWindowsList.Count; i++)
            {
                _tabWindowsList[i - 1] = _tabWindowsList[i];
            }
            _tabWindowsList[_tabWindowsList.Count - 1] = tempWnd;
            return _tabWindowsList[_tabWindowsList.Count - 1];
        }

        /// <summary>
        /// Rotates right and returns the new last entry: [A, B, C] becomes [C, A, B] and B is
        /// returned, the window focused before C. Returns null for zero or one entries.
        /// </summary>
        private Window ShiftRightTabWindowsList()
        {
            if (_tabWindowsList.Count <= 1) return null;
            Window tempWnd = _tabWindowsList[_tabWindowsList.Count - 1];
            for (int i = _tabWindowsList.Count - 1; i > 0; i--)
            {
                _tabWindowsList[i] = _tabWindowsList[i - 1];
            }
            _tabWindowsList[0] = tempWnd;
            return _tabWindowsList[_tabWindowsList.Count - 1];
        }

        /// <summary>
        /// Liefert die in ihrer zeitlichen Reihenfolge rueckwaerts
        /// sortierte Fensterliste.
        /// </summary>
        /// <returns>
        /// z.B. {4, 3, 2, 1}
        /// </returns>
        internal Window[] GetOrderedWindowList()
        {
            // An empty list gives null, not an empty array.
            if( _tabWindowsList.Count == 0 )
                return null;
            List<Window> orderedWindowList = new List<Window>(_tabWindowsList.Count);
            for (int i = _tabWindowsList.Count - 1; i >= 0; i--)
            {
                orderedWindowList.Add(_tabWindowsList[i]);
            }
            return orderedWindowList.ToArray();
        }

        /// <summary>
        /// Rotates until an opened document window or an active tool window comes up, for at most
        /// Count tries. With [A, B, C], next=true yields A and previous yields B. If nothing
        /// qualifies, Count rotations return the list to its first order, and null is returned. The
        /// list stays rotated, so repeated calls keep cycling.
        /// </summary>
        internal Window GetTabKeyWindow(bool next)
        {
            Window nextCandidateWindow;
            int tabIndex = 0;
            do
            {
                nextCandidateWindow = next ? ShiftLeftTabWindowsList() : ShiftRightTabWindowsList();
                tabIndex++;
                if (nextCandidateWindow != null)
                {
                    ENGDocumentWindow efWnd = nextCandidateWindow as ENGDocumentWindow;
                    if (efWnd != null && efWnd.Opened)
                    {
                        return nextCandidateWindow;
                    }
                    else
                    {
                        ENGToolWindow toolWnd = nextCandidateWindow as ENGToolWindow;
                        if (toolWnd != null && toolWnd.Active)
                        {
                            return nextCandidateWindow;
                        }
                    }
                }
            } while ((nextCandidateWindow != null) && (tabIndex < _tabWindowsList.Count));
            return null;
        }

        internal Window GetNextTabKeyWindow()
        {
            return GetTabKeyWindow(true);
        }

        internal Window GetPreviousTabKeyWindow()
        {
            return GetTabKeyWindow(false);
        }

        /// <summary>
        /// Windows that are not present are ignored by all three removals.
        /// </summary>
        internal void RemoveWindow(Window window)
        {
            _windowsList.Remove(window);
            _tabWindowsList.Remove(window);
            _focusedHandleHashTable.Remove(window);
        }

        /// <summary>
        /// Returns the most recently focused window and its recorded handle, or IntPtr.Zero when
        /// none was stored; with no windows it returns null and Zero.
        /// </summary>
        internal Window GetLastFocusedWindow(out IntPtr focusedHandle)
        {
            focusedHandle = IntPtr.Zero;
            Window lastFocusedWindow = null;
            if (_windowsList.Count > 0)
            {
                lastFocusedWindow = _windowsList[_windowsList.Count - 1];
                if (lastFocusedWindow != null)
                {
                    object obj = _focusedHandleHashTable[lastFocusedWindow];
                    if (obj != null)
                    {
                        focusedHandle = (IntPtr)obj;
                    }
                }
            }
            return lastFocusedWindow;
        }

        /// <summary>
        /// Scans from newest to oldest, so inactive tool windows are passed over; returns null if
        /// none is active.
        /// </summary>
        internal ENGToolWindow GetLastFocusedToolWindow()
        {
            ENGToolWindow lastFocusedToolWindow = null;
            if (_windowsList.Count > 0)
            {
                for (int i = _windowsList.Count - 1; i >= 0; i--)
                {
                    ENGToolWindow toolWindow = _windowsList[i] as ENGToolWindow;
                    if (toolWindow != null && toolWindow.Active)
                    {
                        lastFocusedToolWindow = toolWindow;
                        break;
                    }
                }
            }
            return lastFocusedToolWindow;
        }

        /// <summary>
        /// Same newest-first scan, for document windows that are still opened.
        /// </summary>
        internal ENGDocumentWindow GetLastFocusedDocumentWindow()
        {
            ENGDocumentWindow lastFocusedDocumentWindow = null;
            if (_windowsList.Count > 0)
            {
                for (int i = _windowsList.Count - 1; i >= 0; i--)
                {
                    ENGDocumentWindow documentWindow = _windowsList[i] as ENGDocumentWindow;
                    if (documentWindow != null && documentWindow.Opened)
                    {
                        lastFocusedDocumentWindow = documentWindow;
                        break;
                    }
                }
            }
            return lastFocusedDocumentWindow;
        }
    }
}
