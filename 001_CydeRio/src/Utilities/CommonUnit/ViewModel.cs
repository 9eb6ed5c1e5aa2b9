/*
 * Base class for WPF view models. A derived class calls RaisePropertyChanged after changing a
 * bound value so bindings reread it, and RaiseCanExecuteChanged to make a command check again
 * whether it can run. It also carries a settable reference to its view.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace CydeRio.Utilities.CommonUnit
{
    /// <summary>
    /// 共通ViewModel
    /// </summary>
    public class ViewModel : INotifyPropertyChanged
    {
        #region Event
        /// <summary>
        /// プロパティ変更時にViewModelから発生するイベント
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Method-State
        /// <summary>
        /// PropertyChangedイベントの発生
        /// </summary>
        /// <param name="propertyName"></param>
        protected void RaisePropertyChanged(string propertyName)
        {
            // Skipped when nothing is subscribed, since invoking a null event would throw.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// CanExecuteChangedの張り替え
        /// </summary>
        /// <param name="command">コマンドを入れる</param>
        protected void RaiseCanExecuteChanged(ICommand command)
        {
            ((DelegateCommand)command).RaiseCanExecuteChanged();　//delegateコマンドをキャストしてデリゲートを発行する
        }
        #endregion

        #region Properties
        /// <summary>
        /// Stays null until whoever creates the view model assigns it; this class never reads it.
        /// </summary>
        private DependencyObject _View = null;
        /// <summary>
        /// View
        /// </summary>
        public DependencyObject View
        {
            get
            {
                return _View;
            }
            set
            {
                _View = value;
            }
        }
        #endregion
    }
}
