// Stand-in for Syncfusion Essential Studio's Syncfusion.XForms.Buttons (Syncfusion.Buttons.XForms): SfButton is a
// Xamarin.Forms Button (the device's screen shows and taps it as one) with Syncfusion's extra looks; SfCheckBox is
// built from a Xamarin.Forms CheckBox and a Label for its text, with Syncfusion's nullable IsChecked and StateChanged.
using System;
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    public class SfButton : Button
    {
        // Syncfusion's corner radius is a Thickness (one radius per corner), where Button's is an int.
        public static new readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create(nameof(CornerRadius), typeof(Thickness), typeof(SfButton), default(Thickness));

        public static readonly BindableProperty HorizontalTextAlignmentProperty =
            BindableProperty.Create(nameof(HorizontalTextAlignment), typeof(TextAlignment), typeof(SfButton), TextAlignment.Center);

        /// <summary>
        /// Only stored, like HorizontalTextAlignment: nothing here applies either value, while
        /// Syncfusion rounds the corners and aligns the text with them.
        /// </summary>
        public new Thickness CornerRadius
        {
            get => (Thickness)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public TextAlignment HorizontalTextAlignment
        {
            get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty);
            set => SetValue(HorizontalTextAlignmentProperty, value);
        }
    }

    /// <summary>
    /// Empty here; Syncfusion's StateChangedEventArgs carries the new IsChecked value.
    /// </summary>
    public class StateChangedEventArgs : EventArgs
    {
    }

    public class SfCheckBox : View
    {
        public static readonly BindableProperty IsCheckedProperty =
            BindableProperty.Create(nameof(IsChecked), typeof(bool?), typeof(SfCheckBox), false, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((SfCheckBox)b).OnIsCheckedChanged((bool?)n));

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(SfCheckBox), null,
                propertyChanged: (b, o, n) => ((SfCheckBox)b).OnTextChanged((string)n));

        /// <summary>
        /// CheckedColor, UncheckedColor and CornerRadius are only stored and never reach the inner
        /// CheckBox, while Syncfusion draws the box with them.
        /// </summary>
        public static readonly BindableProperty CheckedColorProperty =
            BindableProperty.Create(nameof(CheckedColor), typeof(Color), typeof(SfCheckBox), Color.Default);

        public static readonly BindableProperty UncheckedColorProperty =
            BindableProperty.Create(nameof(UncheckedColor), typeof(Color), typeof(SfCheckBox), Color.Default);

        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create(nameof(CornerRadius), typeof(Thickness), typeof(SfCheckBox), default(Thickness));

        private readonly CheckBox _box = new CheckBox();
        private readonly Label _label = new Label { IsVisible = false };

        // The box, then the text beside it when there is one.
        public SfCheckBox()
        {
            _box.CheckedChanged += (sender, e) =>
            {
                if (IsChecked != e.Value)
                {
                    IsChecked = e.Value;
                }
            };
            AddLogicalChild(new StackLayout { Orientation = StackOrientation.Horizontal, Children = { _box, _label } });
        }

        // Raised whenever IsChecked changes, by a tap or by code, as Syncfusion does.
        public event EventHandler<StateChangedEventArgs> StateChanged;

        public bool? IsChecked
        {
            get => (bool?)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public Color CheckedColor
        {
            get => (Color)GetValue(CheckedColorProperty);
            set => SetValue(CheckedColorProperty, value);
        }

        public Color UncheckedColor
        {
            get => (Color)GetValue(UncheckedColorProperty);
            set => SetValue(UncheckedColorProperty, value);
        }

        public Thickness CornerRadius
        {
            get => (Thickness)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == IsEnabledProperty.PropertyName)
            {
                _box.IsEnabled = IsEnabled;
            }
        }

        private void OnIsCheckedChanged(bool? value)
        {
            // A null IsChecked leaves the box unchecked, where Syncfusion shows an indeterminate
            // mark.
            _box.IsChecked = value == true;
            StateChanged?.Invoke(this, new StateChangedEventArgs());
        }

        private void OnTextChanged(string text)
        {
            _label.Text = text;
            _label.IsVisible = !string.IsNullOrEmpty(text);
        }
    }
}
