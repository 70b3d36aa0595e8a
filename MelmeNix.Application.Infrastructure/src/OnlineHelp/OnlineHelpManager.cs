/*
 * Provides context-sensitive F1 help for WPF windows. Elements carry an attached help topic, and
 * the Help command looks for the topic nearest the keyboard focus or the last meaningful mouse
 * click, maps it to a page name and opens that page in a localized compiled help file. The static
 * constructor attaches a command binding and a preview mouse handler to every Window, and it
 * creates the shared TheOne instance that those static handlers call. Topic lookup climbs visual
 * parents, then logical parents, until an element with a topic is found. A page opens either
 * inside this process or in a separate viewer process.
 */
namespace MelmeNix.Application.Infrastructure.OnlineHelp
{
    using System;
    using System.ComponentModel.Composition;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Forms;
    using System.Windows.Input;
    using System.Windows.Media;
    using MelmeNix.Application.Infrastructure.Service;
    using MelmeNix.Application.Services;

    [Export(typeof(IOnlineHelpManager))]
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class OnlineHelpManager : IOnlineHelpManager
    {
        /// <summary>
        /// Attached property registered as HelpTopic with default None; None means this element has
        /// no topic of its own and the search continues with its parents.
        /// </summary>
        private static readonly DependencyProperty _helpTopicProperty;
        /// <summary>
        /// The last clicked element that resolved to a specific topic. All windows share this
        /// field, and it is used when keyboard focus gives only a generic topic.
        /// </summary>
        private static UIElement _mouseFocusedElement;
        /// <summary>
        /// Help file path chosen once at type initialization; it stays null when no current
        /// language was set at that moment, which makes IsHelpAvailable return false.
        /// </summary>
        private static string _helpFileName;

        public static OnlineHelpManager TheOne { get; set; }

        static OnlineHelpManager()
        {
            _helpTopicProperty = DependencyProperty.RegisterAttached("HelpTopic", typeof(HelpTopic), typeof(OnlineHelpManager), new PropertyMetadata(HelpTopic.None));

            // Registered for the Window class, so pressing F1 in any window reaches the static
            // CanExecute and Executed handlers.
            CommandManager.RegisterClassCommandBinding(typeof(Window), new CommandBinding(ApplicationCommands.Help, Executed, CanExecute));

            // The final true also delivers clicks that are already marked handled, so controls
            // that consume mouse down still update the remembered element.
            EventManager.RegisterClassHandler(typeof(Window), UIElement.PreviewMouseDownEvent, new RoutedEventHandler(OnPreviewMouseDown), true);

            // Created before the language check, so the static handlers have an instance even when
            // no help file name gets built.
            TheOne = new OnlineHelpManager();

            if (LocalizeService.Current.CurrentLanguage == null)
            {
                return;
            }

            _helpFileName = BuildHelpFileName(LocalizeService.Current.CurrentLanguage.ThreeLetterWindowsLanguageName);
            // Falls back to the ENU file when the localized one is missing; the fallback is not
            // checked here, because IsHelpAvailable tests the file's existence on every read.
            if (!File.Exists(_helpFileName))
            {
                _helpFileName = BuildHelpFileName("ENU");
            }
        }

        /// <summary>
        /// Gets a value indicating whether the help is available.
        /// </summary>
        /// <value>
        /// <c>true</c> if the help is available; otherwise, <c>false</c>.
        /// </value>
        public virtual bool IsHelpAvailable
        {
            get
            {
                if (string.IsNullOrEmpty(_helpFileName))
                {
                    return false;
                }

                // Checked on every read, so a help file that is added or removed while the
                // application runs is noticed.
                return File.Exists(_helpFileName);
            }
        }

        /// <summary>
        /// Gets the help topic.
        /// </summary>
        /// <param name="obj">The OBJ.</param>
        /// <returns>Help topic.</returns>
        public static HelpTopic GetHelpTopic(DependencyObject obj)
        {
            return (HelpTopic)obj.GetValue(_helpTopicProperty);
        }

        /// <summary>
        /// Sets the help topic.
        /// </summary>
        /// <param name="obj">The OBJ.</param>
        /// <param name="value">The value.</param>
        public static void SetHelpTopic(DependencyObject obj, HelpTopic value)
        {
            obj.SetValue(_helpTopicProperty, value);
        }

        /// <summary>
        /// Shows the help topic in a separate help viewer process.
        /// </summary>
        /// <param name="contextId">The name of the help topic to show.</param>
        public void ShowHelpTopicInNewProcess(string contextId)
        {
            // Enum.Parse throws ArgumentException when contextId is not a HelpTopic member name,
            // and the match is case-sensitive.
            HelpTopic topic = (HelpTopic)Enum.Parse(typeof(HelpTopic), contextId);

            // Starts the HH viewer with "file::page", for example
            // "<install>\Help\<ApplicationName> Help_DEU.chm::General_UI.htm". The file name is
            // rebuilt from the current language on each call rather than taken from the cached
            // field.
            ProcessStartInfo start = new ProcessStartInfo(@"HH")
            {
                Arguments = string.Format(
                    CultureInfo.InvariantCulture,
                    "{0}::{1}",
                    GetHelpFileNameInternal(),
                    this.GetContextId(topic))
            };

            Process.Start(start);
        }

        /// <summary>
        /// Sets the mouse clicked element.
        /// </summary>
        /// <param name="focusedElement">The focused element.</param>
        public void NotifyFocusedElement(System.Windows.FrameworkElement focusedElement)
        {
            // Writes the same static field that OnPreviewMouseDown sets, but without that
            // handler's filter for a specific topic.
            _mouseFocusedElement = focusedElement;
        }

        public void ShowHelpTopic(string contextId)
        {
            HelpTopic topic = (HelpTopic)Enum.Parse(typeof(HelpTopic), contextId);
            this.ShowHelpTopic(topic);
        }

        /// <summary>
        /// Shows the help.
        /// </summary>
        /// <param name="topicId">The topic id.</param>
        protected virtual void ShowHelp(string topicId)
        {
            // Opens the page inside this process with no parent control, using the file name
            // cached at type initialization.
            Help.ShowHelp(null, _helpFileName, HelpNavigator.Topic, topicId);
        }

        private static string BuildHelpFileName(string twoLetterISOLanguageName)
        {
            string fileName = OEMResourcesManager.Setting.ApplicationName + " Help_" + twoLetterISOLanguageName + ".chm";
            return FoundationObjects.Service.PathHelper.Instance.GetApplicationInstallPath() + "\\Help\\" + fileName;
        }

        private static void CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Help is disabled only when the file exists and no topic is found; when no help file
            // is available the command stays enabled.
            if (TheOne.IsHelpAvailable && FindRelatedHelpTopic() == HelpTopic.None)
            {
                e.CanExecute = false;
                return;
            }

            e.CanExecute = true;
        }

