using MelmeNix.Application.Actions;
using MelmeNix.Application.FoundationObjects.Actions;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Services;
using System;
using System.ComponentModel.Composition;
using CommonServiceLocator;

namespace MelmeNix.Application.HTMLExport.Actions
{
    /// <summary>
    /// Factory to create the HTML export actions.
    /// </summary>
    [Export(typeof(ActionFactory))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ActionFactory : BaseActionFactory
    {

        /// <summary>
        /// Action to create Export HTML
        /// </summary>
        public const string HtmlExport = "actionHTMLExport";

        /// <summary>
        /// Action to create Export HTML for everything in Project
        /// </summary>
        public const string HtmlExportEverything = "actionHTMLExportEverything";

        private ILocalizeService _localizeService;

        /// <summary>
        /// Initializes a new instance of the <see cref="ActionFactory"/> class.
        /// </summary>
        /// <param name="localizeService">The localize service.</param>
        [ImportingConstructor]
        public ActionFactory(ILocalizeService localizeService)
        {
            _localizeService = localizeService;
        }

        /// <summary>
        /// Action categories that are used by the PresentationModel.
        /// </summary>
        public class ActionCategories
        {
            /// <summary>
            /// The action category for the HTMLExport PresentationModel.
            /// </summary>
            public const string HTMLExport = "actionCategoryHTMLExport";
        }

        /// <summary>
        /// Create Actions.
        /// </summary>
        /// <param name="actionId">Id of the action to create</param>
        /// <returns>Action (Applicationmodel) with the specified type</returns>
        public virtual BaseAction CreateAction(string actionId)
        {
            BaseAction action;
            // A null id and an unknown id both lead to the same localized ArgumentException.
            if (actionId != null)
            {
                switch (actionId)
                {
                    case ActionFactory.HtmlExport:
                        // The action is resolved from the container by the contract it exports, so
                        // its creation policy decides whether callers share one instance.
                        action = (BaseAction)ServiceLocator.Current.GetInstance<IHtmlExportAction>();
                        break;
                    case ActionFactory.HtmlExportEverything:
                        action = ServiceLocator.Current.GetInstance<HtmlExportEverythingAction>();
                        break;
                    default:
                        throw new ArgumentException(_localizeService.GetLocalizedStringByKey(ResourceCategory.Resource, "CreateAction_Error_IdUnknown"), "actionId");
                }

                // The action is verified and its state is refreshed before it is handed out, so
                // callers get an action that is ready to use.
                this.VerifyAction(action);

                action.UpdateState();
                return action;
            }

            throw new ArgumentException(_localizeService.GetLocalizedStringByKey(ResourceCategory.Resource, "CreateAction_Error_IdUnknown"), "actionId");
        }
    }
}
