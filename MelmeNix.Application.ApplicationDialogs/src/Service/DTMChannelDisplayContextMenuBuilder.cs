using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Fdt.Dtm.Functions;
using MelmeNix.Application.Model;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;

namespace MelmeNix.Application.ApplicationDialogs.Service
{
    /// <summary>
    /// Builds the context menu of a row of the DTM channel dialog: the function menu template, filled
    /// with the functions of the channel.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DTMChannelDisplayContextMenuBuilder
    {
        private readonly IDTMFunctionMenuBuilder _functionMenuBuilder;

        [ImportingConstructor]
        public DTMChannelDisplayContextMenuBuilder(IDTMFunctionMenuBuilder functionMenuBuilder)
        {
            _functionMenuBuilder = functionMenuBuilder;
        }

        /// <summary>
        /// Creates the context menu for the given channel of the DTM with the given id. The runtime's
        /// channel proxy offers no function list of its own, so the menu holds the template's entries.
        /// </summary>
        public ContextMenu CreateContextMenuItems(string channelFunctionsXmlTemplate, ICommChannelProxy commChannelProxy, string dtmId)
        {
            _functionMenuBuilder.LoadMenuTemplate(channelFunctionsXmlTemplate);
            FunctionMenuBuilderItem root = _functionMenuBuilder.BuildMenu(new FunctionInfo());

            var contextMenu = new ContextMenu { Tag = dtmId, DataContext = commChannelProxy };
            AppendMenuItems(contextMenu, root);
            return contextMenu;
        }

        private static void AppendMenuItems(ItemsControl parent, FunctionMenuBuilderItem item)
        {
            foreach (FunctionMenuBuilderItem child in item.Children)
            {
                if (!child.Visible)
                {
                    continue;
                }

                if (child.IsFirstOfGroup && parent.Items.Count > 0)
                {
                    parent.Items.Add(new Separator());
                }

                var menuItem = new MenuItem
                {
                    Header = child.Caption,
                    ToolTip = child.Tooltip,
                    Command = child.Command,
                    IsEnabled = child.Enabled || child.EnabledAlthoughDisabled,
                    IsChecked = child.Checked
                };
                AppendMenuItems(menuItem, child);
                parent.Items.Add(menuItem);
            }
        }
    }
}
