/*
 * Implements ICommand by forwarding to two settable delegates, so callers supply command behavior
 * without writing a class per command.
 */
using System;
using System.Windows.Input;

namespace CydeRio.Utilities.CommonUnit
{
    /// <summary>
    /// 汎用コマンドクラス
    /// </summary>
    public class DelegateCommand : ICommand
    {
        public Action<object> ExecuteHandler { get; set; }
        public Func<object, bool> CanExecuteHandler { get; set; }

        public bool CanExecute(object parameter)
        {
            // With no CanExecuteHandler set, the command is always executable.
            return (CanExecuteHandler == null || CanExecuteHandler(parameter));
        }

        public void Execute(object parameter)
        {
            if (ExecuteHandler != null) ExecuteHandler(parameter);
        }

        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged()
        {
            // Owners must call this whenever their condition changes; it sends null event args.
            if (CanExecuteChanged != null) CanExecuteChanged(this, null);
        }
    }
}
