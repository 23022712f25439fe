/*
 * Backs a travel insurance quote form that also keeps two editable lists, dependents and extra
 * trip destinations, through add and remove commands. On construction it loads currencies and
 * destination types. Post turns the model into a request: it copies the trip list into
 * DESTINATIONS, works out the traveller's age from DOB, forces single-trip type and picks a
 * display currency from the destination code. It caches the model in
 * LocalCache.Instance.TravelQuote and asks TravelService for a premium. On success it opens
 * TravelPremiumDisplayPage with formatted amounts; otherwise it shows the server's message or an
 * error popup.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using FluentValidation.Results;
using MiroVio.Models;
using MiroVio.Models.ApiModels;
using MiroVio.Models.Entities;
using MiroVio.Models.Lovs;
using MiroVio.Models.ProductModels;
using MiroVio.Services;
using MiroVio.Validation;
using MiroVio.Views;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;


namespace MiroVio.ViewModels
{
    /// <summary>
    /// Relies on Validator and _navigation from BaseViewModel, both set in the constructor.
    /// </summary>
    public class MainTravelPremiumViewModel : BaseViewModel
    {
        /// <summary>
        /// Counts trips added by AddMultipleTrip; RemoveTrip uses it minus one as the index of the
        /// last added trip.
        /// </summary>
        int tripCounter = 0;
        TravelPremium _travelPremium = new TravelPremium();
        IList<makelov> _curren = new List<makelov>();
        IList<makelov> _travelTypes = new List<makelov>();
        IList<makelov> _destinationTypes = new List<makelov>();
        private PostReturnJson<TravelPremiumReturnJson> _grossPremium;
        bool _isBusy;
        bool _deleteTripBtnVisible;
        bool _multiTripLvVisible;
        ObservableCollection<Dependent> _dependents;
        ObservableCollection<MultipleTrip> _multipleTrips;
        Command _travelQuoteCommand;
        bool _isInitializing;
        /// <summary>
        /// Fixed picker labels; Post does not translate these into codes.
        /// </summary>
        public List<string> Occupation { get; } = new List<string> {
            "Worker",
            "Non-Worker"
        };
        public List<string> ListOfTravelTypes { get; } = new List<string> {
            "Student",
            "Single Trip",
            "Multiple Trip"
        };
        /// <summary>
        /// Fixed destination labels; the codes Post switches on come from DestinationTypes.
        /// </summary>
        public List<string> DestinationType { get; } = new List<string> {
            "Europe",
            "Shengen",

            "Worldwide including U.S.A. and Canada",
            "Worldwide excluding U.S.A. and Canada"
        };

        public bool IsInitializing
        {
            get => _isInitializing;
            set { _isInitializing = value; OnPropertyChanged(nameof(IsInitializing)); }
        }

        /// <summary>
        /// Lazily created once and cached for all later reads.
        /// </summary>
        public Command TravelQuoteCommand =>
            _travelQuoteCommand ?? (_travelQuoteCommand = new Command(async () => await ExecuteQuoteCommand()));
        /// <summary>
        /// Sends valid models to Post; otherwise each error is toasted, with 1.5 seconds between
        /// toasts.
        /// </summary>
        protected async Task ExecuteQuoteCommand()
        {
            // ValidationResult arguments passed to Validate function.  
            ValidationResult results = Validator.Validate(_travelPremium);
            //check validations
            if (results.IsValid)
            {
                // Post is async void, so this call is not awaited.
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

        public IList<makelov> Curren
        {
            get => _curren;
            set { _curren = value; OnPropertyChanged(nameof(Curren)); }
        }
        public bool IsBusy
        {
            get => _isBusy;
            set { _isBusy = value; OnPropertyChanged(nameof(IsBusy)); OnPropertyChanged(nameof(NotIsBusy)); }
        }
        public ICommand RemoveMultipleTripCommand { get; set; }
        /// <summary>
        /// Hides the delete button and the trip list only once MultipleTrips is empty; it never
        /// shows them.
        /// </summary>
        public void CheckTripList()
        {
            if (MultipleTrips.Count <= 0)
            {
                DeleteTripBtnVisible = false;

                MultiTripLvVisible = false;
            }
        }
        public ICommand AddDependentCommand { get; set; }
        public ICommand AddMultipleTripCommand { get; set; }
        public bool DeleteTripBtnVisible
        {
            get => _deleteTripBtnVisible;
            set { _deleteTripBtnVisible = value; OnPropertyChanged(nameof(DeleteTripBtnVisible)); }
        }
        public bool MultiTripLvVisible
        {
            get => _multiTripLvVisible;
            set { _multiTripLvVisible = value; OnPropertyChanged(nameof(MultiTripLvVisible)); }
        }
        public ObservableCollection<Dependent> Dependents
        {
            get => _dependents;
            set { _dependents = value; OnPropertyChanged(nameof(Dependents)); }
        }
        public ObservableCollection<MultipleTrip> MultipleTrips
        {
            get => _multipleTrips;
            set { _multipleTrips = value; OnPropertyChanged(nameof(MultipleTrips)); }
        }
        public void AddDependent()
        {
            // Each dependent gets only the date of birth currently entered on the form.
            Dependents.Add(new Dependent {DEP_DOB = TravelPremium.DEP_DOB});
        }
        public void AddMultipleTrip()
        {
            // Both the second destination name and its type must be filled; otherwise a toast
            // appears and the list is not changed.
            if (!String.IsNullOrEmpty(TravelPremium.DEST_NAME2) && !String.IsNullOrEmpty(TravelPremium.DESTINATION_TYPE2))
            {
                MultipleTrips.Add(new MultipleTrip { DEST_NAME = TravelPremium.DEST_NAME2, DEST_CATEGORY = TravelPremium.DESTINATION_TYPE2 });
                DeleteTripBtnVisible = true;
                MultiTripLvVisible = true;
                tripCounter++;
            }
            else
            {
                UserDialogs.Instance.Toast("Please fill all fields correctly", TimeSpan.FromSeconds(2));
            }
        }
        /// <summary>
        /// Removes the most recently added trip: with a counter of 2 it removes index 1 and drops
        /// the counter to 1. When the counter is 0 but the list is not empty, it removes index 0
        /// and hides the controls.
        /// </summary>
        public void RemoveTrip()
        {
            //remove from multiple trip list.
            if (MultipleTrips.Count > 0)
            {
                if (tripCounter > 0)
                {
                    MultipleTrips.RemoveAt(tripCounter - 1);
                    tripCounter--;
                }
                else
                {
                    MultipleTrips.RemoveAt(0);
                    DeleteTripBtnVisible = false;
                    MultiTripLvVisible = false;
                }
            }
            else{
                UserDialogs.Instance.Toast("No trips have been added.", TimeSpan.FromSeconds(3));
                DeleteTripBtnVisible = false;
                MultiTripLvVisible = false;
            }
            // After removing the last trip, for example a counter of 1 removing index 0, the list
            // is empty, so this hides the controls.
            CheckTripList();
        }
        public IList<makelov> TravelTypes
        {
            get => _travelTypes;
            set { _travelTypes = value; OnPropertyChanged(nameof(TravelTypes)); }
        }
        public IList<makelov> DestinationTypes
        {
            get => _destinationTypes;
            set { _destinationTypes = value; OnPropertyChanged(nameof(DestinationTypes)); }
        }
        public bool NotIsBusy => !IsBusy;
        public PostReturnJson<TravelPremiumReturnJson> GrossPremium
        {
            get => _grossPremium;
            set { _grossPremium = value; OnPropertyChanged(nameof(GrossPremium));}
        }
        public TravelPremium TravelPremium
        {
            get => _travelPremium;
            set { _travelPremium = value;OnPropertyChanged(nameof(TravelPremium));}
        }
        public ICommand PostCommand { get; set; }
        /// <summary>
        /// The collections below are created after the data load has started; Post reads
        /// _multipleTrips, so it needs them in place.
        /// </summary>
        public MainTravelPremiumViewModel(INavigation navigation)
        {
            InitializeDataAsync();
            Validator = new TravelQuotePageValidator();
            _navigation = navigation;
            PostCommand = new Command(Post);
            Dependents = new ObservableCollection<Dependent>();
            AddDependentCommand = new Command(AddDependent);
            MultipleTrips = new ObservableCollection<MultipleTrip>();
            AddMultipleTripCommand = new Command(AddMultipleTrip);
            DeleteTripBtnVisible = false;
            RemoveMultipleTripCommand = new Command(RemoveTrip);
            MultiTripLvVisible = false;

        }
        /// <summary>
        /// Loads lists only when a connection is reported; TravelTypes is not filled here.
        /// </summary>
        private async Task InitializeDataAsync()
        {
            try
            {
                if (Utilities.Instance.CheckInternetConnectivity())
                {
                    UserDialogs.Instance.ShowLoading("Please wait...");
                    var vehicleMakeService = new VehicleMakeService();
                    Curren = await vehicleMakeService.GetCurrenciesLov();
                    var travelType = new TravelTypeService();
                    // Destination types are fetched for travel type "ST", matching the type Post
                    // always sends.
                    DestinationTypes = (await TravelTypeService.Instance.GetDestTravelTypes("ST")).data;
                    UserDialogs.Instance.HideLoading();
                }
                else
                {
                    await _navigation.PushPopupAsync(new PopupPage(Enums.PopupType.NoInternet));
                }
            }
            catch (Exception exception)
            {
                UserDialogs.Instance.HideLoading();
                await _navigation.PushPopupAsync(new PopupPage(Enums.PopupType.Error, SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.GeneralError)));
            }
        }
        public async void Post()
        {
            try
            {
                if (Utilities.Instance.CheckInternetConnectivity())
                {
                    // Cached before the field updates and again below, so the cache ends up
                    // holding the final request values.
                    LocalCache.Instance.TravelQuote = _travelPremium;
                    UserDialogs.Instance.ShowLoading(Constants.Loading);
                    var travelService = new TravelService();
                    _travelPremium.STATUS = "U";
                    // Copies the current trip list into a new List, so the request is not tied to
                    // the bound collection.
                    _travelPremium.DESTINATIONS = _multipleTrips.ToList();
                    switch (Device.RuntimePlatform)
                    {
                        case "Android":
                            _travelPremium.PLATFORM = "Android";
                            break;
                        case "iOS":
                            _travelPremium.PLATFORM = "iOS";
                            break;
                    }
                    // Year difference first, then one year less if the birthday has not yet come
                    // this year. For example, a traveller born in August who is quoted in March,
                    // 24 years after the birth year, gets 24 and then 23.
                    _travelPremium.AGE = DateTime.Today.Year - _travelPremium.DOB.Year;
                    if (_travelPremium.DOB.Date > DateTime.Today.AddYears(-_travelPremium.AGE)) _travelPremium.AGE--;
                    // Sent as single trip whichever label was chosen in ListOfTravelTypes.
                    _travelPremium.TRAVEL_TYPE = "ST";

                    LocalCache.Instance.TravelQuote = _travelPremium;

                    string siCurr = "";
                    // EUR destinations show EUR; STDT, WORLD-P and WORLD-E show USD. Any other
                    // code leaves siCurr at its initial value.
                    switch (_travelPremium.DESTINATION_TYPE)
                    {
                        case "EUR":
                            siCurr = "EUR";
                            break;
                        case "STDT":
                            siCurr = "USD";
                            break;
                        case "WORLD-P":
                            siCurr = "USD";
                            break;
                        case "WORLD-E":
                            siCurr = "USD";
                            break;
                    }

                    GrossPremium = await travelService.Premium(_travelPremium);
                    if (GrossPremium.state)
                    {
                        UserDialogs.Instance.HideLoading();
                        LocalCache.Instance.TravelQuote.QH_SYS_ID = GrossPremium.data.ID;
                        if (LocalCache.Instance.LoginStatus)
                        {
                            // Premium uses "N" format, with group separators, and sum insured uses
                            // "F" format, with none. Both follow the current culture's decimal
                            // digits, so 1234.5 becomes "1,234.50" and "1234.50" under an English
                            // culture.
                            await _navigation.PushPopupAsync(new Views.PaymentPages.TravelPremiumDisplayPage(GrossPremium.data.NetPremFC.ToString("N"), GrossPremium.data.SiMob.ToString("F"), siCurr, "Travel"));
                        }
                        else
                        {
                            await _navigation.PushPopupAsync(new Views.PaymentPages.TravelPremiumDisplayPage(GrossPremium.data.NetPremFC.ToString("N"), GrossPremium.data.SiMob.ToString("F"), siCurr, null));
                        }
                    }
                    else
                    {
                        UserDialogs.Instance.HideLoading();
                        // On a failed state, shows the message returned by the server in an info
                        // popup instead of a fixed error text.
                        await _navigation.PushPopupAsync(new PopupPage(Enums.PopupType.Other, GrossPremium.message, "OK", "Info", "about.png"));
                    }
                }
                else
                {
                    await _navigation.PushPopupAsync(new PopupPage(Enums.PopupType.NoInternet));
                }
            }
            catch (Exception exception)
            {
                // Any exception, including from the request or the popups, shows the premium
                // generation error.
                UserDialogs.Instance.HideLoading();
                await _navigation.PushPopupAsync(new PopupPage(Enums.PopupType.Error, SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.PremiumGenerationError)));
            }
        }
    }
}
