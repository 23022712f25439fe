/*
 * Holds the state for a policies screen: the user's policies and quote headers, visibility flags
 * for the list and empty states, and the empty-state text and image. Only SelectedPolicy and
 * IsRefreshing raise PropertyChanged. The other members are plain auto-properties, so a binding
 * reads them without any change notification.
 */
using System.Collections.Generic;
using System.Windows.Input;
using MiroVio.Models.Entities;
using Xamarin.Forms;

namespace MiroVio.ViewModels
{
    public class PoliciesViewModel : BaseViewModel
    {
        private INS_POLICY_HEAD _selectedPolicy;
        private bool _isRefreshing;

        public PoliciesViewModel(INavigation navigation)
        {
            _navigation = navigation;
        }

        /// <summary>
        /// Nothing in this class fills Policies, InsQuoteHeaders or RefreshPolicyCommand; they stay
        /// null until set from outside.
        /// </summary>
        public IEnumerable<INS_POLICY_HEAD> Policies { get; set; }

        public bool PoliciesIsVisible { get; set; }

        public bool NoPoliciesIsVisible { get; set; }

        /// <summary>
        /// Default empty-state message and its reload image.
        /// </summary>
        public string PolText { get; set; } = "You do not have any policies yet. Tap to reload";

        public string ImageSource { get; set; } = "reload.png";

        public ICommand RefreshPolicyCommand { get; set; }

        public IEnumerable<INS_QUOTE_HEADER> InsQuoteHeaders { get; set; }

        public bool QuotesIsVisible { get; set; }

        public bool IsBusy { get; set; }

        public bool IsSeen { get; set; }

        /// <summary>
        /// Raises a change notification so a list's selection binding sees assignments made in
        /// code.
        /// </summary>
        public INS_POLICY_HEAD SelectedPolicy
        {
            get { return _selectedPolicy; }
            set { _selectedPolicy = value; OnPropertyChanged(nameof(SelectedPolicy)); }
        }

        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set { _isRefreshing = value; OnPropertyChanged(nameof(IsRefreshing)); }
        }
    }
}
