using System.Windows.Controls;

namespace Update.Entry.Controls {
    /// <summary>
    /// The update views' progress bar.
    /// </summary>
    public class ProgressBarEx : ProgressBar {
    }
}
