/*
 * Shows policy details in a success popup and handles its confirm button. Each detail property
 * raises a change notification so bound views refresh, and OkCommand runs Ok. Ok closes this
 * popup, and if a policy number was set it then opens a payment summary popup with the stored
 * details.
 */
using MiroVio.Views.PaymentPages;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MiroVio.ViewModels
{
    public class SuccessPopupViewModel : BaseViewModel
    {
        /// <summary>
        /// Ok reads these five backing fields directly, so the summary page receives whatever was
        /// last set through the properties.
        /// </summary>
        private string _policyNumber;
        private string _customerName;
        private string _premium;
        private string _policyName;
        private string _maturityDate;

        public SuccessPopupViewModel(INavigation navigation)
        {
            _navigation = navigation;
        }

        public string PolicyNumber
        {
            get => _policyNumber;
            set
            {
                _policyNumber = value;
                OnPropertyChanged(nameof(PolicyNumber));
            }
        }

        public string CustomerName
        {
            get => _customerName;
            set
            {
                _customerName = value;
                OnPropertyChanged(nameof(CustomerName));
            }
        }

        public string Premium
        {
            get => _premium;
            set
            {
                _premium = value;
                OnPropertyChanged(nameof(Premium));
            }
        }

        public string PolicyName
        {
            get => _policyName;
            set
            {
                _policyName = value;
                OnPropertyChanged(nameof(PolicyName));
            }
        }

        public string MaturityDate
        {
            get => _maturityDate;
            set
            {
                _maturityDate = value;
                OnPropertyChanged(nameof(MaturityDate));
            }
        }

        private Command _okCommand;
        public Command OkCommand
        {
            get
            {
                // The command is created on first access and cached, so every binding gets the
                // same Command instance.
                return _okCommand ??= new Command(async () =>
                {
                    await Ok();
                });
            }
        }

        /// <summary>
        /// Any exception from closing or opening a popup is caught and ignored, so this method
        /// never throws to the command that awaits it.
        /// </summary>
        public async Task Ok()
        {
            try
            {
                // A null or empty policy number only closes the popup. Otherwise the close comes
                // first and the summary is pushed after it, so the summary does not open on top of
                // this popup.
                if (String.IsNullOrEmpty(_policyNumber))
                {
                    await Navigation.PopPopupAsync();
                }
                else
                {
                    await Navigation.PopPopupAsync();
                    // The summary page takes its arguments in the order number, customer name,
                    // maturity date, premium, policy name, not in the order the fields are
                    // declared.
                    await _navigation.PushPopupAsync(new PaymentSummaryPage(_policyNumber, _customerName, _maturityDate, _premium, _policyName));
                }
            }
            catch (Exception)
            {
            }
        }

    }
}
