/*
 * Backs a feedback form. SubmitCommand runs one submit pass: it validates the bound Feedback,
 * checks connectivity, then sends it through FeedbackService, and reports the result in a popup.
 * _navigation and Validator come from BaseViewModel. The constructor sets both before any submit
 * can use them.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using FluentValidation.Results;
using MiroVio.Enums;
using MiroVio.Models.ApiModels;
using MiroVio.Services;
using MiroVio.Validation;
using MiroVio.Views;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;

namespace MiroVio.ViewModels
{
    public class FeedbackViewModel : BaseViewModel
    {
        private Feedback _feedback = new Feedback();
        private Command _submitCommand;

        public FeedbackViewModel(INavigation navigation)
        {
            _navigation = navigation;
            Validator = new FeedbackPageValidator();
        }

        public Feedback Feedback
        {
            get { return _feedback; }
            set { _feedback = value; OnPropertyChanged(nameof(Feedback)); }
        }

        public Command SubmitCommand
        {
            // Built on first read and then kept, so every binding gets the same command instance.
            get { return _submitCommand ?? (_submitCommand = new Command(async () => await ExecuteSubmitCommand())); }
        }

        protected async Task ExecuteSubmitCommand()
        {
            // Reads the field behind Feedback, so an object assigned through the property is the
            // one that gets checked and sent.
            ValidationResult results = Validator.Validate(_feedback);
            if (!results.IsValid)
            {
                // Each error gets a 3-second toast, with a 1-second pause after it. Three errors
                // hold the method for about three seconds, and then it returns without sending.
                foreach (var error in results.Errors)
                {
                    UserDialogs.Instance.Toast(error.ErrorMessage, TimeSpan.FromSeconds(3));
                    await Task.Delay(1000);
                }
                return;
            }

            // Connectivity is checked only after validation passes, so a user who is offline still
            // sees field errors first.
            if (!Utilities.Instance.CheckInternetConnectivity())
            {
                await _navigation.PushPopupAsync(new PopupPage(PopupType.NoInternet));
                return;
            }

            UserDialogs.Instance.ShowLoading(Constants.Loading);
            var response = await new FeedbackService().save_feedback(_feedback);
            UserDialogs.Instance.HideLoading();

            // A null response and a response whose state is false both go to the error popup. The
            // server's message is preferred, and the general error text covers the null case.
            if (response != null && response.state)
            {
                await _navigation.PushPopupAsync(new PopupPage(PopupType.Success, response.message));
            }
            else
            {
                await _navigation.PushPopupAsync(new PopupPage(PopupType.Error, response?.message ?? SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.GeneralError)));
            }
        }
    }
}
