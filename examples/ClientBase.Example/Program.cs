/*
 * Calls each helper of the base library once and prints what it returns. NLogHelper.Init is called
 * before anything reads the log folder or writes a log line. The taskbar values come from the
 * current screen. The PropertyChanged handler is attached before IsWaiting is set, so any change
 * event the setter raises gets printed.
 */
using System;
using System.Drawing;
using Client.Base.Base;
using Client.Base.ModelBase;
using Client.Base.RelayCommand;

namespace ClientBase.Example
{
    /// <summary>
    /// Prints what the base library gives on this screen: the taskbar from the working area, a
    /// view model's change events and a typed command.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            NLogHelper.Init("ClientBase.Example");
            Console.WriteLine($"log folder: {Lib.Log.Log.NLogSavePath}");
            var size = TaskBarHelper.getCurTaskbarSize();
            Console.WriteLine($"taskbar size: {size.Width}x{size.Height}");
            var location = TaskBarHelper.getCurTaskbarLocation();
            Console.WriteLine($"taskbar location: ({location.X},{location.Y})");
            var corner = TaskBarHelper.getCornerLocation(new Size(300, 200));
            Console.WriteLine($"corner for 300x200: ({corner.X},{corner.Y})");
            Console.WriteLine($"taskbar edge: {TaskBarHelper.GetTaskBarLocation()}");

            var model = new ModelBase();
            model.PropertyChanged += (s, e) => Console.WriteLine($"changed: {e.PropertyName}");
            model.IsWaiting = true;
            model.LogRequest("Example", "IsWaiting=true");
            model.LogResult("Example");

            // The predicate passes only strings longer than two characters, so "ab" fails
            // CanExecute and "abc" passes; a null argument would throw at s.Length.
            var command = new RelayCommand<string>(s => Console.WriteLine($"executed: {s}"), s => s.Length > 2);
            Console.WriteLine($"can execute \"ab\": {command.CanExecute("ab")}");
            Console.WriteLine($"ExecuteTrue \"abc\": {command.ExecuteTrue("abc")}");
        }
    }
}
