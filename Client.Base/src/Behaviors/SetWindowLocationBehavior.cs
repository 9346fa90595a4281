/*
 * Places a window at a chosen corner or at the center of the primary screen, converting screen
 * pixels to device-independent units. The position is applied when the window loads, and again
 * whenever Location changes while the behavior is attached. GetLocation computes it from the
 * taskbar's side and size, the screen bounds and the window's actual size.
 */
using Client.Base.Base;
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Media;

namespace Client.Base.Behaviors {

    /// <summary>
    /// Target spot for the window; Center centers it within the area above a bottom taskbar.
    /// </summary>
    public enum WindowLocation {
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Center
    }

    public class SetWindowLocationBehavior : Behavior<Window> {

        public WindowLocation Location {
            get { return (WindowLocation)GetValue(LocationProperty); }
            set { SetValue(LocationProperty, value); }
        }

        /// <summary>
        /// Defaults to BottomRight, and the callback moves the window at once on a later change.
        /// </summary>
        public static readonly DependencyProperty LocationProperty =
            DependencyProperty.Register("Location", typeof(WindowLocation), typeof(SetWindowLocationBehavior),
                new PropertyMetadata(WindowLocation.BottomRight,new PropertyChangedCallback((s, e) => {
                    if (e.NewValue != e.OldValue) {
                        if (e.NewValue is WindowLocation newLocation) {
                            SetWindowLocationBehavior behavior = s as SetWindowLocationBehavior;
                            // A change made before attaching finds no window here and is left to
                            // the Loaded handler, which reads Location at that point.
                            if (behavior != null && behavior.AssociatedObject != null) {
                                Vector Loc = behavior.GetLocation(newLocation);
                                behavior.AssociatedObject.Top = Loc.Y;
                                behavior.AssociatedObject.Left = Loc.X;
                            }
                        }
                    }
                })));

        public SetWindowLocationBehavior() {
        }

        protected override void OnAttached() {
            base.OnAttached();
            // Positioning waits for Loaded because ActualWidth and ActualHeight are still zero
            // before the first layout pass.
            this.AssociatedObject.Loaded += AssociatedObject_Loaded;
        }

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e) {
            Vector Loc = GetLocation(this.Location);
            this.AssociatedObject.Left = Loc.X;
            this.AssociatedObject.Top = Loc.Y;
        }

        /// <summary>
        /// Only a bottom taskbar moves the window, and any other taskbar position returns (0,0).
        /// Screen and taskbar pixels are turned into device-independent units first. With a
        /// 1920x1080 screen, a 40 taskbar and a 300x200 window at 100 percent, BottomRight gives
        /// Left 1620 and Top 840.
        /// </summary>
        private Vector GetLocation(WindowLocation location) {
            double Top=0, Left=0;
            TaskBarLocation taskBarLocation = TaskBarHelper.GetTaskBarLocation();
            System.Drawing.Rectangle PrScreenBounds = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
            System.Drawing.Size TaskSize = TaskBarHelper.getCurTaskbarSize();
            DpiScale Dpi = VisualTreeHelper.GetDpi(this.AssociatedObject);
            // Only the taskbar's height is converted, since only a bottom taskbar is handled; at
            // 150 percent a 1920x1080 screen becomes 1280x720 units.
            double ScreenWidth = PrScreenBounds.Width / Dpi.DpiScaleX, ScreenHeight = PrScreenBounds.Height / Dpi.DpiScaleY, TaskHeight = TaskSize.Height / Dpi.DpiScaleY;
            switch (taskBarLocation) {
                case TaskBarLocation.Bottom:
                    switch (location) {
                        // TopLeft keeps the screen origin (0, 0).
                        case WindowLocation.TopLeft:
                            break;
                        case WindowLocation.TopRight:
                            Left = ScreenWidth - this.AssociatedObject.ActualWidth;
                            break;
                        case WindowLocation.BottomLeft:
                            // Left stays 0, and with the summary's numbers Top is 1080 - 200 - 40
                            // = 840.
                            Top = ScreenHeight - this.AssociatedObject.ActualHeight - TaskHeight;
                            break;
                        case WindowLocation.BottomRight:
                            Left = ScreenWidth - this.AssociatedObject.ActualWidth;
                            Top = ScreenHeight - this.AssociatedObject.ActualHeight - TaskHeight;
                            break;
                        case WindowLocation.Center:
                            // Centers in the area above the taskbar: with the summary's numbers
                            // Left is (1920 - 300) / 2 = 810 and Top is (1080 - 200 - 40) / 2 =
                            // 420.
                            Left = (ScreenWidth - this.AssociatedObject.ActualWidth) / 2;
                            Top = (ScreenHeight - this.AssociatedObject.ActualHeight - TaskHeight) / 2;
                            break;
                        default:
                            break;
                    }
                    break;
                case TaskBarLocation.Top:
                    break;
                case TaskBarLocation.Left:
                    break;
                case TaskBarLocation.Right:
                    break;
                default:
                    break;
            }

            // The Vector carries Left as X and Top as Y.
            return new Vector() { X = Left, Y = Top };
        }
    }
}
