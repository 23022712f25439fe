/*
 * Offers the actions for one policy. Three commands open a browser tab at a document address
 * formed by appending the policy's PH_SYS_ID to a base URL from APIs. DetailsCommand opens a
 * details popup chosen by the first letter of PH_PRD_CODE.
 */
using System.Windows.Input;
using MiroVio.Models.Entities;
using MiroVio.Views;
using MiroVio.Views.PolicyDetailsPages;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;

namespace MiroVio.ViewModels
{
    public class PolicyOptionsViewModel : BaseViewModel
    {
        private readonly INS_POLICY_HEAD _policy;

        public PolicyOptionsViewModel(INavigation navigation, INS_POLICY_HEAD policy)
        {
            _navigation = navigation;
            _policy = policy;
            DetailsCommand = new Command(ShowDetails);
            // The schedule address depends on the product letter through ScheduleUrl; certificate
            // and receipt always use their fixed base URLs.
            ScheduleCommand = new Command(() => Utilities.Instance.OpenCustomBrowserTab(ScheduleUrl() + _policy.PH_SYS_ID));
            CertificateCommand = new Command(() => Utilities.Instance.OpenCustomBrowserTab(APIs.MotorCertUrl + _policy.PH_SYS_ID));
            ReceiptCommand = new Command(() => Utilities.Instance.OpenCustomBrowserTab(APIs.PrintReceiptUrl + _policy.PH_SYS_ID));
        }

        public ICommand DetailsCommand { get; }

        public ICommand ScheduleCommand { get; }

        public ICommand CertificateCommand { get; }

        public ICommand ReceiptCommand { get; }

        /// <summary>
        /// Picks the schedule base URL from the first character of the product code, e.g. "HP01"
        /// gives HomeScheduleUrl and "MP01" falls to MotorScheduleUrl. An empty code throws
        /// IndexOutOfRangeException.
        /// </summary>
        private string ScheduleUrl()
        {
            switch (_policy.PH_PRD_CODE[0])
            {
                case 'H':
                    return APIs.HomeScheduleUrl;
                case 'T':
                    return APIs.TravelScheduleUrl;
                case 'P':
                    return APIs.PAScheduleUrl;
                default:
                    return APIs.MotorScheduleUrl;
            }
        }

        /// <summary>
        /// Only codes starting with H or P open a page; any other code, such as one starting with T
        /// or M, does nothing.
        /// </summary>
        private async void ShowDetails()
        {
            if (_policy.PH_PRD_CODE.StartsWith("H"))
            {
                await _navigation.PushPopupAsync(new HomeDetailsPage(_policy));
            }
            else if (_policy.PH_PRD_CODE.StartsWith("P"))
            {
                // The PA details page takes no argument, so the policy is handed over through
                // Common.ExpandedPolicyDetails before the page is created.
                Common.ExpandedPolicyDetails = _policy;
                await _navigation.PushPopupAsync(new PaDetailsPage());
            }
        }
    }
}
