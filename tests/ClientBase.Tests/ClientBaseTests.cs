/*
 * Checks the client base helpers against a known display and a per-run log folder. It covers
 * taskbar geometry, NLog setup, property-change notification and call logging on ModelBase, both
 * constructor forms of RelayCommand, and a dependency property on StringEx. The logging tests
 * first initialise NLog under a fresh name and then read that name's log back through LogText, so
 * Init must run before any logging a test asserts on.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Client.Base.Base;
using Client.Base.ModelBase;
using Client.Base.RelayCommand;
using Xunit;

namespace ClientBase.Tests
{
    // Run under Mono in Xvfb on a 1920x1080 screen whose working area leaves a 40 px bar at the bottom.
    public class ClientBaseTests
    {
        /// <summary>
        /// Flushes NLog first so buffered entries reach the disk. It then reads only the first
        /// *.log file under the name's LocalApplicationData folder, which holds as long as each
        /// test uses its own name; a folder with no log file makes the [0] index throw.
        /// </summary>
        private static string LogText(string name)
        {
            NLog.LogManager.Flush();
            var dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), name, "Log");
            return File.ReadAllText(Directory.GetFiles(dir, "*.log")[0]);
        }

        [Fact]
        public void TaskBarHelperReadsABottomBar()
        {
            // On a 1920x1080 screen with a 40 px bottom bar, the bar spans the full width, is 40
            // high and starts at y = 1080 - 40 = 1040.
            Assert.Equal(new Size(1920, 40), TaskBarHelper.getCurTaskbarSize());
            Assert.Equal(new Point(0, 1040), TaskBarHelper.getCurTaskbarLocation());
            // A 300x200 window in the corner sits on the bar against the right edge: x = 1920 -
            // 300 = 1620 and y = 1040 - 200 = 840.
            Assert.Equal(new Point(1620, 840), TaskBarHelper.getCornerLocation(new Size(300, 200)));
            Assert.Equal(TaskBarLocation.Bottom, TaskBarHelper.GetTaskBarLocation());
        }

        [Fact]
        public void NLogHelperInitMakesTheFolderAndWritesTheLog()
        {
            // The GUID suffix keeps each run's Personal and log folders apart.
            var name = "ClientBaseTests" + Guid.NewGuid().ToString("N");
            NLogHelper.Init(name);
            Assert.True(Directory.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), name)));
            Assert.Contains("LogSavePath->", LogText(name));
        }

        private class Model : ModelBase
        {
            private string _name;
            public string Name { get => _name; set { _name = value; RaisePropertyChanged(); } }
        }

        [Fact]
        public void ModelBaseRaisesTheNamesAndLogsCalls()
        {
            var name = "ModelBaseTests" + Guid.NewGuid().ToString("N");
            NLogHelper.Init(name);
            var model = new Model();
            var names = new List<string>();
            model.PropertyChanged += (s, e) => names.Add(e.PropertyName);
            model.IsWaiting = true;
            model.IsClose = true;
            model.Name = "n";
            // Events arrive in assignment order, and RaisePropertyChanged called with no argument
            // still reports Name.
            Assert.Equal(new[] { "IsWaiting", "IsClose", "Name" }, names);
            Assert.True(model.IsWaiting && model.IsClose);

            // Each log line has a fixed shape: the method name and an arrow before the request, a
            // result marked Successed, or the method and the exception message joined by a comma.
            model.LogRequest("Load", "id=1");
            model.LogResult("Load");
            model.LogException("Load", new InvalidOperationException("broken"));
            var text = LogText(name);
            Assert.Contains("Load-> Request : id=1", text);
            Assert.Contains("Load-> Result : Successed", text);
            Assert.Contains("Load,broken->", text);
        }

        [Fact]
        public void RelayCommandTakesTheBranchOfItsParameter()
        {
            var typed = new List<int>();
            var plain = 0;
            // Execute runs the action only when the predicate passes, so -1 is dropped.
            // ExecuteTrue reports whether the predicate passed, and a null parameter returns true
            // without adding anything, since typed ends with just 5 and 7.
            var command = new RelayCommand<int>(typed.Add, i => i > 0);
            command.Execute(5);
            command.Execute(-1);
            Assert.False(command.ExecuteTrue(-2));
            Assert.True(command.ExecuteTrue(7));
            Assert.True(command.ExecuteTrue(null));
            Assert.Equal(new[] { 5, 7 }, typed);
            // A parameter that is not an int fails the cast inside CanExecute.
            Assert.Throws<InvalidCastException>(() => command.CanExecute("x"));

            var enabled = false;
            // The parameterless form ignores the parameter, so the first Execute is refused while
            // enabled is false and plain counts only the second call.
            var parameterless = new RelayCommand<int>(() => plain++, () => enabled);
            parameterless.Execute(null);
            Assert.False(parameterless.CanExecute(null));
            enabled = true;
            parameterless.Execute(null);
            Assert.True(parameterless.CanExecute(3));
            Assert.Equal(1, plain);
            // A null action is refused at construction, not at the first Execute.
            Assert.Throws<ArgumentNullException>(() => new RelayCommand<int>((Action)null));
        }

        [Fact]
        public void StringExHoldsItsStringAsADependencyProperty()
        {
            var s = new StringEx();
            Assert.Null(s.String);
            // String reads back whatever was set through the dependency property and is null until
            // then.
            s.SetValue(StringEx.StringProperty, "text");
            Assert.Equal("text", s.String);
        }
    }
}
