/*
 * Swaps the high-contrast replacements from ContrastModeResourceProvider into the application's
 * resources when Windows reports high contrast at startup, and remembers the values they replace
 * so they can be put back. StartMonitorContrastModeState is the entry point: it hooks
 * WindowsColorMonitor's theme-change event, unhooks it on application exit, and applies the style
 * once. A theme change while the application runs does not swap resources; it only shows a warning
 * message box, unless one is already open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using MelmeNix.Application.Infrastructure;
using CommonServiceLocator;

namespace MelmeNix.Application.Bootstrapper.Service
{
    public class ContrastModeService
    {
        #region Fields

        private static ContrastModeService _contrastModeService;
        private readonly Dictionary<object, object> _allContrastModeResources;

        #endregion

        #region Properties

        /// <summary>
        /// Snapshot of the values held directly in Application.Current.Resources for each contrast
        /// key before the first swap; empty until UseContrastStyle runs, and read by
        /// RetriveTheNormalStyle to put those values back.
        /// </summary>
        private Dictionary<object, object> NonContrastModeColors { get; set; }

        /// <summary>
        /// Shared instance built on first access; the constructor is public, so further instances
        /// can exist, each with its own snapshot.
        /// </summary>
        public static ContrastModeService Instance => _contrastModeService ?? (_contrastModeService = new ContrastModeService());

        #endregion

        #region Inherited

        public ContrastModeService()
        {
            NonContrastModeColors = new Dictionary<object, object>();
            _allContrastModeResources = new Dictionary<object, object>();
        }

        #endregion

        #region Methods

        public void StartMonitorContrastModeState()
        {
            WindowsColorMonitor.Instance.SystemThemeChanged += OnSystemThemeChanged;
            // Needs a running WPF Application, since both the Exit hook and the later resource
            // writes go through Application.Current.
            System.Windows.Application.Current.Exit += Current_Exit;
            ApplyTheStyleBaseOnSystemState();
        }

        private void Current_Exit(object sender, ExitEventArgs e)
        {
            WindowsColorMonitor.Instance.SystemThemeChanged -= OnSystemThemeChanged;
        }

        /// <summary>
        /// Copies the provider's entries on first read; later reads return the same dictionary,
        /// because a non-empty copy counts as already filled.
        /// </summary>
        private Dictionary<object, object> AllContrastModeResources
        {
            get
            {
                if (_allContrastModeResources.Any())
                {
                    return _allContrastModeResources;
                }

                foreach (var keyValuePair in ContrastModeResourceProvider.Instance.ContrastModeResources)
                {
                    _allContrastModeResources.Add(keyValuePair.Key, keyValuePair.Value);
                }

                return _allContrastModeResources;
            }
        }

        private void OnSystemThemeChanged(object sender, EventArgs eventArgs)
        {
            // Shows at most one warning at a time: if the message-box service reports an open box,
            // this change is dropped rather than queued.
            if (!ServiceLocator.Current.GetInstance<IMessageBoxWithStateService>().IsOpen)
            {
                var changeWarningMessage = ServiceLocator.Current.GetInstance<ILocalizeService>().GetLocalizedStringByKey(ResourceCategory.UI, "ContrastModeDialog_Text_Warning");
                ServiceLocator.Current.GetInstance<IMessageBoxWithStateService>().Show(changeWarningMessage, MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Warning);
            }
        }

        private void ApplyTheStyleBaseOnSystemState()
        {
            if (System.Windows.Forms.SystemInformation.HighContrast)
            {
                UseContrastStyle();
            }
            else
            {
                RetriveTheNormalStyle();
            }
        }

        private void UseContrastStyle()
        {
            // An empty snapshot marks the first swap; only then are the current values recorded,
            // so a later call cannot overwrite the normal values with contrast ones.
            if (!NonContrastModeColors.Any())
            {
                //First time where also remember the NormalContrastModeStyle
                foreach (var keyValuePair in AllContrastModeResources)
                {
                    NonContrastModeColors.Add(keyValuePair.Key, System.Windows.Application.Current.Resources[keyValuePair.Key]);

                    // TryFindResource also searches merged and theme dictionaries, so a key
                    // defined only there is written into the top-level dictionary, where it takes
                    // precedence; keys found nowhere are skipped, and Remove runs first because
                    // Add throws on an existing key.
                    if (System.Windows.Application.Current.TryFindResource(keyValuePair.Key) != null)
                    {
                        System.Windows.Application.Current.Resources.Remove(keyValuePair.Key);
                        System.Windows.Application.Current.Resources.Add(keyValuePair.Key, keyValuePair.Value);
                    }
                }

                return;
            }

            foreach (var keyValuePair in AllContrastModeResources)
            {
                if (System.Windows.Application.Current.TryFindResource(keyValuePair.Key) != null)
                {
                    System.Windows.Application.Current.Resources.Remove(keyValuePair.Key);
                    System.Windows.Application.Current.Resources.Add(keyValuePair.Key, keyValuePair.Value);
                }
            }
        }

        private void RetriveTheNormalStyle()
        {
            // With an empty snapshot, when high contrast was never applied, this loop does
            // nothing.
            foreach (var keyValuePair in NonContrastModeColors)
            {
                //HighConstrast-Mode is deactivated
                if (System.Windows.Application.Current.TryFindResource(keyValuePair.Key) != null)
                {
                    System.Windows.Application.Current.Resources.Remove(keyValuePair.Key);
                    System.Windows.Application.Current.Resources.Add(keyValuePair.Key, keyValuePair.Value);
                }
            }
        }

        #endregion
    }
}
