// Stand-in for the Actipro WPF docking: saves a dock site's tool window layout as XML and restores it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using ActiproSoftware.Docking;
using ActiproSoftware.Windows.Serialization;

namespace ActiproSoftware.Windows.Controls.Docking.Serialization
{
    /// <summary>
    /// Writes where each tool window of a dock site is (the split containers and their slot sizes, the
    /// tool window containers, the workspace's place, auto-hidden, floating and closed windows) and puts
    /// the windows back there. Windows are matched by name, or else by unique id; document windows and the
    /// workspace's documents are left as they are.
    /// </summary>
    public class DockSiteLayoutSerializer
    {
        private const string RootName = "DockSiteLayout";

        public string SaveToString(DockSite dockSite)
        {
            if (dockSite == null)
            {
                throw new ArgumentNullException("dockSite");
            }

            var root = new XElement(RootName);
            var layout = new XElement("Layout");
            var content = dockSite.Content as FrameworkElement;
            if (content != null)
            {
                var element = WriteElement(content);
                if (element != null)
                {
                    layout.Add(element);
                }
            }

            root.Add(layout);
            root.Add(new XElement("AutoHide",
                dockSite.ToolWindows.Where(window => window.State == DockingWindowState.AutoHide)
                    .Select(window => WriteWindow(window, false, new XAttribute("Side", window.AutoHideSide), new XAttribute("IsOpen", window.IsOpen)))));
            root.Add(new XElement("Floating",
                dockSite.RaftingWindows.Select(WriteRaftingWindow)));
            root.Add(new XElement("Closed",
                dockSite.ToolWindows.Where(window => !window.IsOpen).Select(window => WriteWindow(window, false))));
            return LayoutXml.ToXmlString(new XDocument(root));
        }

        public void LoadFromString(string layout, DockSite dockSite)
        {
            if (dockSite == null)
            {
                throw new ArgumentNullException("dockSite");
            }

            var root = LayoutXml.Parse(layout).Root;
            if (root == null || root.Name.LocalName != RootName)
            {
                throw new ArgumentException("The string is no dock site layout.", "layout");
            }

            new LayoutReader(dockSite).Read(root);
        }

        private static XElement WriteElement(FrameworkElement element)
        {
            var splitContainer = element as SplitContainer;
            if (splitContainer != null)
            {
                var sizes = string.Join(";", splitContainer.GetSlotSizes().Select(size => size.ToString("R", CultureInfo.InvariantCulture)));
                return new XElement("Split",
                    new XAttribute("Orientation", splitContainer.Orientation),
                    new XAttribute("Sizes", sizes),
                    splitContainer.Children.Select(WriteElement).Where(child => child != null));
            }

            var workspace = element as Workspace;
            if (workspace != null)
            {
                return new XElement("Workspace",
                    DockingTreeWalker.FindDescendants<TabbedMdiContainer>(workspace)
                        .SelectMany(container => container.Windows.OfType<ToolWindow>().Select(window => WriteWindow(window, ReferenceEquals(container.SelectedItem, window)))));
            }

            var container = element as DockingWindowContainer;
            if (container != null)
            {
                return WriteContainer(container);
            }

            var nestedWorkspace = DockingTreeWalker.FindDescendants<Workspace>(element).FirstOrDefault();
            return nestedWorkspace == null ? null : WriteElement(nestedWorkspace);
        }

        private static XElement WriteContainer(DockingWindowContainer container)
        {
            return new XElement(container is TabbedMdiContainer ? "TabbedMdiContainer" : "ToolWindowContainer",
                container.Windows.OfType<ToolWindow>().Select(window => WriteWindow(window, ReferenceEquals(container.SelectedItem, window))));
        }

        private static XElement WriteRaftingWindow(Primitives.IRaftingWindow raftingWindow)
        {
            var element = new XElement("RaftingWindow");
            var window = raftingWindow as Window;
            if (window != null)
            {
                element.Add(
                    new XAttribute("Left", window.Left.ToString("R", CultureInfo.InvariantCulture)),
                    new XAttribute("Top", window.Top.ToString("R", CultureInfo.InvariantCulture)),
                    new XAttribute("Width", window.Width.ToString("R", CultureInfo.InvariantCulture)),
                    new XAttribute("Height", window.Height.ToString("R", CultureInfo.InvariantCulture)));
            }

            element.Add(DockingTreeWalker.FindDescendants<DockingWindowContainer>(raftingWindow.RaftingHost)
                .SelectMany(container => container.Windows.OfType<ToolWindow>())
                .Select(toolWindow => WriteWindow(toolWindow, false)));
            return element;
        }

