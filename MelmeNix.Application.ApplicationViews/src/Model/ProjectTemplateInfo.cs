/*
 * Holds the details of one project template as settable auto-properties that satisfy
 * IProjectTemplateInfo, with no validation or change notification, so any assigned value is stored
 * and returned unchanged.
 */
namespace MelmeNix.Application.ApplicationViews.Model
{
    using System.Windows.Input;

    using MelmeNix.Application.Services;

    public class ProjectTemplateInfo : IProjectTemplateInfo
    {
        #region IProjectTemplateInfo Members

        public string TemplateName
        {
            get;
            set;
        }

        public string TemplateFullPath
        {
            get;
            set;
        }

        public string TemplateIconPath
        {
            get;
            set;
        }

        public bool IsDefault
        {
            get;
            set;
        }

        /// <summary>
        /// Null until a caller assigns a command; nothing in this class executes it.
        /// </summary>
        public ICommand OpenProjectTemplateCommand
        {
            get;
            set;
        }

        public string AutomationId
        {
            get;
            set;
        }

        public string TemplateDisplayName
        {
            get;
            set;
        }

        #endregion
    }
}
