/*
 * Code-behind for the EsonConverter user control; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Update.Entry.Views {
    /// <summary>
    /// EsonConverter
    /// </summary>
    public partial class EsonConverter : UserControl {
        /// <summary>
        /// EsonConverter
        /// </summary>
        public EsonConverter() {
            InitializeComponent();
        }
    }
}