        private static XElement WriteWindow(ToolWindow window, bool isSelected, params object[] extraAttributes)
        {
            var element = new XElement("Window",
                new XAttribute("Name", window.Name ?? string.Empty),
                new XAttribute("Id", window.UniqueId),
                new XAttribute("Direction", window.LastDirection));
            if (isSelected)
            {
                element.Add(new XAttribute("Selected", true));
            }

            element.Add(extraAttributes);
            return element;
        }

        /// <summary>
        /// Rebuilds a dock site's layout from a saved one.
        /// </summary>
        private sealed class LayoutReader
        {
            private readonly DockSite _dockSite;

            private readonly HashSet<ToolWindow> _placedWindows = new HashSet<ToolWindow>();

            private Workspace _workspace;

            private bool _isWorkspacePlaced;

            public LayoutReader(DockSite dockSite)
            {
                _dockSite = dockSite;
            }

            public void Read(XElement root)
            {
                _workspace = _dockSite.Workspace;
                foreach (var toolWindow in _dockSite.ToolWindows)
                {
                    var container = toolWindow.ParentContainer;
                    if (container != null)
                    {
                        container.Items.Remove(toolWindow);
                    }
                }

                _dockSite.CloseRaftingWindows();
                if (_workspace != null)
                {
                    DockingTreeWalker.Detach(_workspace);
                }

                _dockSite.Content = null;

                var layout = root.Element("Layout");
                var layoutRoot = layout == null ? null : layout.Elements().Select(ReadElement).FirstOrDefault(element => element != null);
                if (_workspace != null && !_isWorkspacePlaced)
                {
                    layoutRoot = layoutRoot == null ? _workspace : Pair(layoutRoot, _workspace);
                }

                _dockSite.Content = layoutRoot;
                ReadAutoHidden(root.Element("AutoHide"));
                ReadFloating(root.Element("Floating"));
                ReadClosed(root.Element("Closed"));
                foreach (var toolWindow in _dockSite.ToolWindows.Where(window => !_placedWindows.Contains(window)).ToList())
                {
                    _dockSite.DockWindowBeside(toolWindow, _dockSite, toolWindow.LastDirection);
                }
            }

            private FrameworkElement ReadElement(XElement element)
            {
                switch (element.Name.LocalName)
                {
                    case "Split":
                        return ReadSplit(element);
                    case "ToolWindowContainer":
                        return ReadContainer(element, new ToolWindowContainer());
                    case "TabbedMdiContainer":
                        return ReadContainer(element, new TabbedMdiContainer());
                    case "Workspace":
                        return ReadWorkspace(element);
                    default:
                        return null;
                }
            }

            private FrameworkElement ReadSplit(XElement element)
            {
                var orientation = ReadEnum(element, "Orientation", Orientation.Horizontal);
                var sizes = ((string)element.Attribute("Sizes") ?? string.Empty)
                    .Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(size => double.Parse(size, CultureInfo.InvariantCulture))
                    .ToList();
                var children = new List<FrameworkElement>();
                var keptSizes = new List<double>();
                var index = 0;
                foreach (var childElement in element.Elements())
                {
                    var child = ReadElement(childElement);
                    if (child != null)
                    {
                        children.Add(child);
                        keptSizes.Add(index < sizes.Count ? sizes[index] : 100.0);
                    }

                    index++;
                }

                if (children.Count <= 1)
                {
                    return children.FirstOrDefault();
                }

                var split = new SplitContainer { Orientation = orientation };
                foreach (var child in children)
                {
                    split.Children.Add(child);
                }

                split.ResizeSlots(keptSizes.ToArray());
                return split;
            }

            private FrameworkElement ReadContainer(XElement element, DockingWindowContainer container)
            {
                foreach (var windowElement in element.Elements("Window"))
                {
                    var toolWindow = Resolve(windowElement);
                    if (toolWindow == null)
                    {
                        continue;
                    }

                    container.Items.Add(toolWindow);
                    if ((bool?)windowElement.Attribute("Selected") == true)
                    {
                        container.SelectedItem = toolWindow;
                    }

                    toolWindow.SetState(DockingWindowState.Docked);
                }

                return container.Items.Count == 0 ? null : container;
            }

