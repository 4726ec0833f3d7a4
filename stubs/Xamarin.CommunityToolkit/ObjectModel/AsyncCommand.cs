// Stand-in for Xamarin.CommunityToolkit: AsyncCommand and AsyncCommand<T>, commands that run a
// task.
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Xamarin.CommunityToolkit.ObjectModel
{
    public class AsyncCommand : AsyncCommand<object>
    {
        public AsyncCommand(Func<Task> execute, Func<object, bool> canExecute = null, Action<Exception> onException = null,
            bool continueOnCapturedContext = false, bool allowsMultipleExecutions = true)
            : base(execute == null ? null : _ => execute(), canExecute, onException, continueOnCapturedContext, allowsMultipleExecutions)
        {
        }
    }

    public class AsyncCommand<T> : ICommand
    {
        private readonly Func<T, Task> _execute;
        private readonly Func<object, bool> _canExecute;
        private readonly Action<Exception> _onException;
        private readonly bool _continueOnCapturedContext;
        private readonly bool _allowsMultipleExecutions;
        private int _executionCount;

        public AsyncCommand(Func<T, Task> execute, Func<object, bool> canExecute = null, Action<Exception> onException = null,
            bool continueOnCapturedContext = false, bool allowsMultipleExecutions = true)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
            _onException = onException;
            _continueOnCapturedContext = continueOnCapturedContext;
            _allowsMultipleExecutions = allowsMultipleExecutions;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            if (!_allowsMultipleExecutions && Volatile.Read(ref _executionCount) > 0)
            {
                return false;
            }

            return _canExecute?.Invoke(parameter) ?? true;
        }

        public async void Execute(object parameter)
        {
            try
            {
                // A parameter that is not a T runs as default(T) here; the toolkit instead throws
                // InvalidCommandParameterException.
                await ExecuteAsync(parameter is T value ? value : default).ConfigureAwait(_continueOnCapturedContext);
            }
            catch (Exception ex) when (_onException != null)
            {
                _onException(ex);
            }
        }

        public async Task ExecuteAsync(T parameter)
        {
            ChangeExecutionCount(1);
            try
            {
                await _execute(parameter).ConfigureAwait(_continueOnCapturedContext);
            }
            finally
            {
                ChangeExecutionCount(-1);
            }
        }

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        private void ChangeExecutionCount(int delta)
        {
            Interlocked.Add(ref _executionCount, delta);
            if (!_allowsMultipleExecutions)
            {
                RaiseCanExecuteChanged();
            }
        }
    }
}
