/*
 * Keeps an element inside the visible working area while its window is maximized, by giving it a
 * margin on the taskbar's side equal to the taskbar's thickness, and clears the margin in any
 * other window state. The margin is recomputed on each StateChanged of the window that holds the
 * element, from fresh readings of the taskbar's side and size.
 */
using Client.Base.Base;
using System;
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Media;

namespace Client.Base.Behaviors {

    public class FixOwnerMaxWindowSizeBehavior : Behavior<FrameworkElement> {
        private Window ownerWindow;
        /// <summary>
        /// Last measured taskbar size in pixels, refreshed on each state change.
        /// </summary>
        private System.Drawing.Size TaskbarSize;

        protected override void OnAttached() {
            base.OnAttached();
            ownerWindow = Window.GetWindow(this.AssociatedObject);
            // Applied once at attach so a window that starts maximized gets its margin before any
            // state change.
            OwnerWindow_StateChanged(null, null);
            ownerWindow.StateChanged += OwnerWindow_StateChanged;
        }

        private void OwnerWindow_StateChanged(object sender, EventArgs e) {
            Client.Base.Base.TaskBarLocation taskBarLocation = Client.Base.Base.TaskBarHelper.GetTaskBarLocation();
            TaskbarSize = Client.Base.Base.TaskBarHelper.getCurTaskbarSize();
            // The taskbar is measured in pixels and the margin in device-independent units.
            DpiScale Dpi = VisualTreeHelper.GetDpi(this.AssociatedObject);
            if (taskBarLocation == TaskBarLocation.Bottom) {
                if (ownerWindow.WindowState == WindowState.Maximized) {
                    // Example: a 40-pixel bottom taskbar at 150 percent scale gives a bottom
                    // margin of 40 / 1.5, about 26.7 units.
                    this.AssociatedObject.Margin = new Thickness(0, 0, 0, TaskbarSize.Height / Dpi.DpiScaleY);
                } else {
                    this.AssociatedObject.Margin = new Thickness(0);
                }
            } else if (taskBarLocation == TaskBarLocation.Top) {
                if (ownerWindow.WindowState == WindowState.Maximized) {
                    this.AssociatedObject.Margin = new Thickness(0, TaskbarSize.Height / Dpi.DpiScaleY, 0, 0);
                } else {
                    this.AssociatedObject.Margin = new Thickness(0);
                }
            } else if (taskBarLocation == TaskBarLocation.Left) {
                if (ownerWindow.WindowState == WindowState.Maximized) {
                    this.AssociatedObject.Margin = new Thickness(TaskbarSize.Width / Dpi.DpiScaleX, 0, 0, 0);
                } else {
                    this.AssociatedObject.Margin = new Thickness(0);
                }
            } else {
                // The final branch covers the right taskbar, using its width as the right margin.
                if (ownerWindow.WindowState == WindowState.Maximized) {
                    this.AssociatedObject.Margin = new Thickness(0, 0, TaskbarSize.Width / Dpi.DpiScaleX, 0);
                } else {
                    this.AssociatedObject.Margin = new Thickness(0);
                }
            }
        }

        protected override void OnDetaching() {
            base.OnDetaching();
            ownerWindow.StateChanged -= OwnerWindow_StateChanged;
        }
    }
}
