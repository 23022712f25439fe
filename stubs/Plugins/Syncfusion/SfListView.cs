// Stand-in for Syncfusion.ListView.XForms.SfListView (Syncfusion.SfListView.XForms): a list built from plain
// Xamarin.Forms views. The header comes from HeaderTemplate; each item becomes a row built from ItemTemplate (or
// SelectedItemTemplate for the selected item) with the item as BindingContext and a TapGestureRecognizer, so the
// device's screen shows it as a numbered row; a tap raises ItemTapped, then selects the item.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    public enum AutoFitMode
    {
        None,
        Height
    }

    public class ItemTappedEventArgs : EventArgs
    {
        public ItemTappedEventArgs(object itemData)
        {
            ItemData = itemData;
        }

        public object ItemData { get; }
    }

    public class SfListView : View
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfListView), null,
                propertyChanged: (b, o, n) => ((SfListView)b).OnItemsSourceChanged((IEnumerable)o, (IEnumerable)n));

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(SfListView), null,
                propertyChanged: (b, o, n) => ((SfListView)b).Rebuild());

        public static readonly BindableProperty HeaderTemplateProperty =
            BindableProperty.Create(nameof(HeaderTemplate), typeof(DataTemplate), typeof(SfListView), null,
                propertyChanged: (b, o, n) => ((SfListView)b).Rebuild());

        public static readonly BindableProperty SelectedItemTemplateProperty =
            BindableProperty.Create(nameof(SelectedItemTemplate), typeof(DataTemplate), typeof(SfListView), null,
                propertyChanged: (b, o, n) => ((SfListView)b).Rebuild());

        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfListView), null, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((SfListView)b).OnSelectedItemChanged(o, n));

        /// <summary>
        /// AutoFitMode, ItemSize, IsScrollBarVisible and SelectionBackgroundColor are only stored:
        /// no row reads them, while Syncfusion sizes its rows and colours the selected one with
        /// them.
        /// </summary>
        public static readonly BindableProperty AutoFitModeProperty =
            BindableProperty.Create(nameof(AutoFitMode), typeof(AutoFitMode), typeof(SfListView), AutoFitMode.None);

        public static readonly BindableProperty ItemSizeProperty =
            BindableProperty.Create(nameof(ItemSize), typeof(double), typeof(SfListView), 40d);

        public static readonly BindableProperty IsScrollBarVisibleProperty =
            BindableProperty.Create(nameof(IsScrollBarVisible), typeof(bool), typeof(SfListView), true);

        public static readonly BindableProperty SelectionBackgroundColorProperty =
            BindableProperty.Create(nameof(SelectionBackgroundColor), typeof(Color), typeof(SfListView), Color.Default);

        /// <summary>
        /// A plain StackLayout with no ScrollView holds every row, so this list neither scrolls nor
        /// recycles rows, unlike Syncfusion's virtualized list.
        /// </summary>
        private readonly StackLayout _host = new StackLayout { Spacing = 0 };
        private readonly List<object> _items = new List<object>();
        private int _headerCount;

        public SfListView()
        {
            AddLogicalChild(_host);
        }

        public event EventHandler<ItemTappedEventArgs> ItemTapped;

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public DataTemplate HeaderTemplate
        {
            get => (DataTemplate)GetValue(HeaderTemplateProperty);
            set => SetValue(HeaderTemplateProperty, value);
        }

        public DataTemplate SelectedItemTemplate
        {
            get => (DataTemplate)GetValue(SelectedItemTemplateProperty);
            set => SetValue(SelectedItemTemplateProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public AutoFitMode AutoFitMode
        {
            get => (AutoFitMode)GetValue(AutoFitModeProperty);
            set => SetValue(AutoFitModeProperty, value);
        }

        public double ItemSize
        {
            get => (double)GetValue(ItemSizeProperty);
            set => SetValue(ItemSizeProperty, value);
        }

        public bool IsScrollBarVisible
        {
            get => (bool)GetValue(IsScrollBarVisibleProperty);
            set => SetValue(IsScrollBarVisibleProperty, value);
        }

        public Color SelectionBackgroundColor
        {
            get => (Color)GetValue(SelectionBackgroundColorProperty);
            set => SetValue(SelectionBackgroundColorProperty, value);
        }

        private void OnItemsSourceChanged(IEnumerable oldSource, IEnumerable newSource)
        {
            if (oldSource is INotifyCollectionChanged oldObserved)
            {
                oldObserved.CollectionChanged -= OnCollectionChanged;
            }
            if (newSource is INotifyCollectionChanged newObserved)
            {
                newObserved.CollectionChanged += OnCollectionChanged;
            }
            Rebuild();
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Rebuild();
        }

        private void OnSelectedItemChanged(object oldItem, object newItem)
        {
            // Without a SelectedItemTemplate the selected row looks like any other here, where
            // Syncfusion still paints a selection background behind it.
            if (SelectedItemTemplate == null)
            {
                return;
            }
            // The rows of the old and the new selection change template.
            for (var i = 0; i < _items.Count; i++)
            {
                if (Equals(_items[i], oldItem) || Equals(_items[i], newItem))
                {
                    _host.Children.RemoveAt(_headerCount + i);
                    _host.Children.Insert(_headerCount + i, BuildRow(_items[i]));
                }
            }
        }

        private void Rebuild()
        {
            _host.Children.Clear();
            _items.Clear();
            _headerCount = 0;
            if (HeaderTemplate != null)
            {
                var header = Inflate(HeaderTemplate);
                if (header != null)
                {
                    _host.Children.Add(header);
                    _headerCount = 1;
                }
            }
            var source = ItemsSource;
            if (source == null)
            {
                return;
            }
            foreach (var item in source)
            {
                _items.Add(item);
                _host.Children.Add(BuildRow(item));
            }
        }

        private View BuildRow(object item)
        {
            var template = SelectedItemTemplate != null && item != null && Equals(item, SelectedItem)
                ? SelectedItemTemplate
                : ItemTemplate;
            var row = (template == null ? null : Inflate(template)) ?? new Label { Text = item?.ToString() };
            row.BindingContext = item;
            var tap = new TapGestureRecognizer();
            tap.Tapped += (sender, e) => OnRowTapped(item);
            row.GestureRecognizers.Add(tap);
            return row;
        }

        private void OnRowTapped(object item)
        {
            ItemTapped?.Invoke(this, new ItemTappedEventArgs(item));
            SelectedItem = item;
        }

        // A template's content is a View or a ViewCell holding one.
        private static View Inflate(DataTemplate template)
        {
            var content = template.CreateContent();
            if (content is ViewCell cell)
            {
                return cell.View;
            }
            return content as View;
        }
    }
}
