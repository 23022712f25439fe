/*
 * Drives account sign-up and profile update for a form bound to SignupData. Sign-up validates the
 * form, then Post normalises fields, registers the account, requests a password-grant token with
 * the new credentials and logs in to fetch the user record. When the form had an email, it stores
 * the session in Settings and LocalCache after the user acknowledges an email-confirmation alert.
 * When there was no email, it requests a two-factor code and opens the verification page instead.
 * UpdateProfile validates the same object, fills identity fields from LocalCache, sends it with a
 * token and mirrors the saved fields into Settings and LocalCache.
 */
using Acr.UserDialogs;
using FluentValidation.Results;
using MiroVio.Enums;
using MiroVio.Models.ApiModels;
using MiroVio.Services;
using MiroVio.Validation;
using MiroVio.Views;
using MiroVio.Views.iOSPages;
using MiroVio.Views.Menus;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace MiroVio.ViewModels
{
    public class SignUpViewModel : BaseViewModel
    {

        /// <summary>
        /// Validator checks _signupData in both ExecuteSignUpCommand and UpdateProfile. PostCommand
        /// is bound straight to Post, so it runs registration without that validation step.
        /// </summary>
        public SignUpViewModel(INavigation navigation)
        {
            Validator = new SignupPageValidator();
            _navigation = navigation;
            PostCommand = new Command(Post);
        }

        private bool _isBusy;
        private PostUserReturnJson<ReturnUserData> _sSignedup;
        private Command _cancelLoginCommand;
        /// <summary>
        /// These are the picker values. Post and UpdateProfile map "Male" or "M" to "M" and every
        /// other value, including null, to "F".
        /// </summary>
        public List<string> Gender { get; } = new List<string> { "Male", "Female" };

        /// <summary>
        /// This is the single object the form edits, the validator checks, and both Register and
        /// Update receive. Post and UpdateProfile write normalised values back into it, so after a
        /// call gender holds "M" or "F" rather than "Male".
        /// </summary>
        private ReturnUserData _signupData = new ReturnUserData();
        public ReturnUserData SignupData
        {
            get => _signupData;
            set
            {
                _signupData = value;
                OnPropertyChanged(nameof(SignupData));
            }
        }

        private Command _signUpCommand;
        public PostUserReturnJson<ReturnUserData> SSignedup
        {
            get => _sSignedup;
            set
            {
                _sSignedup = value;
                OnPropertyChanged(nameof(SSignedup));
            }
        }


        private ReturnTokenData _sSignedIn;
        public ReturnTokenData SSignedIn
        {
            get => _sSignedIn;
            set
            {
                _sSignedIn = value;
                OnPropertyChanged(nameof(SSignedIn));
            }
        }


        private ReturnUserData _userData = new ReturnUserData();
        public ReturnUserData UserData
        {
            get => _userData;
            set
            {
                _userData = value;
                OnPropertyChanged(nameof(UserData));
            }
        }

        /// <summary>
        /// Post fills this from the registered username and password. The same object is then
        /// passed to GetToken, LogIn and TwoFactor, and its values go on to VerificationPage.
        /// </summary>
        private SignInData _signInData = new SignInData();
        public SignInData SignInData
        {
            get => _signInData;
            set
            {
                _signInData = value;
                OnPropertyChanged(nameof(SignInData));
            }
        }

        private Command _updateProfileCommand;

        private ReturnUserData _userInfo = new ReturnUserData();

        public ReturnUserData UserInfo
        {
            get => _userInfo;
            set
            {
                _userInfo = value;
                OnPropertyChanged(nameof(UserInfo));
            }
        }




        public ICommand PostCommand { get; set; }
        /// <summary>
        /// Setting IsBusy also raises NotIsBusy, so controls bound to either property stay in step.
        /// </summary>
        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                _isBusy = value;
                OnPropertyChanged(nameof(IsBusy));
                OnPropertyChanged(nameof(NotIsBusy));
            }
        }
        public bool NotIsBusy => !IsBusy;

        public Command SignUpCommand
        {
            get
            {
                // The lambda awaits ExecuteSignUpCommand, so validation toasts for one tap run one
                // after another.
                return _signUpCommand ??= new Command(async () =>
                {
                    await ExecuteSignUpCommand();
                });
            }
        }

        public Command UpdateProfileCommand
        {
            get
            {
                return _updateProfileCommand ??= new Command(async () =>
                {
                    await UpdateProfile();
                });
            }
        }

        /// <summary>
        /// Only a fully valid form reaches Post. Post is async void and is not awaited, so this
        /// task completes as soon as registration starts. On failure, each message is toasted for 3
        /// s with 1.5 s pauses between them; three failures take about 4.5 s in total.
        /// </summary>
        protected async Task ExecuteSignUpCommand()
        {
            var results = Validator.Validate(_signupData);
            if (results.IsValid)
            {
                Post();
            }
            else
            {
                foreach (var failure in results.Errors)
                {
                    UserDialogs.Instance.Toast(failure.ErrorMessage, TimeSpan.FromSeconds(3));
                    await Task.Delay(TimeSpan.FromSeconds(1.5));
                }
            }
        }

        /// <summary>
        /// Callers cannot await this method, and it reports errors only through its own catch.
        /// Without connectivity, only the no-internet popup appears and no loading indicator is
        /// shown.
        /// </summary>
        public async void Post()
        {

            try
            {
                if (Utilities.Instance.CheckInternetConnectivity())
                {
                    UserDialogs.Instance.ShowLoading(Constants.Loading);

                    var signServ = new SignupService();
                    var signinServ = new SigninService();


                    // "Male" or "M" becomes "M". "Female", "F", null or any other value becomes
                    // "F".
                    _signupData.gender = (SignupData.gender == "Male" || SignupData.gender == "M") ? "M" : "F";
                    _signupData.confirmPhoneNumber = SignupData.phoneNumber;
                    // The username is the email when present and the phone number otherwise. For
                    // example, a null email with phone "0700" gives userName "0700". The email
                    // check further down decides between the confirmation path and the two-factor
                    // path.
                    _signupData.userName = SignupData.email ?? SignupData.phoneNumber;
                    // Fixed client, channel and branch values plus the running platform are
                    // attached to every registration.
                    _signupData.clientUrl = "https://www.insurer-portal.example/eportal";
                    _signupData.channel = "CUST";
                    _signupData.branch = "EPORT";
                    _signupData.platform = Device.RuntimePlatform;

                    // "Y" and "N" set twoFactor. Any other value, including null, matches no case
                    // and leaves twoFactor as it was.
                    switch (_signupData.twoFactorYN)
                    {
                        case "Y":
                            _signupData.twoFactor = true;
                            break;
                        case "N":
                            _signupData.twoFactor = false;
                            break;
                    }

                    // The registration state gates every later step. When it is false, the
                    // server's message is shown in the error popup of the outermost else.
                    SSignedup = await signServ.Register(_signupData);
                 
                    if (SSignedup.state)
                    {
                        // The account just created is signed into with its own credentials using
                        // the password grant, before any user input.
                        _signInData.userName = _signupData.userName;
                        _signInData.password = _signupData.password;
                        _signInData.grant_type = "password";

                        // The token has to succeed first because LogIn and TwoFactor both need its
                        // access_token.
                        SSignedIn = await signinServ.GetToken(_signInData);

                        if (SSignedIn.state)
                        {

                            UserData = await signinServ.LogIn(_signInData, SSignedIn.access_token);

                            // A null user or an empty id counts as a failed sign-up. A non-null
                            // user whose id is null makes the Length access throw, and the catch
                            // then shows the general error.
                            if (UserData != null && UserData.id.Length > 0)
                            {
                                // The branch follows whether the form had an email, not what the
                                // returned user record contains.
                                if (SignupData.email != null)
                                {
                                    // Loading is hidden before the alert appears. Nothing is
                                    // stored and no page changes until the user taps OK, because
                                    // all of that runs in OnAction.
                                    UserDialogs.Instance.HideLoading();
                                    UserDialogs.Instance.Alert(new AlertConfig
                                    {
                                        Title = "Email confirmation",
                                        Message = "A confirmation link has been sent to your email. Please check it and confirm your email.",
                                        OkText = "OK",
                                        OnAction = () =>
                                        {
                                            // Settings is written first and LocalCache is then
                                            // copied from Settings, so both hold the same values.
                                            // The password comes from _signInData, and the profile
                                            // picture goes to LocalCache only.
                                            Settings.UserId = UserData.uuid;
                                            Settings.Id = UserData.id;
                                            Settings.Email = UserData.email;
                                            Settings.CNumber = UserData.phoneNumber;
                                            Settings.UserName = UserData.userName;
                                            Settings.Password = _signInData.password;
                                            Settings.DOB = UserData.birthDate;
                                            Settings.AccessToken = SSignedIn.access_token;
                                            Settings.SessionId = UserData.id;
                                            Settings.FullName = $"{UserData.firstName} {UserData.lastName}";
                                            Settings.UserChannel = UserData.channel;
                                            Settings.UserBranch = UserData.branch;
                                            Settings.AgencyCode = UserData.agencyCode;
                                            Settings.FirstName = UserData.firstName;
                                            Settings.LastName = UserData.lastName;
                                            Settings.Gender = UserData.gender;

                                            LocalCache.Instance.UserId = Settings.UserId;
                                            LocalCache.Instance.Id = Settings.Id;
                                            LocalCache.Instance.UserEmail = Settings.Email;
                                            LocalCache.Instance.UserName = Settings.UserName;
                                            LocalCache.Instance.UserTel = Settings.CNumber;
                                            LocalCache.Instance.DOB = Settings.DOB;
                                            LocalCache.Instance.FName = Settings.FirstName;
                                            LocalCache.Instance.LName = Settings.LastName;
                                            LocalCache.Instance.FullName = Settings.FullName;
                                            LocalCache.Instance.AccessToken = Settings.AccessToken;
                                            LocalCache.Instance.SessionId = Settings.SessionId;
                                            LocalCache.Instance.UserChannel = Settings.UserChannel;
                                            LocalCache.Instance.UserBranch = Settings.UserBranch;
                                            LocalCache.Instance.AgencyCode = Settings.AgencyCode;
                                            LocalCache.Instance.Gender = Settings.Gender;
                                            LocalCache.Instance.Password = Settings.Password;
                                            LocalCache.Instance.UserImgUrl = UserData.profilePicture;
                                            LocalCache.Instance.LoginStatus = true;

                                            UserDialogs.Instance.HideLoading();
                                            // iOS gets iOSDashboardPage wrapped in a
                                            // NavigationPage, while other platforms get
                                            // DashboardPageMenuMaster. Replacing MainPage discards
                                            // the sign-up navigation stack in both cases.
                                            if (Device.RuntimePlatform == "iOS")
                                            {
                                                Application.Current.MainPage = new NavigationPage(new iOSDashboardPage());
                                                UserDialogs.Instance.Toast("Sign up successful, welcome to your dashboard.", TimeSpan.FromSeconds(3));
                                            }
                                            else
                                            {
                                                UserDialogs.Instance.Toast("Sign up successful, welcome to your dashboard.", TimeSpan.FromSeconds(3));
                                                Application.Current.MainPage = new DashboardPageMenuMaster();
                                            }
                                        }
                                    });
                                }

                                else
                                {
                                    // With no email, a non-empty code string means a code was
                                    // issued. VerificationPage then receives the credentials,
                                    // token, phone and uuid. This path saves nothing to Settings
                                    // or LocalCache.
                                    var twoFactorCode = await signinServ.TwoFactor(_signInData, SSignedIn.access_token);

                                    if (!String.IsNullOrEmpty(twoFactorCode))
                                    {
                                        UserDialogs.Instance.HideLoading();
                                        await _navigation.PushAsync(new VerificationPage(_signInData.userName, _signInData.password, SSignedIn.access_token, UserData.phoneNumber, UserData.uuid));
                                    }
                                    else
                                    {
                                        UserDialogs.Instance.HideLoading();
                                        await _navigation.PushPopupAsync(new PopupPage(PopupType.Error, SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.GeneralError)));
                                    }

                                }




                            }
                            else
                            {
                                // Failed login and failed token request show the same message,
                                // while a failed registration shows the server's own text.
                                UserDialogs.Instance.HideLoading();
                                await _navigation.PushPopupAsync(new PopupPage(PopupType.Error, "Your sign up was not successful, please try again."));
                            }
                        }
                        else
                        {
                            UserDialogs.Instance.HideLoading();
                            await _navigation.PushPopupAsync(new PopupPage(PopupType.Error, "Your sign up was not successful, please try again."));
                        }
                    }
                    else
                    {
                        UserDialogs.Instance.HideLoading();
                        await _navigation.PushPopupAsync(new PopupPage(PopupType.Error, SSignedup.message));
                    }
                }
                else
                {
                    await _navigation.PushPopupAsync(new PopupPage(PopupType.NoInternet));
                }
            }
            catch (Exception ex)
            {
                // HideLoading is also called here when the exception came before ShowLoading.
                UserDialogs.Instance.HideLoading();
                await _navigation.PushPopupAsync(new PopupPage(PopupType.Error, SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.GeneralError)));
            }
        }

        /// <summary>
        /// Connectivity is checked before validation, and the loading indicator is shown only after
        /// both pass. Offline, the user gets the no-internet popup even if the form is invalid.
        /// </summary>
        public async Task UpdateProfile()
        {
            try
            {
                if (Utilities.Instance.CheckInternetConnectivity())
                {
                    var results = Validator.Validate(_signupData);
                    if (results.IsValid)
                    {
                        UserDialogs.Instance.ShowLoading(Constants.Loading);
                        var serv = new SignupService();
                        var token = await Utilities.Instance.GetToken();

                        // An empty token means no usable session, so a general error is shown and
                        // nothing is sent.
                        if (token != string.Empty)
                        {
                            // Identity fields come from LocalCache, not the form, so the update
                            // always targets the signed-in account.
                            _signupData.uuid = LocalCache.Instance.UserId;
                            _signupData.id = LocalCache.Instance.Id;
                            _signupData.userName = LocalCache.Instance.UserName;
                            _signupData.platform = Device.RuntimePlatform;
                            _signupData.gender = (SignupData.gender == "Male" || SignupData.gender == "M") ? "M" : "F";
                            var result = await serv.Update(_signupData, token);
                            // Loading is hidden before the result is checked, so the success and
                            // error popups both appear without the overlay.
                            UserDialogs.Instance.HideLoading();

                            if (result.succeeded)
                            {
                                // Only the profile fields that the update sent are mirrored.
                                // Token, channel, branch and password in Settings and LocalCache
                                // are left untouched.
                                Settings.FirstName = _signupData.firstName;
                                Settings.LastName = _signupData.lastName;
                                Settings.Email = _signupData.email;
                                Settings.CNumber = _signupData.phoneNumber;
                                Settings.Gender = _signupData.gender;
                                Settings.Occupation = _signupData.occupation;
                                Settings.PAddress = _signupData.address;
                                Settings.DOB = _signupData.birthDate;
                                Settings.Id = _signupData.id;
                                Settings.UserId = _signupData.uuid;
                                Settings.UserName = _signupData.userName;


                                LocalCache.Instance.FName = _signupData.firstName;
                                LocalCache.Instance.LName = _signupData.lastName;
                                LocalCache.Instance.UserEmail = _signupData.email;
                                LocalCache.Instance.UserTel = _signupData.phoneNumber;
                                LocalCache.Instance.Gender = _signupData.gender;
                                LocalCache.Instance.Occupation = _signupData.occupation;
                                LocalCache.Instance.PAddress = _signupData.address;
                                LocalCache.Instance.DOB = _signupData.birthDate;
                                LocalCache.Instance.Id = _signupData.id;
                                LocalCache.Instance.UserId = _signupData.uuid;
                                LocalCache.Instance.UserName = _signupData.userName;

                                await _navigation.PushPopupAsync(new PopupPage(PopupType.Success, "Customer Profile Update completed successfully"));
                            }
                            else
                            {
                                await _navigation.PushPopupAsync(new PopupPage(PopupType.Error, SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.GeneralError)));
                            }
                        }
                        else
                        {
                            UserDialogs.Instance.HideLoading();
                            await _navigation.PushPopupAsync(new PopupPage(PopupType.Error, SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.GeneralError)));
                        }
                    }
                    else
                    {
                        // Toasts here use the default duration with 1.5 s gaps, unlike sign-up,
                        // which passes 3 s per toast.
                        foreach (ValidationFailure failure in results.Errors)
                        {
                            UserDialogs.Instance.Toast(failure.ErrorMessage);
                            await Task.Delay(1500);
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
                UserDialogs.Instance.HideLoading();
                // Any exception, including one from the validator or the token fetch, ends in the
                // same general error popup.
                await _navigation.PushPopupAsync(new PopupPage(PopupType.Error, SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.GeneralError)));
            }
        }
    }
}
