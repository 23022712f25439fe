/*
 * Builds five fixed carousel tiles and routes each tap by the tile's Type string. Chat opens a
 * WhatsApp message link and Branches opens a web page in a custom browser tab. Renew, Products and
 * Claim push their pages onto the navigation stack.
 */
using Acr.UserDialogs;
using MiroVio.Models.Entities;
using MiroVio.Views;
using MiroVio.Views.ProductPages;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace MiroVio.ViewModels
{
	public class CarouselViewModel : BaseViewModel
	{
		/// <summary>
		/// Filled by PopulateCarouselItems in the constructor. Adding to this list raises no change
		/// notification.
		/// </summary>
		private List<CarouselItem> _carouselItems = new List<CarouselItem>();
		private CarouselItem _carouselItem = new CarouselItem();
		public CarouselViewModel(INavigation navigation)
		{
			_navigation = navigation;
			PopulateCarouselItems();
		}

        private Command _tapCommand;

		public List<CarouselItem> CarouselItems
		{
			get
			{
				return _carouselItems;
			}
			set
			{
				_carouselItems = value;
				OnPropertyChanged("CarouselItems");
			}
		}
		public CarouselItem CarouselItem
		{
			get
			{
				return _carouselItem;
			}
			set
			{
				_carouselItem = value;
				OnPropertyChanged("CarouselItem");
			}
		}

		/// <summary>
		/// Created once on first access. A parameter that is not a CarouselItem, or a Type that
		/// matches no case, does nothing.
		/// </summary>
		public Command TapCommand => _tapCommand ??= new Command(async item =>
		{
			if (item is CarouselItem tapped)
			{
				switch (tapped.Type)
				{
					case "Chat":
						// Any exception from opening the WhatsApp link is written to the console
						// and shown as a toast asking the user to check WhatsApp is installed.
						try
						{
                             Device.OpenUri(new Uri("whatsapp://send?phone=233000000000&text=I%20would%20like%20to%20make%20an%20inquiry%20about%20your%20policies"));

						}
						catch (Exception e)
						{
							Console.WriteLine(e);
							UserDialogs.Instance.Toast("Something went wrong. Please ensure you have Whatsapp installed and try again", TimeSpan.FromSeconds(5));
						}
						break;
                    case "Branches":
                            Utilities.Instance.OpenCustomBrowserTab("https://insurer.example/branches.html");
						break;
					case "Renew":
						await _navigation.PushAsync(new RenewPage());
						break;
					case "Products":
						await _navigation.PushAsync(new OtherProductsPage());
						break;
					case "Claim":
						await _navigation.PushAsync(new ClaimsPage());
						break;
				}
			}
		});
		public void PopulateCarouselItems()
		{
			// Each Type value must match a case in TapCommand's switch for the tap to do anything.
			CarouselItems.Add(new CarouselItem { Caption = "Other Products", Image = "other_products.png", Type = "Products" });
			CarouselItems.Add(new CarouselItem { Caption = "Make a Claim", Image = "get_money.png", Type = "Claim" });
			CarouselItems.Add(new CarouselItem { Caption = "Renew your Policy", Image = "renew_policy.png", Type = "Renew" });
			CarouselItems.Add(new CarouselItem { Caption = "Our Branches", Image = "branch.png", Type = "Branches" });
			CarouselItems.Add(new CarouselItem { Caption = "Chat with us", Image = "whatsapp_green.png", Type = "Chat" });
		}
	}
}
