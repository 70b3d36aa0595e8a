/*
 * Holds the application's window title text and raises WindowTitleChanged each time the text is
 * rebuilt. It only stores the text, so subscribers must apply it to a window. The public
 * UpdateTitleBar takes the text from the virtual GetPredefinedTitlebar, which returns the OEM
 * application name unless a subclass overrides it. The protected overload puts a prefix in front
 * of the name.
 */
using System;
using System.ComponentModel.Composition;
using System.Text;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.FoundationObjects.Titlebar
{
    [Export(typeof(ITitleBarManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class TitleBarManager : ITitleBarManager
    {
        private readonly IDesktopFrameManager _desktopFrameManager;

        [ImportingConstructor]
        public TitleBarManager(IDesktopFrameManager desktopFrameManager, IOEMSettings oemSettings)
        {
            _desktopFrameManager = desktopFrameManager;
            OemSettings = oemSettings;
        }

        public event EventHandler WindowTitleChanged = (e, r) => { };

        public string WindowTitle { get; set; }

        protected IOEMSettings OemSettings { get; set; }

        public void UpdateTitleBar()
        {
            StringBuilder title = new StringBuilder();
            title.Append(GetPredefinedTitlebar());
            WindowTitle = title.ToString();
            WindowTitleChanged.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// For example, the prefix "Plant1 - " with the application name "Demo" gives "Plant1 -
        /// Demo".
        /// </summary>
        protected void UpdateTitleBar(string titlePrefix)
        {
            WindowTitle = string.Format("{0}{1}", titlePrefix,
                                        OemSettings.ApplicationName);
            WindowTitleChanged.Invoke(this, EventArgs.Empty);
        }

        protected virtual string GetPredefinedTitlebar()
        {
            return OemSettings.ApplicationName;
        }
    }
}
