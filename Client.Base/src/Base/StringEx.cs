/*
 * Holds one string in a dependency property named String, default null, so text can be declared in
 * XAML and bound like other properties.
 */
using System.Windows;

namespace Client.Base.Base
{
    public class StringEx : DependencyObject
    {
        public string String
        {
            get { return (string)GetValue(StringProperty); }
            set { SetValue(StringProperty, value); }
        }

        public static readonly DependencyProperty StringProperty =
            DependencyProperty.Register("String", typeof(string), typeof(StringEx), new PropertyMetadata(null));
    }
}
