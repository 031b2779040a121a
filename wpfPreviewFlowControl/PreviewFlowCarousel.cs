using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;

namespace wpfPreviewFlowControl
{
    /// <summary>
    /// The carousel of PreviewFlowControl (myCarousel): shows the Brush of 11 items of
    /// CarouselItemCollection as rectangles in a row, centred: the first item, the current one, in
    /// the middle, the last 5 items to its left and the next 5 to its right.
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

        private const int itemsEachSide = 5;

        /// <summary>
        /// The number of the control's item that the first carousel item shows: 0 at Draw, one
        /// more with each Previous and one less with each Next.
        /// </summary>
        private int currentItemNumber = 0;

        private List<CarouselItem> carouselItems = new List<CarouselItem>();

        private PreviewFlowControl previewFlowControl;

        public PreviewFlowCarousel()
        {
            Orientation = Orientation.Horizontal;
            HorizontalAlignment = HorizontalAlignment.Center;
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

            currentItemNumber--;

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

            currentItemNumber++;

            if (!bSkipDraw)
            {
                ShowItems();
            }
        }

        /// <summary>
        /// Makes the item of that ID the first, current one, showing item 0 of the control, and
        /// shows it in the middle.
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

            currentItemNumber = 0;
            ShowItems();
        }

        private void ShowItems()
        {
            Children.Clear();

            if (carouselItems.Count == 0)
            {
                return;
            }

            for (int offset = -itemsEachSide; offset <= itemsEachSide; offset++)
            {
                CarouselItem item = carouselItems[(offset + carouselItems.Count) % carouselItems.Count];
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
                // ScrollToCarouselItem counts in places of a ring of 11, on which item n sits at
                // place (5 - n) mod 11.
                int position = carouselItems.IndexOf(item);
                int itemNumber = currentItemNumber + (position <= itemsEachSide ? position : position - carouselItems.Count);
                previewFlowControl.ScrollToCarouselItem(((itemsEachSide - itemNumber) % 11 + 11) % 11);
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
