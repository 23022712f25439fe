/*
 * Refreshes the shown day count whenever a new end date is picked.
 */
using System;
using Xamarin.Forms;

namespace MiroVio.Views.BuyPages
{
    public partial class BuyTravelPage : ContentPage
    {
        private void EndDate_DateSelected(object sender, EventArgs e)
        {
            // Shows end minus start in whole days, e.g. dates four days apart give 4; an end date
            // before the start date gives a negative count.
            this.NoOfDays.Text = (this.EndDate.Date - this.StartDate.Date).Days.ToString("");
        }
    }
}
