// Stand-in for Prism.Core (DelegateCommand): written from the app's calls; not the real package.
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Input;

namespace Prism.Commands
{
    public class DelegateCommand : ICommand
    {
        readonly Action _executeMethod;
        Func<bool> _canExecuteMethod;

        public DelegateCommand(Action executeMethod) : this(executeMethod, () => true)
        {
        }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
        {
            _executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            _canExecuteMethod = canExecuteMethod ?? throw new ArgumentNullException(nameof(canExecuteMethod));
        }

        public event EventHandler CanExecuteChanged;

        public void Execute() => _executeMethod();

        public bool CanExecute() => _canExecuteMethod();

        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// Uses the observed property as the can-execute test and re-asks buttons whenever its owner reports it changed.
        /// </summary>
        public DelegateCommand ObservesCanExecute(Expression<Func<bool>> canExecuteExpression)
        {
            _canExecuteMethod = canExecuteExpression.Compile();
            // Only the last member's owner is watched, and an owner without INotifyPropertyChanged
            // is skipped; Prism follows each link of a chain such as () => A.B.Ok and throws for
            // such an owner.
            if (canExecuteExpression.Body is MemberExpression member && member.Expression != null)
            {
                var owner = Expression.Lambda(member.Expression).Compile().DynamicInvoke();
                if (owner is INotifyPropertyChanged notifier)
                {
                    notifier.PropertyChanged += (s, e) =>
                    {
                        if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == member.Member.Name)
                        {
                            RaiseCanExecuteChanged();
                        }
                    };
                }
            }
            RaiseCanExecuteChanged();
            return this;
        }

        bool ICommand.CanExecute(object parameter) => CanExecute();

        void ICommand.Execute(object parameter) => Execute();
    }

    public class DelegateCommand<T> : ICommand
    {
        readonly Action<T> _executeMethod;
        readonly Func<T, bool> _canExecuteMethod;

        public DelegateCommand(Action<T> executeMethod) : this(executeMethod, _ => true)
        {
        }

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
        {
            _executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            _canExecuteMethod = canExecuteMethod ?? throw new ArgumentNullException(nameof(canExecuteMethod));
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(T parameter) => _executeMethod(parameter);

        public bool CanExecute(T parameter) => _canExecuteMethod(parameter);

        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);

        // XAML may hand over null or a value of another type (e.g. an unset CommandParameter): treat it as default(T).
        bool ICommand.CanExecute(object parameter) => CanExecute(parameter is T t ? t : default);

        /// <summary>
        /// Prism casts instead, so there a value of another type throws InvalidCastException.
        /// </summary>
        void ICommand.Execute(object parameter) => Execute(parameter is T t ? t : default);
    }
}
