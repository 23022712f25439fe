/*
 * Loads the payment history for the cached user id and exposes the list plus the flags, text and
 * image that switch the page between the list, a busy state and a message panel. The constructor
 * reuses payments already held in LocalCache and fetches through PolicyService only when none are
 * cached; RefreshCommand reruns that same loader. After a fetch with records, each record gets
 * platform styling and a formatted date, the list is sorted newest first and written back to
 * LocalCache for later instances. Offline, empty and failed loads set IsSeen and a message
 * instead.
 */
using MiroVio.Enums;
using MiroVio.Services;
using MiroVio.Views;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace MiroVio.ViewModels
{
    class TransactionHistoryViewModel : BaseViewModel
    {
        /// <summary>
        /// First a List from ToList, then replaced by the sorted sequence built from it.
        /// </summary>
        private IEnumerable<Models.Entities.INS_BILLING_REGISTER> _history;
        private bool _isBusy;
        /// <summary>
        /// Set true on every offline, empty or failed load and false when records are shown, so it
        /// marks when TransText and ImageSource describe the page state.
        /// </summary>
        private bool _isSeen;
        private bool _isRefreshing;

        public ICommand RefreshCommand
        {
            get
            {
                return _refreshCommand;
            }
            set
            {
                _refreshCommand = value;
                OnPropertyChanged(nameof(RefreshCommand));
            }
        }

        public bool IsRefreshing
        {
            get
            {
                return _isRefreshing;
            }
            set
            {
                _isRefreshing = value;
                OnPropertyChanged(nameof(IsRefreshing));
            }
        }
        public bool IsSeen
        {
            get
            {
                return _isSeen;
            }
            set
            {
                _isSeen = value;
                OnPropertyChanged(nameof(IsSeen));
            }

        }
        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }
            set
            {
                _isBusy = value;
                OnPropertyChanged(nameof(IsBusy));
            }
        }
        public IEnumerable<Models.Entities.INS_BILLING_REGISTER> History
        {
            get
            {
                return _history;
            }
            set
            {
                _history = value;
                OnPropertyChanged(nameof(History));
            }
        }

        private bool _paymentsIsVisible;

        public bool PaymentsIsVisible
        {
            get { return _paymentsIsVisible; }
            set { _paymentsIsVisible = value; OnPropertyChanged(nameof(PaymentsIsVisible)); }
        }



        private string _transText;

        public string TransText
        {
            get { return _transText; }
            set { _transText = value; OnPropertyChanged(nameof(TransText)); }
        }

        private string _imageSource;
        private ICommand _refreshCommand;

        public string ImageSource
        {
            get { return _imageSource; }
            set { _imageSource = value; OnPropertyChanged(nameof(ImageSource)); }
        }

        public TransactionHistoryViewModel(INavigation navigation)
        {
            _navigation = navigation;

            // Only a null cache triggers a load; InitializeDataAsync is async void, so the
            // constructor returns before the fetch completes and History fills in later through
            // change notification.
            if (LocalCache.Instance.Payments == null)
            {

                InitializeDataAsync();
            }
            else
            {
                History = LocalCache.Instance.Payments;
                IsSeen = false;
                PaymentsIsVisible = true;
            }

            // The command calls the same loader as the constructor, so a refresh also gets the
            // connectivity check and the NoInternet popup; the public Refresh method is a separate
            // path without that check.
            RefreshCommand = new Command(InitializeDataAsync);
        }

       
        /// <summary>
        /// async void lets no exception reach the caller, so every failure is caught here and
        /// turned into the reload message state.
        /// </summary>
        async void InitializeDataAsync()
        {
            try
            {
                // When offline, IsBusy is cleared and the reload text and image are set before the
                // popup is awaited, so the page already shows the reload state behind it.
                if (!Utilities.Instance.CheckInternetConnectivity())
                {
                    IsBusy = false;
                    TransText = "Tap to reload";
                    ImageSource = "reload.png";
                    IsSeen = true;
                    await _navigation.PushPopupAsync(new PopupPage(PopupType.NoInternet));
                }
                else
                {
                    IsSeen = false;
                    IsBusy = true;

                    // ToList makes Any and the foreach below work on one in-memory list.
                    History = (await PolicyService.PaymentHistory(LocalCache.Instance.UserId)).ToList();

                    IsBusy = false;

                    if (History.Any())
                    {
                        foreach (var h in History)
                        {
                            // Android cards get a shadow; iOS cards get no shadow and a fixed
                            // border colour; other platforms keep whatever the record already had.
                            switch (Device.RuntimePlatform)
                            {
                                case Device.Android:
                                    h.HasShadow = true;
                                    break;
                                case Device.iOS:
                                    h.HasShadow = false;
                                    h.BorderColor = Color.FromHex("#d3d3d3");
                                    break;
                                default:
                                    break;
                            }

                            // Month first, then day, then four-digit year; a null BR_CRTE_DATE
                            // leaves FormattedDate null.
                            h.FormattedDate = h.BR_CRTE_DATE?.ToString("MM/dd/yyyy");
                        }

                        // Sorting runs after the per-record edits; OrderByDescending is deferred,
                        // so History and the cache hold a query over the edited list, and records
                        // with a null date sort last.
                        History = History.OrderByDescending(h => h.BR_CRTE_DATE);
                        // Only a non-empty result is cached, so an empty history is fetched again
                        // by every new instance.
                        LocalCache.Instance.Payments = History;
                        IsSeen = false;
                        PaymentsIsVisible = true;

                    }
                    else
                    {
                        TransText = "No payments made yet";
                        ImageSource = "no_pay.png";
                        IsSeen = true;
                        PaymentsIsVisible = false;
                    }

                }
            }
            catch (Exception ex)
            {
                IsBusy = false;
                TransText = "Something went wrong. Tap to reload";
                ImageSource = "reload.png";
                IsSeen = true;
                PaymentsIsVisible = false;
            }
        }

        /// <summary>
        /// Same fetch and styling as InitializeDataAsync but with no connectivity check and no
        /// IsSeen reset beforehand; its empty and error paths set TransText but leave ImageSource
        /// as it was.
        /// </summary>
        public async void Refresh()
        {
            try
            {
                IsBusy = true;
                History = (await PolicyService.PaymentHistory(LocalCache.Instance.UserId)).ToList();

                IsBusy = false;

                if (History.Any())
                {
                    foreach (var h in History)
                    {
                        switch (Device.RuntimePlatform)
                        {
                            case Device.Android:
                                h.HasShadow = true;
                                break;
                            case Device.iOS:
                                h.HasShadow = false;
                                h.BorderColor = Color.FromHex("#d3d3d3");
                                break;
                            default:
                                break;
                        }

                        h.FormattedDate = h.BR_CRTE_DATE?.ToString("MM/dd/yyyy");
                    }

                    History = History.OrderByDescending(h => h.BR_CRTE_DATE);
                    LocalCache.Instance.Payments = History;
                    IsSeen = false;
                    PaymentsIsVisible = true;

                }
                else
                {
                    TransText = "No payments made yet";
                    IsSeen = true;
                    PaymentsIsVisible = false;
                }
            }
            catch (Exception ex)
            {
                IsBusy = false;
                TransText = "Something went wrong. Tap to reload";
                IsSeen = true;
                PaymentsIsVisible = false;
            }
        }
    }
}
