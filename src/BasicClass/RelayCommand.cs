/*
 * Two ICommand wrappers that forward Execute to a delegate. The plain one takes an optional
 * canExecute test; the generic one casts the parameter to T and is always executable. Both tie
 * CanExecuteChanged to CommandManager.RequerySuggested, so WPF re-asks CanExecute on its own
 * requery cycles.
 */
using System;
using System.Windows.Input;

namespace DCS_100.BasicClass
{
    /// <summary>
    /// 把命令交给一个方法执行; 能否执行由 CommandManager 重新查询
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action execute;
        private readonly Func<bool> canExecute;

        public RelayCommand(Action execute, Func<bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            // With no test given, the command is always enabled.
            return canExecute == null || canExecute();
        }

        public void Execute(object parameter)
        {
            execute();
        }
    }

    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> execute;

        public RelayCommand(Action<T> execute)
        {
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            // A parameter that is not a T throws InvalidCastException here. Null works only when T
            // is a reference or nullable type.
            execute((T)parameter);
        }
    }
}
