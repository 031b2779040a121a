#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

#endregion

namespace wpfPreviewFlowControl
{
    /// <summary>
    /// Interaction logic for PreviewFlowControl.xaml
    /// </summary>
    public partial class PreviewFlowControl : Grid
    {

        #region Enums Section

        /// <summary>
        /// Enum - enumerates the values of the current item thumbnail state
        /// </summary>
        enum ItemThumbnailState { fileThumbnailNotCheckedYet = 0, fileThumbnailNotFoundUseDefaultImage = 1, 
            /// <summary>
            /// Only thumbnailFoundAndStored entries are evicted by the draw timer. The two
            /// NotCheckedYet states are what it loads.
            /// </summary>
            folderThumbnailNotCheckedYet = 2, folderThumbnailNotFoundUseDefaultImage = 3, 
            thumbnailFoundAndStored = 4, useTransparentThumbnail = 5 };

        #endregion // Enums Section


        #region Private Variables Section

        /// <summary>
        /// An ArrayList object - a list of ItemThumbnailState values
        /// </summary>
        private ArrayList CurrentItemThumbnailStates;

        /// <summary>
        /// type: StringCollection - a string collection of current item names (no paths included)
        /// </summary>
        private StringCollection CurrentItemNames;

        /// <summary>
        /// type: StringCollection - a string collection of current item paths
        /// </summary>
        private StringCollection CurrentItemFullPaths;

        /// <summary>
        /// An ArrayList object - this will be a list of Boolean values (is item exists?)
        /// </summary>
        private ArrayList CurrentItemExists;

        /// <summary>
        /// List of currently registered listeners.
        /// </summary>
        private ArrayList Listeners;

        /// <summary>
        /// index to the current item being referenced by the current ScrollBar value
        /// </summary>
        private int indexCurrentItem = 0;

        /// <summary>
        /// An ArrayList object - a list of the current bitmap sources (cached thumbnails)
        /// </summary>
        private ArrayList CurrentBitmapSources;


        /// <summary>
        /// Object - wpf thumbnail creator that can handle all file thumbnails and folder thumbnails, 
        /// plus all SOLIDWORKS file thumbnails
        /// </summary>
        private wpfThumbnailCreator ThumbnailCreator;

        /// <summary>
        /// BitmapImage - the transparent image
        /// </summary>
        private BitmapImage imageTransparent;

        /// <summary>
        /// BitmapImage - the background image for when we have an image to show (but first need to draw background first)
        /// </summary>
        private BitmapImage imageBackground;

        /// <summary>
        /// BitmapImage - the file image default - if no thumbnail found for the file
        /// </summary>
        private BitmapImage fileImageDefault;

        /// <summary>
        /// BitmapImage - the folder default - if no thumbnail found for the folder
        /// </summary>
        private BitmapImage folderImageDefault;

        /// <summary>
        /// BitmapImage - the file not found image
        /// </summary>
        private BitmapImage fileNotFoundImage;

        /// <summary>
        /// BitmapImage - the file image not know yet image
        /// </summary>
        private BitmapImage fileImageNotKnownYet;

        /// <summary>
        /// An ArrayList object - a list of image brushes for forground images (preview images)
        /// </summary>
        private ArrayList ImageBrushes;

        /// <summary>
        /// An ArrayList object - a list of image brushes for background images (borders)
        /// </summary>
        private ArrayList BackgroundImageBrushes;

        /// <summary>
        /// type: BitmapSizeOptions - size options for converting icons to thumbnails
        /// </summary>
        private BitmapSizeOptions iconToThumbnailSizeOptions = BitmapSizeOptions.FromEmptyOptions();

        /// <summary>
        /// type: bool - a "is it safe to call ShowFolder" global
        /// After the control is loaded, it is always safe to call these.
        /// </summary>
        private bool bFinishedAddingFiles = true;

        /// <summary>
        /// type DispatcherTimer - the main timer that draws the current and neighboring previews
        /// </summary>
        private System.Windows.Threading.DispatcherTimer previewDrawTimer;

        /// <summary>
        /// Popup object for item highlight display only
        /// </summary>
        private System.Windows.Controls.Primitives.Popup _Popup;


        #endregion // Private Variables Section



        #region "Constructor"

        /// <summary>
        /// type: Constructor - loads the control
        /// </summary>
        public PreviewFlowControl()
        {
            InitializeComponent();

            // create the listeners object, we'll need it
            Listeners  = new ArrayList();

            // Every thumbnail request asks for 100 by 100 pixels.
            ThumbnailCreator = new wpfThumbnailCreator();
            System.Drawing.Size thumbSize = new System.Drawing.Size(100, 100);
            ThumbnailCreator.DesiredSize = thumbSize;

            // Grab our transparent image
            ImageBrush previewBrush;
            string imageBrushResourceName;

            // FindResource throws when a key is missing. The first missing key skips every later
            // extension, and the catch below handles it.
            try
            {
                imageTransparent = (BitmapImage)FindResource("BI_PREVIEW_TRANSPARENT");
                imageBackground = (BitmapImage)FindResource("BI_PREVIEW_BACKGROUND");
                fileImageDefault = (BitmapImage)FindResource("BI_PREVIEW_UNKNOWN");
                folderImageDefault = (BitmapImage)FindResource("BI_EMPTYFOLDER_SMALL");
                fileNotFoundImage = (BitmapImage)FindResource("BI_PREVIEW_NOTFOUND");
                fileImageNotKnownYet = (BitmapImage)FindResource("BI_PREVIEW_NOTKNOWNYET");


                // add default image sources per file extension
                BitmapImage fileBitmapImageResource;

                fileBitmapImageResource = (BitmapImage)FindResource("BI_PREVIEW_BAT");
                if (fileBitmapImageResource != null)
                {
                    ThumbnailCreator.defaultFileBitmapSources.Add(".bat", fileBitmapImageResource);
                }

                fileBitmapImageResource = (BitmapImage)FindResource("BI_PREVIEW_CSV");
                if (fileBitmapImageResource != null)
                {
                    ThumbnailCreator.defaultFileBitmapSources.Add(".csv", fileBitmapImageResource);
                }

                fileBitmapImageResource = (BitmapImage)FindResource("BI_PREVIEW_DOC");
                if (fileBitmapImageResource != null)
                {
                    ThumbnailCreator.defaultFileBitmapSources.Add(".doc", fileBitmapImageResource);
                }

                fileBitmapImageResource = (BitmapImage)FindResource("BI_PREVIEW_DOCX");
                if (fileBitmapImageResource != null)
                {
                    ThumbnailCreator.defaultFileBitmapSources.Add(".docx", fileBitmapImageResource);
                }

                fileBitmapImageResource = (BitmapImage)FindResource("BI_PREVIEW_DWG");
                if (fileBitmapImageResource != null)
                {
                    ThumbnailCreator.defaultFileBitmapSources.Add(".dwg", fileBitmapImageResource);
                }

                fileBitmapImageResource = (BitmapImage)FindResource("BI_PREVIEW_DXF");
                if (fileBitmapImageResource != null)
                {
                    ThumbnailCreator.defaultFileBitmapSources.Add(".dxf", fileBitmapImageResource);
                }

                fileBitmapImageResource = (BitmapImage)FindResource("BI_PREVIEW_EASM");
                if (fileBitmapImageResource != null)
                {
                    ThumbnailCreator.defaultFileBitmapSources.Add(".easm", fileBitmapImageResource);
                }

                fileBitmapImageResource = (BitmapImage)FindResource("BI_PREVIEW_EDRW");
                if (fileBitmapImageResource != null)
                {
                    ThumbnailCreator.defaultFileBitmapSources.Add(".edrw", fileBitmapImageResource);
                }

                fileBitmapImageResource = (BitmapImage)FindResource("BI_PREVIEW_EPRT");
                if (fileBitmapImageResource != null)
                {
                    ThumbnailCreator.defaultFileBitmapSources.Add(".eprt", fileBitmapImageResource);
                }

                fileBitmapImageResource = (BitmapImage)FindResource("BI_PREVIEW_HLP");
                if (fileBitmapImageResource != null)
                {
                    ThumbnailCreator.defaultFileBitmapSources.Add(".hlp", fileBitmapImageResource);
                }

                fileBitmapImageResource = (BitmapImage)FindResource("BI_PREVIEW_HTM");
                if (fileBitmapImageResource != null)
                {
                    ThumbnailCreator.defaultFileBitmapSources.Add(".htm", fileBitmapImageResource);
                }

                fileBitmapImageResource = (BitmapImage)FindResource("BI_PREVIEW_HTML");
                if (fileBitmapImageResource != null)
                {
                    ThumbnailCreator.defaultFileBitmapSources.Add(".html", fileBitmapImageResource);
                }

                fileBitmapImageResource = (BitmapImage)FindResource("BI_PREVIEW_MSG");
                if (fileBitmapImageResource != null)
                {
                    ThumbnailCreator.defaultFileBitmapSources.Add(".msg", fileBitmapImageResource);
                }

                fileBitmapImageResource = (BitmapImage)FindResource("BI_PREVIEW_PPT");
                if (fileBitmapImageResource != null)
                {
                    ThumbnailCreator.defaultFileBitmapSources.Add(".ppt", fileBitmapImageResource);
                }

                fileBitmapImageResource = (BitmapImage)FindResource("BI_PREVIEW_PPTX");
                if (fileBitmapImageResource != null)
                {
                    ThumbnailCreator.defaultFileBitmapSources.Add(".pptx", fileBitmapImageResource);
                }

                fileBitmapImageResource = (BitmapImage)FindResource("BI_PREVIEW_SLDASM");
                if (fileBitmapImageResource != null)
                {
                    ThumbnailCreator.defaultFileBitmapSources.Add(".sldasm", fileBitmapImageResource);
                }

                fileBitmapImageResource = (BitmapImage)FindResource("BI_PREVIEW_SLDDRW");
                if (fileBitmapImageResource != null)
                {
                    ThumbnailCreator.defaultFileBitmapSources.Add(".slddrw", fileBitmapImageResource);
                }

                fileBitmapImageResource = (BitmapImage)FindResource("BI_PREVIEW_SLDPRT");
                if (fileBitmapImageResource != null)
                {
                    ThumbnailCreator.defaultFileBitmapSources.Add(".sldprt", fileBitmapImageResource);
                }

                fileBitmapImageResource = (BitmapImage)FindResource("BI_PREVIEW_TXT");
                if (fileBitmapImageResource != null)
                {
                    ThumbnailCreator.defaultFileBitmapSources.Add(".txt", fileBitmapImageResource);
                }

                fileBitmapImageResource = (BitmapImage)FindResource("BI_PREVIEW_XLS");
                if (fileBitmapImageResource != null)
                {
                    ThumbnailCreator.defaultFileBitmapSources.Add(".xls", fileBitmapImageResource);
                }

                fileBitmapImageResource = (BitmapImage)FindResource("BI_PREVIEW_XLSX");
                if (fileBitmapImageResource != null)
                {
                    ThumbnailCreator.defaultFileBitmapSources.Add(".xlsx", fileBitmapImageResource);
                }

                fileBitmapImageResource = (BitmapImage)FindResource("BI_PREVIEW_ZIP");
                if (fileBitmapImageResource != null)
                {
                    ThumbnailCreator.defaultFileBitmapSources.Add(".zip", fileBitmapImageResource);
                }
            }
            catch (System.Exception)
            {
                // Only these three are reset. Images assigned before the failing lookup keep their
                // values.
                imageTransparent = null;
                fileImageDefault = null;
                folderImageDefault = null;
            }

            previewBrush = null;
            ImageBrushes = new ArrayList(16);

            BackgroundImageBrushes = new ArrayList(16);

            // The 16 background and foreground brush pairs are the slots the carousel's 16 items
            // paint with. Item i always uses slot i % 16.
            for (int i = 0; i < 16; i++)
            {
                imageBrushResourceName = "IBB" + i.ToString();
                previewBrush = (ImageBrush)FindResource(imageBrushResourceName);
                BackgroundImageBrushes.Add(previewBrush);

                imageBrushResourceName = "IB" + i.ToString();
                previewBrush = (ImageBrush)FindResource(imageBrushResourceName);
                ImageBrushes.Add(previewBrush);
            }
        }

