using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace AlbumControlLibrary
{
    /// <summary>
    /// One playlist shown as a cover image with its caption. On a Canvas it can be dragged, and
    /// released outside the select bar over its owner's disc it raises HitParent.
    /// </summary>
    public partial class MusicAlbum : UserControl
    {
        public delegate void HitParentHandler(MusicAlbum sender);
        public event HitParentHandler HitParent;

        public AlbumInfo AlbumInfo = new AlbumInfo();
        /// <summary>
        /// Tilts the cover while it is dragged.
        /// </summary>
        public bool bRotateEffectEnable = true;

        UIElement xOwner;
        bool bIsSelected = false;
        bool bLargeTextMode = false;
        Visibility xAlbumTextBlockVisibility = Visibility.Visible;
        bool bIsDragging = false;
        Point pDragOffset;

        public MusicAlbum()
        {
            InitializeComponent();
        }

        public MusicAlbum(UIElement owner)
            : this()
        {
            xOwner = owner;
        }

        /// <summary>
        /// Stores the playlist's identity and shows its art and name. A null art shows no image;
        /// a relative art name such as cdrom.png is a file in the current directory.
        /// </summary>
        public void SetAlbumInfo(MusicAlbumType type, Uri artUri, string text, int albumID, int sourceID, int playlistID, int trackID, int trackDbID, UIElement owner, string guid, bool portalMode = false)
        {
            AlbumInfo.AlbumType = type;
            AlbumInfo.AlbumUri = artUri;
            AlbumInfo.AlbumText = text;
            AlbumInfo.AlbumID = albumID;
            AlbumInfo.SourceID = sourceID;
            AlbumInfo.PlaylistID = playlistID;
            AlbumInfo.TrackID = trackID;
            AlbumInfo.TrackdatabaseID = trackDbID;
            AlbumInfo.AlbumGUID = guid;
            xOwner = owner;

            tbAlbumText.Text = text;
            imgAlbumArt.Source = null;
            if (artUri != null)
            {
                try
                {
                    BitmapImage bitmapImage = new BitmapImage();
                    bitmapImage.BeginInit();
                    bitmapImage.DecodePixelWidth = (int)Width;
                    // Loaded at once, so the file is not held open (cached art is deleted on a
                    // player switch).
                    bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                    bitmapImage.UriSource = artUri.IsAbsoluteUri ? artUri : new Uri(Path.GetFullPath(artUri.OriginalString));
                    bitmapImage.EndInit();
                    imgAlbumArt.Source = bitmapImage;
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Highlights the album whose playlist is current.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return bIsSelected;
            }
            set
            {
                bIsSelected = value;
                recSelected.Visibility = value ? Visibility.Visible : Visibility.Hidden;
            }
        }

        /// <summary>
        /// The larger caption of an album in the select bar, shown whatever AlbumTextBlockVisibility
        /// says.
        /// </summary>
        public bool LargeTextMode
        {
            set
            {
                bLargeTextMode = value;
                tbAlbumText.FontSize = value ? 14 : 11;
                UpdateTextVisibility();
            }
        }

        public Visibility AlbumTextBlockVisibility
        {
            set
            {
                xAlbumTextBlockVisibility = value;
                UpdateTextVisibility();
            }
        }

        void UpdateTextVisibility()
        {
            tbAlbumText.Visibility = bLargeTextMode ? Visibility.Visible : xAlbumTextBlockVisibility;
        }

        /// <summary>
        /// Opacity 0 to 1 over 1 second.
        /// </summary>
        public void FadeInAnimation()
        {
            BeginAnimation(OpacityProperty, new DoubleAnimation { From = 0, To = 1, Duration = new Duration(new TimeSpan(0, 0, 1)) });
        }

        /// <summary>
        /// Opacity 1 to 0 over 1 second; the album stays transparent until the next animation.
        /// </summary>
        public void FadeOutAnimation()
        {
            BeginAnimation(OpacityProperty, new DoubleAnimation { From = 1, To = 0, Duration = new Duration(new TimeSpan(0, 0, 1)) });
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            Canvas canvas = Parent as Canvas;
            if (canvas != null)
            {
                Point p = e.GetPosition(canvas);
                StartDrag(new Point(p.X - Canvas.GetLeft(this), p.Y - Canvas.GetTop(this)));
            }
        }

        /// <summary>
        /// Makes the album follow the mouse on its Canvas, keeping the grip point under it.
        /// </summary>
        internal void StartDrag(Point offset)
        {
            pDragOffset = offset;
            bIsDragging = true;
            if (bRotateEffectEnable)
            {
                gridCover.RenderTransform = new RotateTransform(-10, Width / 2, Height / 2);
            }
            CaptureMouse();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Canvas canvas = Parent as Canvas;
            if (bIsDragging && canvas != null)
            {
                Point p = e.GetPosition(canvas);
                Canvas.SetLeft(this, p.X - pDragOffset.X);
                Canvas.SetTop(this, p.Y - pDragOffset.Y);
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (bIsDragging)
            {
                EndDrag();
                // Only an album outside the select bar can land on the disc.
                if (HitParent != null && AlbumInfo.AlbumID == (int)AlbumValue.Outside && IsOverOwnerDisc())
                {
                    HitParent(this);
                }
            }
        }

        protected override void OnLostMouseCapture(MouseEventArgs e)
        {
            base.OnLostMouseCapture(e);
            EndDrag();
        }

        void EndDrag()
        {
            bIsDragging = false;
            gridCover.RenderTransform = null;
            ReleaseMouseCapture();
        }

        /// <summary>
        /// The disc is the circle inscribed in the owner's bounds; the album's centre must lie in
        /// it. With a 420 x 420 owner that is radius 210 around (210, 210).
        /// </summary>
        bool IsOverOwnerDisc()
        {
            if (xOwner == null)
            {
                return false;
            }
            Point centre = TranslatePoint(new Point(ActualWidth / 2, ActualHeight / 2), xOwner);
            double r = Math.Min(xOwner.RenderSize.Width, xOwner.RenderSize.Height) / 2;
            double dx = centre.X - xOwner.RenderSize.Width / 2;
            double dy = centre.Y - xOwner.RenderSize.Height / 2;
            return dx * dx + dy * dy <= r * r;
        }
    }
}
