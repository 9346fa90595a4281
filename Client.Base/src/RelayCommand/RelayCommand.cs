/*
 * ICommand whose action and optional guard are either parameterless or typed, as chosen by the
 * constructor. A null parameter goes to the parameterless pair, and any other parameter is cast to
 * T and goes to the typed pair.
 */
using System;
using System.Windows.Input;

namespace Client.Base.RelayCommand {

    public class RelayCommand<T> : ICommand {
        private readonly Action<T> _executeAct;
        private readonly Predicate<T> _canExecutePre;

        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public RelayCommand(Action<T> execute) : this(execute, null) { }

        public RelayCommand(Action<T> execute, Predicate<T> canExecute) {
            if (execute == null)
                throw new ArgumentNullException("execute");

            _canExecutePre = canExecute;
            _executeAct = execute;
        }

        public RelayCommand(Action execute) : this(execute, null) { }

        public RelayCommand(Action execute, Func<bool> canExecute) {
            if (execute == null)
                throw new ArgumentNullException("execute");

            _canExecute = canExecute;
            _execute = execute;
        }

        /// <summary>
        /// A missing guard means enabled, and a non-null parameter that is not a T makes the cast
        /// throw.
        /// </summary>
        public bool CanExecute(object parameter) {
            if (parameter == null) {
                return _canExecute == null ? true : _canExecute();
            } else {
                return _canExecutePre == null ? true : _canExecutePre((T)parameter);
            }
        }

        /// <summary>
        /// Forwards to CommandManager.RequerySuggested, so WPF asks CanExecute again on its own
        /// requery triggers.
        /// </summary>
        public event EventHandler CanExecuteChanged {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public void Execute(object parameter) {
            if (!CanExecute(parameter)) {
                return;
            }
            // A command built with only one form does nothing when called with the other kind of
            // parameter, even though CanExecute has returned true.
            if (parameter == null) {
                if(_execute != null)
                 _execute(); 
            } else {
                if (_executeAct != null)
                    _executeAct((T)parameter);
            }
        }

        /// <summary>
        /// Like Execute, but reports whether the guard allowed the call.
        /// </summary>
        public bool ExecuteTrue(object parameter) {
            if (!CanExecute(parameter)) {
                return false;
            }
            if (parameter == null) {
                if (_execute != null)
                    _execute();
            } else {
                if (_executeAct != null)
                    _executeAct((T)parameter);
            }
            return true;
        }
    }
}
