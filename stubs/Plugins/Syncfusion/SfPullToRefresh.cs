// Stand-in for Syncfusion.SfPullToRefresh.XForms.SfPullToRefresh: the screen has no swipe, so the control shows a
// tappable "Pull to refresh" row above its PullableContent (the device's `refresh` command pulls it too); the pull
// starts refreshing (IsRefreshing = true) and raises Refreshing; the app sets IsRefreshing back to false when done.
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Syncfusion.SfPullToRefresh.XForms
{
    public enum TransitionType
    {
        SlideOnTop,
        Push
    }

    public class SfPullToRefresh : View, IPullToRefreshView
    {
        public static readonly BindableProperty PullableContentProperty =
            BindableProperty.Create(nameof(PullableContent), typeof(View), typeof(SfPullToRefresh), null,
                propertyChanged: (b, o, n) => ((SfPullToRefresh)b).OnPullableContentChanged((View)o, (View)n));

        public static readonly BindableProperty IsRefreshingProperty =
            BindableProperty.Create(nameof(IsRefreshing), typeof(bool), typeof(SfPullToRefresh), false, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((SfPullToRefresh)b).ShowState());

        /// <summary>
        /// TransitionMode and the progress stroke colour and width are only stored; the pull row
        /// shows text where Syncfusion draws a progress indicator.
        /// </summary>
        public static readonly BindableProperty TransitionModeProperty =
            BindableProperty.Create(nameof(TransitionMode), typeof(TransitionType), typeof(SfPullToRefresh), TransitionType.SlideOnTop);

        public static readonly BindableProperty ProgressStrokeColorProperty =
            BindableProperty.Create(nameof(ProgressStrokeColor), typeof(Color), typeof(SfPullToRefresh), Color.Default);

        public static readonly BindableProperty ProgressStrokeWidthProperty =
            BindableProperty.Create(nameof(ProgressStrokeWidth), typeof(double), typeof(SfPullToRefresh), 3d);

        private readonly StackLayout _host = new StackLayout { Spacing = 0 };
        private readonly Label _pull = new Label();

        public SfPullToRefresh()
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += (sender, e) => Pull();
            _pull.GestureRecognizers.Add(tap);
            _host.Children.Add(_pull);
            AddLogicalChild(_host);
            ShowState();
        }

        public event EventHandler Refreshing;

        public View PullableContent
        {
            get => (View)GetValue(PullableContentProperty);
            set => SetValue(PullableContentProperty, value);
        }

        public bool IsRefreshing
        {
            get => (bool)GetValue(IsRefreshingProperty);
            set => SetValue(IsRefreshingProperty, value);
        }

        public TransitionType TransitionMode
        {
            get => (TransitionType)GetValue(TransitionModeProperty);
            set => SetValue(TransitionModeProperty, value);
        }

        public Color ProgressStrokeColor
        {
            get => (Color)GetValue(ProgressStrokeColorProperty);
            set => SetValue(ProgressStrokeColorProperty, value);
        }

        public double ProgressStrokeWidth
        {
            get => (double)GetValue(ProgressStrokeWidthProperty);
            set => SetValue(ProgressStrokeWidthProperty, value);
        }

        bool IPullToRefreshView.IsPullToRefreshEnabled => IsEnabled;

        void IPullToRefreshView.BeginRefresh()
        {
            Pull();
        }

        // The pull gesture: ignored while a refresh is running.
        private void Pull()
        {
            if (IsRefreshing || !IsEnabled)
            {
                return;
            }
            IsRefreshing = true;
            Refreshing?.Invoke(this, EventArgs.Empty);
        }

        private void OnPullableContentChanged(View oldContent, View newContent)
        {
            if (oldContent != null)
            {
                _host.Children.Remove(oldContent);
            }
            if (newContent != null)
            {
                _host.Children.Add(newContent);
            }
        }

        private void ShowState()
        {
            _pull.Text = IsRefreshing ? "Refreshing..." : "Pull to refresh";
        }
    }
}
