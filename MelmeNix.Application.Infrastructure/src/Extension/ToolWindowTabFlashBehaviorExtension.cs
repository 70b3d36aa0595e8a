/*
 * Attached properties make a docking tool window's tab flash between two resource colors and can
 * stop the flashing when the window is activated. Setting IsFlashing to true starts an endless
 * animation on the tab tint color, and setting it to false removes that animation. Setting
 * IsStoppedWhenActivated to true subscribes one static handler to the window's dock site
 * WindowActivated event. When a window is activated and both properties are true on it, the
 * handler sets IsFlashing to false, which runs the removal path.
 */
using ActiproSoftware.Windows.Controls.Docking;
using MelmeNix.Application.Infrastructure.Service;

namespace MelmeNix.Application.Infrastructure.Extension
{
    using System;    
    using ActiproSoftware.Windows.Controls.Ribbon.Serialization;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Animation;

    public class ToolWindowTabFlashBehaviorExtension
    {
        /// <summary>
        /// Both colors are read once, when the type is initialized, from the shared resource
        /// manager, so later changes to those resources do not reach the animation.
        /// </summary>
        private static readonly Color _startColor = OEMResourcesManager.Current.GetColor("ErrorWindowFlashingStartColor");

        private static readonly Color _endColor = OEMResourcesManager.Current.GetColor("ErrorWindowFlashingEndColor");

        public static readonly DependencyProperty IsFlashingProperty =
            DependencyProperty.RegisterAttached("IsFlashing", typeof(bool), typeof(ToolWindowTabFlashBehaviorExtension),
                new FrameworkPropertyMetadata(false, OnIsFlashingPropertyValueChanged));

        public static readonly DependencyProperty IsStoppedWhenActivatedProperty =
            DependencyProperty.RegisterAttached("IsStoppedWhenActivated", typeof(bool), typeof(ToolWindowTabFlashBehaviorExtension),
                new FrameworkPropertyMetadata(false, OnIsStoppedWhenActivatedPropertyValueChanged));

        private static void OnIsFlashingPropertyValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only ToolWindow targets are handled; on any other element the value is stored but
            // nothing is animated.
            var toolWindow = d as ToolWindow;
            if (toolWindow == null)
            {
                return;
            }

            if ((bool)e.NewValue)
            {
                    // 0.5 s in each direction with AutoReverse gives one start-end-start cycle per
                    // second. The cycle repeats until the animation is removed.
                    var colorAnimation =
                        new ColorAnimation(_startColor, _endColor, TimeSpan.FromSeconds(0.5), FillBehavior.HoldEnd)
                        {
                            AutoReverse = true,
                            RepeatBehavior = RepeatBehavior.Forever
                        };
                    toolWindow.BeginAnimation(DockingWindow.TabTintColorProperty, colorAnimation);
            }
            else
            {
                // Passing null removes the animation, so the tab tint property returns to its
                // non-animated value.
                toolWindow.BeginAnimation(DockingWindow.TabTintColorProperty, null);
            }
        }

        private static void OnIsStoppedWhenActivatedPropertyValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var toolWindow = d as ToolWindow;
            if (toolWindow == null)
            {
                return;
            }

            // The dock site present at the moment the property changes is used; if DockSite is
            // null then, nothing is subscribed or unsubscribed.
            var dockSite = toolWindow.DockSite;
            if (dockSite != null)
            {
                if ((bool) e.NewValue)
                {
                    dockSite.WindowActivated += OnDockSiteWindowActivated;
                }
                else
                {
                    dockSite.WindowActivated -= OnDockSiteWindowActivated;
                }
            }
        }

        private static void OnDockSiteWindowActivated(object sender, DockingWindowEventArgs e)
        {
            var toolWindow = e.Window as ToolWindow;
            if (toolWindow == null)
            {
                return;
            }

            // The handler is shared by every window on the dock site, so it checks the activated
            // window's own properties rather than assuming it belongs to the window that
            // subscribed.
            if (GetIsStoppedWhenActivated(toolWindow) && GetIsFlashing(toolWindow))
            {
                // Setting false runs OnIsFlashingPropertyValueChanged, which stops the animation.
                SetIsFlashing(toolWindow, false);
            }
        }

        public static bool GetIsFlashing(DependencyObject toolWindow)
        {
            if (toolWindow == null)
            {
                throw new ArgumentNullException("toolWindow");
            }

            return (bool) toolWindow.GetValue(IsFlashingProperty);
        }

        public static void SetIsFlashing(DependencyObject toolWindow, bool value)
        {
            if (toolWindow == null)
            {
                throw new ArgumentNullException("toolWindow");
            }

            toolWindow.SetValue(IsFlashingProperty, value);
        }

        public static bool GetIsStoppedWhenActivated(DependencyObject toolWindow)
        {
            if (toolWindow == null)
            {
                throw new ArgumentNullException("toolWindow");
            }
            return (bool) toolWindow.GetValue(IsStoppedWhenActivatedProperty);
        }

        public static void SetIsStoppedWhenActivated(DependencyObject toolWindow, bool value)
        {
            if (toolWindow == null)
            {
                throw new ArgumentNullException("toolWindow");
            }

            toolWindow.SetValue(IsStoppedWhenActivatedProperty, value);
        }
    }
}
