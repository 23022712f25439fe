/*
 * Shared helpers reached through one static instance: a connectivity check, a token request using
 * cached credentials, browser launch, an iOS-only frame restyle, an update prompt, and year lists
 * for pickers. The year lists are computed from today's date on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MiroVio.Enums;
using MiroVio.Models.ApiModels;
using MiroVio.Services;
using MiroVio.Views;
using Plugin.Connectivity;
using Plugin.Share;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MiroVio
{
    public class Utilities
    {
        public static Utilities Instance { get; } = new Utilities();

        public bool CheckInternetConnectivity()
        {
            return CrossConnectivity.Current.IsConnected;
        }

        public async Task<string> GetToken()
        {
            var token = await new SigninService().GetToken(new SignInData
            {
                userName = LocalCache.Instance.UserName,
                password = LocalCache.Instance.Password,
                grant_type = "password"
            });
            // A failed token request yields an empty string rather than null.
            return token.state ? token.access_token : string.Empty;
        }

        public async void OpenCustomBrowserTab(string url)
        {
            await CrossShare.Current.OpenBrowser(url);
        }

        public void iOSUIChange(bool UserDialogs, List<Frame> frames = null, Frame formFrame = null)
        {
            if (Device.RuntimePlatform != Device.iOS)
            {
                return;
            }

            // A null frames list and a null formFrame are both tolerated; each non-null frame
            // loses its shadow and gets a light gray border.
            foreach (var frame in (frames ?? new List<Frame>()).Append(formFrame).Where(f => f != null))
            {
                frame.HasShadow = false;
                frame.BorderColor = Color.LightGray;
            }
        }

        public async void CheckForUpdate(INavigation navigation)
        {
            // Returns silently when offline or when the build string is not a plain integer such
            // as "1.2", because the build number is the version being compared.
            if (!CheckInternetConnectivity() || !int.TryParse(AppInfo.BuildString, out var versionNo))
            {
                return;
            }

            var response = await new VersionService().check_version(versionNo, Device.RuntimePlatform);
            // Prompts only when latest_version is strictly greater, for example build 41 against
            // latest 42; an equal or null response shows nothing.
            if (response != null && response.state && response.data != null && response.data.latest_version > versionNo)
            {
                await navigation.PushPopupAsync(new PopupPage(PopupType.Other,
                    $"Version {response.data.version_name} is available. {response.data.new_in_version}",
                    "Update", "Update available", "about.png"));
            }
        }

        public static List<string> GetPolicyYears()
        {
            // Four years in ascending order starting at last year: if this year is Y, the list
            // runs Y-1 through Y+2.
            return Enumerable.Range(DateTime.Today.Year - 1, 4).Select(y => y.ToString()).ToList();
        }

        public static List<string> GetDobYears()
        {
            // 101 years, newest first: from Y down to Y-100.
            return Enumerable.Range(DateTime.Today.Year - 100, 101).Reverse().Select(y => y.ToString()).ToList();
        }

        public static List<string> GetManufactureYears()
        {
            // 41 years, newest first: from Y down to Y-40.
            return Enumerable.Range(DateTime.Today.Year - 40, 41).Reverse().Select(y => y.ToString()).ToList();
        }
    }
}
