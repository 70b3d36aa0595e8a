/*
 * Extends the Actipro document window to host a DTM function: it applies a touch style by resource
 * key, remembers whether it was ever floated, and tracks activation through an attached
 * IsDtmWindowActive property. When that property turns true on one of these windows, the callback
 * stamps LastActiveTime and passes the window to the online help manager. The closed and closing
 * events fire only when outside code calls RaiseWindowClosed or RaiseWindowClosing.
 */
using System;
using System.Windows;
using ActiproSoftware.Windows.Controls.Docking;
using CommonServiceLocator;

namespace MelmeNix.Application.Infrastructure
{
    public class DtmDocumentWindow : DocumentWindow
    {
        private const string TouchDocumentWindowStyleKey = "TouchDocumentWindowStyle";

        /// <summary>
        /// Starting each event with an empty handler lets the raise methods invoke it without a
        /// null check, even when nothing has subscribed.
        /// </summary>
        public event EventHandler<DockingWindowEventArgs> DocumentWindowClosed = (e, l) => { };

        public event EventHandler<DockingWindowEventArgs> DocumentWindowClosing = (e, l) => { };

        public DtmDocumentWindow()
        {
            // A resource reference is resolved dynamically, so the style applies once a resource
            // with this key is found and follows it if that resource is replaced.
            SetResourceReference(StyleProperty, TouchDocumentWindowStyleKey);
        }

        public string FunctionId { get; set; }

        public bool HasBeenFloating { get; private set; }

        public string DtmId { get; set; }

        public static readonly DependencyProperty IsDtmWindowActiveProperty = DependencyProperty.RegisterAttached(
            "IsDtmWindowActive", typeof(bool), typeof(DtmDocumentWindow),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnIsDtmWindowActivePropertyChangedCallback));

        public DateTime LastActiveTime { get; set; }

        public bool OfflineDefault { get; set; }

        public bool OnlineDefault { get; set; }

        public DockingWindow DockingWindow
        {
            get
            {
                return this;
            }
        }

        #region Methods

        public static bool GetIsDtmWindowActive(UIElement element)
        {
            return (bool)element.GetValue(IsDtmWindowActiveProperty);
        }

        public static void SetIsDtmWindowActive(UIElement element, bool value)
        {
            element.SetValue(IsDtmWindowActiveProperty, value);
        }

        public void RaiseWindowClosed(DockingWindowEventArgs eventArgs)
        {
            DocumentWindowClosed(this, eventArgs);
        }

        public void RaiseWindowClosing(DockingWindowEventArgs eventArgs)
        {
            DocumentWindowClosing(this, eventArgs);
        }

        #endregion Methods

        #region Event handling

        protected override void OnStateChanged(DockingWindowState oldValue, DockingWindowState newValue)
        {
            base.OnStateChanged(oldValue, newValue);
            if (newValue == DockingWindowState.Float)
            {
                // Set once and never cleared, so it stays true after the window docks again.
                HasBeenFloating = true;
            }
        }

        /// <summary>
        /// Runs only when the value actually changes and acts only on DtmDocumentWindow targets;
        /// setting it to false, or on any other element, does nothing here.
        /// </summary>
        private static void OnIsDtmWindowActivePropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs)
        {
            var control = dependencyObject as DtmDocumentWindow;
            if (control != null)
            {
                var isDtmWindowActive = GetIsDtmWindowActive(control);
                if (isDtmWindowActive)
                {
                    control.LastActiveTime = DateTime.Now;
                    ServiceLocator.Current.GetInstance<IOnlineHelpManager>().NotifyFocusedElement(control);
                }
            }
        }

        #endregion Event handling
    }
}
