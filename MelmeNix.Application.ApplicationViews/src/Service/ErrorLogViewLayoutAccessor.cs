/*
 * Saves and restores the error log grid layout through the layout settings. The constructor fixes
 * the accessor name, the default config file name and the saved layout string read at
 * construction. The base class uses the overrides to locate the grid and write a new layout back.
 */
using System.ComponentModel.Composition;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.PersistencyControl;

namespace MelmeNix.Application.ApplicationViews.Service
{
    [Export(typeof(ILayoutAccessor))]
    public class ErrorLogViewLayoutAccessor : LayoutAccessorBase
    {
        [ImportingConstructor]
        public ErrorLogViewLayoutAccessor(ILayoutSettings layoutSettings, IGridControlProvider gridControlProvider,
            IXmlDocumentHelper xmlDocumentHelper)
            : base(layoutSettings, gridControlProvider, xmlDocumentHelper)
        {
            Name = "ErrorLogViewLayoutAccessor";
            DefaultSettingName = "DefaultErrorLogViewLayout.config";
            LayoutSettingValue = layoutSettings.ErrorLogViewLayoutSetting;
        }

        protected override void StoreLayoutSetting(string layout)
        {
            LayoutSettings.ErrorLogViewLayoutSetting = layout;
        }

        protected override void FindGrid()
        {
            Grid = GridControlProvider.ErrorLogGrid;
        }

        /// <summary>
        /// With no saved layout string the base restore is skipped entirely, so the grid keeps its
        /// current layout instead of loading one.
        /// </summary>
        public override void RestoreLayout()
        {
            if (!string.IsNullOrEmpty(LayoutSettingValue))
            {
                base.RestoreLayout();
            }
        }
    }
}