        #endregion // Constructor Section


        #region Timer Section

        /// <summary>
        /// since the main timer is constantly firing, we cannot risk anything in this function callback that would ever hang
        /// </summary>
        /// <param name="source">type: object - control or window that initiated this event callback</param>
        /// <param name="e">type:EventArgs; any parms connected to the event</param>
        private void OnPreviewDrawTimer_Tick(Object source, EventArgs e)
        {
            // Any exception is swallowed, which leaves the timer running, so the next tick tries
            // again.
            try
            {
                // Each 100 ms tick checks items current-4 to current+4. It loads at most two
                // unchecked thumbnails and then breaks, so one tick never waits on more than two
                // loads.
                int indexItemToUse = 0;
                int iNumUnfinished = 0;

                // draw only +/- 4 items
                for (int delta = -4; delta < 5; delta++)
                {
                    indexItemToUse = indexCurrentItem + delta;

                    // The nine visible items map to nine distinct slots, because 9 is less than
                    // 16. Example: current 20 covers items 16..24 in slots 0..8.
                    if (indexItemToUse > -1 && indexItemToUse < CurrentItemNames.Count)
                    {
                        if (((ItemThumbnailState)CurrentItemThumbnailStates[indexItemToUse] == ItemThumbnailState.fileThumbnailNotCheckedYet) 
                            || (ItemThumbnailState.folderThumbnailNotCheckedYet == (ItemThumbnailState)CurrentItemThumbnailStates[indexItemToUse]))
                        {
                            // set these images back to clear until we get the next run through of the timer
                            ((ImageBrush)BackgroundImageBrushes[indexItemToUse%16]).ImageSource = imageBackground;
                            ((ImageBrush)ImageBrushes[indexItemToUse%16]).ImageSource = GetPreviewBitmapSource(indexItemToUse);
                            // Any item still unchecked keeps the timer running. The eviction below
                            // only happens on a tick that found none.
                            iNumUnfinished++;
                            if (iNumUnfinished > 1)
                            {
                                break;
                            }
                        }
                        else
                        {
                            // The slot may still show a backfill placeholder, or an image from the
                            // item 16 away that shares it. It is re-pointed at this item's cached
                            // image, and brushes are written only when the source differs.
                            ImageBrush ibs = (ImageBrush)BackgroundImageBrushes[indexItemToUse%16];
                            if (ibs.ImageSource != imageBackground)
                            {
                                ibs.ImageSource = imageBackground;
                            }

                            ImageBrush ib = (ImageBrush)ImageBrushes[indexItemToUse%16];
                            ImageSource newImgSource = (ImageSource)CurrentBitmapSources[indexItemToUse];
                            if (ib.ImageSource != newImgSource)
                            {
                                ib.ImageSource = newImgSource;
                            }
                        }
                    }
                }

                // when all through checking 9 images - count remaining and stop timer when 0 remain unfinished
                if (iNumUnfinished == 0)
                {
                    // The timer stops before eviction, and ScrollToInternal or
                    // ShowPreviewConfiguration start it again.
                    previewDrawTimer.Stop();

                    // iterate through all items in the entire list
                    DirectoryInfo aFolderInfo;

                    // Only found-and-stored thumbnails outside current±4 are dropped.
                    // Default-image states are kept and never reloaded.
                    for (int indexNextItem = 0; indexNextItem < CurrentItemNames.Count; indexNextItem++)
                    {
                        // clear the thumbnails beyond those we are showing
                        if ((indexNextItem < (indexCurrentItem - 4)) || (indexNextItem > (indexCurrentItem + 4)))
                        {
                            // if the thumbnail is not the default image, clear the bitmap, so its new later on
                            if ((ItemThumbnailState)CurrentItemThumbnailStates[indexNextItem] == ItemThumbnailState.thumbnailFoundAndStored)
                            {
                                CurrentBitmapSources[indexNextItem] = null;
                                // The path is tested as a directory at eviction time, so an item's
                                // file or folder state follows what is on disk now.
                                aFolderInfo = new DirectoryInfo(CurrentItemFullPaths[indexNextItem]);

                                if (aFolderInfo.Exists == true)
                                {
                                    CurrentItemThumbnailStates[indexNextItem] = ItemThumbnailState.folderThumbnailNotCheckedYet;
                                }
                                else
                                {
                                    CurrentItemThumbnailStates[indexNextItem] = ItemThumbnailState.fileThumbnailNotCheckedYet;
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }


        #endregion // Timer Section



        #region Events Section

        /// <summary>
        /// occurs when main scroll bar value changes
        /// </summary>
        /// <param name="sender">type: object - sender of the event</param>
        /// <param name="args">type: RoutedEventArgs - the values attached to the event</param>
        void ScrollBarOnValueChanged(object sender, RoutedEventArgs args)
        {
            // The cast truncates, so a Value of 3.7 selects item 3.
            int newIndex = (int)(myScrollBar.Value);

            // yeah remember this has .01 epsilon too
            if (Math.Abs(newIndex - indexCurrentItem) < 0.01)
            {
                return; // do nothing
            }

            // Scrollbar moves notify listeners, unlike ScrollTo.
            ScrollToInternal(newIndex, true);
        }

        /// <summary>
        /// occurs when the control is intialized
        /// </summary>
        /// <param name="sender">type: object - sender of the event</param>
        /// <param name="e">type: EventArgs - the values attached to the event</param>
        void OnInitialized(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// occurs when control is loaded and ready to do work
        /// </summary>
        /// <param name="sender">type: object - sender of the event</param>
        /// <param name="e">type: EventArgs - the values attached to the event</param>
        void OnLoaded(object sender, EventArgs e)
        {
            // We need to add our initial items to the flow layout.
            myCarousel.SetPreviewFlowControl(this);
            
            myCarousel.ItemSelected += new PreviewFlowCarousel.SelectedEventHandler(myCarousel_ItemSelected);
            myCarousel.ItemMouseMoveEnter += new EventHandler(myCarousel_ItemMouseMoveEnter);
            myCarousel.ItemMouseMoveLeave += new EventHandler(myCarousel_ItemMouseMoveLeave);

            PreviewMouseWheel += OnPreviewMouseWheel;
            MouseEnter += OnMouseEnter;

            myScrollBar.SmallChange = 1;
            // A click in the track moves four items, the same as the ±4 items the timer draws.
            myScrollBar.LargeChange = 4;

            string aBrushKey;
            VisualBrush visualBrush;
            // This builds the 16 carousel items ID0..ID15 that Clear and FinishedAddingFiles draw
            // from. AddFile, ShowFolder and ShowFiles load thumbnails only once these exist.
            for (int i = 0; i < 16; i++)
            {
                aBrushKey = "VB" + i.ToString();
                visualBrush = (VisualBrush)FindResource(aBrushKey);
                CarouselItem cItem = new CarouselItem("ID" + i.ToString(), visualBrush, "some object");
                myCarousel.CarouselItemCollection.Add(cItem);
            }

            // scrollbar and textblock are not visible by default
            myScrollBar.Visibility = Visibility.Hidden;
            myTextBlock.Visibility = Visibility.Hidden;

            // init and wire up the main drawing timer here
            previewDrawTimer = new System.Windows.Threading.DispatcherTimer();
            // The timer is created only here, so FinishedAddingFiles and scrolling need OnLoaded
            // to have run first.
            previewDrawTimer.Tick += new EventHandler(OnPreviewDrawTimer_Tick);
            // Sets the 100 ms pace at which the timer loads up to two thumbnails per tick.
            previewDrawTimer.Interval = new TimeSpan(0,0,0,0,100);
        }

        /// <summary>
        /// occurs when Mouse moves away from a carousel item
        /// </summary>
        /// <param name="sender">type:CarouselItem - an object that fired the event</param>
        /// <param name="e">type:System.EventArgs - event specific information</param>
        void myCarousel_ItemMouseMoveLeave(object sender, System.EventArgs e)
        {
            if (_Popup != null)
            {
                _Popup.IsOpen = false;
            }
        }


        /// <summary>
        /// occurs when Mouse enters a carousel item
        /// </summary>
        /// <param name="sender">type:CarouselItem - an object that fired the event</param>
        /// <param name="e">type:System.EventArgs - event specific information</param>
        void myCarousel_ItemMouseMoveEnter(object sender, System.EventArgs e)
        {
            CarouselItem carouselItem = sender as CarouselItem;
            if (carouselItem == null)
            {
                return;
            }

            TextBlock textBlock = new TextBlock();
            textBlock.Text = carouselItem.ID;
            textBlock.Foreground = new SolidColorBrush(Colors.White);
            textBlock.Width = 200;
            textBlock.Height = 30;

            // Any earlier popup is closed before a new one replaces it, so at most one is open.
            if (_Popup != null)
            {
                _Popup.IsOpen = false;
            }

            _Popup = new Popup();
            _Popup.Child = textBlock;
            _Popup.PlacementTarget = myCarousel;
            _Popup.Placement = PlacementMode.Mouse;
            _Popup.IsOpen = true;
        }

        /// <summary>
        /// occurs when the carousel item is selected
        /// </summary>
        /// <param name="sender">type: object - object that fired the event</param>
        /// <param name="e">type: EventArgs - event arguments specific to this event</param>
        void myCarousel_ItemSelected(object sender, EventArgs e)
        {
            CarouselItem item = sender as CarouselItem;

            if (item == null)
            {
                return;
            }
        }

        /// <summary>
        /// on mouse entry, set the focus to this control
        /// </summary>
        /// <param name="sender">type: object - sender of the event</param>
        /// <param name="e">type: MouseEventArgs - any parms attached to the event</param>
        private void OnMouseEnter(object sender, MouseEventArgs e)
        {

            if (IsMouseOver)
            {
                Focus();
            }
        }

        /// <summary>
        /// Handle when the mouse wheel is moved.
        /// </summary>
        /// <param name="sender">type: object - sender of the event</param>
        /// <param name="e">type: MouseWheelEventArgs - any parms attached to the event</param>
        private void OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (e.Delta < 0)
            {
                // A negative Delta (wheel toward the user) moves forward. The upper bound is
                // enforced in ScrollToInternal.
                if (indexCurrentItem < (CurrentItemNames.Count))
                {
                    ScrollToInternal(indexCurrentItem + 1, true);
                }
            }
            else if (e.Delta > 0)
            {
                if (indexCurrentItem > 0)
                {
                    ScrollToInternal(indexCurrentItem - 1, true);
                }
            }
        }

        /// <summary>
        /// Event handler for moving the carousel to the next item.
        /// </summary>
        /// <param name="sender">type: object - sender of the event</param>
        /// <param name="e">type: RoutedEventArgs - any parms attached to the event</param>
        private void OnNext(object sender, RoutedEventArgs e)
        {
            myCarousel.Next(false);
        }

        /// <summary>
        /// Event handler for moving the carousel to the previous item.
        /// </summary>
        /// <param name="sender">type: object - sender of the event</param>
        /// <param name="e">type: RoutedEventArgs - any parms attached to the event</param>
        private void OnPrevious(object sender, RoutedEventArgs e)
        {
            myCarousel.Previous(false);
        }

        #endregion // Events Section


        #region Public Methods Section

        /// <summary>
        /// clears all class objects related to the thumbnails - always if bDoRedraw is true as the last clear call when done
        /// </summary>
        /// <param name="bDoRedraw">type: bool - if true, will carousel.draw the center item after clearing</param>
        public void Clear(bool bDoRedraw)
        {
            // Need to clear out all the existing items in the layout.
            while (indexCurrentItem > 0)
            {
                // Rewinds the carousel one Next per item back to item 0, mirroring the Next calls
                // a backward scroll makes.
                indexCurrentItem--;

                // As in ScrollToInternal, the last 17 steps, for items 16..0, pass false and
                // earlier ones pass true.
                if (indexCurrentItem < 17)
                {
                    myCarousel.Next(false);
                }
                else
                {
                    myCarousel.Next(true);
                }
            }

            myTextBlock.Text = "-";
            myTextBlock.Visibility = Visibility.Hidden;
            indexCurrentItem = 0;

            // These five lists run in parallel: index i in each describes the same item. Every add
            // must append to all five. AddFile and every other list method need Clear, ShowFolder
            // or ShowFiles to have run once, because only these create the lists.
            CurrentItemNames = new StringCollection();
            CurrentItemFullPaths = new StringCollection();
            CurrentItemThumbnailStates = new ArrayList();
            CurrentBitmapSources = new ArrayList();
            CurrentItemExists = new ArrayList();

            myScrollBar.Minimum = 0;
            myScrollBar.Maximum = 0;
            myScrollBar.Value = 0;
            myScrollBar.ViewportSize = 0;
            myScrollBar.IsEnabled = false;
            myScrollBar.Visibility = Visibility.Hidden;

            // Set back to true so that a cleared, empty control accepts scroll calls, which the
            // range check then ignores.
            bFinishedAddingFiles = true;

            // All 16 slots go transparent so an empty gallery paints nothing.
            for (int i = 0; i < ImageBrushes.Count; i++)
            {
                ImageBrush previewBrushBG = (ImageBrush)BackgroundImageBrushes[i];
                previewBrushBG.ImageSource = imageTransparent;
                ImageBrush previewBrush = (ImageBrush)ImageBrushes[i];
                previewBrush.ImageSource = imageTransparent;
            }

            // if false, do not redraw - because we need to finish adding multiple items, 16 at a time
            if (bDoRedraw)
            {
                // ShowFolder and ShowFiles pass false, and the draw happens later in
                // FinishedAddingFiles.
                myCarousel.Draw("ID0");
            }
        }

        /// <summary>
        /// Registers a listener for the control events.
        /// </summary>
        /// <param name="aListener">The listener to be registered</param>
        public void AddListener(IPreviewFlowControlListener aListener)
        {
            // Duplicates are allowed. ArrayList.Remove below takes out only the first occurrence.
            if (aListener != null && Listeners != null)
            {
                Listeners.Add(aListener);
            }
        }

        /// <summary>
        /// Removes a listener for the control events.
        /// </summary>
        /// <param name="aListener">The listener to remove</param>
        public void RemoveListener(IPreviewFlowControlListener aListener)
        {
            if (aListener != null && Listeners != null)
            {
                Listeners.Remove(aListener);
            }
        }



        /// <summary>
        /// AddFile - adds an additional file, or several, to the current preview control
        /// </summary>
        /// <param name="filePath">type: string - full path to the file to add</param>
        /// <param name="bFileExists">type: bool - true if file exists</param>
        /// <param name="configuration">Configuration (or DisplayState) to use for this particular item. Applicable only for SOLIDWORKS preview image types.</param>
        /// <param name="bVirtual">If true, any requirement for a file to exist is disregarded in the case that the file path indicated is virtual.</param>
        public void AddFile(String filePath, bool bFileExists, string configuration = null, bool bVirtual = false)
        {
            // ok if toss empty
            if (filePath.Length < 1)
            {
                return;
            }

            // Scrolling stays off until FinishedAddingFiles, which callers must invoke after the
            // last AddFile. An empty path adds nothing, and a null path throws on Length.
            myScrollBar.IsEnabled = false;

            // set to false to reenforce
            bFinishedAddingFiles = false;

            bool bDoesItemExist = bFileExists;
            bool bFolderNotFiles = false;

            FileInfo aFileInfo = new FileInfo(filePath);

            // When the caller passes false, no disk check is made and the item is treated as a
            // missing file.
            if (bFileExists)
            {
                // is the filePath really a directory
                bDoesItemExist = aFileInfo.Exists;

                // if it does exist as a file - then this will fail by design
                if (bDoesItemExist == false)
                {
                    // A path that is not an existing file is tried as a directory. If it is
                    // neither, it is missing.
                    DirectoryInfo aDirInfo = new DirectoryInfo(filePath);
                    bDoesItemExist = aDirInfo.Exists;

                    if (bDoesItemExist == true)
                    {
                        bFolderNotFiles = true;
                    }
                }
            }

            // The count before the add is both the new item's index and, for the first ten items,
            // its slot.
            int iNumCurrentFilesBeforeAdd = CurrentItemFullPaths.Count;

            CurrentItemNames.Add(aFileInfo.Name);
            CurrentItemFullPaths.Add(filePath);
            if (bFolderNotFiles)
            {
                CurrentItemThumbnailStates.Add(ItemThumbnailState.folderThumbnailNotCheckedYet);
            }
            else
            {
                CurrentItemThumbnailStates.Add(ItemThumbnailState.fileThumbnailNotCheckedYet);
            }
            CurrentItemExists.Add(bDoesItemExist);
            CurrentBitmapSources.Add(null);

            // The carousel items are created in OnLoaded. Before that the item is only recorded in
            // the lists.
            if (myCarousel.CarouselItemCollection.Count > 0)
            {
                ItemThumbnailState ItemThumbnailStateAdded;

                if (bFolderNotFiles)
                {
                    ItemThumbnailStateAdded = ItemThumbnailState.folderThumbnailNotCheckedYet;
                }
                else
                {
                    ItemThumbnailStateAdded = ItemThumbnailState.fileThumbnailNotCheckedYet;
                }

                // Only items 0..9 are loaded here, into slots 0..9. Later items wait for the draw
                // timer.
                if (iNumCurrentFilesBeforeAdd <= 9) // only deals with the four neighbors on either side to start - that way there are no collisions
                {
                    BitmapSource aThumbBitmapSource = null;
                    ImageBrush ibr = (ImageBrush)ImageBrushes[iNumCurrentFilesBeforeAdd];
                    ImageBrush ibrBG = (ImageBrush)BackgroundImageBrushes[iNumCurrentFilesBeforeAdd];

                    // our bk images get increased as hoverGroup and backGroup switch...
                    ibrBG.ImageSource = imageBackground;

                    try
                    {
                        if (filePath.Length > 0)
                        {
                            if ((ItemThumbnailStateAdded == ItemThumbnailState.fileThumbnailNotCheckedYet) || (ItemThumbnailStateAdded == ItemThumbnailState.folderThumbnailNotCheckedYet))
                            {
                                if (bDoesItemExist == false)
                                {
                                    // A missing virtual item gets its extension's default image
                                    // instead of the not-found image.
                                    if (!bVirtual)
                                    {
                                        aThumbBitmapSource = fileNotFoundImage;
                                    }
                                    else
                                    {
                                        aThumbBitmapSource = ThumbnailCreator.GetDefaultFileBitmapSource(filePath);
                                    }
                                }
                                else
                                {
                                    // configuration (or DisplayState) refers to SOLIDWORKS files only
                                    aThumbBitmapSource = ThumbnailCreator.GetPreviewBitmapSource(filePath, configuration);
                                }
                            }
                        }
                    }
                    catch (System.Exception)
                    {
                        aThumbBitmapSource = null;
                    }

                    // Whatever image was found, including the not-found image, is cached as found
                    // and stored. The timer may evict it once it is more than four items from the
                    // current one.
                    if ((aThumbBitmapSource != null) && (ItemThumbnailStateAdded == ItemThumbnailState.fileThumbnailNotCheckedYet))
                    {
                        ibr.ImageSource = aThumbBitmapSource;
                        // state update
                        CurrentItemThumbnailStates[iNumCurrentFilesBeforeAdd] = ItemThumbnailState.thumbnailFoundAndStored;
                        CurrentBitmapSources[iNumCurrentFilesBeforeAdd] = aThumbBitmapSource;
                    }
                    else if ((aThumbBitmapSource != null) && (ItemThumbnailStateAdded == ItemThumbnailState.folderThumbnailNotCheckedYet))
                    {
                        ibr.ImageSource = aThumbBitmapSource;
                        // state update
                        CurrentItemThumbnailStates[iNumCurrentFilesBeforeAdd] = ItemThumbnailState.thumbnailFoundAndStored;
                        CurrentBitmapSources[iNumCurrentFilesBeforeAdd] = aThumbBitmapSource;
                    }
                    else if (ItemThumbnailStateAdded == ItemThumbnailState.fileThumbnailNotCheckedYet)
                    {
                        // just use the image - should always be transparent for files - unless error
                        if (filePath.Length == 0)
                        {
                            ibrBG.ImageSource = imageTransparent;
                            ibr.ImageSource = imageTransparent;
                        }
                        else
                        {
                            // A file with no image keeps its unchecked state, so the timer retries
                            // it.
                            ibrBG.ImageSource = imageBackground;
                            ibr.ImageSource = fileImageDefault;
                        }
                    }
                    else if (ItemThumbnailStateAdded == ItemThumbnailState.folderThumbnailNotCheckedYet)
                    {
                        // don't show any thumbnail image - b/c there is no selection point (indexCurrentItem is still -1, so no display of thumbnail)
                        if (filePath.Length == 0)
                        {
                            ibrBG.ImageSource = imageTransparent;
                            ibr.ImageSource = imageTransparent;
                        }
                        else
                        {
                            // A folder with no thumbnail is given the default image under a state
                            // that is never retried.
                            ibrBG.ImageSource = imageBackground;
                            ibr.ImageSource = folderImageDefault;
                            CurrentItemThumbnailStates[iNumCurrentFilesBeforeAdd] = ItemThumbnailState.folderThumbnailNotFoundUseDefaultImage;
                            CurrentBitmapSources[iNumCurrentFilesBeforeAdd] = folderImageDefault;
                        }
                    }
                }

                // Maximum tracks the last index, and Value returns to 0 on every add. After the
                // third add, Maximum is 2.
                myScrollBar.Maximum = iNumCurrentFilesBeforeAdd;
                myScrollBar.Value = 0;

                if (iNumCurrentFilesBeforeAdd == 0)
                {
                    myTextBlock.Visibility = Visibility.Visible;
                    myScrollBar.Visibility = Visibility.Hidden;
                    myScrollBar.ViewportSize = 1;
                    myTextBlock.Text = CurrentItemNames[0];
                }
                else if (iNumCurrentFilesBeforeAdd < 11)
                {
                    // The viewport equals the item count up to 11. Adding the fourth item gives 4,
                    // and from the twelfth item on it stays 11.
                    myScrollBar.ViewportSize = iNumCurrentFilesBeforeAdd+1; // end reached at very end
                }
                else
                {
                    myScrollBar.ViewportSize = 11;
                }

                // show the scrollbar once there is a second item
                if (iNumCurrentFilesBeforeAdd == 1)
                {
                    myScrollBar.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// SetPreview - sets the thumbnail bitmap for the preview window
        /// </summary>
        /// <param name="indexFile">type: int - index file position</param>
        /// <param name="filePath">type: System.String - full path to the file</param>
        /// <param name="hbmp">type: System.IntPtr - pointer to the thumbnail image bitmap</param>
        /// <param name="width">type: int - width of image (in pixels</param>
        /// <param name="height">type: int - height of image (in pixels)</param>
        public void SetPreview(int indexFile, String filePath, IntPtr hbmp, int width, int height)
        {
            BitmapSource aThumbBitmapSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hbmp, IntPtr.Zero, new Int32Rect(0, 0, width, height), iconToThumbnailSizeOptions);

            // The item keeps it as its found and stored thumbnail, which the timer shows again
            // whenever the item is within four of the current one.
            CurrentItemThumbnailStates[indexFile] = ItemThumbnailState.thumbnailFoundAndStored;
            CurrentBitmapSources[indexFile] = aThumbBitmapSource;

            // Its slot is painted only while the slots hold it, items current-7 to current+8;
            // otherwise the slot shows another item.
            if (indexFile >= indexCurrentItem - 7 && indexFile <= indexCurrentItem + 8)
            {
                ((ImageBrush)BackgroundImageBrushes[indexFile % 16]).ImageSource = imageBackground;
                ((ImageBrush)ImageBrushes[indexFile % 16]).ImageSource = aThumbBitmapSource;
            }

            previewDrawTimer.Start();
        }

        /// <summary>
        /// need to run this when finished adding files - for both ShowFolder and ShowFiles methods
        /// </summary>
        public void FinishedAddingFiles()
        {
            // start animation here
            myCarousel.Draw("ID0");

            // From here ScrollToInternal and ScrollToCarouselItem act again.
            bFinishedAddingFiles = true;

            // One item or none leaves nothing to scroll to.
            if (CurrentItemNames.Count > 1)
            {
                myScrollBar.Visibility = Visibility.Visible;
                myScrollBar.IsEnabled = true;
            }
            else
            {
                myScrollBar.Visibility = Visibility.Hidden;
                myScrollBar.IsEnabled = false;
            }

            // start preview draw, because now we are in play mode
            previewDrawTimer.Start();
        }

        /// <summary>
        /// ShowFolder - takes the string value for a folder and reads in all the files and all the subfolders in that folder, then calls ShowFiles
        /// </summary>
        /// <param name="folderPath">type: System.String - full path to the folder to show the contents thereof</param>
        public void ShowFolder(String folderPath)
        {
            // The lists are reset without a redraw, and FinishedAddingFiles draws at the end.
            Clear(false);

            bFinishedAddingFiles = false;

            // initialize a directory info first
            DirectoryInfo aFolderInfo = new DirectoryInfo(folderPath);

            // A folder that does not exist leaves an empty gallery.
            if (aFolderInfo.Exists == true)
            {
                // Subfolders are listed before files, so folder items always get the lower
                // indices.
                DirectoryInfo[] dirs = aFolderInfo.GetDirectories();

                foreach (var dir in dirs)
                {
                    if (dir.Name.Equals(".") || dir.Name.Equals(".."))
                    {
                        continue;
                    }
                    CurrentItemNames.Add(dir.Name);
                    CurrentItemFullPaths.Add(aFolderInfo.FullName + "\\" + dir.Name);
                    CurrentItemThumbnailStates.Add(ItemThumbnailState.folderThumbnailNotCheckedYet);
                    CurrentBitmapSources.Add(null);
                    CurrentItemExists.Add(true);
                }

                // The hidden, system and temporary filter below applies to files only. Subfolders
                // are added whatever their attributes.
                FileInfo[] files = aFolderInfo.GetFiles();

                foreach (var fil in files)
                {
                    // skip hidden, system and temporary files
                    if (((fil.Attributes & FileAttributes.Hidden) != 0) || ((fil.Attributes & FileAttributes.System) != 0) || ((fil.Attributes & FileAttributes.Temporary) != 0))
                    {
                        continue;
                    }

                    CurrentItemNames.Add(fil.Name);
                    CurrentItemFullPaths.Add(aFolderInfo.FullName + "\\" + fil.Name);
                    CurrentItemThumbnailStates.Add(ItemThumbnailState.fileThumbnailNotCheckedYet);
                    CurrentBitmapSources.Add(null);
                    CurrentItemExists.Add(true);
                }
            }

            if (myCarousel.CarouselItemCollection.Count > 0)
            {
                // All 16 slots are written, so no image from an earlier listing survives.
                for (int i = 0; i < 16; i++)
                {
                    string filePathStr = "";

                    ItemThumbnailState ItemThumbnailStateCurrent;
                    ItemThumbnailStateCurrent = ItemThumbnailState.fileThumbnailNotCheckedYet;

                    if (CurrentItemFullPaths.Count > i)
                    {
                        // Only items 0..8 are loaded eagerly. The timer fills the rest once it
                        // starts.
                        if (i <= 8)
                        {
                            filePathStr = CurrentItemFullPaths[i];
                            ItemThumbnailStateCurrent = (ItemThumbnailState)CurrentItemThumbnailStates[i];
                        }
                        else
                        {
                            // Slots 9..15 go transparent even when items exist for them. The
                            // folder state combined with an empty path selects the transparent
                            // branch.
                            ItemThumbnailStateCurrent = ItemThumbnailState.folderThumbnailNotCheckedYet; // filePathStr is always empty - so don't create a default image
                        }
                    }
                    else
                    {
                        ItemThumbnailStateCurrent = ItemThumbnailState.folderThumbnailNotCheckedYet; // filePathStr is always empty - so don't create a default image
                    }
            
                    BitmapSource aThumbBitmapSource = null;
                    ImageBrush ibr = (ImageBrush)ImageBrushes[i];
                    ImageBrush ibrBG = (ImageBrush)BackgroundImageBrushes[i];

                    try
                    {
                        if (filePathStr.Length > 0)
                        {
                            if ((ItemThumbnailStateCurrent == ItemThumbnailState.fileThumbnailNotCheckedYet) || (ItemThumbnailStateCurrent == ItemThumbnailState.folderThumbnailNotCheckedYet))
                            {
                                aThumbBitmapSource = ThumbnailCreator.GetPreviewBitmapSource(filePathStr, null);
                            }
                        }
                    }
                    catch (System.Exception)
                    {
                        aThumbBitmapSource = null;
                    }

                    // only if aThumbBitmapSource is still null do we try to get default
                    if ((filePathStr.Length > 0) && (aThumbBitmapSource == null) && (ItemThumbnailStateCurrent == ItemThumbnailState.fileThumbnailNotCheckedYet))
                    {
                        // The extension default is cached as found and stored, so it is dropped
                        // and rebuilt like a real thumbnail.
                        aThumbBitmapSource = ThumbnailCreator.GetDefaultFileBitmapSource(filePathStr);
                    }

                    if ((aThumbBitmapSource != null) && (ItemThumbnailStateCurrent == ItemThumbnailState.fileThumbnailNotCheckedYet))
                    {
                        ibrBG.ImageSource = imageBackground; // seems to be called once per row of 16 items
                        ibr.ImageSource = aThumbBitmapSource; // set to active image
                        // state update
                        CurrentItemThumbnailStates[i] = ItemThumbnailState.thumbnailFoundAndStored;
                        CurrentBitmapSources[i] = aThumbBitmapSource;
                    }
                    else if ((aThumbBitmapSource != null) && (ItemThumbnailStateCurrent == ItemThumbnailState.folderThumbnailNotCheckedYet))
                    {
                        ibrBG.ImageSource = imageBackground;
                        ibr.ImageSource = aThumbBitmapSource;
                        // state update
                        CurrentItemThumbnailStates[i] = ItemThumbnailState.thumbnailFoundAndStored;
                        CurrentBitmapSources[i] = aThumbBitmapSource;
                    }
                    else if (ItemThumbnailStateCurrent == ItemThumbnailState.fileThumbnailNotCheckedYet)
                    {
                        // just use the image - should always be transparent for files - unless error
                        if (filePathStr.Length == 0)
                        {
                            ibrBG.ImageSource = imageTransparent;
                            ibr.ImageSource = imageTransparent;
                        }
                        else
                        {
                            ibrBG.ImageSource = imageBackground;
                            ibr.ImageSource = fileImageDefault;
                        }
                    }
                    else if (ItemThumbnailStateCurrent == ItemThumbnailState.folderThumbnailNotCheckedYet)
                    {
                        // don't show any thumbnail image - b/c there is no selection point (indexCurrentItem is still -1, so no display of thumbnail)
                        if (filePathStr.Length == 0)
                        {
                            ibrBG.ImageSource = imageTransparent;
                            ibr.ImageSource = imageTransparent;
                        }
                        else
                        {
                            // The state stays unchecked here, so the timer later asks the creator
                            // again and records the default-image state.
                            ibrBG.ImageSource = imageBackground;
                            ibr.ImageSource = folderImageDefault;
                        }
                    }
                }

                // With no items this gives -1. RangeBase raises Maximum to Minimum, so the
                // effective Maximum is 0.
                myScrollBar.Maximum = CurrentItemNames.Count-1;
                myScrollBar.Value = 0;

                if (CurrentItemNames.Count > 0)
                {
                    myTextBlock.Text = CurrentItemNames[0];
                    myTextBlock.Visibility = Visibility.Visible;

                    if (CurrentItemNames.Count > 1)
                    {
                        myScrollBar.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        myScrollBar.Visibility = Visibility.Hidden;
                    }
                }
                else
                {
                    myTextBlock.Text = "-";
                    myScrollBar.Visibility = Visibility.Hidden;
                    myTextBlock.Visibility = Visibility.Hidden;
                }

                // ScrollViewerViewport now represents a certain portion of ScrollViewerExtent as opposed to forcing pixels
                // so at the end, the last one goes to the very end of the ScrollBar
                if (myScrollBar.Maximum < 11)
                {
                    // ScrollBar thumb length is ViewportSize / (Maximum - Minimum + ViewportSize).
                    // With 30 items that is 11 / (29 + 11), just over a quarter of the track.
                    myScrollBar.ViewportSize = myScrollBar.Maximum+1;
                }
                else
                {
                    myScrollBar.ViewportSize = 11;
                }
            }
            else
            {
                // This is reached only before OnLoaded has built the carousel items.
                myScrollBar.Maximum = 0;
                myScrollBar.Value = 0;
                myScrollBar.ViewportSize = 0;
                myTextBlock.Text = "-";
                myScrollBar.Visibility = Visibility.Hidden;
                myTextBlock.Visibility = Visibility.Hidden;
            }

            // after it gets through the first 16, then it spins up carousel draw and timers
            FinishedAddingFiles();
        } // public void ShowFolder(String folderPath)



        /// <summary>
        /// show files provided in a list (typically from the results of a user selection by the preview user type)
        /// </summary>
        /// <param name="files">type: System.Collections.Specialized.StringCollection - the string collection of files to show</param>
        /// <param name="filesExist">type: System.Collections.ArrayList - the list of bool values which match one for one to list of input files</param>
        public void ShowFiles(StringCollection files, ArrayList filesExist)
        {
            Clear(false);

            bFinishedAddingFiles = false;

            // filesExist must hold at least files.Count entries, each a bool. They are cast back
            // to bool when thumbnails load.
            for (int i = 0; i < files.Count; i++)
            {
                string filePathStr = files[i];
                FileInfo aFileInfo = new FileInfo(filePathStr);

                CurrentItemNames.Add(aFileInfo.Name);
                CurrentItemFullPaths.Add(filePathStr);
                // Every entry is treated as a file, even a directory path.
                CurrentItemThumbnailStates.Add(ItemThumbnailState.fileThumbnailNotCheckedYet);
                CurrentBitmapSources.Add(null);
                CurrentItemExists.Add(filesExist[i]);
            }

            if (myCarousel.CarouselItemCollection.Count > 0)
            {
                for (int i = 0; i < 16; i++)
                {
                    bool bDoesItemExist = true;
                    string filePathStr = "";

                    ItemThumbnailState ItemThumbnailStateCurrent;
                    ItemThumbnailStateCurrent = ItemThumbnailState.fileThumbnailNotCheckedYet;


                    // only deal with the four neighbors on either side to start - that way there are no collisions
                    if (CurrentItemFullPaths.Count > i)
                    {
                        // As in ShowFolder, only items 0..8 are loaded now.
                        if (i <= 8)
                        {
                            filePathStr = CurrentItemFullPaths[i];
                            bDoesItemExist = (bool)CurrentItemExists[i];
                            ItemThumbnailStateCurrent = (ItemThumbnailState)CurrentItemThumbnailStates[i];
                        }
                    }

                    BitmapSource aThumbBitmapSource = null;
                    ImageBrush ibr = (ImageBrush)ImageBrushes[i];

                    try
                    {
                        if (filePathStr.Length > 0)
                        {
                            if ((ItemThumbnailStateCurrent == ItemThumbnailState.fileThumbnailNotCheckedYet) || (ItemThumbnailStateCurrent == ItemThumbnailState.folderThumbnailNotCheckedYet))
                            {
                                if (bDoesItemExist == false)
                                {
                                    // A missing file's not-found image is cached as found and
                                    // stored below.
                                    aThumbBitmapSource = fileNotFoundImage;
                                }
                                else
                                {
                                    aThumbBitmapSource = ThumbnailCreator.GetPreviewBitmapSource(filePathStr, null);
                                }
                            }
                        }
                    }
                    catch (System.Exception)
                    {
                        aThumbBitmapSource = null;
                    }


                    // only if aThumbBitmapSource is still null do we try to get default
                    if ((filePathStr.Length > 0) && (aThumbBitmapSource == null) && (ItemThumbnailStateCurrent == ItemThumbnailState.fileThumbnailNotCheckedYet))
                    {
                        aThumbBitmapSource = ThumbnailCreator.GetDefaultFileBitmapSource(filePathStr);
                    }

                    if ((aThumbBitmapSource != null) && (ItemThumbnailStateCurrent == ItemThumbnailState.fileThumbnailNotCheckedYet))
                    {
                        // our bk images get increased as hoverGroup and backGroup switch...
                        ((ImageBrush)BackgroundImageBrushes[i]).ImageSource = imageBackground; // seems to be called once per row of 16 items
                        ibr.ImageSource = aThumbBitmapSource; // set to active image
                        // state update
                        CurrentItemThumbnailStates[i] = ItemThumbnailState.thumbnailFoundAndStored;
                        CurrentBitmapSources[i] = aThumbBitmapSource;
                    }
                    else if ((aThumbBitmapSource != null) && (ItemThumbnailStateCurrent == ItemThumbnailState.folderThumbnailNotCheckedYet))
                    {
                        // our bk images get increased as hoverGroup and backGroup switch...
                        ((ImageBrush)BackgroundImageBrushes[i]).ImageSource = imageBackground;
                        ibr.ImageSource = aThumbBitmapSource;
                        // state update
                        CurrentItemThumbnailStates[i] = ItemThumbnailState.thumbnailFoundAndStored;
                        CurrentBitmapSources[i] = aThumbBitmapSource;
                    }
                    else if (ItemThumbnailStateCurrent == ItemThumbnailState.fileThumbnailNotCheckedYet)
                    {
                        // just use the image - should always be transparent for files - unless error
                        if (filePathStr.Length == 0)
                        {
                            ((ImageBrush)BackgroundImageBrushes[i]).ImageSource = imageTransparent;
                            ibr.ImageSource = imageTransparent;
                        }
                        else
                        {
                            ((ImageBrush)BackgroundImageBrushes[i]).ImageSource = imageBackground;
                            ibr.ImageSource = fileImageDefault;
                        }
                    }
                    else if (ItemThumbnailStateCurrent == ItemThumbnailState.folderThumbnailNotCheckedYet)
                    {
                        // don't show any thumbnail image - b/c there is no selection point (indexCurrentItem is still -1, so no display of thumbnail)
                        if (filePathStr.Length == 0)
                        {
                            ((ImageBrush)BackgroundImageBrushes[i]).ImageSource = imageTransparent;
                            ibr.ImageSource = imageTransparent;
                        }
                        else
                        {
                            ((ImageBrush)BackgroundImageBrushes[i]).ImageSource = imageBackground;
                            ibr.ImageSource = folderImageDefault;
                        }
                    }
                }
                    
                // Same scrollbar rules as ShowFolder: Maximum is the last index, and the viewport
                // is capped at 11.
                myScrollBar.Maximum = CurrentItemNames.Count-1;
                myScrollBar.Value = 0;

                if (CurrentItemNames.Count > 0)
                {
                    myTextBlock.Text = CurrentItemNames[0];
                    myTextBlock.Visibility = Visibility.Visible;

                    if (CurrentItemNames.Count > 1)
                    {
                        myScrollBar.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        myScrollBar.Visibility = Visibility.Hidden;
                    }
                }
                else
                {
                    myTextBlock.Text = "-";
                    myScrollBar.Visibility = Visibility.Hidden;
                    myTextBlock.Visibility = Visibility.Hidden;
                }

                // ScrollViewerViewport now represents a certain portion of ScrollViewerExtent as opposed to forcing pixels
                // so at the end, the last one goes to the very end of the ScrollBar
                if (myScrollBar.Maximum < 11)
                {
                    myScrollBar.ViewportSize = myScrollBar.Maximum+1;
                }
                else
                {
                    myScrollBar.ViewportSize = 11;
                }
            }
            else
            {
                myScrollBar.Visibility = Visibility.Hidden;
                myTextBlock.Visibility = Visibility.Hidden;
            }

            FinishedAddingFiles();
        }

        /// <summary>
        /// only called while scrolling... since 16 items in flow reel takes a while to recalculate, need to background fill the next image to previous
        /// </summary>
        public void BackFillNextImageBeforePrevious()
        {
            // Called after indexCurrentItem has already been incremented. Example: current 10
            // gives item 18 in slot 2, the slot item 2 used before.
            int indexNextImage = indexCurrentItem + 8;
            int indexPositionalItem = indexNextImage % 16;

            ImageBrush ibrBG = (ImageBrush)BackgroundImageBrushes[indexPositionalItem];
            ImageBrush ibr = (ImageBrush)ImageBrushes[indexPositionalItem];

            if (indexNextImage > -1 && indexNextImage < CurrentItemFullPaths.Count)
            {
                ibrBG.ImageSource = imageBackground;

                // Only a found-and-stored thumbnail is reused. Items in a default-image state show
                // the not-known-yet placeholder until the timer redraws them. Nothing is loaded
                // here.
                if ((ItemThumbnailState.thumbnailFoundAndStored == (ItemThumbnailState)CurrentItemThumbnailStates[indexNextImage]) && (null != CurrentBitmapSources[indexNextImage]))
                {
                    ibr.ImageSource = (BitmapSource)CurrentBitmapSources[indexNextImage];
                }
                else
                {
                    ibr.ImageSource = fileImageNotKnownYet;
                }
            }
            else
            {
                // Past the end of the list the slot is blanked.
                ibrBG.ImageSource = imageTransparent;
                ibr.ImageSource = imageTransparent;
            }
        }

        /// <summary>
        /// only called while scrolling... since 16 items in flow reel takes a while to recalculate, need to background fill the next image to next
        /// </summary>
        public void BackFillNextImageBeforeNext()
        {
            // Called after indexCurrentItem has already been decremented. Item current-7 is 16
            // below current+9, so it takes over that item's slot.
            int indexNextImage = indexCurrentItem - 7;
            int indexPositionalItem;

            if (indexNextImage > -1) 
            {
                indexPositionalItem = indexNextImage % 16;
            }
            else
            {
                // The % operator in C# keeps the sign of the dividend (-4 % 16 is -4), so
                // negatives are mapped by hand. Example: current 3 gives -4, which maps to slot
                // 12. Current 0 gives -7, which maps to slot 9. The range -7..-1 always maps into
                // 9..15.
                indexPositionalItem = 16 - ((-1*indexNextImage) % 16 );
            }

            ImageBrush ibrBG = (ImageBrush)BackgroundImageBrushes[indexPositionalItem];
            ImageBrush ibr = (ImageBrush)ImageBrushes[indexPositionalItem];

            if (indexNextImage > -1 && indexNextImage < CurrentItemFullPaths.Count)
            {
                ibrBG.ImageSource = imageBackground;

                if ((ItemThumbnailState.thumbnailFoundAndStored == (ItemThumbnailState)CurrentItemThumbnailStates[indexNextImage]) && (null != CurrentBitmapSources[indexNextImage]))
                {
                    ibr.ImageSource = (BitmapSource)CurrentBitmapSources[indexNextImage];
                }
                else
                {
                    ibr.ImageSource = fileImageNotKnownYet;
                }
            }
            else
            {
                ibrBG.ImageSource = imageTransparent;
                ibr.ImageSource = imageTransparent;
            }
        }



        /// <summary>
        /// GetPreviewBitmapSource - implements lazy thumbnail image collection
        /// </summary>
        /// <param name="indexItemToShow"></param>
        /// <param name="configuration">Configuration (DisplayState) to use for the preview of this file path!! (custom behaviour)</param>
        /// <returns></returns>
        private BitmapSource GetPreviewBitmapSource(int indexItemToShow, string configuration = null)
        {
            string filePathStr;
            bool bDoesItemExist;
            ItemThumbnailState ItemThumbnailStateCurrent;

            // An out-of-range index yields an empty path, which returns the transparent image and
            // touches no list.
            if (indexItemToShow > -1 && indexItemToShow < CurrentItemFullPaths.Count)
            {
                filePathStr = CurrentItemFullPaths[indexItemToShow];

                bDoesItemExist = (bool)CurrentItemExists[indexItemToShow];
                ItemThumbnailStateCurrent = (ItemThumbnailState)CurrentItemThumbnailStates[indexItemToShow];
            }
            else
            {
                filePathStr = "";

                bDoesItemExist = false;
                ItemThumbnailStateCurrent = ItemThumbnailState.fileThumbnailNotCheckedYet;
            }

            BitmapSource aThumbBitmapSource = null;

            try
            {
                if (filePathStr.Length > 0)
                {
                    // Missing items get the not-found image, cached as found and stored as
                    // AddFile and ShowFiles do, so the timer counts them as done.
                    if (bDoesItemExist == false)
                    {
                        aThumbBitmapSource = fileNotFoundImage;
                        CurrentItemThumbnailStates[indexItemToShow] = ItemThumbnailState.thumbnailFoundAndStored;
                        CurrentBitmapSources[indexItemToShow] = aThumbBitmapSource;
                    }
                    else
                    {
                        switch (ItemThumbnailStateCurrent)
                        {
                            case ItemThumbnailState.thumbnailFoundAndStored:
                                aThumbBitmapSource = (BitmapSource)CurrentBitmapSources[indexItemToShow];
                                break;
                            case ItemThumbnailState.fileThumbnailNotFoundUseDefaultImage:
                                aThumbBitmapSource = fileImageDefault;
                                break;
                            case ItemThumbnailState.folderThumbnailNotFoundUseDefaultImage:
                                aThumbBitmapSource = folderImageDefault;
                                break;
                            case ItemThumbnailState.useTransparentThumbnail:
                                aThumbBitmapSource = imageTransparent;
                                break;
                            case ItemThumbnailState.fileThumbnailNotCheckedYet:

                                FileInfo aFileInfo = new FileInfo(filePathStr);
                                // Existence is checked again at load time. A file deleted since it
                                // was listed shows as not found, cached like a missing item.
                                if (aFileInfo.Exists == false)
                                {
                                    aThumbBitmapSource = fileNotFoundImage;
                                    CurrentItemThumbnailStates[indexItemToShow] = ItemThumbnailState.thumbnailFoundAndStored;
                                    CurrentBitmapSources[indexItemToShow] = aThumbBitmapSource;
                                }
                                else
                                {
                                    // The configuration is used only for file items. Folders are
                                    // always loaded without one.
                                    aThumbBitmapSource = ThumbnailCreator.GetPreviewBitmapSource(filePathStr, configuration);
                                    if (aThumbBitmapSource != null)
                                    {
                                        ItemThumbnailStateCurrent = ItemThumbnailState.thumbnailFoundAndStored;
                                        CurrentItemThumbnailStates[indexItemToShow] = ItemThumbnailStateCurrent;
                                        CurrentBitmapSources[indexItemToShow] = aThumbBitmapSource;
                                    }
                                    else
                                    {
                                        // The default image is cached under a default-image state.
                                        // The timer never evicts or retries that state.
                                        ItemThumbnailStateCurrent = ItemThumbnailState.fileThumbnailNotFoundUseDefaultImage;
                                        CurrentItemThumbnailStates[indexItemToShow] = ItemThumbnailStateCurrent;
                                        aThumbBitmapSource = fileImageDefault;
                                        CurrentBitmapSources[indexItemToShow] = aThumbBitmapSource;
                                    }
                                }

                                break;
                            case ItemThumbnailState.folderThumbnailNotCheckedYet:

                                // this works for both file and folder (folder to create the thumbnail object)
                                aThumbBitmapSource = ThumbnailCreator.GetPreviewBitmapSource(filePathStr, null);
                                if (aThumbBitmapSource != null)
                                {
                                    ItemThumbnailStateCurrent = ItemThumbnailState.thumbnailFoundAndStored;
                                    CurrentItemThumbnailStates[indexItemToShow] = ItemThumbnailStateCurrent;
                                    CurrentBitmapSources[indexItemToShow] = aThumbBitmapSource;
                                }
                                else
                                {
                                    ItemThumbnailStateCurrent = ItemThumbnailState.folderThumbnailNotFoundUseDefaultImage;
                                    CurrentItemThumbnailStates[indexItemToShow] = ItemThumbnailStateCurrent;
                                    aThumbBitmapSource = folderImageDefault;
                                    CurrentBitmapSources[indexItemToShow] = aThumbBitmapSource;
                                }

                                break;
                            default:
                                break;
                        }
                    }
                }
                else
                {
                    aThumbBitmapSource = imageTransparent;
                }
            }
            catch (System.Exception)
            {
                // An exception from the thumbnail creator leaves null here, which falls through to
                // the extension default and then the generic defaults below.
                aThumbBitmapSource = null;
            }

            // only if aThumbBitmapSource is still null do we try to get default
            if ((filePathStr.Length > 0) && (aThumbBitmapSource == null) && (ItemThumbnailState.fileThumbnailNotCheckedYet == ItemThumbnailStateCurrent))
            {
                // The state may have changed inside the try, so this runs only when the item is
                // still an unchecked file.
                aThumbBitmapSource = ThumbnailCreator.GetDefaultFileBitmapSource(filePathStr);

                if (aThumbBitmapSource != null)
                {
                    // since ThumbnailCreator.GetDefaultFileBitmapSource will be using the default image from a predefined list in many cases, 
                    // we must make sure the CurrentItemThumbnailStates[indexItemToShow] gets set and the aThumbBitmapSource set into the cache!
                    ItemThumbnailStateCurrent = ItemThumbnailState.thumbnailFoundAndStored;
                    CurrentItemThumbnailStates[indexItemToShow] = ItemThumbnailStateCurrent;
                    CurrentBitmapSources[indexItemToShow] = aThumbBitmapSource;
                }
            }

            // The final fallback order is the file or folder default by state, then transparent.
            if (aThumbBitmapSource == null)
            {
                if (filePathStr.Length > 0) // not an empty string item as at start or in between
                {
                    switch (ItemThumbnailStateCurrent)
                    {
                        case ItemThumbnailState.fileThumbnailNotCheckedYet:
                        case ItemThumbnailState.fileThumbnailNotFoundUseDefaultImage:
                            aThumbBitmapSource = fileImageDefault;
                            break;
                        case ItemThumbnailState.folderThumbnailNotCheckedYet:
                        case ItemThumbnailState.folderThumbnailNotFoundUseDefaultImage:
                            aThumbBitmapSource = folderImageDefault;
                            break;
                    }
                }

                if (aThumbBitmapSource == null) // just to be safe, never return null here
                {
                    aThumbBitmapSource = imageTransparent;
                }
            }

            return aThumbBitmapSource;
        } // private BitmapSource GetPreviewBitmapSource(int indexItemToShow)


        /// <summary>
        /// Method that gets called to Move the control, but only if needed.
        /// </summary>
        /// <param name="leftPixels">Left positions in pixels.</param>
        /// <param name="topPixels">Top position in pixels.</param>
        /// <param name="rightPixels">Right position in pixels.</param>
        /// <param name="bottomPixels">Bottom positions in pixels.</param>
        public void MoveControl(int leftPixels, int topPixels, int rightPixels, int bottomPixels)
        {
            // Edges become a size. Left 10 and right 310 give a width of 300.
            double dNewWidth = (rightPixels - leftPixels);
            double dNewHeight = (bottomPixels - topPixels);

            // Only changes larger than 0.9 px are applied, so sub-pixel rounding of ActualWidth
            // does not set a new size.
            bool bDoWidth = Math.Abs(ActualWidth - dNewWidth) > 0.9;
            bool bDoHeight = Math.Abs(ActualHeight - dNewHeight) > 0.9;

            if (bDoHeight)
            {
                Height = dNewHeight;
            }

            if (bDoWidth)
            {
                Width = dNewWidth;
            }
        }

        /// <summary>
        /// will change the index to a current item that is in the range <0..Count>
        /// </summary>
        /// <param name="newIndex">type: int - new index value</param>
        public void ScrollTo(int newIndex)
        {
            // Listeners are not notified, so a client setting the position from its own state gets
            // no echo back.
            ScrollToInternal(newIndex, false);
        }

        /// <summary>
        /// funnels the indexes in a range <0..Count-1> and updates the text and the stored index value
        /// </summary>
        /// <param name="newIndex">type: int - the index to use</param>
        /// <param name="bNotifyListeners">type: bool - only if true will it push the changes to the client thru use of listeners</param>
        private void ScrollToInternal(int newIndex, bool bNotifyListeners)
        {
            // Requests are dropped while a load is in progress. AddFile, ShowFolder and ShowFiles
            // clear this flag, and FinishedAddingFiles sets it again.
            if (bFinishedAddingFiles == false)
            {
                return;
            }

            // yeah remember this has .01 epsilon too
            if (Math.Abs(newIndex - indexCurrentItem) < 0.01)
            {
                return;
            }

            // safety behavior in case anyone is trying to call us when we can't handle it…
            if (newIndex < 0 || newIndex > CurrentItemNames.Count-1)
            {
                // An index outside 0..Count-1 is ignored, and nothing is notified. This is also
                // what stops the mouse wheel past the last item.
                return;
            }

            // we have a draw timer with no draw event occurring, so, we will turn off the timer during the scroll
            if (previewDrawTimer.IsEnabled)
            {
                previewDrawTimer.Stop();
            }

            // The window rule the scroll keeps: after each step the 16 slots hold items
            // indexCurrentItem-7 through indexCurrentItem+8. Moving forward repaints the slot for
            // current+8, and moving back repaints the slot for current-7. Both are 16 apart from
            // the item leaving the window, so they share its slot.
            if (newIndex > indexCurrentItem)
            {
                while (indexCurrentItem < newIndex)
                {
                    // A higher index rotates the carousel with Previous and a lower one with Next.
                    // Clear relies on the same pairing when it rewinds with Next.
                    indexCurrentItem++;
                
                    // Only the last ten steps backfill, when 0 to 9 steps remain after the
                    // increment. For a jump from 0 to 30 that means steps landing on 21..30, which
                    // fill items 29..38. Anything not backfilled is left for the draw timer.
                    if ((newIndex - indexCurrentItem) < 10)
                    {
                        BackFillNextImageBeforePrevious();
                    }

                    // Only the split is fixed here: the last 17 steps, with 0 to 16 remaining,
                    // pass false, and every earlier step passes true. Clear uses the same split.
                    if ((newIndex - indexCurrentItem) < 17)
                    {
                        myCarousel.Previous(false);
                    }
                    else
                    {
                        myCarousel.Previous(true);
                    }
                }
            }
            else if (newIndex < indexCurrentItem)
            {
                while (indexCurrentItem > newIndex)
                {
                    indexCurrentItem--;

                    if ((indexCurrentItem - newIndex) < 10)
                    {
                        BackFillNextImageBeforeNext();
                    }

                    if ((indexCurrentItem - newIndex) < 17)
                    {
                        myCarousel.Next(false);
                    }
                    else
                    {
                        myCarousel.Next(true);
                    }
                }
            }

            // Setting Value raises ScrollBarOnValueChanged again. It returns at once because
            // indexCurrentItem already equals the new value.
            myScrollBar.Value = indexCurrentItem;
            myTextBlock.Text = CurrentItemNames[indexCurrentItem];

            if (bNotifyListeners && Listeners != null)
            {
                // Listeners are told only the final index, once, after all the steps. A listener
                // registered twice is called twice.
                int iNumListenersToNotify = Listeners.Count;

                if (iNumListenersToNotify > 0)
                {
                    // Notify the listeners of some change
                    for (int ii = 0; ii < iNumListenersToNotify; ii++)
                    {
                        IPreviewFlowControlListener theListener = (IPreviewFlowControlListener)Listeners[ii];
                        if (theListener != null)
                        {
                            theListener.OnScrollTo(indexCurrentItem);
                        }
                    }
                }
            }

            // Always restarted, so the timer loads the new ±4 window and then evicts what lies
            // outside it.
            previewDrawTimer.Start();
        }

        /// <summary>
        /// ShowPreviewConfiguration - shows the current index preview item with respect to the configuration name
        /// </summary>
        /// <param name="cfg">type: System.String - the configuration name to pass through to the preview window</param>
        public void ShowPreviewConfiguration(String cfg)
        {
            // This forces a reload of the current item with the given configuration. A folder, tested
            // on disk as the timer's eviction does, is reset to the folder state. The list must not
            // be empty, because the index into it would fail.
            CurrentItemThumbnailStates[indexCurrentItem] = new DirectoryInfo(CurrentItemFullPaths[indexCurrentItem]).Exists ? ItemThumbnailState.folderThumbnailNotCheckedYet : ItemThumbnailState.fileThumbnailNotCheckedYet;

            ((ImageBrush)ImageBrushes[indexCurrentItem % 16]).ImageSource = GetPreviewBitmapSource(indexCurrentItem, cfg);

            // The configuration is not remembered. Once the item is evicted, the timer reloads it
            // with none.
            previewDrawTimer.Start();
        }


        /// <summary>
        /// allows a caller outside the normal client to select an item relative to what desired final position of the item is in the CarouselItemCollection
        /// it then passes the scoll and update details over to ScrollToInternal which does the work
        /// </summary>
        /// <param name="indexCarouselItem">type: int - the index within the CarouselItemCollection which should be centered (therefore the selected item at the end the scroll animation)</param>
        public void ScrollToCarouselItem(int indexCarouselItem)
        {
            if (bFinishedAddingFiles == false)
            {
                return;
            }

            // do not allow the indexCarouselItem (other than those in the middle range) to become current (selected)
            if (indexCarouselItem < 0 || indexCarouselItem > 10)
            {
                return;
            }

            // we have a draw timer with no draw event occurring, so, we will turn off the timer during the scroll
            if (previewDrawTimer.IsEnabled)
            {
                previewDrawTimer.Stop();
            }

            int stepsTotarget;

            switch (indexCarouselItem)
            {
                case 0:
                    stepsTotarget = 5;
                    break;
                case 1:
                    stepsTotarget = 4;
                    break;
                case 2:
                    stepsTotarget = 3;
                    break;
                case 3:
                    stepsTotarget = 2;
                    break;
                case 4:
                    stepsTotarget = 1;
                    break;
                case 5:
                    stepsTotarget = 0;
                    break;
                case 6:
                    stepsTotarget = -1;
                    break;
                case 7:
                    stepsTotarget = -2;
                    break;
                case 8:
                    stepsTotarget = -3;
                    break;
                case 9:
                    stepsTotarget = -4;
                    break;
                case 10:
                    stepsTotarget = -5;
                    break;
                default:
                    stepsTotarget = 0;
                    break;
            }


            // now we need to sort in the direction (-5,+5) we need to travel to get to this position
            // only the modulus component is needed here to find this very shortest path
            // indexCurrentItem is based on the total number of files in the directory, let's mod out the 11 item center range
            int indexCurrentItemAdjusted = (indexCurrentItem % 11);

            // Example: current 14 and position 3. stepsTotarget is 2 and 14 % 11 is 3, so the
            // delta is -1 and the target is 13.
            int stepsDelta = stepsTotarget - indexCurrentItemAdjusted;

            // keep the step count within -5..+5 so the rotation takes the shortest path
            if (stepsDelta < -5)
            {
                stepsDelta = stepsDelta + 11;
            }
            if (stepsDelta > 5)
            {
                stepsDelta = stepsDelta - 11;
            }

            // A result outside 0..Count-1 is dropped by ScrollToInternal.
            int newIndexItem = indexCurrentItem + stepsDelta;
            // pass it back out to internal function - which will do the scroll, turn off the timer, update the UI and send a notification back to all its listeners
            ScrollToInternal(newIndexItem, true);

            // ScrollToInternal restarts the timer only when it scrolls, so a click it drops
            // restarts it here.
            previewDrawTimer.Start();
        }

        #endregion // Public Methods Section

    }
}
