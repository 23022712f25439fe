// Stand-in for Acr.UserDialogs 7.x (namespace Acr.UserDialogs): alerts and confirms open as prompts on the
// device (DeviceHost.Prompt, answered with `answer`), toasts go to DeviceHost.Toast and loading indicators to
// DeviceHost.LoadingIndicators. As in Acr, HideLoading closes the one ShowLoading opened, not one that Loading()
// returned: that one stays until it is hidden or disposed.
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Acr.UserDialogs
{
    public class AlertConfig
    {
        public static string DefaultOkText { get; set; } = "Ok";

        public string Title { get; set; }

        public string Message { get; set; }

        public string OkText { get; set; } = DefaultOkText;

        public Action OnAction { get; set; }
    }

    public class ConfirmConfig
    {
        public static string DefaultOkText { get; set; } = "Ok";

        public static string DefaultCancelText { get; set; } = "Cancel";

        public string Title { get; set; }

        public string Message { get; set; }

        public string OkText { get; set; } = DefaultOkText;

        public string CancelText { get; set; } = DefaultCancelText;
    }

    public interface IProgressDialog : IDisposable
    {
    }

    public interface IUserDialogs
    {
        IDisposable Alert(string message, string title = null);

        IDisposable Alert(AlertConfig config);

        Task<bool> ConfirmAsync(ConfirmConfig config, CancellationToken? cancelToken = null);

        IDisposable Toast(string title, TimeSpan? dismissTimer = null);

        void ShowLoading(string title = null);

        void HideLoading();

        IProgressDialog Loading(string title = null);
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; set; } = new DeviceUserDialogs();

        // Android's UserDialogs.Init(activity), called from MainActivity.OnCreate: the dialogs need no activity here.
        public static void Init(global::Android.App.Activity activity)
        {
            if (activity == null)
            {
                throw new ArgumentNullException(nameof(activity));
            }
        }
    }

    internal sealed class DeviceUserDialogs : IUserDialogs
    {
        // Acr's ProgressDialogConfig.DefaultTitle.
        internal const string DefaultLoadingTitle = "Loading";

        public IDisposable Alert(string message, string title = null)
        {
            return Alert(new AlertConfig
            {
                Message = message,
                Title = title
            });
        }

        public IDisposable Alert(AlertConfig config)
        {
            if (config == null)
            {
                throw new ArgumentNullException(nameof(config));
            }
            var okText = config.OkText ?? AlertConfig.DefaultOkText;
            // Open work for the device until OnAction has run, so the screen is not printed in between.
            var context = DeviceHost.IsInvokeRequired ? null : SynchronizationContext.Current;
            context?.OperationStarted();
            var answer = DeviceHost.Prompt(config.Title, config.Message, okText);
            var prompt = FindPrompt(config.Title, config.Message);
            answer.ContinueWith(
                task => DeviceHost.BeginInvoke(() =>
                {
                    try
                    {
                        if (task.Status == TaskStatus.RanToCompletion)
                        {
                            config.OnAction?.Invoke();
                        }
                    }
                    finally
                    {
                        context?.OperationCompleted();
                    }
                }),
                TaskScheduler.Default);
            return new PromptCloser(prompt, okText);
        }

        // The app never passes a cancellation token (it passes null), so the prompt stays until it is answered.
        public Task<bool> ConfirmAsync(ConfirmConfig config, CancellationToken? cancelToken = null)
        {
            if (config == null)
            {
                throw new ArgumentNullException(nameof(config));
            }
            var okText = config.OkText ?? ConfirmConfig.DefaultOkText;
            var cancelText = config.CancelText ?? ConfirmConfig.DefaultCancelText;
            // The cancelling button goes last: the device's back answers with it.
            var answer = DeviceHost.Prompt(config.Title, config.Message, okText, cancelText);
            return answer.ContinueWith(
                task => task.Result == okText,
                TaskContinuationOptions.ExecuteSynchronously);
        }

        /// <summary>
        /// This stub ignores dismissTimer and returns a disposable that does nothing, unlike Acr,
        /// where the timer sets how long the toast shows and disposing the result dismisses it.
        /// </summary>
        public IDisposable Toast(string title, TimeSpan? dismissTimer = null)
        {
            DeviceHost.Toast(title);
            return new NoOp();
        }

        private DeviceProgressDialog _loading;

        public void ShowLoading(string title = null)
        {
            HideLoading();
            _loading = new DeviceProgressDialog(title ?? DefaultLoadingTitle);
            _loading.Show();
        }

        public void HideLoading()
        {
            _loading?.Hide();
            _loading = null;
        }

        public IProgressDialog Loading(string title = null)
        {
            var dialog = new DeviceProgressDialog(title ?? DefaultLoadingTitle);
            dialog.Show();
            return dialog;
        }

        // The prompt just opened: the last open one with this title and message.
        private static DevicePrompt FindPrompt(string title, string message)
        {
            return DeviceHost.Prompts.LastOrDefault(p => p.Title == title && p.Message == message);
        }

        private sealed class PromptCloser : IDisposable
        {
            private readonly DevicePrompt _prompt;
            private readonly string _button;

            public PromptCloser(DevicePrompt prompt, string button)
            {
                _prompt = prompt;
                _button = button;
            }

            public void Dispose()
            {
                if (_prompt != null && DeviceHost.Prompts.Contains(_prompt))
                {
                    _prompt.Answer(_button);
                }
            }
        }

        private sealed class NoOp : IDisposable
        {
            public void Dispose()
            {
            }
        }
    }

    internal sealed class DeviceProgressDialog : IProgressDialog
    {
        private string _title;

        public DeviceProgressDialog(string title)
        {
            _title = title;
        }

        public bool IsShowing { get; private set; }

        public void Show()
        {
            if (!IsShowing)
            {
                IsShowing = true;
                DeviceHost.LoadingIndicators.Add(this);
            }
        }

        public void Hide()
        {
            if (IsShowing)
            {
                IsShowing = false;
                DeviceHost.LoadingIndicators.Remove(this);
            }
        }

        public override string ToString()
        {
            return _title ?? DeviceUserDialogs.DefaultLoadingTitle;
        }

        public void Dispose()
        {
            Hide();
        }
    }
}
