/*
 * Code-behind for the SELRIRO user control; all its content is declared in the paired XAML.
 */
using Update.Entry.Controls;
using System.Windows.Controls;

namespace Update.Entry.Views {
    /// <summary>
    /// SELRIRO
    /// </summary>
    public partial class SELRIRO : UserControl {
        
        
        #region 构造
        /// <summary>
        /// SELRIRO
        /// </summary>
        public SELRIRO() {
            // Instantiates that markup-defined element tree.
            this.InitializeComponent();
        }
        #endregion
    }
}
