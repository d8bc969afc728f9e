using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace AlreRo.Transition
{
    /// <summary>
    /// Shows Content. When Content is replaced while the presenter is shown, the old content stays
    /// visible and moves out while the new one comes in from the side that RotateDirection names,
    /// over TransitionDuration; then only the new content remains and the old one is let go.
    /// </summary>
    public class TransitionPresenter : FrameworkElement
    {
        /// <summary>
        /// Holds one ContentPresenter, or two while a transition runs: the old one first.
        /// </summary>
        private readonly Grid _host = new Grid();
        private object _content;

        public TransitionPresenter()
        {
            TransitionDuration = TimeSpan.FromMilliseconds(500);
            ClipToBounds = true;
            AddVisualChild(_host);
        }

        public RotateDirection RotateDirection { get; set; }

        public TimeSpan TransitionDuration { get; set; }

        public object Content
        {
            get { return _content; }
            set
            {
                if (value != _content)
                {
                    _content = value;
                    ShowContent(value);
                }
            }
        }

        private void ShowContent(object content)
        {
            // Content still leaving from an unfinished transition is dropped at once.
            while (_host.Children.Count > 1)
            {
                RemovePresenter((ContentPresenter)_host.Children[0]);
            }

            ContentPresenter newPresenter = new ContentPresenter();
            newPresenter.Content = content;
            _host.Children.Add(newPresenter);
            if (_host.Children.Count == 1)
            {
                return;
            }

            ContentPresenter oldPresenter = (ContentPresenter)_host.Children[0];
            if (!IsLoaded)
            {
                RemovePresenter(oldPresenter);
                return;
            }

            bool horizontal = RotateDirection == RotateDirection.Left || RotateDirection == RotateDirection.Right;
            DependencyProperty axis = horizontal ? TranslateTransform.XProperty : TranslateTransform.YProperty;
            double size = horizontal ? ActualWidth : ActualHeight;
            // The new content enters from the named side, and the old one leaves by the other.
            double entry = (RotateDirection == RotateDirection.Left || RotateDirection == RotateDirection.Up) ? -size : size;
            Slide(newPresenter, axis, entry, 0.0, null);
            Slide(oldPresenter, axis, 0.0, -entry, delegate { RemovePresenter(oldPresenter); });
        }

        private void Slide(UIElement element, DependencyProperty axis, double from, double to, EventHandler completed)
        {
            TranslateTransform transform = new TranslateTransform();
            element.RenderTransform = transform;
            DoubleAnimation animation = new DoubleAnimation(from, to, new Duration(TransitionDuration));
            if (completed != null)
            {
                animation.Completed += completed;
            }
            transform.BeginAnimation(axis, animation);
        }

        private void RemovePresenter(ContentPresenter presenter)
        {
            _host.Children.Remove(presenter);
            presenter.Content = null;
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return _host;
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            _host.Measure(availableSize);
            return _host.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            _host.Arrange(new Rect(finalSize));
            return finalSize;
        }
    }
}
