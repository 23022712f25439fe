// Stand-in for PanCardView's (CardsView) PanCardView.CoverFlowView: a carousel of cards. The screen cannot swipe,
// so every item is shown, each built from ItemTemplate with the item as BindingContext. Tapping a card first makes
// it the selected (current) card, as swiping to it would, then runs the card's own tap handlers.
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

namespace PanCardView
{
    public class CoverFlowView : View
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IList), typeof(CoverFlowView), null,
                propertyChanged: (b, o, n) => ((CoverFlowView)b).OnItemsSourceChanged((IList)o, (IList)n));

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CoverFlowView), null,
                propertyChanged: (b, o, n) => ((CoverFlowView)b).Rebuild());

        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(CoverFlowView), -1, BindingMode.TwoWay);

        private readonly StackLayout _host = new StackLayout();

        public CoverFlowView()
        {
            AddLogicalChild(_host);
        }

        public IList ItemsSource
        {
            get => (IList)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        private void OnItemsSourceChanged(IList oldSource, IList newSource)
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

        /// <summary>
        /// Any change to the source, of any kind, throws away every card and builds all of them
        /// again from ItemTemplate, so each card's index is fixed when it is built and no card view
        /// survives a change. PanCardView instead reuses its card views rather than rebuilding the
        /// whole set.
        /// </summary>
        private void Rebuild()
        {
            _host.Children.Clear();
            var items = ItemsSource;
            if (items == null)
            {
                return;
            }
            for (var i = 0; i < items.Count; i++)
            {
                _host.Children.Add(BuildCard(items[i], i));
            }
            // The first card is current until the app picks another, as in CardsView.
            if (items.Count > 0 && (SelectedIndex < 0 || SelectedIndex >= items.Count))
            {
                SelectedIndex = 0;
            }
        }

        private View BuildCard(object item, int index)
        {
            var card = (ItemTemplate?.CreateContent() as View) ?? new Label { Text = item?.ToString() };
            card.BindingContext = item;
            // Wherever the card is tappable, becoming the current card comes before the card's own handlers.
            var tappables = Descendants(card).Where(v => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any()).ToList();
            if (tappables.Count == 0)
            {
                tappables.Add(card);
            }
            foreach (var view in tappables)
            {
                var select = new TapGestureRecognizer();
                select.Tapped += (sender, e) => SelectedIndex = index;
                view.GestureRecognizers.Insert(0, select);
            }
            return card;
        }

        private static IEnumerable<View> Descendants(Element root)
        {
            if (root is View view)
            {
                yield return view;
            }
            foreach (var child in root.LogicalChildren.ToList())
            {
                foreach (var descendant in Descendants(child))
                {
                    yield return descendant;
                }
            }
        }
    }
}
