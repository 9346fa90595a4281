/*
 * Code-behind for the CTC WPF user control, whose layout comes from its paired XAML.
 */
using Update.Entry.Controls;
using System.Windows.Controls;

namespace Update.Entry.Views {
    
    
    /// <summary>
    /// CTC
    /// </summary>
    public partial class CTC : UserControl {
        
        
        #region 构造
        /// <summary>
        /// CTC
        /// </summary>
        public CTC() {
            // Builds the XAML-defined content before anything else touches it.
            this.InitializeComponent();
        }
        #endregion
    }
}
