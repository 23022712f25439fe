/*
 * Drives the single-trip travel insurance purchase form, from data entry to the premium display
 * popup. Form fields bind to one TravelPremium object. Dependents and extra destinations are
 * copied off it into two observable collections, and counters and visibility flags track those
 * lists. BuyTravelCommand checks the terms and verification flags and validates TravelPremium
 * before calling Post. Post fills in derived fields, asks BuyTravelService for a premium, stores
 * the payment details in LocalCache, and may convert a cached quote before pushing
 * TravelPremiumDisplayPage. The constructor starts loading the currency and destination lookup
 * lists without waiting for them to finish.
 */
using Acr.UserDialogs;
using Flurl.Http;
using FluentValidation.Results;
using MiroVio.Models;
using MiroVio.Models.ApiModels;
using MiroVio.Models.Entities;
using MiroVio.Models.Lovs;
using MiroVio.Models.ProductModels;
using MiroVio.Services;
using MiroVio.Validation;
using MiroVio.Views;
using MiroVio.Views.PaymentPages;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace MiroVio.ViewModels
{
	public class BuyTravelViewModel : BaseViewModel
	{
		/// <summary>
		/// Count of dependents added through AddDependent. RemoveDependent removes at index
		/// depCounter - 1, so the most recently added entry goes first: after three adds it is 3
		/// and the first removal takes index 2.
		/// </summary>
		private int depCounter = 0;
		/// <summary>
		/// Same role as depCounter, for MultipleTrips: AddMultipleTrip increments it and RemoveTrip
		/// uses it to remove the newest trip first.
		/// </summary>
		private int tripCounter = 0;
		private bool _isGoingToPay;
		private bool _deleteBtnVisible;
		private bool _deleteTripBtnVisible;
		private bool _multiTripLvVisible;
		private bool _multiDepLvVisible;
		private string _quoteId;
		/// <summary>
		/// Result of the premium request made in Post. Its data supplies the ID, premiums, currency
		/// and sum insured used for the payment pages.
		/// </summary>
		private PostReturnJson<TravelPremiumReturnJson> _grossPremium;
		/// <summary>
		/// Backs the bound form fields. The same instance is validated in ExecuteQuoteCommand and
		/// completed and posted in Post.
		/// </summary>
		private TravelPremium _travelPremium = new TravelPremium();
		private bool _isBusy;
		private bool _acceptTerms;
		private bool _verifyInfo;
		private PayReturnJson<InvoiceReturnJson> _payToken;
		private InvoiceJson _invoiceJson = new InvoiceJson();
		private PaymentLogJson _paymentLogJson = new PaymentLogJson();
		private Command _buyTravelCommand;
		private PaymentLogReturn _payReturn = new PaymentLogReturn();
		private bool _isInitializing;
		/// <summary>
		/// Currency lookup list, filled by InitializeDataAsync.
		/// </summary>
		private IList<makelov> _curren;
		private IList<makelov> _travelTypes = new List<makelov>();
		private ObservableCollection<Dependent> _dependents;
		private ObservableCollection<MultipleTrip> _multipleTrips;
		private IList<makelov> _destinationTypes = new List<makelov>();
		/// <summary>
		/// Collected in Post and handed to later payment screens through
		/// LocalCache.TravelPamentPageData.
		/// </summary>
		private TravelPamentPageData _travelPaymentData = new TravelPamentPageData();
        /// <summary>
        /// Fixed branch names exposed for binding. Post takes BRANCH from
        /// LocalCache.Instance.UserBranch, not from this list.
        /// </summary>
        public List<string> Branches { get; } = new List<string>
            {
                "Head Office",
                "Adabraka",
                "Tema",
                "Cape Coast",
                "Kumasi",
                "Dansoman",
                "Basilica",
                "Sunyani",
                "Tamale",
                "Bolgatanga",
                "Koforidua",
                "Ho",
                "Takoradi"
            };
        /// <summary>
        /// Fixed relationship options exposed for binding.
        /// </summary>
        public List<string> BRelationship { get; } = new List<string>
            {
                "Brother",
                "Sister",
                "Spouse",
                "Child",
                "Parent",
                "Other"
            };

        public bool IsGoingToPay
		{
			get
			{
				return _isGoingToPay;
			}
			set
			{
				_isGoingToPay = value;
				OnPropertyChanged("IsGoingToPay");
			}
		}

		public PaymentLogReturn PayReturn
		{
			get
			{
				return _payReturn;
			}
			set
			{
				_payReturn = value;
				OnPropertyChanged("PayReturn");
			}
		}

		public PaymentLogJson PaymentLogJson
		{
			get
			{
				return _paymentLogJson;
			}
			set
			{
				_paymentLogJson = value;
				OnPropertyChanged("PaymentLogJson");
			}
		}

		public bool IsInitializing
		{
			get
			{
				return _isInitializing;
			}
			set
			{
				_isInitializing = value;
				OnPropertyChanged("IsInitializing");
			}
		}

		public IList<makelov> Curren
        {
            get
            {
                return _curren;
            }
            set
            {
                _curren = value;
                OnPropertyChanged("Curren");
            }
        }
        public string QuoteId
        {
            get { return _quoteId; }
            set
            {
                _quoteId = value;
                OnPropertyChanged("QuoteId");
            }
        }
        public TravelPremium TravelPremium {
			get
			{
				return _travelPremium;
			}
			set
			{
				_travelPremium = value;
				OnPropertyChanged("TravelPremium");
			}
		}
        public PostReturnJson<TravelPremiumReturnJson> GrossPremium
        {
            get { return _grossPremium; }
            set
            {
                _grossPremium = value;
                OnPropertyChanged("GrossPremium");
            }
        }

        /// <summary>
        /// The setter raises NotIsBusy as well, because NotIsBusy is computed from IsBusy and has
        /// no setter of its own to raise the change.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }
            set
            {
                _isBusy = value;
                OnPropertyChanged("IsBusy");
                OnPropertyChanged("NotIsBusy");
            }
        }
        public bool NotIsBusy => !IsBusy;
        public bool DeleteBtnVisible
        {
            get { return _deleteBtnVisible; }
            set
            {
                _deleteBtnVisible = value;
                OnPropertyChanged("DeleteBtnVisible");
            }
        }
        public bool MultiTripLvVisible
        {
            get { return _multiTripLvVisible; }
            set
            {
                _multiTripLvVisible = value;
                OnPropertyChanged("MultiTripLvVisible");
            }
        }
        public bool MultiDepLvVisible
        {
            get { return _multiDepLvVisible; }
            set
            {
                _multiDepLvVisible = value;
                OnPropertyChanged("MultiDepLvVisible");
            }
        }
        public bool DeleteTripBtnVisible
        {
            get { return _deleteTripBtnVisible; }
            set
            {
                _deleteTripBtnVisible = value;
                OnPropertyChanged("DeleteTripBtnVisible");
            }
        }
        //for taking attention of user to add more item
        public void CheckDepList()
        {
            // Once the list is empty, the delete button and the dependents list view are hidden.
            // Both removal paths call this after removing.
            if (Dependents.Count <= 0)
            {
                DeleteBtnVisible = false;
                MultiDepLvVisible = false;
            }

        }
        public void CheckTripList()
        {
            // Trip counterpart of CheckDepList, called at the end of RemoveTrip.
            if (MultipleTrips.Count <= 0)
            {
                DeleteTripBtnVisible = false;
                MultiTripLvVisible = false;
            }

        }
        //commands
        public void AddDependent()
        {
            //ensuring each item is filled in
            if (!string.IsNullOrEmpty(TravelPremium.DEP_NAME) && !string.IsNullOrEmpty(TravelPremium.DEP_PASSPORT))
            {
                // The comparison is <=, so a dependent born exactly 18 years before today is
                // rejected, while one born a day later is accepted.
                if (TravelPremium.DEP_DOB.Date <= DateTime.Today.AddYears(-18))
                {
                    UserDialogs.Instance.Toast("Dependent mus be below the age of 18");
                }
                else
                {
                    // Copies the DEP_ values into a new Dependent. The form fields keep their
                    // contents, so the same entry can be added again.
                    Dependents.Add(new Dependent
                    {
                        DEP_NAME = TravelPremium.DEP_NAME,
                        DEP_PASSPORT = TravelPremium.DEP_PASSPORT,
                        DEP_DOB = TravelPremium.DEP_DOB
					});
                    // Shows the delete button and list view once there is at least one entry.
                    // depCounter then records the new count for RemoveDependent.
                    DeleteBtnVisible = true;
                    MultiDepLvVisible = true;
                    depCounter++;
                }
            }
            else
            {
                UserDialogs.Instance.Toast("Please fill all fields correctly");
            }
        }
        public void AddMultipleTrip()
        {
            //Ensuring multi destination is not Null
            if (!string.IsNullOrEmpty(_travelPremium.DESTINATION_TYPE2)
                && !string.IsNullOrEmpty(_travelPremium.DEST_ADDRESS2) && !string.IsNullOrEmpty(_travelPremium.DEST_NAME2)
                && !string.IsNullOrEmpty(_travelPremium.DEST_PHONE2))
            {
                // Copies the four second-destination fields into a new MultipleTrip.
                // DESTINATION_TYPE2 becomes DEST_CATEGORY.
                MultipleTrips.Add(new MultipleTrip
                {
                    DEST_NAME = TravelPremium.DEST_NAME2,
                    DEST_ADDRESS = TravelPremium.DEST_ADDRESS2,
                    DEST_PHONE = TravelPremium.DEST_PHONE2,
                    DEST_CATEGORY = TravelPremium.DESTINATION_TYPE2
                });
                DeleteTripBtnVisible = true;
                MultiTripLvVisible = true;
                tripCounter++;
            }
            else
            {
                UserDialogs.Instance.Toast("Please fill all fields correctly");
            }
        }
        public void RemoveDependent()
        {
            // Two paths: with depCounter above zero it removes the newest counted entry and
            // decrements; with the counter at zero it removes index 0 and hides the controls. An
            // empty list only produces a toast.
            if (Dependents.Count > 0)
            {
                if (depCounter > 0)
                {
                    Dependents.RemoveAt(depCounter - 1);
                    depCounter--;
                }
                else
                {
                    Dependents.RemoveAt(0);
                    DeleteBtnVisible = false;
                    MultiDepLvVisible = false;
                }
            }
            else
            {
                UserDialogs.Instance.Toast("No dependents have been added.", TimeSpan.FromSeconds(3));
                DeleteBtnVisible = false;
                MultiDepLvVisible = false;
            }
            CheckDepList();
        }
        public void RemoveTrip()
        {
            // Same removal scheme as RemoveDependent, applied to MultipleTrips with tripCounter.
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
            else
            {
                UserDialogs.Instance.Toast("No trips have been added.", TimeSpan.FromSeconds(2));
                DeleteTripBtnVisible = false;
                MultiTripLvVisible = false;
            }
            CheckTripList();
        }

        /// <summary>
        /// The command is created on first access and then reused, so every binding shares one
        /// instance.
        /// </summary>
        public Command BuyTravelCommand => _buyTravelCommand ??= new Command(async () => await ExecuteQuoteCommand());
        public bool AcceptTerms
        {
            get
            {
                return _acceptTerms;
            }
            set
            {
                _acceptTerms = value;
                OnPropertyChanged("AcceptTerms");
            }
        }
        public bool VerifyInfo
        {
            get
            {
                return _verifyInfo;
            }
            set
            {
                _verifyInfo = value;
                OnPropertyChanged("VerifyInfo");
            }
        }
        /// <summary>
        /// Gatekeeps the purchase in order: terms accepted, then information confirmed, then
        /// validation of _travelPremium. Post runs only when all three pass.
        /// </summary>
        protected async Task ExecuteQuoteCommand()
        {
            if (_acceptTerms == true)
            {
                //first check the validity of the fields
                if (_verifyInfo == true)
                {
                    ValidationResult result = Validator.Validate(_travelPremium);
                    if (result.IsValid == true)
                    {
                        // Post is async void and is not awaited, so this method returns while the
                        // premium request may still be running.
                        Post();
                    }
                    else
                    {
                        // Shows each validation error as a 3-second toast, pausing 1.5 seconds
                        // before the next so the messages appear one after another.
                        foreach (ValidationFailure failure in result.Errors)
                        {
                            UserDialogs.Instance.Toast(failure.ErrorMessage,TimeSpan.FromSeconds(3));
                            await Task.Delay(TimeSpan.FromSeconds(1.5));
                        }
                    }
                }
                else
                {
                    UserDialogs.Instance.Toast("Please check that you have entered accurate information");
                }
            }
            else
            {
                UserDialogs.Instance.Toast("Please read and accept the terms and conditions");
            }
        }

        
        /// <summary>
        /// These four command properties are assigned in the constructor to the add and remove
        /// methods above.
        /// </summary>
        public ICommand AddDependentCommand { get; set; }
        public ICommand AddMultipleTripCommand { get; set; }
        public ICommand RemoveMultipleTripCommand { get; set; }
        public ICommand RemoveDependentsCommand { get; set; }
        public ObservableCollection<Dependent> Dependents
        {
            get
            {
                return _dependents;
            }
            set
            {
                _dependents = value;
                OnPropertyChanged("Dependents");
            }
        }
        public ObservableCollection<MultipleTrip> MultipleTrips
        {
            get
            {
                return _multipleTrips;
            }
            set
            {
                _multipleTrips = value;
                OnPropertyChanged("MultipleTrips");
            }
        }
        public IList<makelov> TravelTypes
        {
            get
            {
                return _travelTypes;
            }
            set
            {
                _travelTypes = value;
                OnPropertyChanged("TravelTypes");
            }
        }
        public IList<makelov> DestinationTypes
        {
            get
            {
                return _destinationTypes;
            }
            set
            {
                _destinationTypes = value;
                OnPropertyChanged("DestinationTypes");
            }
        }

        /// <summary>
        /// Constructor for buy product form
        /// </summary>
        public BuyTravelViewModel(INavigation navigation)
        {
            // Started without awaiting, so the constructor carries on while the lookup lists load.
            // Its result is set on Curren and DestinationTypes when it completes.
            InitializeDataAsync();
            //for validation
            Validator = new TravelPremiumValidator();
            _navigation = navigation;
            //commands
            PostCommand = new Command(Post);
            // Both collections are created here. AddDependent, AddMultipleTrip, the remove methods
            // and Post all read them.
            Dependents = new ObservableCollection<Dependent>();
            AddDependentCommand = new Command(AddDependent);
            MultipleTrips = new ObservableCollection<MultipleTrip>();
            AddMultipleTripCommand = new Command(AddMultipleTrip);
            RemoveDependentsCommand = new Command(RemoveDependent);
            RemoveMultipleTripCommand = new Command(RemoveTrip);
            DeleteBtnVisible = false;
            DeleteTripBtnVisible = false;
            MultiTripLvVisible = false;
        }

        /// <summary>
        /// Loads lookup data under a loading dialog: currencies from VehicleMakeService and the
        /// destination types for travel type "ST", the same code Post assigns to TRAVEL_TYPE.
        /// Without connectivity it shows the no-internet popup. Any exception hides the loading
        /// dialog and shows a general error popup.
        /// </summary>
        async Task InitializeDataAsync()
        {
            try
            {
                if (Utilities.Instance.CheckInternetConnectivity())
                {
                    UserDialogs.Instance.ShowLoading("Please wait...");
                    Curren = await new VehicleMakeService().GetCurrenciesLov();
                    DestinationTypes = (await TravelTypeService.Instance.GetDestTravelTypes("ST")).data;
                    UserDialogs.Instance.HideLoading();
                }
                else
                {
                    await _navigation.PushPopupAsync(new PopupPage(Enums.PopupType.NoInternet));
                }
            }
            catch (Exception)
            {
                UserDialogs.Instance.HideLoading();
                await _navigation.PushPopupAsync(new PopupPage(Enums.PopupType.Error, SystemExceptionMessages.GetSystemErrorMessage(ErrorCodes.GeneralError)));
            }
        }

        public PayReturnJson<InvoiceReturnJson> PayToken
        {
            get { return _payToken; }
            set
            {
                _payToken = value;
                OnPropertyChanged("PayToken");
            }
        }

        public InvoiceJson InvoiceJson
		{
			get
			{
				return _invoiceJson;
			}
			set
			{
				_invoiceJson = value;
				OnPropertyChanged("InvoiceJson");
			}
		}

		public TravelPamentPageData TravelPaymentData
		{
			get
			{
				return _travelPaymentData;
			}
			set
			{
				_travelPaymentData = value;
				OnPropertyChanged("TravelPaymentData");
			}
		}
		#region Commands

		public ICommand SlydePayCommand { get; set; }
        public ICommand PostCommand { get; set; }
        /// <summary>
        /// async void, so callers cannot await it. Every exception is handled by its own catch
        /// block, which hides the loading dialog and shows an error popup.
        /// </summary>
        public async void Post()
        {
            try
            {
                if (Utilities.Instance.CheckInternetConnectivity())
                {
                    UserDialogs.Instance.ShowLoading("Please wait...");
                    var service = new BuyTravelService();
                    // An empty POL_ID marks the record "U", and an existing one marks it "A".
                    if (string.IsNullOrEmpty(_travelPremium.POL_ID))
                    {
                        _travelPremium.POL_STATUS = "U"; //unsaved
                    }
                    else
                    {
                        _travelPremium.POL_STATUS = "A";//updated
                    }
                    // For users whose channel is BRKR or AGT, the intermediary contact fields come
                    // from the logged-in user's cached details.
                    if (LocalCache.Instance.UserChannel == "BRKR" || LocalCache.Instance.UserChannel == "AGT")
                    {
                        _travelPremium.INT_EMAIL = LocalCache.Instance.UserEmail;
                        _travelPremium.INT_NAME = LocalCache.Instance.FullName;
                        _travelPremium.INT_PHONE = LocalCache.Instance.UserTel;
                    }
                    // NO_TRAVELLERS is fixed at 1 whatever the number of dependents. Dependents
                    // are sent separately in DEPENDENTS.
                    _travelPremium.NO_TRAVELLERS = 1;
                    _travelPremium.CLIENT_ID = LocalCache.Instance.UserId;
                    // ToList copies the current entries into plain lists for the request, so later
                    // edits to the collections do not change what was sent.
                    _travelPremium.DEPENDENTS = Dependents.ToList();
                    _travelPremium.DESTINATIONS = MultipleTrips.ToList();
                    _travelPremium.BRANCH = LocalCache.Instance.UserBranch;
                    // PLATFORM is set only on Android and iOS. Any other runtime platform leaves
                    // whatever value it already had.
                    switch (Device.RuntimePlatform)
                    {
                        case Device.Android:
                            _travelPremium.PLATFORM = Device.Android;
                            break;
                        case Device.iOS:
                            _travelPremium.PLATFORM = Device.iOS;
                            break;
                    }
                    // Caches the customer's name, email and phone for use after this page.
                    LocalCache.Instance.CustomerName = _travelPremium.FULL_NAME;
                    LocalCache.Instance.CustomerEmail = _travelPremium.EMAIL;
                    LocalCache.Instance.CustomerPhone = _travelPremium.PHONE;
                    // Age is taken from the year difference, then reduced by one if this year's
                    // birthday has not arrived. For example, someone turning 30 next week gets 30
                    // from the years, but DOB is later than today minus 30 years, so AGE becomes
                    // 29.
                    _travelPremium.AGE = DateTime.Now.Year - _travelPremium.DOB.Year;
                    if (_travelPremium.DOB.Date > DateTime.Today.AddYears(-_travelPremium.AGE)) _travelPremium.AGE--;
                    _travelPremium.TRAVEL_TYPE = "ST";
                    var siCurr = "";
                    // Sum-insured currency by destination type: "EUR" gives EUR; "STDT", "WORLD-P"
                    // and "WORLD-E" give USD. Any other value leaves siCurr as an empty string.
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
                    // Set through the property so bindings are notified. The loading dialog is
                    // hidden right after, whatever the outcome.
                    GrossPremium = await service.Premium(_travelPremium);

                    UserDialogs.Instance.HideLoading();
                    // state true means a premium was calculated. Otherwise the service's message
                    // is shown in an info popup.
                    if (GrossPremium.state == true)
                    {
                        //begin to save quote
                        _travelPaymentData.EndDate = _travelPremium.END_DATE;
                        _travelPaymentData.StartDate = _travelPremium.START_DATE;
                        _travelPaymentData.Json = GrossPremium.data;
                        _travelPaymentData.SiCurrency = siCurr;
                        // "N" formats with group separators and two decimals in the current
                        // culture, so 50000 becomes "50,000.00" under en-US.
                        _travelPaymentData.SumInsured = _grossPremium.data.SiMob.ToString("N");
                        LocalCache.Instance.TravelPamentPageData = _travelPaymentData;
                        // Also fills the shared PaymentPageData, wrapping the travel ID, net
                        // premium, currency and rate in a MotorPremiumReturnJson so pages reading
                        // that shape get the travel values.
                        LocalCache.Instance.PaymmentPageData = new PaymentPageData
                        {
                            Json = new MotorPremiumReturnJson { ID = GrossPremium.data.ID, NetPremFC = GrossPremium.data.NetPremFC, CURRENCY = GrossPremium.data.CURRENCY, CURRENCY_RATE = GrossPremium.data.CURRENCY_RATE }
                        };
                        // When a saved travel quote is cached, the quote-conversion endpoint is
                        // called with its QH_SYS_ID. Success and failure both clear TravelQuote
                        // and go on to the premium popup; failure only adds a toast.
                        if (LocalCache.Instance.TravelQuote != null)
                        {
                            //begin quote conversion
                            if ((await $"{APIs.QuoteConvUrl}/{LocalCache.Instance.TravelQuote.QH_SYS_ID}"
                                            .GetJsonAsync<Response<int>>()).state == true)
                            {
                                UserDialogs.Instance.HideLoading();
                                LocalCache.Instance.TravelQuote = null;
                                //go to payment page
                                await _navigation.PushPopupAsync(new TravelPremiumDisplayPage(_grossPremium.data.NetPremFC.ToString("N"),
                                    _grossPremium.data.SiMob.ToString("N"), siCurr, "TravelPayment"));
                            }
                            else
                            {
                                UserDialogs.Instance.HideLoading();
                                LocalCache.Instance.TravelQuote = null;
                                //we are not bothering
                                UserDialogs.Instance.Toast("Something went wrong while updating the quote status");
                                await _navigation.PushPopupAsync(new TravelPremiumDisplayPage(_grossPremium.data.NetPremFC.ToString("N"),
                                    _grossPremium.data.SiMob.ToString("N"), siCurr, "TravelPayment"));

                            }
                        }
                        else
                        {
                            UserDialogs.Instance.HideLoading();
                            //go to payment page
                            await _navigation.PushPopupAsync(new TravelPremiumDisplayPage(_grossPremium.data.NetPremFC.ToString("N"),
                                _grossPremium.data.SiMob.ToString("N"), siCurr, "TravelPayment"));
                        }
                    }
                    else
                    {
                        UserDialogs.Instance.HideLoading();
                        await _navigation.PushPopupAsync(new PopupPage(Enums.PopupType.Other, GrossPremium.message, "OK", "Info", "about.png"));
                    }
                }
                else
                {
                    await _navigation.PushPopupAsync(new PopupPage(Enums.PopupType.NoInternet));
                }
            }
            catch(Exception ex)
            {
                // Covers connectivity, service, conversion and navigation failures alike with one
                // generic message.
                UserDialogs.Instance.HideLoading();
                await _navigation.PushPopupAsync(new PopupPage(Enums.PopupType.Error, "Premium generation failed. Please try again"));
            }
        }
        #endregion

    }
}
