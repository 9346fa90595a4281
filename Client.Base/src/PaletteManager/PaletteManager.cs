/*
 * An empty dependency object type that declares no members of its own.
 */
using System.Windows;

namespace Client.Base.PaletteManager {

    public class PaletteManager : DependencyObject {
    }
}
