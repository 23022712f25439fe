/*
 * Runs a vehicle assistance request: GetLocationCommand flags the request in LocalCache, sends
 * users who are not logged in to a landing page, and otherwise asks for confirmation. After a yes
 * it checks or requests location permission; GetGPSLocation then reads a position, fills
 * LocationData with it and the cached name, email and phone, and Post sends it through
 * LocationService. The loading dialog shown after confirmation is hidden by whichever step ends
 * the flow, and outcomes appear as popups or toasts.
 */
using Acr.UserDialogs;
using MiroVio.Enums;
using MiroVio.Models;
using MiroVio.Models.ApiModels;
using MiroVio.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Plugin.Permissions.Abstractions;
using Plugin.Permissions;
using MiroVio.Views;
using MiroVio.Views.iOSPages;
using MiroVio.Views.Menus;
using Plugin.Geolocator.Abstractions;
using Plugin.Geolocator;
using Rg.Plugins.Popup.Extensions;

namespace MiroVio.ViewModels
{
    class VehicleAssistanceViewModel : BaseViewModel
    {
        /// <summary>
        /// Last reading from GetGPSLocation, used only there to fill LocationData.
        /// </summary>
        private Position position;
        /// <summary>
        /// Built once and changed in place by GetGPSLocation, so Post sends whatever the last fill
        /// left; assigning LocationData replaces the object that gets posted.
        /// </summary>
        private LocationData _locationData = new LocationData();
        private Command _getLocationCommand;

        public VehicleAssistanceViewModel()
        {
        }
        public LocationData LocationData
        {
            get
            {
                return _locationData;
            }
            set
            {
                _locationData = value;
                OnPropertyChanged(nameof(LocationData));
            }
        }

        public Command GetLocationCommand
        {
            // Created on first access and reused afterwards.
            get { return _getLocationCommand ?? (_getLocationCommand = new Command(async () => await ExecuteLocationCommand())); }
        }
        protected async Task ExecuteLocationCommand()
        {

            // Set before the login check, so it stays true when the user is redirected; only a
            // successful Post sets it back to false.
            LocalCache.Instance.RoadSideRequested = true;

            if (!LocalCache.Instance.LoginStatus)
            {
                // Users who are not logged in get the platform's landing page with "Vehicle"
                // passed in; on other platforms nothing happens.
                switch (Device.RuntimePlatform)
                {
                    case Device.Android:
                        Application.Current.MainPage = new LandingPageMenuMaster("Vehicle");
                        break;
                    case Device.iOS:
                        Application.Current.MainPage = new NavigationPage(new iOSLandingPage("Vehicle"));
                        break;
                    default:
                        break;
                }
            }
            else
            {
                var result = await UserDialogs.Instance.ConfirmAsync(new ConfirmConfig()
                {
                    Message = "Are you sure you want to request Vehicle assistance?",
                    OkText = "Yes",
                    CancelText = "No",
                    Title = "Vehicle Assistance"
                });


                if (result)
                {
                    try
                    {
                        UserDialogs.Instance.ShowLoading(Constants.Loading);

                        var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location);
                        switch (status)
                        {
                            case PermissionStatus.Denied:
                            case PermissionStatus.Disabled:
                            case PermissionStatus.Restricted:
                            case PermissionStatus.Unknown:
                                // For any status other than Granted, the rationale check may hide
                                // the loader and show a toast, and the permission is requested in
                                // either case.
                                if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Location))
                                {
                                    UserDialogs.Instance.HideLoading();
                                    UserDialogs.Instance.Toast("Please allow access to your location", TimeSpan.FromSeconds(3));
                                }
                                var dictionary = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Location);
                                // The loader is shown again before fetching the location; only
                                // when the returned dictionary lacks the Location entry is it
                                // hidden and a toast shown.
                                if (dictionary.ContainsKey(Permission.Location))
                                {
                                    status = dictionary[Permission.Location];
                                    UserDialogs.Instance.ShowLoading(Constants.Loading);
                                    await GetGPSLocation();
                                }
                                else
                                {
                                    UserDialogs.Instance.HideLoading();
                                    UserDialogs.Instance.Toast("Permission was not granted to acess your location", TimeSpan.FromSeconds(3.5));
                                }
                                break;
                            case PermissionStatus.Granted:
                                await GetGPSLocation();
                                break;
                            default:
                                break;
                        }
                    }
                    catch (Exception exc)
                    {
                        // Any exception from the permission calls or from GetGPSLocation before
                        // its own catch ends here with the loader hidden and a general error
                        // popup.
                        UserDialogs.Instance.HideLoading();
                        await _navigation.PushPopupAsync(new PopupPage(PopupType.Error,SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.GeneralError)));
                    }
                }
            }
        }
              

        /// <summary>
        /// async void and not awaited by GetGPSLocation, so its own catch must hide the loader and
        /// show the error popup; a false response.state leaves RoadSideRequested true.
        /// </summary>
        public async void Post()
        {
            try
            {
                var service = new LocationService();


                PostReturnJson<ReturnUserData> response = await service.GetLocation(_locationData);

                // Hidden right after the service call returns, before either popup is pushed.
                UserDialogs.Instance.HideLoading();

                if (response.state)
                {
                    LocalCache.Instance.RoadSideRequested = false;

                    await _navigation.PushPopupAsync(new PopupPage(PopupType.Success, "Your request has been submitted successfully! We will be with you as soon as possible."));
                }
                else
                {
                    await _navigation.PushPopupAsync(new PopupPage(PopupType.Error, SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.GeneralError)));
                }
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
                await _navigation.PushPopupAsync(new PopupPage(PopupType.Error, SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.GeneralError)));
            }
        }

        public async Task GetGPSLocation()
        {

            try
            {


                var locator = CrossGeolocator.Current;
                locator.DesiredAccuracy = 10;
                // Waits up to 10 seconds with no cancellation token and asks for heading; an
                // exception from the call or from reading the position lands in the catch below.
                position = await locator.GetPositionAsync(TimeSpan.FromSeconds(10), null, true);


                _locationData.Latitude = position.Latitude;
                _locationData.Longitude = position.Longitude;

                //get from cache
                _locationData.FullName = LocalCache.Instance.FullName;
                _locationData.Email = LocalCache.Instance.UserEmail;
                _locationData.PhoneNumber = LocalCache.Instance.UserTel;

                 // Post is not awaited, so GetGPSLocation returns at once and upload errors are
                 // handled inside Post, not by this catch.
                 Post();
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();

                await _navigation.PushPopupAsync(new PopupPage(PopupType.Error, "Something went wrong. Make sure location services are enabled and try again."));
            }
        }
    }
}
