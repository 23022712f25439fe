/*
 * Wraps a DatePicker shown as dd/MM/yyyy and exposes its value as a two-way bindable Date. A pick
 * in the picker sets Date, and any change to Date, whether from a binding, SetDate or the picker,
 * is pushed back into the picker and raised as DateSelected with the old and new values. Setting
 * YearItemsSource clamps the selectable range to whole years.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace MiroVio
{
    public class StDatePicker : ContentView
    {
        public static readonly BindableProperty DateProperty = BindableProperty.Create(nameof(Date), typeof(DateTime),
            typeof(StDatePicker), DateTime.Today, BindingMode.TwoWay, propertyChanged: OnDateChanged);

        private readonly DatePicker _picker = new DatePicker { Format = "dd/MM/yyyy" };
        private IList<string> _yearItemsSource;

        public event EventHandler<DateChangedEventArgs> DateSelected;

        public StDatePicker()
        {
            // No loop arises: setting Date to the value it already holds raises no property
            // change, so OnDateChanged does not run again.
            _picker.DateSelected += (sender, e) => Date = e.NewDate;
            Content = _picker;
        }

        public DateTime Date
        {
            get => (DateTime)GetValue(DateProperty);
            set => SetValue(DateProperty, value);
        }

        public IList<string> YearItemsSource
        {
            get => _yearItemsSource;
            set
            {
                _yearItemsSource = value;
                // Each entry must parse as an integer and the list must not be empty, otherwise
                // int.Parse or Min throws; {"2023","2026"} allows 01/01/2023 through 31/12/2026.
                var years = value.Select(int.Parse).ToList();
                _picker.MinimumDate = new DateTime(years.Min(), 1, 1);
                _picker.MaximumDate = new DateTime(years.Max(), 12, 31);
            }
        }

        public void SetDate(DateTime date)
        {
            Date = date;
        }

        private static void OnDateChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var picker = (StDatePicker)bindable;
            picker._picker.Date = (DateTime)newValue;
            picker.DateSelected?.Invoke(picker, new DateChangedEventArgs((DateTime)oldValue, (DateTime)newValue));
        }
    }
}
