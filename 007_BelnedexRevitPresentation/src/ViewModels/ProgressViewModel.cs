using Belnedex.Revit.Domain.Services.Progress;
using Belnedex.Revit.Presentation.Models;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Belnedex.Revit.Presentation.ViewModels
{
    /// <summary>
    /// Runs a task service while the progress window is shown: the service reports its step name
    /// and progress here, cancel asks the user first, and the end is told before the window closes.
    /// </summary>
    public class ProgressViewModel : ViewModelBase, ITaskProgress
    {
        private readonly IProgressTaskService _taskService;
        private readonly object _parameter;
        private readonly CancellationTokenSource _cancellation = new CancellationTokenSource();
        private string _name = string.Empty;
        private int _value;

        public ProgressViewModel(IProgressTaskService taskService, object parameter)
        {
            _taskService = taskService;
            _parameter = parameter;
            this.CancelCommand = new DelegateCommand(
                canExecute: () => !_cancellation.IsCancellationRequested,
                execute: Cancel);
        }

        public event Action<string> OkMessegner;

        public event Func<string, bool> YesOrNoMessenger;

        public string Name { get => _name; private set => SetProperty(ref _name, value); }

        public int Value { get => _value; private set => SetProperty(ref _value, value); }

        public ICommand CancelCommand { get; }

        public async Task ExecuteAsync()
        {
            try
            {
                await _taskService.ExecuteAsync(_parameter, this, _cancellation.Token);
                OkMessegner?.Invoke("処理が完了しました。");
            }
            catch (OperationCanceledException)
            {
                OkMessegner?.Invoke("処理を中止しました。");
            }
            RaiseRequestClose();
        }

        public void Report(int value) => this.Value = value;

        public void Refresh() => RaisePropertyChanged(nameof(Value));

        public void SetTaskName(string taskName) => this.Name = taskName;

        private void Cancel()
        {
            if (YesOrNoMessenger?.Invoke("処理を中止しますか？") == true)
            {
                _cancellation.Cancel();
            }
        }
    }
}