        private static void Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var topic = FindRelatedHelpTopic();
            // None means neither the keyboard focus chain nor the mouse chain has a topic, so
            // nothing opens.
            if (topic != HelpTopic.None)
            {
                TheOne.ShowHelpTopic(topic.ToString());
            }
        }

        private static HelpTopic FindRelatedHelpTopic()
        {
            HelpTopic topLevelHelpTopic = TheOne.FindHelpTopic(Keyboard.FocusedElement as DependencyObject);

            // Keyboard focus wins unless it yields nothing or only the generic MainWindow topic;
            // in that case a specific topic from the last clicked element is preferred. Example:
            // focus in a plain text box under the main window gives MainWindow, the last click was
            // inside the network view and gives NetworkView, so NetworkView is returned.
            if (topLevelHelpTopic == HelpTopic.None || topLevelHelpTopic == HelpTopic.MainWindow)
            {
                var result = TheOne.FindHelpTopic(_mouseFocusedElement);
                if (result != HelpTopic.None && result != HelpTopic.MainWindow)
                {
                    return result;
                }
            }

            return topLevelHelpTopic;
        }

        private static string GetHelpFileNameInternal()
        {
            var settings = OEMResourcesManager.Setting;
            var localizeService = LocalizeService.Current;
            var helpFolder = FoundationObjects.Service.PathHelper.Instance.GetApplicationInstallPath() + "\\Help\\";
            string fileName = String.Format(CultureInfo.InvariantCulture, "{0} Help_{1}.chm", settings.ApplicationName, localizeService.CurrentLanguage.ThreeLetterWindowsLanguageName);

            // Falls back to ENU when the localized file is missing; the ENU path is returned even
            // if that file does not exist either.
            if (!File.Exists(helpFolder + fileName))
            {
                fileName = String.Format(CultureInfo.InvariantCulture, "{0} Help_{1}.chm", settings.ApplicationName, "ENU");
            }

            return helpFolder + fileName;
        }

        private static DependencyObject GetParent(DependencyObject child)
        {
            try
            {
                // VisualTreeHelper.GetParent throws InvalidOperationException for objects that are
                // neither Visual nor Visual3D. The catch turns that into null, which ends the
                // upward walk.
                DependencyObject parent = VisualTreeHelper.GetParent(child);
                if (parent == null)
                {
                    // When there is no visual parent, the logical parent is used so the walk can
                    // continue through logical-only links.
                    parent = LogicalTreeHelper.GetParent(child);
                }

                return parent;
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        private static void OnPreviewMouseDown(object sender, RoutedEventArgs e)
        {
            UIElement element = e.OriginalSource as UIElement;
            if (element != null)
            {
                var result = TheOne.FindHelpTopic(element);

                // Clicks on elements with no topic, or with only the generic MainWindow topic,
                // leave the remembered element unchanged.
                if (result != HelpTopic.MainWindow && result != HelpTopic.None)
                {
                    _mouseFocusedElement = element;
                }
            }
        }

        /// <summary>
        /// Finds the help topic.
        /// </summary>
        /// <param name="obj">The OBJ.</param>
        /// <returns>Help topic.</returns>
        protected virtual HelpTopic FindHelpTopic(DependencyObject obj)
        {
            if (obj == null)
            {
                return HelpTopic.None;
            }

            var element = obj as FrameworkElement;
            // A hidden element ends the search with None instead of passing on to its parents, so
            // collapsed content never provides a topic.
            if (element != null && element.IsVisible == false)
            {
                return HelpTopic.None;
            }

            HelpTopic topic = GetHelpTopic(obj);
            if (topic != HelpTopic.None)
            {
                return topic;
            }

            // Recurses to the parent; the recursion ends at the first element with a topic, at a
            // hidden element, or at a null parent.
            return this.FindHelpTopic(GetParent(obj));
        }

        private string GetContextId(HelpTopic topic)
        {
            // A topic without a map entry gives an empty string, which is passed on unchanged as
            // the page name.
            var contextId = OnlineHelpTopicMap.GetContextId(topic);

            return contextId;
        }

        /// <summary>
        /// Shows the help topic.
        /// </summary>
        /// <param name="topic">The topic.</param>
        private void ShowHelpTopic(HelpTopic topic)
        {
            if (topic == HelpTopic.None)
            {
                return;
            }

            string contextId = this.GetContextId(topic);

            // ShowHelp is virtual, so a subclass decides how the page is opened.
            this.ShowHelp(contextId);
        }
    }
}
