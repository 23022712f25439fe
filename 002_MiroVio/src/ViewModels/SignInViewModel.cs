/*
 * View model behind the sign-in, code-verification and password-reset screens, built on
 * SigninService calls and on storing the signed-in user's profile. Sign-in runs through
 * SignInCommand, which validates SignInData and then calls Post. Post fetches a token into
 * SSignedin, loads the user with that token, and copies the profile into Settings and then
 * LocalCache before replacing the app's main page with a dashboard. Verification and resending a
 * code reuse the token held in SSignedin on the same instance, so they depend on an earlier Post
 * or an assignment to SSignedin. CountDown drives the Timer text and CanRequestCode, and stops
 * early once IsVerifying becomes true.
 */
using Acr.UserDialogs;
using FluentValidation;
using FluentValidation.Results;
using MiroVio.Enums;
using MiroVio.ViewModels;
using MiroVio.Models;
using MiroVio.Models.ApiModels;
using MiroVio.Models.Enums;
using MiroVio.Services;
using MiroVio.Validation;
using MiroVio.Views;
using MiroVio.Views.Menus;
using MiroVio.Views.iOSPages;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MiroVio.ViewModels
{
    public class SignInViewModel : BaseViewModel
    {
        private bool _isBusy;
        /// <summary>
        /// Inverse of IsBusy for bindings; it has no setter, so it refreshes only because the
        /// IsBusy setter also raises NotIsBusy.
        /// </summary>
        public bool NotIsBusy
        {
            get { return !IsBusy; }
        }

        /// <summary>
        /// Inverse of IsVeryfing; like NotIsBusy, it is refreshed only by the IsVeryfing setter
        /// raising NotIsVeryfing.
        /// </summary>
        public bool NotIsVeryfing
        {
            get { return !IsVeryfing; }
        }
        /// <summary>
        /// The single credential object the view binds to through SignInData; Post and
        /// ExecuteVerifyCommand write grant_type and code onto it before sending it, and those
        /// values stay on it afterwards.
        /// </summary>
        SignInData _signInData = new SignInData();
        ReturnUserData _userData = new ReturnUserData();
        /// <summary>
        /// ResetPassword reads this; a null or empty value shows a toast instead of sending a
        /// request.
        /// </summary>
        public string ResetEmail { get; set; }

        private Command _signInCommand;
        private Command _verifyCommand;
        private bool _isVeryfing;
        private Command _resendCommand;
        private Command _resetPassCommand;
        private PassResetResponse _passReset;
        /// <summary>
        /// Built in the constructor around Post directly, so invoking it skips the validator that
        /// SignInCommand applies.
        /// </summary>
        public System.Windows.Input.ICommand PostCommand { get; set; }
        public PassResetResponse PassReset
        {
            get
            {
                return _passReset;
            }
            set
            {
                _passReset = value;
                OnPropertyChanged("PassReset");
            }
        }

        /// <summary>
        /// Result of the last GetToken call; ExecuteVerifyCommand and ResendVerCode send its
        /// access_token, so on a fresh instance they send whatever a new ReturnTokenData holds.
        /// </summary>
        private ReturnTokenData _sSignedin = new ReturnTokenData();
        public ReturnTokenData SSignedin
        {
            get
            {
                return _sSignedin;
            }
            set
            {
                _sSignedin = value;
                OnPropertyChanged("SSignedin");
            }
        }
        /// <summary>
        /// Raises NotIsBusy as well as IsBusy so that bindings to the inverse update together.
        /// </summary>
        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                OnPropertyChanged("IsBusy");
                OnPropertyChanged("NotIsBusy");
            }
        }
        public bool IsVeryfing
        {
            get { return _isVeryfing; }
            set
            {
                _isVeryfing = value;
                OnPropertyChanged("IsVeryfing");
                OnPropertyChanged("NotIsVeryfing");
            }
        }
        public SignInData SignInData
        {
            get
            {
                return _signInData;
            }
            set
            {
                _signInData = value;
                OnPropertyChanged("SignInData");
            }
        }
        public ReturnUserData UserData
        {
            get
            {
                return _userData;
            }
            set
            {
                _userData = value;
                OnPropertyChanged("UserData");
            }
        }

        public PostVerifyReturnJson<SignInData> _verify = new PostVerifyReturnJson<SignInData>();
        public PostVerifyReturnJson<SignInData> Verify
        {
            get
            {
                return _verify;
            }
            set
            {
                _verify = value;
                OnPropertyChanged("Verify");
            }
        }
        public VerifyCode _verifyCode = new VerifyCode();
        public VerifyCode VerifyCode
        {
            get
            {
                return _verifyCode;
            }
            set
            {
                _verifyCode = value;
                OnPropertyChanged("VerifyCode");
            }
        }
        /// <summary>
        /// Each command is created on first read and cached in its field, so repeated reads by
        /// bindings share one instance.
        /// </summary>
        public Command VerifyCommand
        {
            get { return _verifyCommand ?? (_verifyCommand = new Command(async () => await ExecuteVerifyCommand())); }
        }

        public Command ResendCommand
        {
            get { return _resendCommand ?? (_resendCommand = new Command(async () => await ResendVerCode())); }
        }

        public Command ResetPassCommand
        {
            get { return _resetPassCommand ?? (_resetPassCommand = new Command(async () => await ResetPassword())); }
        }
        private string _timer;
        /// <summary>
        /// Seconds left, as text, written by the constructor and CountDown; it reads "30" at the
        /// start and "20" after the tenth one-second tick.
        /// </summary>
        public string Timer
        {
            get { return _timer; }
            set
            {
                _timer = value;
                OnPropertyChanged("Timer");
            }
        }
        private string _currTimerValue;
        /// <summary>
        /// Starts as "00" on the verification page and copies Timer only from the first tick on, so
        /// it still shows "00" during the initial five-second wait.
        /// </summary>
        public string CurrTimerValue
        {
            get { return _currTimerValue; }
            set
            {
                _currTimerValue = value;
                OnPropertyChanged("CurrTimerValue");
            }
        }

        private bool _isVerifying;
        /// <summary>
        /// Separate from IsVeryfing: ExecuteVerifyCommand sets this flag while a check is running,
        /// and CountDown ends its loop when it is true.
        /// </summary>
        public bool IsVerifying
        {
            get { return _isVerifying; }
            set
            {
                _isVerifying = value;
                OnPropertyChanged("IsVerifying");
            }
        }

        private bool _canRequestCode;
        /// <summary>
        /// False while a countdown runs; CountDown sets it true when it ends, and ResendVerCode
        /// sets it true again when a resend fails so the user can retry.
        /// </summary>
        public bool CanRequestCode
        {
            get { return _canRequestCode; }
            set
            {
                _canRequestCode = value;
                OnPropertyChanged("CanRequestCode");
            }
        }

        private string _otp;
        /// <summary>
        /// Code the user typed; ExecuteVerifyCommand reads the field and puts it on
        /// SignInData.code.
        /// </summary>
        public string Otp
        {
            get { return _otp; }
            set { _otp = value; OnPropertyChanged("Otp"); }
        } 

        /// <summary>
        /// Any page value other than "Verification" leaves the timer fields unset and starts no
        /// countdown. The verification page starts one at construction, so requesting a code stays
        /// off for about 35 seconds.
        /// </summary>
        public SignInViewModel(INavigation navigation, string page = null)
        {
            this.Validator = new SignInValidator();
            _navigation = navigation;
            this.PostCommand = new Command(this.Post);

            if (page == "Verification")
            {
                CanRequestCode = false;
                Timer = "30";
                CurrTimerValue = "00";
                // CountDown is async void and not awaited, so the constructor returns at once
                // while the countdown keeps running.
                CountDown();
            }
        }
       
        public Command SignInCommand
        {
            get { return _signInCommand ?? (_signInCommand = new Command(async () => await ExecuteSignInCommand())); }
        }

        /// <summary>
        /// Only a valid SignInData reaches Post. Otherwise each failure is shown in turn as a
        /// three-second toast, spaced 1.5 seconds apart, so three failures take about 4.5 seconds
        /// to show.
        /// </summary>
        protected async Task ExecuteSignInCommand()
        {
             ValidationResult results = Validator.Validate(_signInData);           
             if (results.IsValid)
             {
                // Post is async void and not awaited, so this task completes at Post's first
                // await, not when sign-in ends; Post handles its own errors.
                Post();                               
             }
             else
             {
                foreach (ValidationFailure failure in results.Errors)
                {
                    UserDialogs.Instance.Toast(failure.ErrorMessage, TimeSpan.FromSeconds(3));

                    await Task.Delay(TimeSpan.FromSeconds(1.5));
                }
             }
        }

        /// <summary>
        /// Gets a token, then the user record with that token. It stores the profile and swaps the
        /// main page on success; every failure closes the loading dialog and shows a popup.
        /// </summary>
        public async void Post()
        {
            try {
                // With no connectivity no loading dialog is shown, so that branch only pushes the
                // NoInternet popup and needs no HideLoading.
                if (Utilities.Instance.CheckInternetConnectivity())
                {
                    UserDialogs.Instance.ShowLoading(Constants.Loading);
                    SigninService signinServ = new SigninService();
                    // GetToken receives the credentials with grant_type set to "password"; the
                    // value stays on _signInData for later calls that reuse the object.
                    _signInData.grant_type = "password";
                    SSignedin = await signinServ.GetToken(_signInData);
                                     
                    // Only a token result whose state is true goes on to LogIn, which is passed
                    // the new access_token.
                    if (SSignedin.state)
                    {
                        UserData = await signinServ.LogIn(_signInData, SSignedin.access_token);

                        // A null UserData or an empty id counts as user not found. A null id
                        // throws here instead, and the catch block shows the general error.
                        if (UserData != null && UserData.id.Length > 0)
                        {
                            // Settings is filled first and LocalCache is then copied from
                            // Settings, so both hold the same values. FullName joins the names
                            // with one space: first "A" and last "B" give "A B".
                            Settings.UserId = UserData.uuid;
                            Settings.Id = UserData.id;
                            Settings.Email = UserData.email;
                            Settings.CNumber = UserData.phoneNumber;
                            Settings.UserName = UserData.userName;
                            Settings.Password = _signInData.password;

                            Settings.DOB = UserData.birthDate;
                            Settings.FirstName = UserData.firstName;
                            Settings.LastName = UserData.lastName;
                            // The stored AccessToken is the one from GetToken, and SessionId takes
                            // the same value as Id.
                            Settings.AccessToken = SSignedin.access_token;
                            Settings.SessionId = UserData.id;
                            Settings.Occupation = UserData.occupation;
                            Settings.PAddress = UserData.address;
                            Settings.Gender = UserData.gender;
                            Settings.FullName = UserData.firstName + " " + UserData.lastName;
                            Settings.UserChannel = UserData.channel;
                            Settings.UserBranch = UserData.branch;
                            Settings.AgencyCode = UserData.agencyCode;
                            LocalCache.Instance.UserId = Settings.UserId;
                            LocalCache.Instance.Id = Settings.Id;
                            LocalCache.Instance.UserEmail = Settings.Email;
                            LocalCache.Instance.UserName = Settings.UserName;
                            LocalCache.Instance.FullName = Settings.FullName;
                            LocalCache.Instance.UserTel = Settings.CNumber;
                            LocalCache.Instance.DOB = Settings.DOB;
                            LocalCache.Instance.FName = Settings.FirstName;
                            LocalCache.Instance.LName = Settings.LastName;
                            LocalCache.Instance.AccessToken = Settings.AccessToken;
                            LocalCache.Instance.SessionId = Settings.SessionId;
                            LocalCache.Instance.Occupation = Settings.Occupation;
                            LocalCache.Instance.PAddress = Settings.PAddress;
                            LocalCache.Instance.Gender = Settings.Gender;
                            LocalCache.Instance.UserBranch = Settings.UserBranch;
                            LocalCache.Instance.Password = Settings.Password;
                            LocalCache.Instance.AgencyCode = Settings.AgencyCode;
                            LocalCache.Instance.UserChannel = Settings.UserChannel;
                            // The profile picture goes only to LocalCache; Settings does not keep
                            // it.
                            LocalCache.Instance.UserImgUrl = UserData.profilePicture;
                            LocalCache.Instance.LoginStatus = true;

                            // The loading dialog is closed before the main page is replaced.
                            UserDialogs.Instance.HideLoading();

                            // On iOS the dashboard is wrapped in a NavigationPage and the toast
                            // follows the page swap. Elsewhere the toast comes first and the menu
                            // master page becomes the main page.
                            if (Device.RuntimePlatform == "iOS")
                            {
                                Application.Current.MainPage = new NavigationPage(new iOSDashboardPage());
                                UserDialogs.Instance.Toast("Login successful, welcome to your dashboard.", TimeSpan.FromSeconds(2));
                            }
                            else
                            {
                                UserDialogs.Instance.Toast("Login successful, welcome to your dashboard.", TimeSpan.FromSeconds(2));
                                Application.Current.MainPage = new DashboardPageMenuMaster();
                            }
                        }
                        else
                        {
                            UserDialogs.Instance.HideLoading();
                            await _navigation.PushPopupAsync(new PopupPage(PopupType.Error, SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.UserNotFound)));
                        }
                    }
                    else
                    {
                        UserDialogs.Instance.HideLoading();
                        // Any exception value other than OtherError, NoUserError included, shows
                        // the user-not-found message; only OtherError shows the general error.
                        switch (SSignedin.exception)
                        {
                            case LoginStateEx.NoUserError:
                                await _navigation.PushPopupAsync(new PopupPage(PopupType.Error, SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.UserNotFound)));
                                break;
                            case LoginStateEx.OtherError:
                                await _navigation.PushPopupAsync(new PopupPage(PopupType.Error, SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.GeneralError)));
                                break;
                            default:
                                await _navigation.PushPopupAsync(new PopupPage(PopupType.Error, SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.UserNotFound)));
                                break;
                        }
                    }
                }
                else
                {
                    await _navigation.PushPopupAsync(new PopupPage(PopupType.NoInternet));
                }
            }
            catch (Exception ex)
            {
                // Any exception from the calls above closes the loading dialog, which may already
                // be closed, and shows the general error popup.
                UserDialogs.Instance.HideLoading();
                await _navigation.PushPopupAsync(new PopupPage(PopupType.Error, SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.GeneralError)));
            }
        }
        
        /// <summary>
        /// Checks the typed code, confirms it through Verify with the token in SSignedin, and on
        /// success loads the user and stores the profile the same way Post does.
        /// </summary>
        public async Task ExecuteVerifyCommand()
        {
            try
            {
                // An empty or null code only shows a toast; nothing is sent and IsVerifying is
                // left unchanged.
                if (!string.IsNullOrEmpty(_otp))
                {
                    if (Utilities.Instance.CheckInternetConnectivity())
                    {
                        // Setting this makes a running CountDown stop at its next one-second tick,
                        // after which CanRequestCode becomes true.
                        IsVerifying = true;
                        SigninService signinServ = new SigninService();
                        UserDialogs.Instance.ShowLoading("Verifying...");
                        _signInData.userName = SignInData.userName;
                        _signInData.password = SignInData.password;
                        // The typed code travels on the same SignInData object that is sent to
                        // Verify and then to LogIn.
                        _signInData.code = _otp;
                        Verify = await signinServ.Verify(_signInData, SSignedin.access_token);
                        if (Verify.state)
                        {
                            UserData = await signinServ.LogIn(_signInData, SSignedin.access_token);

                            // When UserData is null or its id is empty, an error popup is shown
                            // and PopModalAsync then leaves the modal page currently on top.
                            if (UserData != null && UserData.id != "")
                            {
                                // These are the same Settings-then-LocalCache copies as in Post,
                                // so a field added to one block also needs adding to the other to
                                // keep both sign-in routes alike.
                                Settings.UserId = UserData.uuid;
                                Settings.Id = UserData.id;
                                Settings.Email = UserData.email;
                                Settings.CNumber = UserData.phoneNumber;
                                Settings.UserName = UserData.userName;
                                Settings.Password = _signInData.password;

                                Settings.DOB = UserData.birthDate;
                                Settings.FirstName = UserData.firstName;
                                Settings.LastName = UserData.lastName;
                                Settings.AccessToken = SSignedin.access_token;
                                Settings.SessionId = UserData.id;
                                Settings.Occupation = UserData.occupation;
                                Settings.PAddress = UserData.address;
                                Settings.Gender = UserData.gender;
                                Settings.FullName = UserData.firstName + " " + UserData.lastName;
                                Settings.UserChannel = UserData.channel;
                                Settings.UserBranch = UserData.branch;
                                Settings.AgencyCode = UserData.agencyCode;

                                LocalCache.Instance.UserId = Settings.UserId;
                                LocalCache.Instance.Id = Settings.Id;
                                LocalCache.Instance.UserEmail = Settings.Email;
                                LocalCache.Instance.UserName = Settings.UserName;
                                LocalCache.Instance.FullName = Settings.FullName;
                                LocalCache.Instance.UserTel = Settings.CNumber;
                                LocalCache.Instance.DOB = Settings.DOB;
                                LocalCache.Instance.FName = Settings.FirstName;
                                LocalCache.Instance.LName = Settings.LastName;
                                LocalCache.Instance.AccessToken = Settings.AccessToken;
                                LocalCache.Instance.SessionId = Settings.SessionId;
                                LocalCache.Instance.Occupation = Settings.Occupation;
                                LocalCache.Instance.PAddress = Settings.PAddress;
                                LocalCache.Instance.Gender = Settings.Gender;
                                LocalCache.Instance.UserBranch = Settings.UserBranch;
                                LocalCache.Instance.Password = Settings.Password;
                                LocalCache.Instance.AgencyCode = Settings.AgencyCode;
                                LocalCache.Instance.UserChannel = Settings.UserChannel;
                                LocalCache.Instance.UserImgUrl = UserData.profilePicture;
                                LocalCache.Instance.LoginStatus = true;

                                UserDialogs.Instance.HideLoading();
                                // Every path after IsVerifying was set true clears it again: this
                                // success path, both failure branches and the catch block.
                                IsVerifying = false;

                                if (Device.RuntimePlatform == "iOS")
                                {
                                    Application.Current.MainPage = new NavigationPage(new iOSDashboardPage());
                                    UserDialogs.Instance.Toast("Login successful, welcome to your dashboard.", TimeSpan.FromSeconds(2));
                                }
                                else
                                {
                                    UserDialogs.Instance.Toast("Login successful, welcome to your dashboard.", TimeSpan.FromSeconds(2));
                                    Application.Current.MainPage = new DashboardPageMenuMaster();
                                }
                            }
                            else
                            {
                                IsVerifying = false;
                                UserDialogs.Instance.HideLoading();
                                await _navigation.PushPopupAsync(new PopupPage(PopupType.Error, $"There seems to be a problem. Please try again ."));
                                await _navigation.PopModalAsync();
                            }

                        }
                        else
                        {
                            // A failed verification keeps the current page open so the user can
                            // enter the code again.
                            IsVerifying = false;
                            UserDialogs.Instance.HideLoading();

                            await _navigation.PushPopupAsync(new PopupPage(PopupType.Error, $"Verification failed. Please try again."));
                        }
                    }
                    else
                    {
                        await _navigation.PushPopupAsync(new PopupPage(PopupType.NoInternet));
                    }
                }
                else
                {
                    UserDialogs.Instance.Toast($"Please enter the code.");
                }
            } 
            catch (Exception ex)
            {
                // The loading dialog is closed even if the exception came before it opened;
                // IsVerifying is reset last so the countdown check sees the final state.
                UserDialogs.Instance.HideLoading();
                await _navigation.PushPopupAsync(new PopupPage(PopupType.Error, SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.GeneralError)));
                IsVerifying = false;
            }
        }
        /// <summary>
        /// Requests a new code through TwoFactor with the stored credentials and token. No
        /// connectivity check runs first.
        /// </summary>
        public async Task ResendVerCode()
        {
            try
            {
                UserDialogs.Instance.ShowLoading($"Resending code...");
                var signinServ = new SigninService();
                string VerCode = await signinServ.TwoFactor(_signInData, SSignedin.access_token);

                // An empty string counts as failure. Any other result shows the toast, turns
                // requests off and starts a new countdown.
                if (VerCode != string.Empty)
                {
                    UserDialogs.Instance.HideLoading();

                    UserDialogs.Instance.Toast("A new code has been sent.", TimeSpan.FromSeconds(3));

                    CanRequestCode = false;
                    // CountDown is not awaited. It turns requests back on after about 35 seconds,
                    // or sooner if IsVerifying cuts the loop short.
                    CountDown();
                }
                else {
                    UserDialogs.Instance.HideLoading();
                    await _navigation.PushPopupAsync(new PopupPage(PopupType.Error, SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.GeneralError)));
                    // After a failed resend, requesting is allowed again at once, with no
                    // countdown.
                    CanRequestCode = true;
                }
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
                await _navigation.PushPopupAsync(new PopupPage(PopupType.Error, SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.GeneralError)));
                CanRequestCode = true;
            }
        }

        /// <summary>
        /// Checks connectivity, then that ResetEmail is not empty, before sending it. The response
        /// is kept in PassReset, whose state decides which popup follows.
        /// </summary>
        public async Task ResetPassword()
        {
            try
            {
                if (Utilities.Instance.CheckInternetConnectivity())
                {
                    if (!string.IsNullOrEmpty(ResetEmail))
                    {
                        UserDialogs.Instance.ShowLoading(Constants.Loading);

                        PassReset = await new SigninService().ResetPassword(ResetEmail);

                        if (PassReset.state)
                        {
                            UserDialogs.Instance.HideLoading();
                            // The topmost popup is closed first, so the success popup replaces it
                            // instead of stacking over it.
                            await _navigation.PopPopupAsync();
                            await _navigation.PushPopupAsync(new PopupPage(PopupType.Success, $"Please check your email/phone for password reset instructions."));
                        }
                        else
                        {
                            // On failure the open popup stays, and the error popup stacks over it
                            // so the entry can be corrected.
                            UserDialogs.Instance.HideLoading();
                            await _navigation.PushPopupAsync(new PopupPage(PopupType.Error, $"An error occured. Please try again and ensure you have entered a valid, registered email address or phone number."));
                        }
                    }
                    else
                    {
                        UserDialogs.Instance.Toast("Please enter your email or phone number.");
                    }
                }
                else
                {
                    await _navigation.PushPopupAsync(new PopupPage(PopupType.NoInternet));
                }
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
                await _navigation.PushPopupAsync(new PopupPage(PopupType.Error, SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.GeneralError)));
            }
        }
        /// <summary>
        /// Waits five seconds, then ticks once a second for up to 30 ticks. Each tick counts
        /// maxTime down from 30 and writes it to Timer and CurrTimerValue, so after tick 30, about
        /// 35 seconds in, both read "0".
        /// </summary>
        public async void CountDown()
        {
            int maxTime = 30;
            Timer = "30";

            await Task.Delay(5000);
            for (int i = 0; i < 30; i++)
            {
                
                await Task.Delay(1000);
                // IsVerifying is checked after each delay, so a verification that starts stops the
                // countdown within a second, without another Timer update.
                if (IsVerifying) break;
               
                maxTime--;
                Timer = maxTime.ToString();
                CurrTimerValue = Timer;
            }
            // Reached both when the loop runs out and when IsVerifying breaks it, so requesting a
            // new code is allowed in either case.
            CanRequestCode = true;
        }
    }
}
