/*
 * Shows a horizontal strip of thumbnails from Data.xml and pages through them in windows of 3 or 6
 * entries, chosen by their numeric id. HGalleryInit must run first: it loads the XML into xDoc,
 * which GetTotalCount and ShowNext reuse without reloading. The left and right buttons record a
 * direction in btnClickedFlag and start the hideMenu storyboard. An animation completion handler
 * then calls ShowNext to move vidPointer, rebuild the images and start showMenu. rect is made
 * visible while a page change runs, and a second completion handler collapses it again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using System.Linq;

namespace MediaPlayer
{
    public partial class HorizontalGallery : UserControl
    {
        public HorizontalGallery()
        {
            InitializeComponent();            
        }

        /// <summary>
        /// Each value is the page size, meaning the number of thumbnails per window. It is also the
        /// step that vidPointer moves by.
        /// </summary>
        public enum GalleryCount : int   
        {
            Big = 6,
            Small = 3
        }

        /// <summary>
        /// Setting the mode also sets the strip height: Big (6 per page) gets 50 and Small (3 per
        /// page) gets 100.
        /// </summary>
        public GalleryCount GalleryMode
        {
            get
            {
                return this.galleryMode;
            }
            set
            {
                this.galleryMode = value;
                if (this.galleryMode == GalleryCount.Big)
                {
                    GalleryHeight = 50;
                }
                else
                {
                    GalleryHeight = 100;
                }
            }
        }
        /// <summary>
        /// Besides storing the value, the setter resizes ucHGallery. Images already shown keep
        /// their old height until the next rebuild.
        /// </summary>
        private double GalleryHeight
        {
            get
            {
                return this.galleryHeight;
            }
            set
            {
                this.galleryHeight = value;
                this.ucHGallery.Height = value;
            }
        }        

        /// <summary>
        /// Lowest id of the window currently shown.
        /// </summary>
        int vidPointer = 0;
        /// <summary>
        /// Direction of the pending page change: +1 forward, -1 back. ShowNext multiplies it by the
        /// page size.
        /// </summary>
        int btnClickedFlag = 1;
        double galleryHeight = 50;
        

        XDocument xDoc;
        GalleryCount galleryMode;

        

        private void Button_LClick(object sender, RoutedEventArgs e)
        {
            // On the first page the click does nothing, so no animation starts.
            if (vidPointer == 0) return;
            rect.Visibility = Visibility.Visible;
            hideMenu.Begin();
            btnClickedFlag = -1;
        }

        private void Button_RClick(object sender, RoutedEventArgs e)
        {                        
            // Paging forward is allowed only if the next window starts below the count of valid
            // entries, so ids are expected to run contiguously from 0. Example: Small mode with 7
            // entries and vidPointer 3 gives 3+3=6<7, so it advances. At 6, 6+3=9 is not less than
            // 7, so it stops.
            if (!(vidPointer + (int)this.GalleryMode < GetTotalCount())) return; 
            rect.Visibility = Visibility.Visible;
            hideMenu.Begin();
            btnClickedFlag = 1;
        }

        /// <summary>
        /// This runs after the hide animation, so the new thumbnails are swapped in while the strip
        /// is hidden.
        /// </summary>
        private void DoubleAnimation_Completed(object sender, EventArgs e)
        {
            ShowNext();
            showMenu.Begin();
        }

        private int GetTotalCount()
        {
            var items = from x1
                            in xDoc.Descendants("Video")
                        where (x1.Attribute("img").Value.Length > 0 &&
                               x1.Attribute("vid").Value.Length > 0)
                        select new
                        {
                            img = x1.Attribute("img").Value,
                            vid = x1.Attribute("vid").Value,
                            orderspot = x1.Attribute("id").Value
                        };

            // This count matches the one shown in the right-hand side panel.
            return items.Count();
        }

        //Show next\previous portion
        private void ShowNext()
        {     
            // Example: Big mode, vidPointer 6, flag -1 gives 6-6=0. A negative result can arise
            // after switching to a larger page size (3-6=-3) and is clamped to 0.
            vidPointer += btnClickedFlag * (int)GalleryMode;
            if (vidPointer < 0) vidPointer = 0;
            // Selects ids in the range [vidPointer, vidPointer+page size). Every Video element's
            // id is parsed, so a missing or non-numeric id throws.
            var items = from x1
                            in xDoc.Descendants("Video")
                        where (Convert.ToInt32(x1.Attribute("id").Value) >= vidPointer &&
                               x1.Attribute("img").Value.Length > 0 &&
                               x1.Attribute("vid").Value.Length > 0 && Convert.ToInt32(x1.Attribute("id").Value) < vidPointer + (int)GalleryMode)
                        select new
                        {
                            img = x1.Attribute("img").Value,
                            vid = x1.Attribute("vid").Value,
                            orderspot = x1.Attribute("id").Value
                        };

            imgGallery.Children.Clear();

            foreach (var x in items)
            {
                Image newImg = new Image();
                newImg.Source = new BitmapImage(new Uri(x.img, UriKind.Relative));
                // Images take the current gallery height, so a mode change shows up here on the
                // next page.
                newImg.Height = this.galleryHeight;
                newImg.Margin = new Thickness(1, 0, 1, 0);
                imgGallery.Children.Add(newImg);
            }
        }

        public  void HGalleryInit()
        {            
            // Stores the document for later paging. GetTotalCount and ShowNext depend on this load
            // having happened.
            xDoc = XDocument.Load("Data.xml");                        
                        
            // Same window query as ShowNext, but vidPointer is not moved, so this shows the
            // current window.
            var items = from x1
                            in xDoc.Descendants("Video")
                        where (Convert.ToInt32(x1.Attribute("id").Value) >= vidPointer &&
                               x1.Attribute("img").Value.Length > 0 &&
                               x1.Attribute("vid").Value.Length > 0 && Convert.ToInt32(x1.Attribute("id").Value) < vidPointer + (int)GalleryMode)
                        select new
                        {
                            img = x1.Attribute("img").Value,
                            vid = x1.Attribute("vid").Value,
                            orderspot = x1.Attribute("id").Value
                        };

            imgGallery.Children.Clear();

            foreach (var x in items)
            {
                Image newImg = new Image();
                newImg.Source = new BitmapImage(new Uri(x.img, UriKind.Relative));
                newImg.Height = this.galleryHeight;
                newImg.Margin = new Thickness(1, 0, 1, 0);
                imgGallery.Children.Add(newImg);
            }

        }

        private void DoubleAnimation_Completed_1(object sender, EventArgs e)
        {
            // Runs when the show animation finishes, which lets the strip take clicks again.
            rect.Visibility = Visibility.Collapsed;
        }
    }
}
