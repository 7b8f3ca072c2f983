using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using AlbumControlLibrary;

namespace MusicSelectBarControl
{
    /// <summary>
    /// The slide-out bar: lists playlists as albums, chooses the player, sets the disc's spin
    /// speed and opens playlist editing. Albums inside lie in its strip; albums outside lie on
    /// the layout root it was given, where their owner moves them.
    /// </summary>
    public partial class SelectBarControl : UserControl
    {
        public delegate void dlBarMouseDownDelegate();
        public delegate void dlBarMenuMouseDownDelegate();
        public event dlBarMouseDownDelegate dlBarMouseDownDelegateHandler;
        public event dlBarMenuMouseDownDelegate dlBarMenuMouseDownDelegateHandler;

        public CheckIsAlbumDeleteDelegate DelCheckIsAlbumDelete;
        public CheckIsAlbumAddDelegate DelCheckIsAlbumAdd;
        public CloseSelectBarDelegate CloseSelectBar;

        /// <summary>
        /// Height factor and margin that give an album the look of the bar's strip.
        /// </summary>
        public double SCALE_VALUE = 1.2;
        public Thickness musicMarginValue = new Thickness(4);
        /// <summary>
        /// Albums outside the bar; no more than 15 may be out.
        /// </summary>
        public int iDragoutAlbumCount = 0;
        public string sHelpFileName = "";
        public Process HelpFile;
        public Process Tutorial;

        const int iMaxDragoutAlbum = 15;
        const string sTutorialFileName = "Tutorial.html";

        AlbumDragEventHandler xAlbumDragIn;
        AlbumDragEventHandler xAlbumDragOut;
        MenuEventHandler xMenuClicked;
        SpeedEventHandler xSpeedChanged;

        Canvas xLayoutRoot;
        List<MusicAlbum> lAlbums = new List<MusicAlbum>();
        List<string> lMenuLabels = new List<string>();
        bool bIsVisibleBar = true;
        bool bIsSmall = false;
        bool bSettingDefaultSpeed = false;
        MusicAlbum xPressAlbum;
        Point pPress;
        MusicAlbum xDragOutAlbum;
        int iDragOutIndex;

        [DllImport("user32.dll")]
        static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        public SelectBarControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Takes the Canvas that albums outside the bar are put on.
        /// </summary>
        public void SetAlbumInfo(SelectControlAlbumTypeEnum type, UIElement layoutRoot, UIElement owner)
        {
            xLayoutRoot = layoutRoot as Canvas;
        }

        public void AddAlbumDragInHandler(AlbumDragEventHandler handler)
        {
            xAlbumDragIn += handler;
        }

        public void AddAlbumDragOutHandler(AlbumDragEventHandler handler)
        {
            xAlbumDragOut += handler;
        }

        public void AddMenuClickedHandler(MenuEventHandler handler)
        {
            xMenuClicked += handler;
        }

        public void AddSpeedChangedHandler(SpeedEventHandler handler)
        {
            xSpeedChanged += handler;
        }

        #region Player menu
        /// <summary>
        /// Adds a player item with its icon; a click reports its index, 0 for the first added.
        /// </summary>
        public void AddMenuItem(Uri icon, string label)
        {
            Image img = new Image { Width = 24, Height = 24 };
            try
            {
                img.Source = new BitmapImage(icon);
            }
            catch (Exception)
            {
            }
            StackPanel sp = new StackPanel { Orientation = Orientation.Horizontal };
            sp.Children.Add(img);
            sp.Children.Add(new TextBlock { Text = label, Foreground = Brushes.White, Margin = new Thickness(4, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center });
            Border item = new Border { Child = sp, Padding = new Thickness(4), Margin = new Thickness(2, 0, 2, 0), CornerRadius = new CornerRadius(4), Background = Brushes.Transparent, Tag = lMenuLabels.Count };
            item.MouseLeftButtonUp += new MouseButtonEventHandler(MenuItem_MouseLeftButtonUp);
            spPlayerMenu.Children.Add(item);
            lMenuLabels.Add(label);
        }

        void MenuItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (xMenuClicked != null)
            {
                xMenuClicked((int)((Border)sender).Tag);
            }
        }

        void spPlayerMenu_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (dlBarMenuMouseDownDelegateHandler != null)
            {
                dlBarMenuMouseDownDelegateHandler();
            }
        }

