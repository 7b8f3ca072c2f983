/*
 * Hosts the main player: a MediaElement with play/pause, seek and volume sliders, mute,
 * full-screen toggling and two thumbnail galleries. A 50 ms DispatcherTimer runs only while media
 * is playing and copies the position into the seek slider unless the user is holding it
 * (IsSliderLocked). A video is chosen by clicking a thumbnail in stackMenu or by dragging one from
 * the side panel onto the player through a popup. Both paths look up the name with
 * DataAcces.GetVideoName and then set the player source. Full-screen changes rescale the player by
 * one factor derived from the size captured at construction.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using System.Windows.Threading;
using System.Windows.Browser;
using System.Windows.Interop;

namespace MediaPlayer
{
    public partial class Page : UserControl
    {
        //Player control
        private bool IsSliderLocked { get; set; }
        /// <summary>
        /// Started and stopped in myPlayer_CurrentStateChanged, so it ticks only in the Playing
        /// state.
        /// </summary>
        private DispatcherTimer timer;
        /// <summary>
        /// Volume saved when muting, restored when unmuting.
        /// </summary>
        double volumeValue;

        /// <summary>
        /// Size captured in the constructor, used as the basis for the full-screen scale factor.
        /// </summary>
        double _oldWidth;
        double _oldHeight;

        /// <summary>
        /// True from mouse-down on a side-panel thumbnail until release. MouseMove ignores events
        /// while it is false.
        /// </summary>
        private bool isMouseCaptured;
        private double mouseVerticalPosition;
        private double mouseHorizontalPosition;

        /// <summary>
        /// 1 outside full screen. In full screen it is the smaller of the width and height ratios.
        /// </summary>
        public double uniformScaleAmount = 1;

        //DoubleClick logic (for mediaPlayer)
        string _lastClickedItem = string.Empty;
        /// <summary>
        /// Time and element name of the previous click. A second click within 500 ms on the same
        /// element counts as a double click.
        /// </summary>
        DateTime _lastClickedTime = DateTime.Now;
        double _doubleClickIntervalTimeInMillisecond = 500;

        /// <summary>
        /// The thumbnail being dragged. It is set only between mouse-down and mouse-up.
        /// </summary>
        Image img = null;
        public Page()
        {
            InitializeComponent();

            myPlayer.Play();

            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(50);
            timer.Tick += new EventHandler(timer_Tick);

            // The size is read before any full-screen change, so it stays the unscaled reference
            // size.
            _oldHeight = this.Height;
            _oldWidth = this.Width;

            sliderVolume.Value = myPlayer.Volume;
            // Loads the gallery data, which its paging buttons rely on.
            ucHGallery.HGalleryInit();

            DataAcces.SetRightVertPanel(vertGallery);

            // Places stackMenu along the bottom edge of the player area.
            stackMenu.SetValue(Canvas.TopProperty, myPlayer.Height - stackMenu.Height);
            Application.Current.Host.Content.FullScreenChanged += new EventHandler(Content_Resized);

            spPlayer.MouseEnter += new MouseEventHandler(myPlayer_MouseEnter);
            spPlayer.MouseLeave += new MouseEventHandler(myPlayer_MouseLeave);
            // The slider's thumb and track mark the button events handled, so the seek handlers
            // ask for handled events too.
            sliderPosition.AddHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(sliderPosition_MouseLeftButtonDown), true);
            sliderPosition.AddHandler(MouseLeftButtonUpEvent, new MouseButtonEventHandler(sliderPosition_MouseLeftButtonUp), true);
        }

        //===============================
        private void myPlayer_MouseLeave(object sender, MouseEventArgs e)
        {
            // In full screen the overlay menu hides when the pointer leaves the player, but only
            // if it is currently visible.
            if (Application.Current.Host.Content.IsFullScreen && stackMenu.Opacity > 0)
            {
                menuBoardHide.Begin();
            }
        }
        //---------
        private void myPlayer_MouseEnter(object sender, MouseEventArgs e)
        {
            if (Application.Current.Host.Content.IsFullScreen)
            {
                menuBoardShow.Begin();
            }
        }
        

        //===============================
        private void Content_Resized(object sender, EventArgs e)
        {
            double aWidth = Application.Current.Host.Content.ActualWidth;
            double aHeight = Application.Current.Host.Content.ActualHeight;

            if (Application.Current.Host.Content.IsFullScreen)
            {
                // Taking the minimum keeps the aspect ratio. Example: 640x480 on a 1920x1200
                // screen gives min(3, 2.5) = 2.5.
                this.uniformScaleAmount = Math.Min(aWidth / _oldWidth, aHeight / _oldHeight);
                // The side menu is hidden in full screen and shown again on leaving it.
                this.spCollapsableMenu.Visibility = Visibility.Collapsed;
                menuBoardHide.Begin();
            }
            else
            {
                uniformScaleAmount = 1;
                spCollapsableMenu.Visibility = Visibility.Visible;
                menuBoardShow.Begin();
            }

            playerTransform.ScaleX = this.uniformScaleAmount;
            playerTransform.ScaleY = this.uniformScaleAmount;    
        }

        //===============================
        private void timer_Tick(object sender, EventArgs e)//Updates the player's progress bar
        {
            // The guard skips ticks before the duration is known and avoids dividing by zero. The
            // slider holds a fraction, for example 90 s of 180 s gives 0.5 and the text "01:30".
            if (myPlayer.NaturalDuration.TimeSpan.TotalSeconds > 0 && !IsSliderLocked)
            {
                txtDuration.Text = string.Format("{0:00}:{1:00}", (int)myPlayer.Position.TotalMinutes, myPlayer.Position.Seconds);
                sliderPosition.Value = myPlayer.Position.TotalSeconds / myPlayer.NaturalDuration.TimeSpan.TotalSeconds;
            }                
        }

        //===============================
        private void  Button_Click(object sender, RoutedEventArgs e)//Play Pause MediaElement
        {
            // The button text doubles as the play state: "ll" means playing.
            if (btnPP.Content.ToString() == "ll")
            {
                btnPP.Content = ">";
                myPlayer.Pause();
            }
            else
            {
                btnPP.Content = "ll";
                // Resuming seeks to the slider's fraction first, so a seek made while paused takes
                // effect.
                myPlayer.Position = TimeSpan.FromSeconds(sliderPosition.Value * myPlayer.NaturalDuration.TimeSpan.TotalSeconds);
                myPlayer.Play();      
            }               
        }
        
        //===============================
        private void sliderVolume_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)//Sllider for the player controlling the player's VOLUME
        {
            myPlayer.Volume = e.NewValue;
        }

        
        //===============================
        private void myPlayer_CurrentStateChanged(object sender, RoutedEventArgs e)
        {
            if (myPlayer.CurrentState == MediaElementState.Playing)
            {
                timer.Start();
                btnPP.Content = "ll";
            }
            else
            {
                timer.Stop();
                btnPP.Content = ">";
                // At the end of the media, the slider rewinds and the player is stopped, so the
                // next play starts from the beginning.
                if (myPlayer.Position == myPlayer.NaturalDuration.TimeSpan)
                {
                    sliderPosition.Value = 0;
                    myPlayer.Stop();
                    btnPP.Content = ">";
                }
            }
        }

        //===============================
        private void sliderPosition_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)//Slider for the player position bar
        {
            // Locks the slider so the timer does not overwrite it while the user drags.
            IsSliderLocked = true;
        }

        //===============================
        private void sliderPosition_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)//Slider for the player position bar
        {
            IsSliderLocked = false;
            // Converts the slider fraction back to seconds. Example: 0.25 of 200 s seeks to 50 s.
            myPlayer.Position = TimeSpan.FromSeconds(sliderPosition.Value * myPlayer.NaturalDuration.TimeSpan.TotalSeconds);
        }

        //===============================
        private void btnMute_Click(object sender, RoutedEventArgs e)
        {
            if (btnMute.Content.ToString() == "On")
            {
                // The slider value is saved, not the player volume. Unmuting restores the player
                // volume and leaves the slider untouched.
                volumeValue = sliderVolume.Value;
                myPlayer.Volume = 0;
                btnMute.Content = "Off";
            }
            else
            {
                myPlayer.Volume = volumeValue;                
                btnMute.Content = "On";
            }
        }

        //===============================
        private void btnFullScreen_Click(object sender, RoutedEventArgs e)
        {
            // Content_Resized, hooked to FullScreenChanged, does the rescaling that follows.
            Application.Current.Host.Content.IsFullScreen = !Application.Current.Host.Content.IsFullScreen;
        }

        //===============================
        private void myPlayer_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DateTime currentClickTime = DateTime.Now;
            if (sender is MediaElement)
            {
                MediaElement senderElement = sender as MediaElement;
                string CurrentClickedItem = senderElement.Name;
                double clickDiff = currentClickTime.Subtract(_lastClickedTime).TotalMilliseconds;
                // clickDiff > 0 rejects a zero or negative difference, and the name check requires
                // both clicks to hit the same element.
                if (clickDiff < _doubleClickIntervalTimeInMillisecond && clickDiff > 0 && _lastClickedItem == CurrentClickedItem)
                {
                    Application.Current.Host.Content.IsFullScreen = !Application.Current.Host.Content.IsFullScreen;
                }
                _lastClickedItem = senderElement.Name;
                _lastClickedTime = DateTime.Now;
            }
        }        

        //===============================
        private void StackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            
            if (e.OriginalSource is Image)
            {
                // Starts a drag. The popup is offset by the pointer's page position minus its
                // position inside the image, so the copy lands exactly over the thumbnail.
                Image senderImg = (Image)e.OriginalSource;
                img = senderImg;
                popup1.VerticalOffset = e.GetPosition(this).Y - e.GetPosition(senderImg).Y;
                popup1.HorizontalOffset = e.GetPosition(this).X - e.GetPosition(senderImg).X;
                (popup1.Child as Image).Source = new BitmapImage((senderImg.Source as BitmapImage).UriSource);
                // Start point for the movement deltas computed in StackPanel_MouseMove.
                mouseVerticalPosition = e.GetPosition(null).Y;
                mouseHorizontalPosition = e.GetPosition(null).X;
                isMouseCaptured = true;
                popup1.IsOpen = true;
                // Capturing the mouse keeps MouseMove and MouseLeftButtonUp arriving even after
                // the pointer leaves the panel.
                img.CaptureMouse();
            }
        }

        //===============================
        private void StackPanel_MouseMove(object sender, MouseEventArgs e)
        {
            if (!isMouseCaptured) return;
            // Moves the popup by the pointer's change since the last event, then stores the new
            // position for the next delta.
            var dVer = e.GetPosition(this).Y - mouseVerticalPosition; 
            var dHor = e.GetPosition(this).X - mouseHorizontalPosition;
            double newVerticalOffset = dVer + popup1.VerticalOffset;
            double newHorizontalOffset = dHor + popup1.HorizontalOffset;
            popup1.VerticalOffset = newVerticalOffset;
            popup1.HorizontalOffset = newHorizontalOffset;
            mouseVerticalPosition = e.GetPosition(this).Y;
            mouseHorizontalPosition = e.GetPosition(this).X;
        }

        //===============================
        private void StackPanel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (isMouseCaptured)
            {
                
                double dX = e.GetPosition(this.spPlayer).X;
                double dY = e.GetPosition(this.spPlayer).Y;
                // The drop counts only when the pointer is within spPlayer's bounds.
                if (dX >= 0 && dX<=spPlayer.ActualWidth && dY >= 0 && dY <= spPlayer.ActualHeight)
                {
                    mouseVerticalPosition = -1;
                    mouseHorizontalPosition = -1;
                    //Do video change
                    var vidName = DataAcces.GetVideoName((img.Source as BitmapImage).UriSource.OriginalString);
                    if (vidName.Length > 0)
                    {
                        // The video name is appended to a fixed absolute base URL.
                        myPlayer.Source = new Uri("http://localhost/SilverLightMediaPlayer/MediaPlayerLive/ClientBin/" + vidName, UriKind.Absolute);
                        myPlayer.Play();
                    }
                    // Hides the side bar after a successful drop.
                    sbarHide.Begin();
                }

                (popup1.Child as Image).Source = null;
                // Whether or not the drop hit the player, the popup closes and capture is released
                // so the next drag starts clean.
                popup1.IsOpen = false;
                isMouseCaptured = false;
                img.ReleaseMouseCapture();
                img = null;
            }
        }

        //===============================
        private void stackMenu_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.OriginalSource is Image)
            {
                // Clicks on the overlay menu are ignored while it is faded out.
                if (((StackPanel)sender).Opacity > 0)
                {
                    Image senderImg = (Image)e.OriginalSource;
                    var vidName = DataAcces.GetVideoName((senderImg.Source as BitmapImage).UriSource.OriginalString);
                    if (vidName.Length > 0)
                    {
                        myPlayer.Source = new Uri("http://localhost/SilverLightMediaPlayer/MediaPlayerLive/ClientBin/" + vidName, UriKind.Absolute);
                        myPlayer.Play();
                    }
                }
            }
        }

        //===============================
        private void ScrollViewer_MouseEnter(object sender, MouseEventArgs e)
        {
            // A width of 0 means the side bar is closed. Opening it also flips the arrow text to
            // point back.
            if (sbar.Width == 0)
            {
                sbar.Visibility = Visibility.Visible;
                sbarShow.Begin();
                txtCPanels.Text = "<" + Environment.NewLine + "<";                        
            }
        }

        //===============================
        private void sbarHide_Completed(object sender, EventArgs e)
        {
            // Collapsing after the hide animation keeps the closed bar from taking input.
            sbar.Visibility = Visibility.Collapsed;
            txtCPanels.Text = ">" + Environment.NewLine + ">";
        }

        //===============================
        private void Rectangle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking here closes the side bar only when it is open.
            if (sbar.Width > 0)
            {
                sbarHide.Begin();
            }            
        }



       
    }
}
