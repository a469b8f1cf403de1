// Stand-in for Prism 4's Microsoft.Practices.Prism.Commands.DelegateCommand and DelegateCommand<T>
// (not served by any registry here): an ICommand that runs its delegates and re-queries CanExecute on demand.
using System;
using System.Windows.Input;

namespace Microsoft.Practices.Prism.Commands
{
    public abstract class DelegateCommandBase : ICommand
    {
        private readonly Action<object> executeMethod;
        private readonly Func<object, bool> canExecuteMethod;

        /// <summary>
        /// No null check here: Prism throws ArgumentNullException for a null delegate, while this
        /// stub fails only when the command is run or queried.
        /// </summary>
        protected DelegateCommandBase(Action<object> executeMethod, Func<object, bool> canExecuteMethod)
        {
            this.executeMethod = executeMethod;
            this.canExecuteMethod = canExecuteMethod;
        }

        /// <summary>
        /// Handlers are held strongly, unlike Prism, which keeps CanExecuteChanged handlers as weak
        /// references.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        protected void Execute(object parameter)
        {
            executeMethod(parameter);
        }

        protected bool CanExecute(object parameter)
        {
            return canExecuteMethod(parameter);
        }

        void ICommand.Execute(object parameter)
        {
            Execute(parameter);
        }

        bool ICommand.CanExecute(object parameter)
        {
            return CanExecute(parameter);
        }
    }

    public class DelegateCommand : DelegateCommandBase
    {
        public DelegateCommand(Action executeMethod)
            : this(executeMethod, () => true)
        {
        }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
            : base(o => executeMethod(), o => canExecuteMethod())
        {
        }

        public void Execute()
        {
            Execute(null);
        }

        public bool CanExecute()
        {
            return CanExecute(null);
        }
    }

    public class DelegateCommand<T> : DelegateCommandBase
    {
        public DelegateCommand(Action<T> executeMethod)
            : this(executeMethod, o => true)
        {
        }

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
            : base(o => executeMethod((T)o), o => canExecuteMethod((T)o))
        {
        }

        public void Execute(T parameter)
        {
            base.Execute(parameter);
        }

        public bool CanExecute(T parameter)
        {
            return base.CanExecute(parameter);
        }
    }
}
