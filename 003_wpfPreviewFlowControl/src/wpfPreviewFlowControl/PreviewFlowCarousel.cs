using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;

namespace wpfPreviewFlowControl
{
    /// <summary>
    /// The carousel of PreviewFlowControl (myCarousel): shows the Brush of each item of
    /// CarouselItemCollection as a rectangle, in a row, in the collection's order.
    /// </summary>
    public class PreviewFlowCarousel : StackPanel
    {
        public delegate void SelectedEventHandler(object sender, EventArgs e);

        /// <summary>
        /// Raised with the clicked CarouselItem as sender.
        /// </summary>
        public event SelectedEventHandler ItemSelected;

        /// <summary>
        /// Raised with the CarouselItem as sender when the mouse moves onto it.
        /// </summary>
        public event EventHandler ItemMouseMoveEnter;

        /// <summary>
        /// Raised with the CarouselItem as sender when the mouse moves off it.
        /// </summary>
        public event EventHandler ItemMouseMoveLeave;

        private const double itemSize = 100;

        private List<CarouselItem> carouselItems = new List<CarouselItem>();

        private PreviewFlowControl previewFlowControl;

        public PreviewFlowCarousel()
        {
            Orientation = Orientation.Horizontal;
        }

        public List<CarouselItem> CarouselItemCollection
        {
            get { return carouselItems; }
        }

        /// <summary>
        /// The control that a click on an item scrolls, through ScrollToCarouselItem.
        /// </summary>
        public void SetPreviewFlowControl(PreviewFlowControl control)
        {
            previewFlowControl = control;
        }

        /// <summary>
        /// Turns the order by one, the last item coming first, and shows it again unless bSkipDraw
        /// is set (for the steps of a long scroll that a later step shows).
        /// </summary>
        public void Next(bool bSkipDraw)
        {
            if (carouselItems.Count > 0)
            {
                CarouselItem lastItem = carouselItems[carouselItems.Count - 1];
                carouselItems.RemoveAt(carouselItems.Count - 1);
                carouselItems.Insert(0, lastItem);
            }

            if (!bSkipDraw)
            {
                ShowItems();
            }
        }

        /// <summary>
        /// Turns the order by one, the first item going last, and shows it again unless bSkipDraw
        /// is set.
        /// </summary>
        public void Previous(bool bSkipDraw)
        {
            if (carouselItems.Count > 0)
            {
                CarouselItem firstItem = carouselItems[0];
                carouselItems.RemoveAt(0);
                carouselItems.Add(firstItem);
            }

            if (!bSkipDraw)
            {
                ShowItems();
            }
        }

        /// <summary>
        /// Shows the items with the one of that ID first.
        /// </summary>
        public void Draw(string id)
        {
            int indexFirst = carouselItems.FindIndex(item => item.ID == id);

            if (indexFirst > 0)
            {
                List<CarouselItem> turnedItems = carouselItems.GetRange(indexFirst, carouselItems.Count - indexFirst);
                turnedItems.AddRange(carouselItems.GetRange(0, indexFirst));
                carouselItems = turnedItems;
            }

            ShowItems();
        }

        private void ShowItems()
        {
            Children.Clear();

            foreach (CarouselItem item in carouselItems)
            {
                Rectangle itemRectangle = new Rectangle();
                itemRectangle.Fill = item.Brush;
                itemRectangle.Width = itemSize;
                itemRectangle.Height = itemSize;
                itemRectangle.Margin = new Thickness(2);
                itemRectangle.Tag = item;
                itemRectangle.MouseLeftButtonUp += OnItemMouseLeftButtonUp;
                itemRectangle.MouseEnter += OnItemMouseEnter;
                itemRectangle.MouseLeave += OnItemMouseLeave;
                Children.Add(itemRectangle);
            }
        }

        private void OnItemMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            CarouselItem item = (CarouselItem)((FrameworkElement)sender).Tag;

            if (ItemSelected != null)
            {
                ItemSelected(item, EventArgs.Empty);
            }

            if (previewFlowControl != null)
            {
                previewFlowControl.ScrollToCarouselItem(carouselItems.IndexOf(item));
            }
        }

        private void OnItemMouseEnter(object sender, MouseEventArgs e)
        {
            if (ItemMouseMoveEnter != null)
            {
                ItemMouseMoveEnter(((FrameworkElement)sender).Tag, EventArgs.Empty);
            }
        }

        private void OnItemMouseLeave(object sender, MouseEventArgs e)
        {
            if (ItemMouseMoveLeave != null)
            {
                ItemMouseMoveLeave(((FrameworkElement)sender).Tag, EventArgs.Empty);
            }
        }
    }
}