            private FrameworkElement ReadWorkspace(XElement element)
            {
                if (_workspace == null || _isWorkspacePlaced)
                {
                    return null;
                }

                _isWorkspacePlaced = true;
                var documents = DockSite.GetPrimaryDocumentContainer(_workspace);
                foreach (var windowElement in element.Elements("Window"))
                {
                    var toolWindow = Resolve(windowElement);
                    if (toolWindow != null)
                    {
                        documents.Items.Add(toolWindow);
                        toolWindow.SetState(DockingWindowState.Docked);
                    }
                }

                return _workspace;
            }

            private void ReadAutoHidden(XElement element)
            {
                if (element == null)
                {
                    return;
                }

                foreach (var windowElement in element.Elements("Window"))
                {
                    var toolWindow = Resolve(windowElement);
                    if (toolWindow != null)
                    {
                        toolWindow.AutoHideSide = ReadEnum(windowElement, "Side", Dock.Left);
                        toolWindow.SyncIsOpen((bool?)windowElement.Attribute("IsOpen") ?? true);
                        toolWindow.SetState(DockingWindowState.AutoHide);
                    }
                }
            }

            private void ReadFloating(XElement element)
            {
                if (element == null)
                {
                    return;
                }

                foreach (var raftingElement in element.Elements("RaftingWindow"))
                {
                    var toolWindows = raftingElement.Elements("Window").Select(Resolve).Where(toolWindow => toolWindow != null).ToList();
                    if (toolWindows.Count == 0)
                    {
                        continue;
                    }

                    var window = _dockSite.FloatWindows(toolWindows) as Window;
                    if (window != null)
                    {
                        window.Left = ReadDouble(raftingElement, "Left", window.Left);
                        window.Top = ReadDouble(raftingElement, "Top", window.Top);
                        window.Width = ReadDouble(raftingElement, "Width", window.Width);
                        window.Height = ReadDouble(raftingElement, "Height", window.Height);
                    }
                }
            }

            private void ReadClosed(XElement element)
            {
                if (element == null)
                {
                    return;
                }

                foreach (var windowElement in element.Elements("Window"))
                {
                    var toolWindow = Resolve(windowElement);
                    if (toolWindow != null)
                    {
                        toolWindow.LastContainer = null;
                        toolWindow.SyncIsOpen(false);
                        toolWindow.SetState(DockingWindowState.Docked);
                    }
                }
            }

            /// <summary>
            /// The registered tool window a saved entry names, by name or else by id; each window is placed
            /// once. It takes the saved id and docking side.
            /// </summary>
            private ToolWindow Resolve(XElement windowElement)
            {
                var name = (string)windowElement.Attribute("Name");
                var id = (Guid?)windowElement.Attribute("Id");
                var toolWindow = string.IsNullOrEmpty(name)
                    ? null
                    : _dockSite.ToolWindows.FirstOrDefault(window => window.Name == name);
                if (toolWindow == null && id.HasValue)
                {
                    toolWindow = _dockSite.ToolWindows.FirstOrDefault(window => window.UniqueId == id.Value);
                }

                if (toolWindow == null || !_placedWindows.Add(toolWindow))
                {
                    return null;
                }

                if (id.HasValue)
                {
                    toolWindow.UniqueId = id.Value;
                }

                toolWindow.LastDirection = ReadEnum(windowElement, "Direction", toolWindow.LastDirection);
                return toolWindow;
            }

            private static FrameworkElement Pair(FrameworkElement first, FrameworkElement second)
            {
                var split = new SplitContainer();
                split.Children.Add(first);
                split.Children.Add(second);
                return split;
            }

            private static T ReadEnum<T>(XElement element, string attributeName, T defaultValue) where T : struct
            {
                T value;
                var text = (string)element.Attribute(attributeName);
                return text != null && Enum.TryParse(text, out value) ? value : defaultValue;
            }

            private static double ReadDouble(XElement element, string attributeName, double defaultValue)
            {
                double value;
                var text = (string)element.Attribute(attributeName);
                return text != null && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
            }
        }
    }
}
