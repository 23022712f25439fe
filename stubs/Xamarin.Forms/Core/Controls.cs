// Stand-in for Xamarin.Forms: the controls (Label, Entry, Editor, Button, Image, Picker, DatePicker, CheckBox,
// ActivityIndicator, BoxView, WebView) with their properties, events and the behaviour the app relies on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    // Properties shared by every text control, as in Xamarin.Forms (a Label style's FontSize setter fits an Entry).
    internal static class TextElement
    {
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create("TextColor", typeof(Color), typeof(VisualElement), Color.Default);
    }

    internal static class FontElement
    {
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create("FontSize", typeof(double), typeof(VisualElement), -1d,
            defaultValueCreator: bindable => Device.GetNamedSize(NamedSize.Default, bindable.GetType()));

        public static readonly BindableProperty FontAttributesProperty = BindableProperty.Create("FontAttributes", typeof(FontAttributes),
            typeof(VisualElement), FontAttributes.None);
    }

    /// <summary>
    /// Carries no data in this stub, whereas Xamarin.Forms supplies OldTextValue and NewTextValue.
    /// A TextChanged handler here has to read Text from the sender instead.
    /// </summary>
    public class TextChangedEventArgs : EventArgs
    {
    }

    public class DateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The old date is dropped. Xamarin.Forms exposes it as OldDate, but here only NewDate can
        /// be read.
        /// </summary>
        public DateChangedEventArgs(DateTime oldDate, DateTime newDate)
        {
            NewDate = newDate;
        }

        public DateTime NewDate { get; }
    }

    public class CheckedChangedEventArgs : EventArgs
    {
        public CheckedChangedEventArgs(bool value)
        {
            Value = value;
        }

        public bool Value { get; }
    }

    [ContentProperty("Text")]
    public class Label : View
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(Label), null);

        public static readonly BindableProperty TextColorProperty = TextElement.TextColorProperty;

        public static readonly BindableProperty FontSizeProperty = FontElement.FontSizeProperty;

        public static readonly BindableProperty FontAttributesProperty = FontElement.FontAttributesProperty;

        public static readonly BindableProperty HorizontalTextAlignmentProperty = BindableProperty.Create(nameof(HorizontalTextAlignment),
            typeof(TextAlignment), typeof(Label), TextAlignment.Start);

        public static readonly BindableProperty VerticalTextAlignmentProperty = BindableProperty.Create(nameof(VerticalTextAlignment),
            typeof(TextAlignment), typeof(Label), TextAlignment.Start);

        public static readonly BindableProperty LineBreakModeProperty = BindableProperty.Create(nameof(LineBreakMode), typeof(LineBreakMode),
            typeof(Label), LineBreakMode.WordWrap);

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        public double FontSize
        {
            get => (double)GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }

        public FontAttributes FontAttributes
        {
            get => (FontAttributes)GetValue(FontAttributesProperty);
            set => SetValue(FontAttributesProperty, value);
        }

        public TextAlignment HorizontalTextAlignment
        {
            get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty);
            set => SetValue(HorizontalTextAlignmentProperty, value);
        }

        public TextAlignment VerticalTextAlignment
        {
            get => (TextAlignment)GetValue(VerticalTextAlignmentProperty);
            set => SetValue(VerticalTextAlignmentProperty, value);
        }

        public LineBreakMode LineBreakMode
        {
            get => (LineBreakMode)GetValue(LineBreakModeProperty);
            set => SetValue(LineBreakModeProperty, value);
        }
    }

    public class InputView : View
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(InputView), null,
            BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) =>
                ((InputView)bindable).TextChanged?.Invoke(bindable, new TextChangedEventArgs()));

        public static readonly BindableProperty KeyboardProperty = BindableProperty.Create(nameof(Keyboard), typeof(Keyboard), typeof(InputView),
            Keyboard.Default);

        public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(InputView), null);

        public static readonly BindableProperty TextColorProperty = TextElement.TextColorProperty;

        internal InputView()
        {
        }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public Keyboard Keyboard
        {
            get => (Keyboard)GetValue(KeyboardProperty);
            set => SetValue(KeyboardProperty, value);
        }

        public string Placeholder
        {
            get => (string)GetValue(PlaceholderProperty);
            set => SetValue(PlaceholderProperty, value);
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }
    }

    public class Entry : InputView
    {
        public new static readonly BindableProperty TextProperty = InputView.TextProperty;

        public new static readonly BindableProperty PlaceholderProperty = InputView.PlaceholderProperty;

        public new static readonly BindableProperty TextColorProperty = InputView.TextColorProperty;

        public static readonly BindableProperty FontSizeProperty = FontElement.FontSizeProperty;

        public static readonly BindableProperty IsPasswordProperty = BindableProperty.Create(nameof(IsPassword), typeof(bool), typeof(Entry), false);

        public static readonly BindableProperty HorizontalTextAlignmentProperty = BindableProperty.Create(nameof(HorizontalTextAlignment),
            typeof(TextAlignment), typeof(Entry), TextAlignment.Start);

        public double FontSize
        {
            get => (double)GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }

        public bool IsPassword
        {
            get => (bool)GetValue(IsPasswordProperty);
            set => SetValue(IsPasswordProperty, value);
        }

        public TextAlignment HorizontalTextAlignment
        {
            get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty);
            set => SetValue(HorizontalTextAlignmentProperty, value);
        }
    }

    public class Editor : InputView
    {
        public new static readonly BindableProperty TextProperty = InputView.TextProperty;

        public new static readonly BindableProperty PlaceholderProperty = InputView.PlaceholderProperty;

        public static readonly BindableProperty FontSizeProperty = FontElement.FontSizeProperty;

        public double FontSize
        {
            get => (double)GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }
    }

    public class Button : View
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(Button), null);

        public static readonly BindableProperty TextColorProperty = TextElement.TextColorProperty;

        public static readonly BindableProperty FontSizeProperty = FontElement.FontSizeProperty;

        public static readonly BindableProperty FontAttributesProperty = FontElement.FontAttributesProperty;

        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(System.Windows.Input.ICommand),
            typeof(Button), null, propertyChanging: (bindable, oldValue, newValue) => ((Button)bindable).OnCommandChanging(),
            propertyChanged: (bindable, oldValue, newValue) => ((Button)bindable).OnCommandChanged());

        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(int), typeof(Button), -1);

        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(Button), Color.Default);

        public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create(nameof(BorderWidth), typeof(double), typeof(Button), -1d);

        bool _canExecute = true;

        public event EventHandler Clicked;

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        public double FontSize
        {
            get => (double)GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }

        public FontAttributes FontAttributes
        {
            get => (FontAttributes)GetValue(FontAttributesProperty);
            set => SetValue(FontAttributesProperty, value);
        }

        public System.Windows.Input.ICommand Command
        {
            get => (System.Windows.Input.ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public int CornerRadius
        {
            get => (int)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }

        public double BorderWidth
        {
            get => (double)GetValue(BorderWidthProperty);
            set => SetValue(BorderWidthProperty, value);
        }

        // Enabled as the device sees it: IsEnabled and the command's CanExecute.
        internal bool IsEffectivelyEnabled => IsEnabled && _canExecute;

        // What a tap does: the command (when it can execute), then Clicked.
        public void SendClicked()
        {
            if (!IsEffectivelyEnabled)
            {
                return;
            }
            // The command always receives null, because this Button has no CommandParameter.
            // Xamarin.Forms passes CommandParameter to both Execute and CanExecute.
            Command?.Execute(null);
            Clicked?.Invoke(this, EventArgs.Empty);
        }

        void OnCommandChanging()
        {
            if (Command != null)
            {
                Command.CanExecuteChanged -= OnCanExecuteChanged;
            }
        }

        void OnCommandChanged()
        {
            if (Command != null)
            {
                Command.CanExecuteChanged += OnCanExecuteChanged;
            }
            RefreshCanExecute();
        }

        void OnCanExecuteChanged(object sender, EventArgs e)
        {
            RefreshCanExecute();
        }

        void RefreshCanExecute()
        {
            _canExecute = Command == null || Command.CanExecute(null);
        }
    }

    public abstract class ImageSource : Element
    {
        protected ImageSource()
        {
        }

        public static ImageSource FromFile(string file)
        {
            return new FileImageSource { File = file };
        }

        public static ImageSource FromUri(Uri uri)
        {
            if (!uri.IsAbsoluteUri)
            {
                throw new ArgumentException("uri is relative");
            }
            return new UriImageSource { Uri = uri };
        }

        public static implicit operator ImageSource(string source)
        {
            if (source == null)
            {
                return null;
            }
            return Uri.TryCreate(source, UriKind.Absolute, out Uri uri) && uri.Scheme != "file" ? FromUri(uri) : FromFile(source);
        }
    }

    public sealed class FileImageSource : ImageSource
    {
        public static readonly BindableProperty FileProperty = BindableProperty.Create(nameof(File), typeof(string), typeof(FileImageSource), null);

        public string File
        {
            get => (string)GetValue(FileProperty);
            set => SetValue(FileProperty, value);
        }

        public override string ToString()
        {
            return File;
        }
    }

    public sealed class UriImageSource : ImageSource
    {
        public static readonly BindableProperty UriProperty = BindableProperty.Create(nameof(Uri), typeof(Uri), typeof(UriImageSource), null);

        public Uri Uri
        {
            get => (Uri)GetValue(UriProperty);
            set => SetValue(UriProperty, value);
        }

        public override string ToString()
        {
            return Uri?.OriginalString;
        }
    }

    public class Image : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(Image), null);

        public ImageSource Source
        {
            get => (ImageSource)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }
    }

    public class Picker : View
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Picker), default(string));

        public static readonly BindableProperty FontSizeProperty = FontElement.FontSizeProperty;

        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(Picker), -1,
            BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) => ((Picker)bindable).OnSelectedIndexChanged(),
            coerceValue: (bindable, value) => ((Picker)bindable).ClampIndex((int)value));

        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IList), typeof(Picker), default(IList),
            propertyChanged: (bindable, oldValue, newValue) => ((Picker)bindable).OnItemsSourceChanged((IList)oldValue, (IList)newValue));

        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(Picker), null,
            BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) => ((Picker)bindable).OnSelectedItemChanged(newValue));

        readonly PickerItems _items;
        BindingBase _itemDisplayBinding;

        public Picker()
        {
            _items = new PickerItems(OnItemsCollectionChanged);
        }

        public event EventHandler SelectedIndexChanged;

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public double FontSize
        {
            get => (double)GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }

        // The display strings; filled from ItemsSource (and then read-only) when that is set.
        public IList<string> Items => _items;

        public IList ItemsSource
        {
            get => (IList)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public BindingBase ItemDisplayBinding
        {
            get => _itemDisplayBinding;
            set
            {
                if (ReferenceEquals(_itemDisplayBinding, value))
                {
                    return;
                }
                _itemDisplayBinding = value;
                ResetItems();
                OnPropertyChanged();
            }
        }

        int ClampIndex(int value)
        {
            int count = _items?.Count ?? 0;
            return value < -1 ? -1 : value >= count ? count - 1 : value;
        }

        string GetDisplayMember(object item)
        {
            if (_itemDisplayBinding is Binding binding)
            {
                return binding.Evaluate(item)?.ToString() ?? string.Empty;
            }
            return item?.ToString() ?? string.Empty;
        }

        void OnItemsSourceChanged(IList oldValue, IList newValue)
        {
            if (oldValue is INotifyCollectionChanged oldObservable)
            {
                oldObservable.CollectionChanged -= OnItemsSourceCollectionChanged;
            }
            if (newValue is INotifyCollectionChanged newObservable)
            {
                newObservable.CollectionChanged += OnItemsSourceCollectionChanged;
            }
            if (newValue != null)
            {
                _items.IsLocked = true;
                ResetItems();
            }
            else
            {
                _items.InternalClear();
                _items.IsLocked = false;
                OnItemsCollectionChanged();
            }
        }

        void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ResetItems();
        }

        void ResetItems()
        {
            IList source = ItemsSource;
            if (source == null)
            {
                return;
            }
            object previous = SelectedItem;
            _items.InternalReplace(source.Cast<object>().Select(GetDisplayMember));
            int index = previous != null ? source.IndexOf(previous) : -1;
            if (index >= 0)
            {
                SelectedIndex = index;
                UpdateSelectedItem(index);
                return;
            }
            SelectedIndex = ClampIndex(SelectedIndex);
            UpdateSelectedItem(SelectedIndex);
        }

        void OnItemsCollectionChanged()
        {
            SelectedIndex = ClampIndex(SelectedIndex);
            UpdateSelectedItem(SelectedIndex);
        }

        void OnSelectedIndexChanged()
        {
            UpdateSelectedItem(SelectedIndex);
            SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
        }

        void OnSelectedItemChanged(object item)
        {
            SelectedIndex = ItemsSource != null ? ItemsSource.IndexOf(item) : item is string text ? _items.IndexOf(text) : -1;
        }

        void UpdateSelectedItem(int index)
        {
            if (index == -1)
            {
                SelectedItem = null;
                return;
            }
            SelectedItem = ItemsSource != null ? ItemsSource[index] : _items[index];
        }

        /// <summary>
        /// Xamarin.Forms backs Items with a list that also raises CollectionChanged. This list
        /// reports changes only to the picker, through its callback.
        /// </summary>
        sealed class PickerItems : IList<string>
        {
            readonly List<string> _list = new List<string>();
            readonly Action _changed;

            public PickerItems(Action changed)
            {
                _changed = changed;
            }

            public bool IsLocked { get; set; }

            public int Count => _list.Count;

            public bool IsReadOnly => IsLocked;

            public string this[int index]
            {
                get => _list[index];
                set
                {
                    ThrowIfLocked();
                    _list[index] = value;
                    _changed();
                }
            }

            public void Add(string item)
            {
                ThrowIfLocked();
                _list.Add(item);
                _changed();
            }

            public void Insert(int index, string item)
            {
                ThrowIfLocked();
                _list.Insert(index, item);
                _changed();
            }

            public bool Remove(string item)
            {
                ThrowIfLocked();
                bool removed = _list.Remove(item);
                if (removed)
                {
                    _changed();
                }
                return removed;
            }

            public void RemoveAt(int index)
            {
                ThrowIfLocked();
                _list.RemoveAt(index);
                _changed();
            }

            public void Clear()
            {
                ThrowIfLocked();
                _list.Clear();
                _changed();
            }

            public bool Contains(string item)
            {
                return _list.Contains(item);
            }

            public int IndexOf(string item)
            {
                return _list.IndexOf(item);
            }

            public void CopyTo(string[] array, int arrayIndex)
            {
                _list.CopyTo(array, arrayIndex);
            }

            public IEnumerator<string> GetEnumerator()
            {
                return _list.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            internal void InternalClear()
            {
                _list.Clear();
            }

            internal void InternalReplace(IEnumerable<string> items)
            {
                _list.Clear();
                _list.AddRange(items);
            }

            void ThrowIfLocked()
            {
                if (IsLocked)
                {
                    throw new InvalidOperationException("The Items list can not be manipulated if the ItemsSource property is set");
                }
            }
        }
    }

    public class DatePicker : View
    {
        public static readonly BindableProperty FormatProperty = BindableProperty.Create(nameof(Format), typeof(string), typeof(DatePicker), "d");

        public static readonly BindableProperty DateProperty = BindableProperty.Create(nameof(Date), typeof(DateTime), typeof(DatePicker), default(DateTime),
            BindingMode.TwoWay, coerceValue: CoerceDate,
            propertyChanged: (bindable, oldValue, newValue) =>
                ((DatePicker)bindable).DateSelected?.Invoke(bindable, new DateChangedEventArgs((DateTime)oldValue, (DateTime)newValue)),
            defaultValueCreator: bindable => DateTime.Today);

        public static readonly BindableProperty MinimumDateProperty = BindableProperty.Create(nameof(MinimumDate), typeof(DateTime), typeof(DatePicker),
            new DateTime(1900, 1, 1), validateValue: (bindable, value) => ((DateTime)value).Date <= ((DatePicker)bindable).MaximumDate.Date,
            coerceValue: (bindable, value) =>
            {
                DateTime date = ((DateTime)value).Date;
                var picker = (DatePicker)bindable;
                if (picker.Date < date)
                {
                    picker.Date = date;
                }
                return date;
            });

        public static readonly BindableProperty MaximumDateProperty = BindableProperty.Create(nameof(MaximumDate), typeof(DateTime), typeof(DatePicker),
            new DateTime(2100, 12, 31), validateValue: (bindable, value) => ((DateTime)value).Date >= ((DatePicker)bindable).MinimumDate.Date,
            coerceValue: (bindable, value) =>
            {
                DateTime date = ((DateTime)value).Date;
                var picker = (DatePicker)bindable;
                if (picker.Date > date)
                {
                    picker.Date = date;
                }
                return date;
            });

        public event EventHandler<DateChangedEventArgs> DateSelected;

        public DateTime Date
        {
            get => (DateTime)GetValue(DateProperty);
            set => SetValue(DateProperty, value);
        }

        public DateTime MinimumDate
        {
            get => (DateTime)GetValue(MinimumDateProperty);
            set => SetValue(MinimumDateProperty, value);
        }

        public DateTime MaximumDate
        {
            get => (DateTime)GetValue(MaximumDateProperty);
            set => SetValue(MaximumDateProperty, value);
        }

        public string Format
        {
            get => (string)GetValue(FormatProperty);
            set => SetValue(FormatProperty, value);
        }

        // Out-of-range dates are brought inside MinimumDate..MaximumDate, as Xamarin.Forms coerces them.
        static object CoerceDate(BindableObject bindable, object value)
        {
            var picker = (DatePicker)bindable;
            DateTime date = ((DateTime)value).Date;
            if (date > picker.MaximumDate)
            {
                date = picker.MaximumDate;
            }
            if (date < picker.MinimumDate)
            {
                date = picker.MinimumDate;
            }
            return date;
        }
    }

    public class CheckBox : View
    {
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(CheckBox), false,
            BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) =>
                ((CheckBox)bindable).CheckedChanged?.Invoke(bindable, new CheckedChangedEventArgs((bool)newValue)));

        public event EventHandler<CheckedChangedEventArgs> CheckedChanged;

        public bool IsChecked
        {
            get => (bool)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }
    }

    public class ActivityIndicator : View
    {
        public static readonly BindableProperty IsRunningProperty = BindableProperty.Create(nameof(IsRunning), typeof(bool), typeof(ActivityIndicator), false);

        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(ActivityIndicator), Color.Default);

        public bool IsRunning
        {
            get => (bool)GetValue(IsRunningProperty);
            set => SetValue(IsRunningProperty, value);
        }

        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }
    }

    public class BoxView : View
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(BoxView), Color.Default);

        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }
    }

    public abstract class WebViewSource : BindableObject
    {
        public static implicit operator WebViewSource(string url)
        {
            return url == null ? null : new UrlWebViewSource { Url = url };
        }
    }

    public class UrlWebViewSource : WebViewSource
    {
        public static readonly BindableProperty UrlProperty = BindableProperty.Create(nameof(Url), typeof(string), typeof(UrlWebViewSource), default(string));

        public string Url
        {
            get => (string)GetValue(UrlProperty);
            set => SetValue(UrlProperty, value);
        }
    }

    public class WebNavigationEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Empty here. The Xamarin.Forms class carries Url, Source, NavigationEvent and Cancel, so a
    /// Navigating handler in this stub can neither read the address nor cancel the navigation.
    /// </summary>
    public class WebNavigatingEventArgs : WebNavigationEventArgs
    {
    }

    /// <summary>
    /// Also empty, unlike Xamarin.Forms, where it adds a Result. A Navigated handler here learns
    /// nothing from its arguments and must read the web view itself.
    /// </summary>
    public class WebNavigatedEventArgs : WebNavigationEventArgs
    {
    }

    // The web view loads nothing: it shows the address it is on. A new Source (or the device's `type N url`)
    // raises Navigating and then Navigated, after the current UI work, as a page load would.
    public class WebView : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(WebViewSource), typeof(WebView),
            default(WebViewSource), propertyChanged: (bindable, oldValue, newValue) => ((WebView)bindable).OnSourceChanged((WebViewSource)newValue));

        public event EventHandler<WebNavigatingEventArgs> Navigating;

        public event EventHandler<WebNavigatedEventArgs> Navigated;

        public WebViewSource Source
        {
            get => (WebViewSource)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        // The address the web view shows (the device screen prints it).
        internal string CurrentUrl { get; private set; }

        internal void NavigateTo(string url)
        {
            DeviceHost.BeginInvoke(() =>
            {
                Navigating?.Invoke(this, new WebNavigatingEventArgs());
                CurrentUrl = url;
                Navigated?.Invoke(this, new WebNavigatedEventArgs());
            });
        }

        void OnSourceChanged(WebViewSource source)
        {
            if (source is UrlWebViewSource urlSource)
            {
                NavigateTo(urlSource.Url);
            }
        }
    }
}
