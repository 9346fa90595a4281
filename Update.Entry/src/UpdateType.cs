using System.Windows.Controls;

namespace Update.Entry {
    /// <summary>
    /// Products the updater handles; SELRIRO has no member here despite having its own view.
    /// </summary>
    public enum UpdateType { CTC, EsonConverter, SandGlass }
}
