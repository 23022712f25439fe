// Stand-in for Rg.Plugins.Popup 2.x navigation (Rg.Plugins.Popup.Contracts.IPopupNavigation,
// Rg.Plugins.Popup.Services.PopupNavigation, Rg.Plugins.Popup.Extensions.NavigationExtension and the Android
// Rg.Plugins.Popup.Popup.Init/SendBackPressed): the popup stack is DeviceHost.Popups; a push calls the popup's
// appearing, a pop its disappearing; the device's back (DeviceHost.PopupBackHandler) closes the top popup unless
// its OnBackButtonPressed handles the key.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Rg.Plugins.Popup.Contracts
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }

        Task PushAsync(PopupPage page, bool animate = true);

        Task PopAsync(bool animate = true);

        Task PopAllAsync(bool animate = true);

        Task RemovePageAsync(PopupPage page, bool animate = true);
    }
}

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation
    {
        private static readonly IPopupNavigation Implementation = new DevicePopupNavigation();

        public static IPopupNavigation Instance => Implementation;
    }

    internal sealed class DevicePopupNavigation : IPopupNavigation
    {
        internal static readonly Func<bool> BackHandler = () => Popup.SendBackPressed();

        public IReadOnlyList<PopupPage> PopupStack => DeviceHost.Popups.OfType<PopupPage>().ToList();

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            if (page == null)
            {
                throw new ArgumentNullException(nameof(page));
            }
            return OnUiThread(() =>
            {
                if (DeviceHost.Popups.Contains(page))
                {
                    throw new InvalidOperationException("The page has been pushed already. Pop or remove the page before to push it again");
                }
                DeviceHost.PopupBackHandler = BackHandler;
                // As on Android, the popup hangs under the main page, so resources and the app are found up the tree.
                page.Parent = Application.Current?.MainPage;
                DeviceHost.Popups.Add(page);
                page.SendAppearing();
            });
        }

        public Task PopAsync(bool animate = true)
        {
            return OnUiThread(() =>
            {
                var top = PopupStack.LastOrDefault();
                if (top == null)
                {
                    throw new IndexOutOfRangeException("No Page in PopupStack");
                }
                Remove(top);
            });
        }

        public Task PopAllAsync(bool animate = true)
        {
            return OnUiThread(() =>
            {
                var popups = PopupStack;
                if (popups.Count == 0)
                {
                    throw new IndexOutOfRangeException("No Page in PopupStack");
                }
                for (var i = popups.Count - 1; i >= 0; i--)
                {
                    Remove(popups[i]);
                }
            });
        }

        public Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            if (page == null)
            {
                throw new ArgumentNullException(nameof(page));
            }
            return OnUiThread(() =>
            {
                if (!DeviceHost.Popups.Contains(page))
                {
                    throw new InvalidOperationException("The page has not been pushed yet or has been removed already");
                }
                Remove(page);
            });
        }

        private static void Remove(PopupPage page)
        {
            DeviceHost.Popups.Remove(page);
            page.SendDisappearing();
            page.Parent = null;
        }

        // The stack belongs to the UI loop: called from elsewhere, the change is posted there.
        private static Task OnUiThread(Action change)
        {
            if (!DeviceHost.IsInvokeRequired)
            {
                change();
                return Task.CompletedTask;
            }
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            DeviceHost.BeginInvoke(() =>
            {
                try
                {
                    change();
                    done.SetResult(true);
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            });
            return done.Task;
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtension
    {
        public static Task PushPopupAsync(this INavigation sender, PopupPage page, bool animate = true)
        {
            return PopupNavigation.Instance.PushAsync(page, animate);
        }

        public static Task PopPopupAsync(this INavigation sender, bool animate = true)
        {
            return PopupNavigation.Instance.PopAsync(animate);
        }

        public static Task PopAllPopupAsync(this INavigation sender, bool animate = true)
        {
            return PopupNavigation.Instance.PopAllAsync(animate);
        }
    }
}

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        // Android's Popup.Init(context), called from MainActivity.OnCreate: here it hooks the device's back button.
        public static void Init(global::Android.Content.Context context)
        {
            DeviceHost.PopupBackHandler = DevicePopupNavigation.BackHandler;
        }

        // Android's back key: the top popup gets it first (its OnBackButtonPressed); unless it handled the key,
        // it is closed. Returns false when no popup is open.
        public static bool SendBackPressed()
        {
            var top = PopupNavigation.Instance.PopupStack.LastOrDefault();
            if (top == null)
            {
                return false;
            }
            if (!top.SendBackButtonPressed())
            {
                PopupNavigation.Instance.RemovePageAsync(top);
            }
            return true;
        }
    }
}
