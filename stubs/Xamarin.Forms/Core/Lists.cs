// Stand-in for Xamarin.Forms: ListView with DataTemplate-built rows (ViewCell) and selection,
// the templates, and the tap gesture recognizer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace Xamarin.Forms
{
    /// <summary>
    /// Builds list rows eagerly: ListView runs its template once per item, gives each cell that
    /// item as binding context and makes the cells its logical children. It drops and rebuilds them
    /// all whenever ItemsSource, ItemTemplate or an observed collection changes, and a row tap
    /// selects its item.
    /// </summary>
    public class ElementTemplate
    {
        internal ElementTemplate(Func<object> loadTemplate)
        {
            LoadTemplate = loadTemplate ?? throw new ArgumentNullException(nameof(loadTemplate));
        }

        // Builds one copy of the template's content each time it is called.
        public Func<object> LoadTemplate { get; set; }

        public object CreateContent()
        {
            if (LoadTemplate == null)
            {
                throw new InvalidOperationException("LoadTemplate should not be null");
            }
            return LoadTemplate();
        }
    }

    public class DataTemplate : ElementTemplate
    {
        public DataTemplate(Func<object> loadTemplate) : base(loadTemplate)
        {
        }
    }

    public abstract class Cell : Element
    {
    }

    [ContentProperty("View")]
    public class ViewCell : Cell
    {
        View _view;

        public View View
        {
            get => _view;
            set
            {
                if (ReferenceEquals(_view, value))
                {
                    return;
                }
                View old = _view;
                _view = value;
                ReplaceLogicalChild(old, value);
                OnPropertyChanged();
            }
        }
    }

    public class ItemTappedEventArgs : EventArgs
    {
        public ItemTappedEventArgs(object item)
        {
            Item = item;
        }

        public object Item { get; }
    }

    public class SelectedItemChangedEventArgs : EventArgs
    {
    }

    public abstract class ItemsView<TVisual> : View where TVisual : BindableObject
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable),
            typeof(ItemsView<TVisual>), null, propertyChanged: (bindable, oldValue, newValue) =>
                ((ItemsView<TVisual>)bindable).OnItemsSourceChanged((IEnumerable)oldValue, (IEnumerable)newValue));

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate),
            typeof(ItemsView<TVisual>), null, propertyChanged: (bindable, oldValue, newValue) => ((ItemsView<TVisual>)bindable).RebuildItems());

        internal ItemsView()
        {
        }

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

        internal abstract void RebuildItems();

        void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            if (oldValue is INotifyCollectionChanged oldObservable)
            {
                oldObservable.CollectionChanged -= OnCollectionChanged;
            }
            if (newValue is INotifyCollectionChanged newObservable)
            {
                newObservable.CollectionChanged += OnCollectionChanged;
            }
            RebuildItems();
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (Internals.DeviceHost.IsInvokeRequired)
            {
                Internals.DeviceHost.BeginInvoke(RebuildItems);
            }
            else
            {
                RebuildItems();
            }
        }
    }

    // Each item gets a cell from ItemTemplate (a View is wrapped in a ViewCell), with the item as its
    // BindingContext; the cells are the list's logical children, rebuilt when the items change.
    public class ListView : ItemsView<Cell>
    {
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(ListView), null,
            BindingMode.OneWayToSource, propertyChanged: (bindable, oldValue, newValue) => ((ListView)bindable).OnSelectedItemChanged());

        public static readonly BindableProperty HasUnevenRowsProperty = BindableProperty.Create(nameof(HasUnevenRows), typeof(bool), typeof(ListView), false);

        public static readonly BindableProperty SeparatorColorProperty = BindableProperty.Create(nameof(SeparatorColor), typeof(Color), typeof(ListView),
            Color.Default);

        readonly List<Cell> _cells = new List<Cell>();

        public event EventHandler<ItemTappedEventArgs> ItemTapped;

        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public bool HasUnevenRows
        {
            get => (bool)GetValue(HasUnevenRowsProperty);
            set => SetValue(HasUnevenRowsProperty, value);
        }

        public Color SeparatorColor
        {
            get => (Color)GetValue(SeparatorColorProperty);
            set => SetValue(SeparatorColorProperty, value);
        }

        // The rows as built from the template, in item order.
        internal IReadOnlyList<Cell> Cells => _cells;

        // A tap on a row: it becomes the selected item (ItemSelected when it changes), then ItemTapped.
        internal void NotifyRowTapped(int index)
        {
            Cell cell = _cells[index];
            object item = cell.BindingContext;
            SelectedItem = item;
            ItemTapped?.Invoke(this, new ItemTappedEventArgs(item));
        }

        internal override void RebuildItems()
        {
            foreach (Cell cell in _cells)
            {
                RemoveLogicalChild(cell);
            }
            _cells.Clear();
            IEnumerable source = ItemsSource;
            if (source == null)
            {
                return;
            }
            // Xamarin.Forms creates and recycles cells as rows come into view and applies
            // collection changes item by item. Here every change rebuilds every cell, so nothing
            // set on an old cell survives.
            foreach (object item in source.Cast<object>().ToList())
            {
                Cell cell = CreateCell(item);
                cell.BindingContext = item;
                _cells.Add(cell);
                AddLogicalChild(cell);
            }
        }

        Cell CreateCell(object item)
        {
            object content = ItemTemplate?.CreateContent();
            switch (content)
            {
                case Cell cell:
                    return cell;
                // Content that is a View is wrapped in a ViewCell, and with no template the item's
                // ToString goes into a Label in a ViewCell. A Xamarin.Forms ListView instead needs
                // a Cell from its template and shows untemplated items in a TextCell.
                case View view:
                    return new ViewCell { View = view };
                default:
                    return new ViewCell { View = new Label { Text = item?.ToString() } };
            }
        }

        void OnSelectedItemChanged()
        {
            ItemSelected?.Invoke(this, new SelectedItemChangedEventArgs());
        }
    }

    public interface IGestureRecognizer : INotifyPropertyChanged
    {
    }

    public class GestureRecognizer : Element, IGestureRecognizer
    {
        internal GestureRecognizer()
        {
        }
    }

    public class TappedEventArgs : EventArgs
    {
        public TappedEventArgs(object parameter)
        {
            Parameter = parameter;
        }

        public object Parameter { get; }
    }

    public sealed class TapGestureRecognizer : GestureRecognizer
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(TapGestureRecognizer), null);

        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object),
            typeof(TapGestureRecognizer), null);

        public event EventHandler Tapped;

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        // What a tap on the view does: the command (when it can execute), then Tapped with the view as sender.
        public void SendTapped(View sender)
        {
            ICommand command = Command;
            if (command != null && command.CanExecute(CommandParameter))
            {
                command.Execute(CommandParameter);
            }
            Tapped?.Invoke(sender, new TappedEventArgs(CommandParameter));
        }
    }
}
