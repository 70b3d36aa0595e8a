/*
 * Exposes the two HTML export actions by asking the shared ActionFactory from the service locator
 * to create one on every property read, so each returned action has already been verified and had
 * its state updated.
 */
using System.ComponentModel.Composition;
using MelmeNix.Application.Services;
using CommonServiceLocator;

namespace MelmeNix.Application.HTMLExport.Actions
{
    /// <summary />
    [Export(typeof(IHtmlExportActions))]
    public class HtmlExportActions : IHtmlExportActions
    {
        #region IHtmlExportActions Members

        /// <summary />
        public IAction HtmlExport
        {
            get { return ServiceLocator.Current.GetInstance<ActionFactory>().CreateAction(ActionFactory.HtmlExport); }
        }

        /// <summary />
        public IAction HtmlExportEverything
        {
            get { return ServiceLocator.Current.GetInstance<ActionFactory>().CreateAction(ActionFactory.HtmlExportEverything); }
        }

        #endregion
    }
}
