/*
 * Loads claims for display and caches them in LocalCache: admins get every claim, other channels
 * only the signed-in user's. The constructor starts a load immediately and RefreshClaimsCommand
 * repeats it. IsSeen, ImageSource and TransText drive a single placeholder that shows a reload
 * prompt when offline or after an error, and an empty-list message when no claims come back.
 * ClaimsIsVisible shows the list only when it has items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using MiroVio.Enums;
using MiroVio.Models.Entities;
using MiroVio.Services;
using MiroVio.Views;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;

namespace MiroVio.ViewModels
{
    public class AllClaimsViewModel : BaseViewModel
    {
        private IEnumerable<CLAIMS> _filedClaims;
        private bool _claimsIsVisible;
        private bool _isBusy;
        private bool _isSeen;
        private string _imageSource;
        private string _transText;

        public AllClaimsViewModel(INavigation navigation)
        {
            _navigation = navigation;
            RefreshClaimsCommand = new Command(LoadClaims);
            LoadClaims();
        }

        public ICommand RefreshClaimsCommand { get; }

        public IEnumerable<CLAIMS> FiledClaims
        {
            get { return _filedClaims; }
            set { _filedClaims = value; OnPropertyChanged(nameof(FiledClaims)); }
        }

        public bool ClaimsIsVisible
        {
            get { return _claimsIsVisible; }
            set { _claimsIsVisible = value; OnPropertyChanged(nameof(ClaimsIsVisible)); }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set { _isBusy = value; OnPropertyChanged(nameof(IsBusy)); }
        }

        public bool IsSeen
        {
            get { return _isSeen; }
            set { _isSeen = value; OnPropertyChanged(nameof(IsSeen)); }
        }

        public string ImageSource
        {
            get { return _imageSource; }
            set { _imageSource = value; OnPropertyChanged(nameof(ImageSource)); }
        }

        public string TransText
        {
            get { return _transText; }
            set { _transText = value; OnPropertyChanged(nameof(TransText)); }
        }

        /// <summary>
        /// Because this is async void, errors cannot reach the caller, so every failure is caught
        /// here and turned into the reload placeholder.
        /// </summary>
        private async void LoadClaims()
        {
            try
            {
                // Going offline exits before IsBusy is set, so no spinner appears; the placeholder
                // is set before the no-internet popup is pushed.
                if (!Utilities.Instance.CheckInternetConnectivity())
                {
                    TransText = "Tap to reload";
                    ImageSource = "reload.png";
                    IsSeen = true;
                    await _navigation.PushPopupAsync(new PopupPage(PopupType.NoInternet));
                    return;
                }
                IsSeen = false;
                IsBusy = true;
                // For non-admins a null UserId makes .Value throw, which lands in the catch and
                // shows the error placeholder.
                var claims = LocalCache.Instance.UserChannel == Channel.Admin ? (await ClaimsService.GetAllClaims()).ToList() : (await ClaimsService.GetClaims(LocalCache.Instance.UserId.Value)).ToList();
                IsBusy = false;
                foreach (var claim in claims)
                {
                    // Shadow on Android and a light gray border on iOS; FormattedDate uses the
                    // current culture's short date pattern.
                    claim.HasShadow = Device.RuntimePlatform == Device.Android;
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        claim.BorderColor = Color.FromHex("#d3d3d3");
                    }
                    claim.FormattedDate = claim.CLAIM_DATE.ToString("d");
                }
                FiledClaims = claims;
                LocalCache.Instance.Claims = claims;
                ClaimsIsVisible = claims.Any();
                // The empty-list text is set on every successful load but is only visible when
                // IsSeen is true, which means no claims were returned.
                TransText = "You have not filed any claims yet";
                ImageSource = "claims_blue.png";
                IsSeen = !claims.Any();
            }
            catch (Exception)
            {
                IsBusy = false;
                TransText = "Something went wrong. Tap to reload";
                ImageSource = "reload.png";
                IsSeen = true;
                ClaimsIsVisible = false;
            }
        }
    }
}
