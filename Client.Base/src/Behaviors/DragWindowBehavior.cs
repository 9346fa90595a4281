/*
 * Lets a framework element act as a window's title area: a left press drags the containing window,
 * and a double click toggles it between maximized and normal when CanClickMax allows.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Client.Base.Behaviors {

    public class DragWindowBehavior : Behavior<FrameworkElement> {
        public bool CanClickMax {
            get { return (bool)GetValue(CanClickMaxProperty); }
            set { SetValue(CanClickMaxProperty, value); }
        }

        /// <summary>
        /// Defaults to true, so double-click maximizing is on unless turned off.
        /// </summary>
        public static readonly DependencyProperty CanClickMaxProperty =
            DependencyProperty.Register("CanClickMax", typeof(bool), typeof(DragWindowBehavior), new PropertyMetadata(true));
        private Window owner;

        protected override void OnAttached() {
            base.OnAttached();
            owner = Window.GetWindow(this.AssociatedObject);
            this.AssociatedObject.MouseLeftButtonDown += AssociatedObject_MouseLeftButtonDown;
        }

        private void AssociatedObject_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            // The second press of a double click arrives with ClickCount 2 and toggles instead of
            // starting another drag; with CanClickMax false every press drags.
            if (e.ClickCount == 2 && CanClickMax) {
                owner.WindowState = owner.WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
            } else {
                owner.DragMove();
            }
        }

        protected override void OnDetaching() {
            base.OnDetaching();
            this.AssociatedObject.MouseLeftButtonDown -= AssociatedObject_MouseLeftButtonDown;
        }
    }
}
