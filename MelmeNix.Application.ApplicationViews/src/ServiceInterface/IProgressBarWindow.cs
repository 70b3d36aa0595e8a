/*
 * Wraps a WPF window used for progress display, exposing its data context, title, owner,
 * dispatcher, close button and Loaded/Closed events.
 */
namespace MelmeNix.Application.ApplicationViews.ServiceInterface
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;

    public interface IProgressBarWindow
    {
        #region Public Events
        event RoutedEventHandler Loaded;
        event EventHandler Closed;
        #endregion

        #region Public Properties
        object DataContext { get; set; }

        string Title { get; set; }

        /// <summary>
        /// WPF windows may only be touched from their own thread, so calls from other threads must
        /// go through this dispatcher.
        /// </summary>
        Dispatcher Dispatcher { get; }

        Window Owner { get; set; }
        #endregion

        #region Public Methods and Operators


        void Close();

        Button CloseButton { get; }

        void Show();

        /// <summary>
        /// Shows the window modally, returning a nullable result as Window.ShowDialog does.
        /// </summary>
        bool? ShowDialog();

        #endregion
    }
}
