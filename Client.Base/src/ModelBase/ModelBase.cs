/*
 * Base for view models: raises PropertyChanged for the UI, carries shared waiting and closing
 * flags, and writes request, result and error lines to the log.
 */
using Lib.Log;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Client.Base.ModelBase
{
    public class ModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private bool _iswaiting;
        private bool _isclose = false;
        /// <summary>
        /// Text logged by LogResult when no result is given.
        /// </summary>
        public const String Successed = "Successed";

        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Same as NotifyPropertyChanged; either name may be used, and both take the caller's
        /// member name by default.
        /// </summary>
        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public bool IsWaiting
        {
            get => _iswaiting;
            // Notifies on every assignment, even when the value is unchanged.
            set
            {
                _iswaiting = value;
                NotifyPropertyChanged("IsWaiting");
            }
        }

        public bool IsClose
        {
            get => _isclose;
            set
            {
                _isclose = value;
                NotifyPropertyChanged("IsClose");

            }
        }

        public void LogRequest(String methodName, String paras = null)
        {
            Log.Info($"{methodName}-> Request : {paras}");
        }

        public void LogResult(String methodName, String result = null)
        {
            // Example: LogResult("Load") writes "Load-> Result : Successed".
            Log.Info($"{methodName}-> Result : {result ?? Successed}");
        }
        public void LogException(string methodName, Exception result)
        {
            // The message joins the method name and the exception message, and the exception
            // itself is passed along too.
            Log.Error($"{methodName},{result.Message}->", result);
        }
    }
}
