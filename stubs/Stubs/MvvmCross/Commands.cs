// Stand-in for MvvmCross's commands (not served here), written from GalmeLio's callers:
// MvxCommand, MvxCommand<T>, MvxAsyncCommand, MvxAsyncCommand<T> and their interfaces.
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace MvvmCross.Commands
{
    public interface IMvxCommand : ICommand
    {
        void RaiseCanExecuteChanged();
        bool CanExecute();
        void Execute();
    }

    public interface IMvxCommand<in T> : ICommand
    {
        void RaiseCanExecuteChanged();
        bool CanExecute(T parameter);
        void Execute(T parameter);
    }

    public interface IMvxAsyncCommand : IMvxCommand
    {
        Task ExecuteAsync(object parameter = null);
    }

    public interface IMvxAsyncCommand<in T> : IMvxCommand<T>
    {
        Task ExecuteAsync(T parameter);
    }

    public abstract class MvxCommandBase
    {
        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);

        /// <summary>The parameter as T (an enum also from its name, as XAML gives it); anything else as default(T).</summary>
        protected static T As<T>(object parameter) =>
            parameter is T value ? value : parameter is string name && typeof(T).IsEnum ? (T)Enum.Parse(typeof(T), name) : default;
    }

    public class MvxCommand : MvxCommandBase, IMvxCommand
    {
        readonly Action execute;
        readonly Func<bool> canExecute;

        public MvxCommand(Action execute, Func<bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public bool CanExecute() => canExecute?.Invoke() ?? true;
        public bool CanExecute(object parameter) => CanExecute();

        public void Execute()
        {
            if (CanExecute())
                execute();
        }

        public void Execute(object parameter) => Execute();
    }

    public class MvxCommand<T> : MvxCommandBase, IMvxCommand, IMvxCommand<T>
    {
        readonly Action<T> execute;
        readonly Func<T, bool> canExecute;

        public MvxCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public bool CanExecute(T parameter) => canExecute?.Invoke(parameter) ?? true;

        public void Execute(T parameter)
        {
            if (CanExecute(parameter))
                execute(parameter);
        }

        bool IMvxCommand.CanExecute() => CanExecute(default(T));
        void IMvxCommand.Execute() => Execute(default(T));
        bool ICommand.CanExecute(object parameter) => CanExecute(As<T>(parameter));
        void ICommand.Execute(object parameter) => Execute(As<T>(parameter));
    }

    public class MvxAsyncCommand : MvxCommandBase, IMvxAsyncCommand
    {
        readonly Func<Task> execute;
        readonly Func<bool> canExecute;

        public MvxAsyncCommand(Func<Task> execute, Func<bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public bool CanExecute() => canExecute?.Invoke() ?? true;
        public bool CanExecute(object parameter) => CanExecute();
        /// <summary>
        /// Execute and ExecuteAsync here start a new run even while an earlier one is still going,
        /// because CanExecute never looks at a running execution. MvvmCross's MvxAsyncCommand
        /// refuses concurrent executions by default and reports false from CanExecute while one
        /// runs.
        /// </summary>
        public Task ExecuteAsync(object parameter = null) => CanExecute() ? execute() : Task.CompletedTask;
        public async void Execute(object parameter) => await ExecuteAsync(parameter);
        public void Execute() => Execute(null);
    }

    public class MvxAsyncCommand<T> : MvxCommandBase, IMvxAsyncCommand<T>
    {
        readonly Func<T, Task> execute;
        readonly Func<T, bool> canExecute;

        public MvxAsyncCommand(Func<T, Task> execute, Func<T, bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public bool CanExecute(T parameter) => canExecute?.Invoke(parameter) ?? true;
        public Task ExecuteAsync(T parameter) => CanExecute(parameter) ? execute(parameter) : Task.CompletedTask;
        public async void Execute(T parameter) => await ExecuteAsync(parameter);
        bool ICommand.CanExecute(object parameter) => CanExecute(As<T>(parameter));
        void ICommand.Execute(object parameter) => Execute(As<T>(parameter));
    }
}