        /// <summary>
        /// Hides the player item with this label.
        /// </summary>
        public void RemoveMenuUselessItem(string label)
        {
            int index = lMenuLabels.IndexOf(label);
            if (index > -1)
            {
                spPlayerMenu.Children[index].Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Shows again the player item with this label.
        /// </summary>
        public void AddBackMenuItem(string label)
        {
            int index = lMenuLabels.IndexOf(label);
            if (index > -1)
            {
                spPlayerMenu.Children[index].Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Marks the current player's item.
        /// </summary>
        public void SetSelectImg(int player)
        {
            for (int i = 0; i < spPlayerMenu.Children.Count; i++)
            {
                ((Border)spPlayerMenu.Children[i]).Background = i == player ? new SolidColorBrush(Color.FromArgb(0x80, 0x3F, 0xA9, 0xF5)) : Brushes.Transparent;
            }
        }

        /// <summary>
        /// The player has been (re)loaded after playlist editing: it is marked.
        /// </summary>
        public void LunchPlayer(int player)
        {
            SetSelectImg(player);
        }

        /// <summary>
        /// Minimises the iTunes window, which comes up over the gadget when iTunes starts.
        /// </summary>
        public void ShowiTunesWindowMin()
        {
            try
            {
                foreach (Process p in Process.GetProcessesByName("iTunes"))
                {
                    // 6 is SW_MINIMIZE.
                    ShowWindow(p.MainWindowHandle, 6);
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Albums
        public void ClearBar()
        {
            foreach (MusicAlbum album in lAlbums)
            {
                album.MouseLeftButtonDown -= new MouseButtonEventHandler(Album_MouseLeftButtonDown);
                album.MouseMove -= new MouseEventHandler(Album_MouseMove);
                album.MouseLeftButtonUp -= new MouseButtonEventHandler(Album_MouseLeftButtonUp);
                RemoveFromPanel(album);
            }
            lAlbums.Clear();
            xPressAlbum = null;
            xDragOutAlbum = null;
        }

        /// <summary>
        /// Puts an album into the bar's strip.
        /// </summary>
        public void AddBarItem(MusicAlbum album)
        {
            AddAlbum(album);
            spAlbums.Children.Add(album);
        }

        /// <summary>
        /// Puts an album that lies outside the bar on the layout root; its owner positions it.
        /// </summary>
        public void AddBarItemOutside(MusicAlbum album)
        {
            AddAlbum(album);
            xLayoutRoot.Children.Add(album);
        }

        void AddAlbum(MusicAlbum album)
        {
            album.MouseLeftButtonDown += new MouseButtonEventHandler(Album_MouseLeftButtonDown);
            album.MouseMove += new MouseEventHandler(Album_MouseMove);
            album.MouseLeftButtonUp += new MouseButtonEventHandler(Album_MouseLeftButtonUp);
            lAlbums.Add(album);
        }

        void RemoveFromPanel(MusicAlbum album)
        {
            Panel panel = album.Parent as Panel;
            if (panel != null)
            {
                panel.Children.Remove(album);
            }
        }

        /// <summary>
        /// Moves an album from the layout root into the strip at index, in full view.
        /// </summary>
        void MoveInside(MusicAlbum album, int index)
        {
            xLayoutRoot.Children.Remove(album);
            album.BeginAnimation(OpacityProperty, null);
            album.RenderTransform = null;
            album.Visibility = Visibility.Visible;
            spAlbums.Children.Insert(Math.Min(index, spAlbums.Children.Count), album);
        }

        /// <summary>
        /// Asks the owner whether the album's playlist is gone; if so the bar drops the album.
        /// </summary>
        bool IsAlbumDeleted(MusicAlbum album)
        {
            if (DelCheckIsAlbumDelete != null && DelCheckIsAlbumDelete(album))
            {
                lAlbums.Remove(album);
                RemoveFromPanel(album);
                return true;
            }
            return false;
        }

        void Album_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MusicAlbum album = (MusicAlbum)sender;
            if (album.Parent == spAlbums)
            {
                xPressAlbum = album;
                pPress = e.GetPosition(xLayoutRoot);
                album.CaptureMouse();
            }
        }

        /// <summary>
        /// An album pressed in the strip and moved more than 8 px leaves the strip: it goes on
        /// the layout root where it was and follows the mouse from there.
        /// </summary>
        void Album_MouseMove(object sender, MouseEventArgs e)
        {
            MusicAlbum album = (MusicAlbum)sender;
            if (album != xPressAlbum || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            Point p = e.GetPosition(xLayoutRoot);
            if (Math.Abs(p.X - pPress.X) + Math.Abs(p.Y - pPress.Y) > 8)
            {
                Point topLeft = album.TranslatePoint(new Point(0, 0), xLayoutRoot);
                double left = topLeft.X - album.Margin.Left;
                double top = topLeft.Y - album.Margin.Top;
                xPressAlbum = null;
                iDragOutIndex = spAlbums.Children.IndexOf(album);
                spAlbums.Children.Remove(album);
                xLayoutRoot.Children.Add(album);
                Canvas.SetLeft(album, left);
                Canvas.SetTop(album, top);
                xDragOutAlbum = album;
                album.StartDrag(new Point(p.X - left, p.Y - top));
            }
        }

        /// <summary>
        /// An album from the strip released off the bar is out (unless 15 are out already or its
        /// playlist is gone); an album from outside released on the shown bar is in.
        /// </summary>
        void Album_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            MusicAlbum album = (MusicAlbum)sender;
            Point p = e.GetPosition(this);
            bool bOverBar = bIsVisibleBar && p.X >= 0 && p.Y >= 0 && p.X <= ActualWidth && p.Y <= ActualHeight;
            if (album == xPressAlbum)
            {
                xPressAlbum = null;
                album.ReleaseMouseCapture();
            }
            else if (album == xDragOutAlbum)
            {
                xDragOutAlbum = null;
                if (bOverBar || iDragoutAlbumCount >= iMaxDragoutAlbum)
                {
                    MoveInside(album, iDragOutIndex);
                }
                else if (!IsAlbumDeleted(album))
                {
                    iDragoutAlbumCount++;
                    if (xAlbumDragOut != null)
                    {
                        xAlbumDragOut(album);
                    }
                }
            }
            else if (album.Parent == xLayoutRoot && bOverBar && !IsAlbumDeleted(album))
            {
                MoveInside(album, spAlbums.Children.Count);
                iDragoutAlbumCount--;
                if (xAlbumDragIn != null)
                {
                    xAlbumDragIn(album);
                }
            }
        }

        /// <summary>
        /// Another client moved this album in; no handler is raised.
        /// </summary>
        public void SyncAlbumDragIn(MusicAlbum album, bool portalMode)
        {
            if (album.Parent == xLayoutRoot)
            {
                MoveInside(album, spAlbums.Children.Count);
                iDragoutAlbumCount--;
            }
        }

        /// <summary>
        /// Another client moved this album out; no handler is raised.
        /// </summary>
        public void SyncAlbumDragOut(MusicAlbum album, bool portalMode)
        {
            if (album.Parent == spAlbums)
            {
                spAlbums.Children.Remove(album);
                xLayoutRoot.Children.Add(album);
                iDragoutAlbumCount++;
            }
        }
        #endregion

        #region Showing
        public bool bIsVisible
        {
            get
            {
                return bIsVisibleBar;
            }
        }

        /// <summary>
        /// Shows the bar, unless the gadget is minimised.
        /// </summary>
        public void Show()
        {
            if (!bIsSmall)
            {
                Visibility = Visibility.Visible;
                bIsVisibleBar = true;
            }
        }

        public void Hidden()
        {
            if (bIsVisibleBar)
            {
                Visibility = Visibility.Hidden;
                bIsVisibleBar = false;
                if (CloseSelectBar != null)
                {
                    CloseSelectBar();
                }
            }
        }

        /// <summary>
        /// The bar starts hidden.
        /// </summary>
        public void FirstTimeHidden()
        {
            Visibility = Visibility.Hidden;
            bIsVisibleBar = false;
        }

        /// <summary>
        /// The gadget is minimised (true) or restored; a minimised gadget has no bar.
        /// </summary>
        public void SetSmall(bool bSmall)
        {
            bIsSmall = bSmall;
            if (bSmall)
            {
                Hidden();
            }
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            if (dlBarMouseDownDelegateHandler != null)
            {
                dlBarMouseDownDelegateHandler();
            }
        }
        #endregion

        #region Speed, editing and help
        /// <summary>
        /// Sets the slider without reporting a change.
        /// </summary>
        public double dDefaultSpeedValue
        {
            set
            {
                bSettingDefaultSpeed = true;
                btnSpeed.Value = value;
                bSettingDefaultSpeed = false;
            }
        }

        void btnSpeed_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!bSettingDefaultSpeed && xSpeedChanged != null)
            {
                xSpeedChanged(e.NewValue);
            }
        }

        void btnMusicListEdit_MouseEnter(object sender, MouseEventArgs e)
        {
            btnMusicListEdit_Hover.Visibility = Visibility.Visible;
        }

        void btnMusicListEdit_MouseLeave(object sender, MouseEventArgs e)
        {
            btnMusicListEdit_Hover.Visibility = Visibility.Hidden;
            btnMusicListEdit_Press.Visibility = Visibility.Hidden;
        }

        void btnMusicListEdit_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            btnMusicListEdit_Press.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Asks the owner to open playlist editing; the owner ignores presses until the agent has
        /// answered.
        /// </summary>
        void btnMusicListEdit_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            btnMusicListEdit_Press.Visibility = Visibility.Hidden;
            btnMusicListEdit_Hover.Visibility = Visibility.Hidden;
            if (DelCheckIsAlbumAdd != null)
            {
                DelCheckIsAlbumAdd();
            }
        }

        void mnuFile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                HelpFile = Process.Start(sHelpFileName);
            }
            catch (Exception)
            {
            }
        }

        void mnuTutorial_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Tutorial = Process.Start(sTutorialFileName);
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
