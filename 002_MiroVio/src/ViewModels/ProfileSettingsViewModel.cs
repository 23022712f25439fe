/*
 * Backs a profile settings screen that saves edited profile details and changes the account
 * password. Update fills the bound UserSettings with identity fields from LocalCache and sends it
 * through SignupService with the cached access token. It then logs in again with the cached
 * credentials and copies the returned profile into Settings and then into LocalCache.
 * ChangePasswordTask first gets a fresh token with the cached credentials, then posts the
 * change-password body with it; on success it clears settings, marks the user logged out and swaps
 * the main page. Both methods check connectivity first and turn any exception into a generic error
 * popup.
 */
using MiroVio.Enums;
using MiroVio.Models;
using MiroVio.Models.ApiModels;
using MiroVio.Models.Entities;
using MiroVio.Services;
using MiroVio.Views;
using MiroVio.Views.Menus;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace MiroVio.ViewModels
{
    class ProfileSettingsViewModel:BaseViewModel
    {
        #region Fields
        private bool _isBusy;

        public bool IsBusy
        {
            get { return _isBusy; }
            set { _isBusy = value; OnPropertyChanged("IsBusy"); }
        }

        private Command _updateCommand;

        private Command _changePassCommand;

        /// <summary>
        /// Shared with the UserSettings property, so form bindings edit this same instance unless
        /// the property is replaced. Update overwrites its uuid, id, userName, password and gender
        /// before sending; the other fields come from the form.
        /// </summary>
        private ReturnUserData _userSettings = new ReturnUserData();
        private ChangePassReturn _changePassword = new ChangePassReturn();
        /// <summary>
        /// The old, new and confirm passwords come from the form; ChangePasswordTask adds userName
        /// from LocalCache before sending.
        /// </summary>
        private ChangePassJson _changePassBody = new ChangePassJson();
        private PostUserReturnJson<ReturnUserData> _sSignedup;
        #endregion
        #region Properties
        /// <summary>
        /// Picker options; Update turns these two labels into the one-letter codes it sends.
        /// </summary>
        public List<string> Gender { get; } = new List<string>
        {
            "Male","Female"
        };
        public ChangePassReturn ChangePassword
        {
            get { return _changePassword; }
            set { _changePassword = value; OnPropertyChanged("ChangePassword"); }
        }
        public ChangePassJson ChangePassBody
        {
            get { return _changePassBody; }
            set { _changePassBody = value; OnPropertyChanged("ChangePassBody"); }
        }
        public ICommand ChangePassCommand
        {
            get
            {
                // Built on first access and kept in the field, so every binding gets the same
                // command instance.
                return _changePassCommand ?? (_changePassCommand = new Command(async () => await ChangePasswordTask()));
            }
        }
        public ICommand UpdateCommand
        {
            get
            {
                return _updateCommand ?? (_updateCommand = new Command(async () => await ExecuteUpdate()));
            }
        }
        /// <summary>
        /// Update is async void, so this call starts it and returns without waiting for it; Update
        /// reports its own errors through popups.
        /// </summary>
        protected async Task ExecuteUpdate()
        {
            Update();
        }

        public ReturnUserData UserSettings
        {
            get { return _userSettings; }
            set { _userSettings = value; OnPropertyChanged("UserSettings"); }
        }
        public PostUserReturnJson<ReturnUserData> SSignedup
        {
            get { return _sSignedup; }
            set { _sSignedup = value; OnPropertyChanged("SSignedup"); }
        }

        private ReturnUserData _userData = new ReturnUserData();
        public ReturnUserData UserData
        {
            get { return _userData; }
            set { _userData = value; OnPropertyChanged("UserData"); }
        }

        private SignInData _signInData = new SignInData();
        public SignInData SignInData
        {
            get { return _signInData; }
            set { _signInData = value; OnPropertyChanged("SignInData"); }
        }
        private ReturnTokenData _sSignedin = new ReturnTokenData();
        public ReturnTokenData SSignedin
        {
            get { return _sSignedin; }
            set { _sSignedin = value; OnPropertyChanged("SSignedin"); }
        }
        #endregion
        #region Constructor
        public ProfileSettingsViewModel(INavigation navigation)
        {
            this.Navigation = navigation;

        }
        #endregion

        public async Task InitializeDataAsync()
        {
            var userid = Application.Current.Properties["userid"];
        }

        public async void Update()
        {
            try
            {
                // With no connection only the NoInternet popup is shown, and no loading dialog is
                // opened that would need hiding.
                if (Utilities.Instance.CheckInternetConnectivity())
                {
                    Acr.UserDialogs.UserDialogs.Instance.ShowLoading("Saving...");
                    SignupService signServ = new SignupService();


                    SigninService signinServ = new SigninService();
                    // Identity values come from LocalCache rather than the form, so the server
                    // always gets the cached id, user name and password with the edited fields.
                    _userSettings.uuid = LocalCache.Instance.UserId;
                    _userSettings.id = LocalCache.Instance.Id;
                    _userSettings.userName = LocalCache.Instance.UserName;
                    _userSettings.password = LocalCache.Instance.Password;
                    // Example: "Male" becomes "M" and "Female" becomes "F"; any other value, such
                    // as an already mapped "M" or null, is sent unchanged.
                    _userSettings.gender = UserSettings.gender == "Male" ? "M" : UserSettings.gender == "Female" ? "F" : UserSettings.gender;



                    // The loading dialog is hidden right after this call, whether or not the
                    // update succeeded.
                    SSignedup = await signServ.Update(_userSettings, LocalCache.Instance.AccessToken);
                    Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                    // After a successful save the user is logged in again so the locally stored
                    // profile matches what the server now holds.
                    if (SSignedup.succeeded)
                    {
                        _signInData.grant_type = "password";
                        _signInData.userName = LocalCache.Instance.UserName;
                        _signInData.password = LocalCache.Instance.Password;

                        // The reply is used only when it is non-null with a non-empty id; a null
                        // id makes the Length check throw, which ends in the catch's error popup.
                        // A non-null reply with an empty id shows no popup.
                        UserData = await signinServ.LogIn(_signInData, LocalCache.Instance.AccessToken);
                        if (UserData != null && UserData.id.Length > 0)
                        {
                            // Settings is written first because the LocalCache lines below read
                            // their values back from Settings, so both end up holding the same
                            // profile.
                            Settings.FullName = UserData.fullName;
                            Settings.CNumber = UserData.phoneNumber;
                            Settings.Gender = UserData.gender;
                            Settings.Email = UserData.email;
                            Settings.FirstName = UserData.firstName;
                            Settings.LastName = UserData.lastName;
                            Settings.Occupation = UserData.occupation;
                            Settings.UserId = UserData.uuid;
                            Settings.ProfileImage = UserData.profilePicture;
                            Settings.PAddress = UserData.address;

                            LocalCache.Instance.FullName = Settings.FullName;
                            LocalCache.Instance.FName = Settings.FirstName;
                            LocalCache.Instance.LName = Settings.LastName;
                            LocalCache.Instance.UserEmail = Settings.Email;
                            LocalCache.Instance.Occupation = Settings.Occupation;
                            LocalCache.Instance.PAddress = Settings.PAddress;
                            LocalCache.Instance.Gender = Settings.Gender;
                            LocalCache.Instance.UserId = Settings.UserId;
                            LocalCache.Instance.UserTel = Settings.CNumber;
                            LocalCache.Instance.UserImgUrl = Settings.ProfileImage;
                            Acr.UserDialogs.UserDialogs.Instance.HideLoading();

                            await _navigation.PushPopupAsync(new PopupPage(PopupType.Success, "Profile updated successfully."));

                        }
                    }
                    else
                    {
                        Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                        await _navigation.PushPopupAsync(new PopupPage(PopupType.Error, "There seems to be a problem. Please try again."));
                    }
                }
                else
                {
                    await _navigation.PushPopupAsync(new PopupPage(PopupType.NoInternet));
                }
            }
            catch (Exception ex)
            {
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                await _navigation.PushPopupAsync(new PopupPage(PopupType.Error, "There seems to be a problem. Please try again."));
            }
        }

        public async Task ChangePasswordTask()
        {
            try
            {
                if (Utilities.Instance.CheckInternetConnectivity())
                {
                    // All three password fields must be non-empty before any network call;
                    // otherwise only a toast is shown and no loading dialog appears.
                    if (string.IsNullOrEmpty(_changePassBody.oldPassword) || string.IsNullOrEmpty(_changePassBody.newPassword) || string.IsNullOrEmpty(_changePassBody.confirmPassword))
                    {
                        Acr.UserDialogs.UserDialogs.Instance.Toast("Please fill all the fields appropriately");
                    }
                    else
                    {
                        Acr.UserDialogs.UserDialogs.Instance.ShowLoading("Please wait...");
                        SigninService signinServ = new SigninService();

                        _signInData.grant_type = "password";
                        _signInData.userName = LocalCache.Instance.UserName;
                        _signInData.password = LocalCache.Instance.Password;

                        // A fresh token is requested with the cached credentials rather than
                        // reusing LocalCache's access token; the change request below is sent with
                        // this new token.
                        SSignedin = await signinServ.GetToken(_signInData);

                        if (SSignedin.state)
                        {
                            _changePassBody.userName = LocalCache.Instance.UserName;
                            ChangePassword = await signinServ.ChangePassword(_changePassBody, SSignedin.access_token);
                            if (ChangePassword.state)
                            {
                                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                                // Stored settings are cleared and the login status set to false,
                                // so the user must sign in again with the new password.
                                Settings.ClearEverything();
                                LocalCache.Instance.LoginStatus = false;
                                // The steps run in order: pop the top popup, wait 1.5 seconds,
                                // replace MainPage with the landing menu, wait another 1.5
                                // seconds, then show the success popup.
                                await _navigation.PopPopupAsync(true);
                                await Task.Delay(TimeSpan.FromSeconds(1.5));
                                Application.Current.MainPage = new LandingPageMenuMaster();
                                await Task.Delay(TimeSpan.FromSeconds(1.5));
                                await _navigation.PushPopupAsync(new PopupPage(PopupType.Success, "Your password has been changed successfully. Please login with your new password."));

                            }
                            else
                            {
                                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                                await _navigation.PushPopupAsync(new PopupPage(PopupType.Error, "There seems to be a problem. Please try again."));
                            }
                        }
                        else
                        {
                            Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                            await _navigation.PushPopupAsync(new PopupPage(PopupType.Error, "There seems to be a problem. Please try again."));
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
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                await _navigation.PushPopupAsync(new PopupPage(PopupType.Error, "There seems to be a problem. Please try again."));
            }
        }
    }
}
