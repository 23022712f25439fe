// Stand-in for Syncfusion.XForms.TabView (Syncfusion.SfTabView.XForms): SfTabView, SfTabItem and
// SelectionIndicatorSettings. The tab view shows a row of tab headers (an item's HeaderContent, or its Title as a
// label), each tappable to select its tab, above or below (TabHeaderPosition) the tabs' contents, of which only the
// selected one is visible. Every content stays in the tree, so its bindings and navigation work from the start.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace Syncfusion.XForms.TabView
{
    public enum TabHeaderPosition
    {
        Top,
        Bottom
    }

    public enum SelectionIndicatorPosition
    {
        Bottom
    }

    public class SelectionIndicatorSettings : BindableObject
    {
        public static readonly BindableProperty ColorProperty =
            BindableProperty.Create(nameof(Color), typeof(Color), typeof(SelectionIndicatorSettings), Color.Default);

        public static readonly BindableProperty PositionProperty =
            BindableProperty.Create(nameof(Position), typeof(SelectionIndicatorPosition), typeof(SelectionIndicatorSettings),
                SelectionIndicatorPosition.Bottom);

        public static readonly BindableProperty StrokeThicknessProperty =
            BindableProperty.Create(nameof(StrokeThickness), typeof(double), typeof(SelectionIndicatorSettings), 2d);

        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        public SelectionIndicatorPosition Position
        {
            get => (SelectionIndicatorPosition)GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }

        public double StrokeThickness
        {
            get => (double)GetValue(StrokeThicknessProperty);
            set => SetValue(StrokeThicknessProperty, value);
        }
    }

    [ContentProperty(nameof(Content))]
    public class SfTabItem : View
    {
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(SfTabItem), string.Empty,
                propertyChanged: (b, o, n) => ((SfTabItem)b).Changed?.Invoke(b, EventArgs.Empty));

        public static readonly BindableProperty HeaderContentProperty =
            BindableProperty.Create(nameof(HeaderContent), typeof(View), typeof(SfTabItem), null,
                propertyChanged: (b, o, n) => ((SfTabItem)b).Changed?.Invoke(b, EventArgs.Empty));

        public static readonly BindableProperty ContentProperty =
            BindableProperty.Create(nameof(Content), typeof(View), typeof(SfTabItem), null,
                propertyChanged: (b, o, n) => ((SfTabItem)b).Changed?.Invoke(b, EventArgs.Empty));

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public View HeaderContent
        {
            get => (View)GetValue(HeaderContentProperty);
            set => SetValue(HeaderContentProperty, value);
        }

        public View Content
        {
            get => (View)GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        internal event EventHandler Changed;
    }

    public class TabItemCollection : ObservableCollection<SfTabItem>
    {
    }

    [ContentProperty(nameof(Items))]
    public class SfTabView : View
    {
        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(SfTabView), 0, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((SfTabView)b).ShowSelection());

        public static readonly BindableProperty TabHeaderPositionProperty =
            BindableProperty.Create(nameof(TabHeaderPosition), typeof(TabHeaderPosition), typeof(SfTabView), TabHeaderPosition.Top,
                propertyChanged: (b, o, n) => ((SfTabView)b).Rebuild());

        /// <summary>
        /// VisibleHeaderCount, EnableSwiping, TabHeaderBackgroundColor and
        /// SelectionIndicatorSettings are only stored and nothing reads them, so headers are
        /// neither spread by count nor coloured, no indicator is drawn under the selected header
        /// and contents cannot be swiped, all of which Syncfusion's tab view does.
        /// </summary>
        public static readonly BindableProperty VisibleHeaderCountProperty =
            BindableProperty.Create(nameof(VisibleHeaderCount), typeof(int), typeof(SfTabView), -1);

        public static readonly BindableProperty EnableSwipingProperty =
            BindableProperty.Create(nameof(EnableSwiping), typeof(bool), typeof(SfTabView), true);

        public static readonly BindableProperty TabHeaderBackgroundColorProperty =
            BindableProperty.Create(nameof(TabHeaderBackgroundColor), typeof(Color), typeof(SfTabView), Color.Default);

        public static readonly BindableProperty SelectionIndicatorSettingsProperty =
            BindableProperty.Create(nameof(SelectionIndicatorSettings), typeof(SelectionIndicatorSettings), typeof(SfTabView), null);

        private readonly StackLayout _host = new StackLayout { Spacing = 0 };
        private readonly StackLayout _headers = new StackLayout { Orientation = StackOrientation.Horizontal };
        private readonly StackLayout _contents = new StackLayout { Spacing = 0 };
        private readonly Dictionary<View, TapGestureRecognizer> _headerTaps = new Dictionary<View, TapGestureRecognizer>();

        public SfTabView()
        {
            Items = new TabItemCollection();
            Items.CollectionChanged += OnItemsChanged;
            SelectionIndicatorSettings = new SelectionIndicatorSettings();
            AddLogicalChild(_host);
            Rebuild();
        }

        public TabItemCollection Items { get; }

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        public TabHeaderPosition TabHeaderPosition
        {
            get => (TabHeaderPosition)GetValue(TabHeaderPositionProperty);
            set => SetValue(TabHeaderPositionProperty, value);
        }

        public int VisibleHeaderCount
        {
            get => (int)GetValue(VisibleHeaderCountProperty);
            set => SetValue(VisibleHeaderCountProperty, value);
        }

        public bool EnableSwiping
        {
            get => (bool)GetValue(EnableSwipingProperty);
            set => SetValue(EnableSwipingProperty, value);
        }

        public Color TabHeaderBackgroundColor
        {
            get => (Color)GetValue(TabHeaderBackgroundColorProperty);
            set => SetValue(TabHeaderBackgroundColorProperty, value);
        }

        public SelectionIndicatorSettings SelectionIndicatorSettings
        {
            get => (SelectionIndicatorSettings)GetValue(SelectionIndicatorSettingsProperty);
            set => SetValue(SelectionIndicatorSettingsProperty, value);
        }

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (SfTabItem item in e.OldItems)
                {
                    item.Changed -= OnItemChanged;
                }
            }
            if (e.NewItems != null)
            {
                foreach (SfTabItem item in e.NewItems)
                {
                    item.Changed += OnItemChanged;
                }
            }
            Rebuild();
        }

        private void OnItemChanged(object sender, EventArgs e)
        {
            Rebuild();
        }

        private void Rebuild()
        {
            foreach (var pair in _headerTaps)
            {
                pair.Key.GestureRecognizers.Remove(pair.Value);
            }
            _headerTaps.Clear();
            foreach (var wrapper in _contents.Children)
            {
                ((ContentView)wrapper).Content = null;
            }
            _host.Children.Clear();
            _headers.Children.Clear();
            _contents.Children.Clear();
            for (var i = 0; i < Items.Count; i++)
            {
                _headers.Children.Add(BuildHeader(Items[i], i));
                _contents.Children.Add(new ContentView { Content = Items[i].Content });
            }
            if (TabHeaderPosition == TabHeaderPosition.Bottom)
            {
                _host.Children.Add(_contents);
                _host.Children.Add(_headers);
            }
            else
            {
                _host.Children.Add(_headers);
                _host.Children.Add(_contents);
            }
            ShowSelection();
        }

        // The item's own header view, or its title; a tap on it selects the tab (besides what the header itself does).
        private View BuildHeader(SfTabItem item, int index)
        {
            var header = item.HeaderContent ?? new Label { Text = item.Title };
            var tap = new TapGestureRecognizer();
            tap.Tapped += (sender, e) => SelectedIndex = index;
            header.GestureRecognizers.Add(tap);
            _headerTaps[header] = tap;
            return header;
        }

        private void ShowSelection()
        {
            for (var i = 0; i < _contents.Children.Count; i++)
            {
                _contents.Children[i].IsVisible = i == SelectedIndex;
            }
        }
    }
}
