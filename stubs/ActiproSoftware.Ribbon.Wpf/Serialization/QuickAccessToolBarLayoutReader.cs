// Stand-in for the Actipro WPF ribbon: reads a saved quick access toolbar layout back into controls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using ActiproSoftware.Windows.Controls.Ribbon.Controls.Primitives;
using ActiproSoftware.Windows.Controls.Ribbon.Customization;

namespace ActiproSoftware.Windows.Controls.Ribbon.Serialization
{
    internal static class QuickAccessToolBarLayoutReader
    {
        /// <summary>
        /// Parses the layout and returns, in layout order, the controls its entries name; entries that
        /// match no control are left out.
        /// </summary>
        internal static IList<ButtonBase> Read(string layout, Ribbon ribbon)
        {
            var pathList = XamlReader.Parse(layout) as RibbonControlPathList;
            if (pathList == null)
            {
                throw new XamlParseException("The quick access toolbar layout has no RibbonControlPathList root.");
            }

            var candidates = ribbon.QuickAccessToolBarItems.OfType<ButtonBase>().ToList();
            CollectButtons(ribbon, candidates);

            var result = new List<ButtonBase>();
            foreach (var path in pathList)
            {
                var item = path.LastOrDefault();
                if (item == null)
                {
                    continue;
                }

                var match = candidates.FirstOrDefault(button => button.Id == item.Id && IsOfType(button, item.Type));
                if (match != null && !result.Contains(match))
                {
                    result.Add(match);
                }
            }

            return result;
        }

        private static void CollectButtons(DependencyObject parent, List<ButtonBase> buttons)
        {
            foreach (var child in LogicalTreeHelper.GetChildren(parent).OfType<DependencyObject>())
            {
                var button = child as ButtonBase;
                if (button != null && !buttons.Contains(button))
                {
                    buttons.Add(button);
                }

                CollectButtons(child, buttons);
            }
        }

        /// <summary>
        /// "ribbon:Button" matches a Button and any class derived from it; no type name matches any control.
        /// </summary>
        private static bool IsOfType(ButtonBase button, string xamlTypeName)
        {
            if (string.IsNullOrEmpty(xamlTypeName))
            {
                return true;
            }

            var typeName = xamlTypeName.Substring(xamlTypeName.IndexOf(':') + 1);
            for (var type = button.GetType(); type != null; type = type.BaseType)
            {
                if (string.Equals(type.Name, typeName, StringComparison.Ordinal))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
