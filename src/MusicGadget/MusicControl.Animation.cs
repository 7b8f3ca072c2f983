/*
 * Handles the gadget's animation and playback display. A per-frame render handler spins the
 * album-art CD, speeding up and slowing down smoothly. A dispatcher timer eases album controls
 * toward target points while spinning them, and timer callbacks poll the remoting client for
 * position, duration, volume and play state to redraw the progress bars and scroll the song title.
 * Other handlers react to albums being dragged back in, to double clicks and to the portal
 * closing. Shared state includes the bCDStart/bCDEnd/bCDTimerStart flags, xAlbumSettingArray
 * (index-matched to xMusicAlbum) and iAnimationDoneCount, and InitMusicAlbumArray must fill
 * xAlbumSettingArray before the timer tick or InitMusicAlbumPosition read it. Nearly every method
 * catches and discards its own exceptions.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Remoting;
using System.Timers;
using System.IO.IsolatedStorage;
using System.Windows.Threading;


namespace MusicGadget
{
    public partial class MusicControl : UserControl
    {
        #region "Public funciton"

        /// <summary>
        /// 當Album從PortalDesktop Drag In時的Callback
        /// </summary>
        private void AlbumDragInHandler(object sender)
        {
            // Runs when an album is dragged back in: it takes the album out of the animated set,
            // saves, queues the UI stop for that album and tells the remoting client which album
            // GUID came in.
            try
            {
                ((AlbumControlLibrary.MusicAlbum)sender).AlbumInfo.AlbumID = 0;
                this.iNumAlbumOutside--;
                BeginSaveAlbumInfoThread();
                // The UI stop is queued on the dispatcher with the same album as its argument, so
                // it runs on the UI thread after this handler has returned.
                this.Dispatcher.BeginInvoke(
                new dlStopUIDelegate(StopCDUI),
                    new object[] { sender });
                this.IRemotingClient.AlbumDragInAgentChanged(((AlbumControlLibrary.MusicAlbum)sender).AlbumInfo.AlbumGUID);
            }
            catch (Exception ex) { }
        }
        /// <summary>
        /// Stops playback only if the album passed in is the one now playing. The WMP branch
        /// compares its AlbumGUID with xCurrentGUID, while the other branch builds its key from
        /// four ids. On a match both branches pause, show the cdrom image, mark the album
        /// unplayable, clear the current GUID and title and reset the position to 0.
        /// </summary>
        private void StopCDUI(object sender)
        {
            try
            {
                if (iNowPlayer == (int)PlayerSelected.WMP)//0 為Object Album
                {
                    if ((((AlbumControlLibrary.MusicAlbum)sender).AlbumInfo.AlbumGUID == xCurrentGUID))
                    {
                        IRemotingClient.Pause();
                        // The UI is set to "Paused" directly instead of asking the client for its
                        // state, so it changes even if the remote pause has not yet taken effect.
                        PlayStateChangeFunction("Paused");
                        bCurrentAlbumHadBeenDeleted = true;
                        ChangeAlbumArtImage("cdrom.png");

                        // ChangeTextBoxText checks this flag, so from now on every title update,
                        // including any still queued, writes an empty string.
                        this.bIsAlbumCannotBePlayed = true;
                        IRemotingClient.SetIsAlbumCannotBePlayed(bIsAlbumCannotBePlayed);
                        IRemotingClient.sSetCurrentGUID("");
                        songName.Text = "";
                        this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new dlChangeTextBoxDelegate(ChangeTextBoxText), "");
                        
                        // The position is zeroed on the client before the progress bar is redrawn,
                        // so the bar and handle snap to the start. StopCDUI already runs on the
                        // dispatcher, so UpdateNowTimeProgress can be called directly.
                        IRemotingClient.SetWMPCurrentPostion(0);
                        UpdateNowTimeProgress();
                    }
                }
                else//1 為WMP Album
                {
                    // The key is the four ids turned to strings and joined without separators,
                    // e.g. SourceID 1, PlaylistID 2, TrackID 30, TrackdatabaseID 4 gives "12304",
                    // which is then compared with xCurrentGUID.
                    String GUID = ((AlbumControlLibrary.MusicAlbum)sender).AlbumInfo.SourceID.ToString() +
                                  ((AlbumControlLibrary.MusicAlbum)sender).AlbumInfo.PlaylistID.ToString() +
                                  ((AlbumControlLibrary.MusicAlbum)sender).AlbumInfo.TrackID.ToString() +
                                  ((AlbumControlLibrary.MusicAlbum)sender).AlbumInfo.TrackdatabaseID.ToString();

                    if (GUID == xCurrentGUID)
                    {
                        IRemotingClient.Pause();
                        // Only this branch stops the scrolling-title timer along with the pause.
                        this.tmrSongText.Stop();
                        PlayStateChangeFunction("Paused");
                        bCurrentAlbumHadBeenDeleted = true;
                        ChangeAlbumArtImage("cdrom.png");

                        this.bIsAlbumCannotBePlayed = true;
                        IRemotingClient.SetIsAlbumCannotBePlayed(bIsAlbumCannotBePlayed);
                        IRemotingClient.sSetCurrentGUID("");
                        songName.Text = "";
                        this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new dlChangeTextBoxDelegate(ChangeTextBoxText), "");

                        IRemotingClient.SetWMPCurrentPostion(0);
                        UpdateNowTimeProgress();
                    }
                }
            }
            catch (Exception ex) { }
        }


        /// <summary>
        /// Runs once per rendered WPF frame. While bCDTimerStart and bCDCanRotate are set, it
        /// advances dRotateAngle by 500 × dCurrendSpeed × ramp × elapsed ms / 66000. At full ramp
        /// and speed 1 that is about 7.6 degrees per second, or about 0.12 degrees for a 16 ms
        /// frame. Starting raises the ramp by 0.0035 per frame, about 286 frames from rest to full.
        /// Stopping lowers it by 0.007 per frame, about 143 frames from full, and then clears
        /// bCDTimerStart.
        /// </summary>
        private void CompositionTarget_Rendering(object sender, EventArgs e)
        {
            try
            {
                // Stop followed by Start restarts the hide-button timer's interval from now. The
                // flag makes this happen only on the first frame after it was cleared.
                if (!bHiddebButtonTimerStart)
                {
                    this.dispatcherBtnHiddenTimer.Stop();
                    this.dispatcherBtnHiddenTimer.Start();
                    bHiddebButtonTimerStart = true;
                }

                if (this.bCDTimerStart == true)
                {
                    if (bCDCanRotate)
                    {
                        // dtLastTime advances only while rotation runs, so the first frame after
                        // rotation resumes measures the whole gap since the last rotated frame.
                        TimeSpan deltaTime = DateTime.Now - dtLastTime;
                        this.dtLastTime = DateTime.Now;

                        if (this.bCDStart == true)
                        {
                            dRotateAngle += (500 * dCurrendSpeed * this.dCDStart * deltaTime.TotalMilliseconds) / 66000d;
                            if (dRotateAngle >= double.MaxValue)
                            {
                                dRotateAngle = 128;
                            }
                            dCDStart += 0.0035;
                            if (dCDStart > 1)
                            {
                                dCDStart = 1;
                            }
                            // dCDEnd tracks the speed reached while starting, so a later stop
                            // ramps down from that speed and not from full.
                            dCDEnd = dCDStart;
                        }
                        else if (this.bCDEnd == true || !bCDCanRotate)
                        {
                            // The start ramp is zeroed here, so the next start begins from rest.
                            dCDStart = 0;
                            dRotateAngle += (500 * dCurrendSpeed * this.dCDEnd * deltaTime.TotalMilliseconds) / 66000d;
                            if (dRotateAngle >= double.MaxValue)
                            {
                                dRotateAngle = 128;
                            }
                            // When the ramp falls below 0.001, bCDTimerStart is cleared and later
                            // frames skip the rotation block until UpdateNowTimeProgress sets it
                            // again.
                            dCDEnd -= 0.007;
                            if (dCDEnd < 0.001)
                            {
                                this.bCDTimerStart = false;
                            }
                        }


                        // Pumps pending dispatcher work at Background priority before the angle is
                        // written.
                        MusicControl.DoEvents();
                        this.imgAlbumArt.IsHitTestVisible = false;

                        // The angle is only applied when the art's RenderTransform is a
                        // RotateTransform; with any other transform the CD does not visibly turn.
                        if (imgAlbumArt.RenderTransform is RotateTransform)
                        {
                            ((RotateTransform)imgAlbumArt.RenderTransform).Angle = dRotateAngle;
                        }

                    }
                }
            }
            catch (Exception ex) { }
        }
        /// <summary>
        /// Synchronously invokes an empty delegate at Background priority on the application
        /// dispatcher, so the call returns only after work queued at higher priorities has run. Any
        /// exception is discarded.
        /// </summary>
        public static void DoEvents()
        {
            try
            {
                System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new ThreadStart(delegate { }));
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Each tick, while drops are allowed and nothing is being dragged, moves every AlbumID 1
        /// album 5% of its remaining distance to its target. From 0 toward 100 that gives 5, 9.75,
        /// 14.26, and so on, so the remaining gap is 100 × 0.95^n. An album counts as done once
        /// both axes are within jumpValue. When every album is done in the same tick, the timer
        /// stops and the albums are parked (fade-out) or the z-order is reset (fade-in).
        /// </summary>
        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                if (this.AllowDrop == true)
                {
                    // Cleared at the start of every tick and set again only when the whole
                    // animation finishes, so it reads true only between runs.
                    this.bIsAlbumFadeInOver = false;
                    double jumpValue;
                    double albumFadeInRangeX1 = 0;
                    double albumFadeInRangeY1 = 0;
                    double albumFadeInRangeX2 = 0;
                    double albumFadeInRangeY2 = 0;


                    // While a drag is in progress the tick does nothing more, so albums freeze
                    // where they are.
                    if (isDragging == false)
                    {
                        // The arrival threshold is 10 when fading in and 50 otherwise. At the 0.95
                        // per-tick decay, a 100-unit gap takes about 45 ticks to get under 10 and
                        // about 14 ticks to get under 50.
                        if (bAlbumIsFadIn == true)
                        {
                            jumpValue = 10;
                        }
                        else
                        {
                            jumpValue = 50;
                        }

                        if (xMusicAlbum != null)
                        {
                            for (int arrayCount = 0; arrayCount < xMusicAlbum.Length; arrayCount++)
                            {
                                // Only albums with AlbumID 1 take part; all others are counted as
                                // done straight away.
                                if (xMusicAlbum[arrayCount].AlbumInfo.AlbumID == 1)
                                {
                                    double dAlbumLeft = Canvas.GetLeft(xMusicAlbum[arrayCount]);
                                    double dAlbumTop = Canvas.GetTop(xMusicAlbum[arrayCount]);
                                    xMusicAlbum[arrayCount].AlbumTextBlockVisibility = Visibility.Visible;
                                    try
                                    {
                                        Canvas.SetLeft(xMusicAlbum[arrayCount], Canvas.GetLeft(xMusicAlbum[arrayCount]) + (xAlbumSettingArray[arrayCount].targetX - Canvas.GetLeft(xMusicAlbum[arrayCount])) * 0.05);
                                        Canvas.SetTop(xMusicAlbum[arrayCount], Canvas.GetTop(xMusicAlbum[arrayCount]) + (xAlbumSettingArray[arrayCount].targetY - Canvas.GetTop(xMusicAlbum[arrayCount])) * 0.05);
                                    }
                                    catch
                                    {
                                        // If the easing step throws, the album is pinned. It goes
                                        // to 100,100 when its stored position is NaN (Canvas
                                        // position never set), otherwise to where it stood, and
                                        // that point also becomes its target so it then counts as
                                        // arrived.
                                        if (dAlbumLeft.Equals(Double.NaN) || dAlbumTop.Equals(Double.NaN))
                                        {
                                            xAlbumSettingArray[arrayCount].targetX = 100;
                                            xAlbumSettingArray[arrayCount].targetY = 100;
                                            Canvas.SetLeft(xMusicAlbum[arrayCount], 100);
                                            Canvas.SetTop(xMusicAlbum[arrayCount], 100);
                                        }
                                        else
                                        {
                                            xAlbumSettingArray[arrayCount].targetX = dAlbumLeft;
                                            xAlbumSettingArray[arrayCount].targetY = dAlbumTop;
                                            Canvas.SetLeft(xMusicAlbum[arrayCount], dAlbumLeft);
                                            Canvas.SetTop(xMusicAlbum[arrayCount], dAlbumTop);
                                        }
                                    }

                                    //增加了Album飛出portal
                                    if (iCurrentStatus == (int)AlbumControlLibrary.AlbumipControlStatus.PlayerPause && !bPortalMode)
                                    {
                                        // Converts the parent canvas bounds into this control's
                                        // unscaled coordinates by dividing by dScaleFactor. If the
                                        // album sits past an edge, its target is mirrored across
                                        // that edge: target + 2 × (edge − target). For example,
                                        // edge 300 and target 340 gives 260. Only the first
                                        // matching edge, in the order right, bottom, top, left, is
                                        // handled per tick, and the check uses the album's current
                                        // position, not its target.
                                        albumFadeInRangeX2 = (((Canvas)this.Parent).Width - Canvas.GetLeft(this)) / dScaleFactor - xMusicAlbum[arrayCount].Width;
                                        albumFadeInRangeY2 = (((Canvas)this.Parent).Height - Canvas.GetTop(this)) / dScaleFactor - xMusicAlbum[arrayCount].Height;
                                        albumFadeInRangeX1 = (0 - Canvas.GetLeft(this)) / dScaleFactor;
                                        albumFadeInRangeY1 = (0 - Canvas.GetTop(this)) / dScaleFactor;

                                        if (Canvas.GetLeft(xMusicAlbum[arrayCount]) > albumFadeInRangeX2)
                                        {
                                            xAlbumSettingArray[arrayCount].targetX = xAlbumSettingArray[arrayCount].targetX + (2) * (albumFadeInRangeX2 - xAlbumSettingArray[arrayCount].targetX);
                                        }
                                        else if (Canvas.GetTop(xMusicAlbum[arrayCount]) > albumFadeInRangeY2)
                                        {
                                            xAlbumSettingArray[arrayCount].targetY = xAlbumSettingArray[arrayCount].targetY + (2) * (albumFadeInRangeY2 - xAlbumSettingArray[arrayCount].targetY);
                                        }
                                        else if (Canvas.GetTop(xMusicAlbum[arrayCount]) < albumFadeInRangeY1)
                                        {
                                            xAlbumSettingArray[arrayCount].targetY = xAlbumSettingArray[arrayCount].targetY + (2) * (albumFadeInRangeY1 - xAlbumSettingArray[arrayCount].targetY);
                                        }
                                        else if (Canvas.GetLeft(xMusicAlbum[arrayCount]) < albumFadeInRangeX1)
                                        {
                                            xAlbumSettingArray[arrayCount].targetX = xAlbumSettingArray[arrayCount].targetX + (2) * (albumFadeInRangeX1 - xAlbumSettingArray[arrayCount].targetX);
                                        }
                                    }


                                    // A fresh TransformGroup holding only the rotation replaces
                                    // the album's RenderTransform on each tick while it moves.
                                    TransformGroup newTG = new TransformGroup();
                                    if ((Math.Abs(Canvas.GetLeft(xMusicAlbum[arrayCount])
                                        - xAlbumSettingArray[arrayCount].targetX) >= jumpValue)
                                        || (Math.Abs(Canvas.GetTop(xMusicAlbum[arrayCount])
                                        - xAlbumSettingArray[arrayCount].targetY) >= jumpValue))
                                    {
                                        // While paused the albums turn one way (angle grows),
                                        // otherwise the other way. Each step is 20 ×
                                        // 0.95^dPowerFactor: 19 degrees, then 18.05, and so on, so
                                        // the total turn of one run is bounded by 380 degrees.
                                        if (iCurrentStatus == (int)AlbumControlLibrary.AlbumipControlStatus.PlayerPause)
                                        {
                                            xAlbumSettingArray[arrayCount].angle += 20 * Math.Pow((1.0d - 0.05d), xAlbumSettingArray[arrayCount].dPowerFactor);
                                            newTG.Children.Add(new RotateTransform(xAlbumSettingArray[arrayCount].angle, xMusicAlbum[arrayCount].Width / 2, xMusicAlbum[arrayCount].Height / 2));
                                        }
                                        else
                                        {
                                            xAlbumSettingArray[arrayCount].angle -= 20 * Math.Pow((1 - 0.05), xAlbumSettingArray[arrayCount].dPowerFactor);
                                            newTG.Children.Add(new RotateTransform(xAlbumSettingArray[arrayCount].angle, xMusicAlbum[arrayCount].Width / 2, xMusicAlbum[arrayCount].Height / 2));
                                        }

                                        xMusicAlbum[arrayCount].RenderTransform = newTG;

                                        // Raising the exponent each tick makes the spin slow down
                                        // as the album travels.
                                        xAlbumSettingArray[arrayCount].dPowerFactor++;
                                    }
                                    else
                                    {
                                        // An arrived album gets its exponent reset to 1 and is
                                        // counted. Arrived albums are counted again on every tick,
                                        // because the count is rebuilt each tick.
                                        xAlbumSettingArray[arrayCount].dPowerFactor = 1;
                                        xAlbumSettingArray[arrayCount].bIsAnimationDone = true;
                                        this.iAnimationDoneCount++;
                                    }

                                }
                                else
                                {
                                    xAlbumSettingArray[arrayCount].dPowerFactor = 1;
                                    xAlbumSettingArray[arrayCount].bIsAnimationDone = true;
                                    this.iAnimationDoneCount++;
                                }
                            }
                        }

                        if (xMusicAlbum != null)
                        {
                            // Equality holds only when every album was either skipped or within
                            // jumpValue during this same tick.
                            if (this.iAnimationDoneCount == this.xMusicAlbum.Length)
                            {
                                dispatcherTimer.Stop();
                                for (int arrayCount = 0; arrayCount < xMusicAlbum.Length; arrayCount++)
                                {
                                    // After a fade-out, animated albums are parked just inside the
                                    // CD, horizontally at CD.Width/2 with three quarters of their
                                    // height above its bottom, and made visible. After a fade-in,
                                    // only myMusic's z-index is reset.
                                    if (bAlbumIsFadIn == false)
                                    {
                                        if (xMusicAlbum != null && xMusicAlbum[arrayCount] != null && xMusicAlbum[arrayCount].AlbumInfo.AlbumID == 1)
                                        {
                                            Canvas.SetLeft(xMusicAlbum[arrayCount], CD.Width / 2);
                                            Canvas.SetTop(xMusicAlbum[arrayCount], CD.Height - xMusicAlbum[arrayCount].Height * 3 / 4);
                                            xMusicAlbum[arrayCount].Visibility = Visibility.Visible;
                                        }
                                    }
                                    else
                                    {
                                        Canvas.SetZIndex(myMusic, 0);
                                    }

                                    // Per-album done flags and labels are reset here so the next
                                    // run starts clean.
                                    xAlbumSettingArray[arrayCount].bIsAnimationDone = false;
                                    xMusicAlbum[arrayCount].AlbumTextBlockVisibility = Visibility.Hidden;
                                }
                                this.iAnimationDoneCount = 0;
                                this.bIsAlbumFadeInOver = true;
                            }
                            else
                            {
                                // The count is rebuilt from zero on every tick, so albums that
                                // drift back out of range are no longer counted.
                                iAnimationDoneCount = 0;
                            }
                        }
                    }
                }
            }
            catch (Exception ex) { }
        }


        /// <summary>
        /// 重設Music Album所有的Power Factor
        /// </summary>
        private void ResetAlbumPowerFactor()
        {
            // Sets every entry's spin exponent back to 1, so the next animation starts with the
            // full 19-degree step.
            try
            {
                for (Int32 iCount = 0; iCount < this.xAlbumSettingArray.Count; iCount++)
                {
                    this.xAlbumSettingArray[iCount].dPowerFactor = 1;
                }
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Timer callback; the progress redraw touches UI elements, so it is posted to the
        /// dispatcher at Background priority instead of being run here.
        /// </summary>
        private void tTmrTimeProgressUpdate_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new dlChangeTimeProgressDelegate(UpdateNowTimeProgress));
            }
            catch (Exception ex) { }
        }
        /// <summary>
        /// Polls the remoting client and redraws the time bar and volume bar. The bar width is
        /// (TimePath.Width − half the handle width) × position / duration, and the handle is placed
        /// so its centre sits at the bar's end. For example, TimePath 200, handle 10, position 30
        /// and duration 120 give a width of 195 × 0.25 = 48.75. A missing media name gives a
        /// zero-width bar; a name with zero duration is treated as playback having ended.
        /// </summary>
        private void UpdateNowTimeProgress()
        {
            try
            {
                string sSongText;
                if (IRemotingClient.sCurrentMediaName() == null)
                {
                    this.recProgress.Width = 0;
                    Canvas.SetLeft(canvasTimeHander, Canvas.GetLeft(recProgress) + recProgress.Width - canvasTimeHander.Width / 2);
                }
                else
                {
                    #region update Time Bar
                    double dNowDuration = IRemotingClient.dCurrentMediaDuration();
                    sSongText = IRemotingClient.sCurrentMediaName();
                    // The name is fetched again here, so this branch covers it becoming null
                    // between the two client calls.
                    if (sSongText == null)
                    {
                        IRemotingClient.Pause();
                        this.tTmrTimeProgressUpdate.Stop();
                        dispatcherBtnHiddenTimer.Stop();
                        bHiddebButtonTimerStart = false;
                        bCDEnd = true;
                        bCDStart = false;
                        tmrSongText.Stop();
                        PlayStateChangeFunction(IRemotingClient.sCurrentPlayState());
                        ChangeAlbumArtImage("cdrom.png");

                        this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new dlChangeTextBoxDelegate(ChangeTextBoxText), "");
                        // Multiplying by 0 collapses the bar, and the next line moves the handle
                        // back to the bar's start.
                        this.recProgress.Width = (this.TimePath.Width - canvasTimeHander.Width / 2) * 0;
                        Canvas.SetLeft(canvasTimeHander, Canvas.GetLeft(recProgress) + recProgress.Width - canvasTimeHander.Width / 2);
                    }
                    if (sSongText != null && dNowDuration != 0)
                    {
                        double dPlayValue = IRemotingClient.dCurrentMediaPosition();
                        double dProgress = dPlayValue / dNowDuration;
                        this.recProgress.Width = (this.TimePath.Width - canvasTimeHander.Width / 2) * dProgress;
                        // Runs after the width is set and before the handle is placed, so the
                        // handle follows whatever width this call leaves.
                        CheckrecProgressWidth();
                        Canvas.SetLeft(canvasTimeHander, Canvas.GetLeft(recProgress) + recProgress.Width - canvasTimeHander.Width / 2);

                        // If the CD was spinning down but the client reports "Playing", the spin
                        // ramp, title scroll and rotation are restarted. This is how playback
                        // started outside the gadget brings the spin back.
                        if (bCDEnd == true && IRemotingClient.sCurrentPlayState() == "Playing")
                        {
                            this.bCDStart = true;
                            this.bCDEnd = false;
                            this.tmrSongText.Start();
                            this.bCDTimerStart = true;
                        }
                    }
                    else if (sSongText != null && dNowDuration == 0)
                    {
                        // A media name with zero duration gets the same full stop as a missing
                        // name: pause, stop the timers, spin down, show the cdrom image and clear
                        // the title and bar.
                        IRemotingClient.Pause();
                        this.tTmrTimeProgressUpdate.Stop();
                        dispatcherBtnHiddenTimer.Stop();
                        bHiddebButtonTimerStart = false;
                        bCDEnd = true;
                        bCDStart = false;
                        tmrSongText.Stop();
                        PlayStateChangeFunction(IRemotingClient.sCurrentPlayState());
                        ChangeAlbumArtImage("cdrom.png");

                        this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new dlChangeTextBoxDelegate(ChangeTextBoxText), "");
                        this.recProgress.Width = (this.TimePath.Width - canvasTimeHander.Width / 2) * 0;
                        Canvas.SetLeft(canvasTimeHander, Canvas.GetLeft(recProgress) + recProgress.Width - canvasTimeHander.Width / 2);
                    }

                    #endregion
                }


                #region update Vloume

                // Runs whatever the media state. A change since the last poll starts a save,
                // except while the user drags the volume. The value is scaled as a percentage, so
                // 50 fills half of (canvasVolumeProgress.Width − half the button width).
                this.iCurrentVloume = IRemotingClient.iCurrentVolume();
                if (this.iCurrentVloume != this.iLastTimeVolume && !bDragVolume)
                {
                    this.BeginSaveAlbumInfoThread();
                }

                this.iLastTimeVolume = this.iCurrentVloume;
                double dProgressV = this.iLastTimeVolume / 100.0;
                this.vProgress.Width = (this.canvasVolumeProgress.Width - this.canvasBtn_Vol.Width / 2) * dProgressV;
                Canvas.SetLeft(this.canvasBtn_Vol, Canvas.GetLeft(this.vProgress) + this.vProgress.Width - this.canvasBtn_Vol.Width / 2);
                #endregion

                //Need to refresh show or hidden button for i dont know reason
                HiddenOrShowBtnFunction(xButtonState, xPlayerState);
            }
            catch (Exception ex) { }
        }
        #endregion



        /// <summary>
        /// Scrolls the title by posting the substring from iSongTextCount and moving the index one
        /// character, wrapping to 0 at the last character. "ABC" shows "ABC", "BC", "C", then "ABC"
        /// again. It also spins the CD down, sets the UI to Paused and stops tmrSongText whenever
        /// the client state is anything other than "Playing", whatever the duration.
        /// </summary>
        private void tmr_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                if (this.sSongText.Length > 0)
                {
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new dlChangeTextBoxDelegate(ChangeTextBoxText), this.sSongText.Substring(this.iSongTextCount));
                    if (this.iSongTextCount == this.sSongText.Length - 1)
                    {
                        this.iSongTextCount = 0;
                    }
                    else
                    {
                        this.iSongTextCount++;
                    }
                }
                double IdNowDuration = IRemotingClient.dCurrentMediaDuration();
                if (IdNowDuration != 0)
                {
                    if (IRemotingClient.sCurrentPlayState() != "Playing")
                    {
                        bCDStart = false;
                        bCDEnd = true;
                        // Dispatcher.Invoke blocks this callback until the UI has switched to
                        // Paused, before the title timer is stopped.
                        this.Dispatcher.Invoke(new PlayStateChangeDelegate(PlayStateChangeFunction), "Paused");
                        tmrSongText.Stop();
                    }
                }
                else
                {
                    if (IRemotingClient.sCurrentPlayState() != "Playing")
                    {
                        bCDStart = false;
                        bCDEnd = true;
                        this.Dispatcher.Invoke(new PlayStateChangeDelegate(PlayStateChangeFunction), "Paused");
                        tmrSongText.Stop();
                    }
                }

                //bIsPlayingDropOneSong filter out Playing Iner Media file or not 
                //preMenuItemName 0 = Own Folder, 1 = iTuenes, 2 = WMP
                //bAlreadySetMode double protect and make sure only set  time RepeateMedeOne
                if (this.bIsPlayingDropOneSong && this.bAlreadySetMode == false && this.preMenuItemName == (int)PlayerSelected.iTunes && IRemotingClient.sCurrentPlayState() == "Playing")
                {
                    //When Set two time it will cause repeat change too fast can't update to list and menu
                    IRemotingClient.SetRepeatModeOne();
                    this.bAlreadySetMode = true;
                }
            }
            catch (Exception ex) { }
        }


        /// <summary>
        /// Every title update passes through here; while bIsAlbumCannotBePlayed is true the input
        /// is ignored and the text is emptied.
        /// </summary>
        private void ChangeTextBoxText(string inputText)
        {
            try
            {
                if (bIsAlbumCannotBePlayed)
                {
                    this.songName.Text = "";
                }
                else
                {
                    this.songName.Text = inputText;
                }
            }
            catch (Exception ex) { }
        }



        /// <summary>
        /// 初始化移動Music Album的Array
        /// </summary>
        private void InitMusicAlbumArray()
        {
            // Appends one AlbumArrayListUnit per playlist to xAlbumSettingArray, so the list must
            // start empty for entry i to match album i, and xMusicAlbum must hold at least
            // lPlayLists.Count albums. Each AlbumID 1 album gets an outward target on an arc
            // centred near (210,210), at 260 degrees plus 20 per index (12 in portal mode). For
            // index 0 at radius 450, sin 260° ≈ −0.985 and cos ≈ −0.174, giving about (−233 −
            // width/2, 132 − height/2). Other albums get zero targets.
            try
            {
                double dDistance = 450;
                double dOriginAngle = 260;
                double dAngle = 20;
                if (bPortalMode)
                    dAngle = 12;

                Random randomAlbumRotate = new Random();
                double randomDistanceParameter = 0;
                for (int arrayCount = 0; arrayCount < lPlayLists.Count; arrayCount++)
                {
                    AlbumArrayListUnit newAlbumArrayListUnit = new AlbumArrayListUnit();

                    if (xMusicAlbum[arrayCount].AlbumInfo.AlbumID == 1)
                    {
                        // Outside portal mode the radius is 450 × Next(150,250)/200; with the
                        // exclusive upper bound that gives 337.5 up to about 560, so albums
                        // scatter at varied distances.
                        if (!bPortalMode)
                            randomDistanceParameter = dDistance * randomAlbumRotate.Next(150, 250) / 200.0;
                        else
                            randomDistanceParameter = dDistance;

                        newAlbumArrayListUnit.outX =
                            randomDistanceParameter * Math.Sin((dOriginAngle + arrayCount * dAngle) / 180 * Math.PI) + 210 -
                            xMusicAlbum[arrayCount].Width / 2;

                        newAlbumArrayListUnit.outY =
                            randomDistanceParameter * Math.Cos((dOriginAngle + arrayCount * dAngle) / 180 * Math.PI) + 210 -
                            xMusicAlbum[arrayCount].Height / 2;

                        newAlbumArrayListUnit.targetX = newAlbumArrayListUnit.outX;
                        newAlbumArrayListUnit.targetY = newAlbumArrayListUnit.outY;
                        // The origin centres the album horizontally with three quarters of its
                        // height above the control's bottom edge, the point albums fly out from.
                        newAlbumArrayListUnit.originX = this.Width / 2 - xMusicAlbum[arrayCount].Width / 2;
                        newAlbumArrayListUnit.originY = this.Height - (xMusicAlbum[arrayCount].Height * 3 / 4);
                        newAlbumArrayListUnit.angle = 0;
                        newAlbumArrayListUnit.bIsAnimationDone = false;
                        newAlbumArrayListUnit.dPowerFactor = 1;
                        newAlbumArrayListUnit.GUID = xMusicAlbum[arrayCount].AlbumInfo.AlbumGUID;

                        TransformGroup newInitMAAtg = new TransformGroup();
                        // Each animated album starts with a random tilt of 0 to 89 degrees, the
                        // base that dispatcherTimer_Tick's spin later replaces.
                        newInitMAAtg.Children.Add(new RotateTransform(randomAlbumRotate.Next(0, 90), xMusicAlbum[arrayCount].Width / 2, xMusicAlbum[arrayCount].Height / 2));
                        xMusicAlbum[arrayCount].RenderTransform = newInitMAAtg;

                    }
                    else
                    {
                        newAlbumArrayListUnit.outX = 0;
                        newAlbumArrayListUnit.outY = 0;
                        newAlbumArrayListUnit.targetX = 0;
                        newAlbumArrayListUnit.targetY = 0;
                        newAlbumArrayListUnit.originX = this.Width / 2 - xMusicAlbum[arrayCount].Width / 2;
                        newAlbumArrayListUnit.originY = this.Height - xMusicAlbum[arrayCount].Height * 3 / 4;
                        newAlbumArrayListUnit.angle = 0;
                        newAlbumArrayListUnit.bIsAnimationDone = false;
                        newAlbumArrayListUnit.dPowerFactor = 1;
                        newAlbumArrayListUnit.GUID = xMusicAlbum[arrayCount].AlbumInfo.AlbumGUID;
                    }
                    this.xAlbumSettingArray.Add(newAlbumArrayListUnit);

                }

                // Positioning runs only after the full list is built, because it indexes
                // xAlbumSettingArray by album index.
                this.InitMusicAlbumPosition();
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Places every AlbumID 1 album at its origin. On the first portal visit or in small mode
        /// the albums are only made visible. Otherwise, when not in playlist mode, the fly-out
        /// starts in paused status with fresh spin exponents.
        /// </summary>
        private void InitMusicAlbumPosition()
        {
            try
            {
                for (int arrayCount = 0; arrayCount < lPlayLists.Count; arrayCount++)
                {
                    // The length check stops the loop at the album array's end even if there are
                    // more playlists than albums.
                    if (arrayCount < xMusicAlbum.Length && xMusicAlbum[arrayCount].AlbumInfo.AlbumID == 1)
                    {
                        Canvas.SetLeft(xMusicAlbum[arrayCount], xAlbumSettingArray[arrayCount].originX);
                        Canvas.SetTop(xMusicAlbum[arrayCount], xAlbumSettingArray[arrayCount].originY);
                    }
                }

                if (this.bIsFirstTimeInPortal || this.bIsSmall)
                {
                    if (xMusicAlbum != null)
                    {
                        for (int arrayCount = 0; arrayCount < xMusicAlbum.Length; arrayCount++)
                        {
                            if (xMusicAlbum[arrayCount] != null && xMusicAlbum[arrayCount].AlbumInfo.AlbumID == 1)
                            {
                                xMusicAlbum[arrayCount].Visibility = Visibility.Visible;
                            }
                        }
                    }
                }

                //When UI setting isn't playlist mode must execute fade in when opening portal 
                if (this.bIsFirstTimeInPortal == false && this.bPlaylistResult == false && this.bIsSmall == false)
                {
                    // Paused status makes dispatcherTimer_Tick turn the albums in the
                    // growing-angle direction and, outside portal mode, mirror targets that lie
                    // past the parent's edges.
                    iCurrentStatus = (int)AlbumControlLibrary.AlbumipControlStatus.PlayerPause;
                    this.ResetAlbumPowerFactor();

                    //為了防止初始化畫面和fade in時的停頓
                    this.dispatcherTimer.Start();
                    AlbumFadeIn();
                }
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Double-click detection: each mouse press increments the press count and starts this
        /// timer if it is idle. When it fires, exactly two presses plus a release within one
        /// interval trigger the double-click action. In every case the timer stops and the counters
        /// reset, so one press or three presses do nothing.
        /// </summary>
        private void dispatcherDoubleClickTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                this.bDoubleClickTimeStart = true;

                if (this.bAlbumMouseDownCount == 2 && this.bMusicAlbumMouseUp == true)
                {
                    if (this.xDoubleClickCurrsorAlbum != null)
                    {
                        DoAlbumDoubleClickFunction(this.xDoubleClickCurrsorAlbum);
                    }
                    this.dispatcherDoubleClickTimer.Stop();
                    this.bDoubleClickTimeStart = false;
                    this.bAlbumMouseDownCount = 0;
                    this.bMusicAlbumMouseUp = false;
                }
                else
                {
                    this.dispatcherDoubleClickTimer.Stop();
                    this.bDoubleClickTimeStart = false;
                    this.bAlbumMouseDownCount = 0;
                    this.bMusicAlbumMouseUp = false;
                }

            }
            catch (Exception ex) { }
        }


        /// <summary>
        /// Runs CheckGUID and DeleteAlbumListNotExistFunction first. For an album whose AlbumID is
        /// not 2, it switches the player's playlist, by album text for WMP or by the four ids for
        /// iTunes. An album with AlbumID 2 pauses playback instead. Afterwards only this album is
        /// selected, its GUID becomes current and the UI is refreshed from the client's reported
        /// state.
        /// </summary>
        private void DoAlbumDoubleClickFunction(AlbumControlLibrary.MusicAlbum inMusicAlbum)
        {
            try
            {
                CheckGUID(inMusicAlbum);
                DeleteAlbumListNotExistFunction(inMusicAlbum);
                bIsPlaybyBtnorHitCD = true;

                //iOwnerFolder = 0, iiTunes = 1, iWMP = 2
                if (inMusicAlbum.AlbumInfo.AlbumID != 2)
                {
                    if (this.preMenuItemName == (int)PlayerSelected.WMP)
                    {
                        bGetDrop = false;
                        this.IRemotingClient.ChangeCurrentPlayList(inMusicAlbum.AlbumInfo.AlbumText);
                        this.xCurrentGUID = inMusicAlbum.AlbumInfo.AlbumGUID;
                        this.IRemotingClient.sSetCurrentGUID(this.xCurrentGUID);
                        this.bCurrentAlbumHadBeenDeleted = false;
                        this.bIsPlayingDropOneSong = false;
                    }
                    else if (this.preMenuItemName == (int)PlayerSelected.iTunes)
                    {
                        bGetDrop = false;
                        this.IRemotingClient.ChangeiTunesPlaylist(inMusicAlbum.AlbumInfo.SourceID,
                                                                    inMusicAlbum.AlbumInfo.PlaylistID,
                                                                    inMusicAlbum.AlbumInfo.TrackID,
                                                                    inMusicAlbum.AlbumInfo.TrackdatabaseID);
                        this.xCurrentGUID = inMusicAlbum.AlbumInfo.AlbumGUID;
                        this.IRemotingClient.sSetCurrentGUID(this.xCurrentGUID);
                        this.bCurrentAlbumHadBeenDeleted = false;
                        this.bIsPlayingDropOneSong = false;
                    }
                }
                else
                {
                    IRemotingClient.Pause();
                }

                CleanAlbumSelect();
                inMusicAlbum.IsSelected = true;
                // The GUID is set again after the branches, so it is current even when neither
                // player branch ran or the album pauses playback.
                this.xCurrentGUID = inMusicAlbum.AlbumInfo.AlbumGUID;
                this.IRemotingClient.sSetCurrentGUID(this.xCurrentGUID);
                // With this set, later dispatcherTimer runs use the 10-unit arrival threshold and,
                // when they finish, reset myMusic's z-index instead of parking the albums.
                this.bAlbumIsFadIn = true;
                PlayStateChangeFunction(IRemotingClient.sCurrentPlayState());
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// The sender must be a MusicAlbum. Each press is counted toward the double-click test, the
        /// album is remembered, and the canvas position at the time of the press is stored in
        /// pAlbumSelect.
        /// </summary>
        private void MusicControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                this.bAlbumMouseDownCount++;
                this.xDoubleClickCurrsorAlbum = (AlbumControlLibrary.MusicAlbum)sender;


                if (this.bDoubleClickTimeStart == false)
                {
                    this.dispatcherDoubleClickTimer.Start();
                }

                // Setting isDragging makes dispatcherTimer_Tick skip all its work, so the
                // animation does not fight the drag.
                this.isDragging = true;
                this.pAlbumSelect.X = Canvas.GetLeft((AlbumControlLibrary.MusicAlbum)sender);
                this.pAlbumSelect.Y = Canvas.GetTop((AlbumControlLibrary.MusicAlbum)sender);
            }
            catch (Exception ex) { }
        }


        /// <summary>
        /// Clears IsSelected on every non-null album, so only an album selected afterwards stays
        /// selected.
        /// </summary>
        private void CleanAlbumSelect()
        {
            try
            {
                if (this.xMusicAlbum != null)
                {
                    for (Int32 iCount = 0; iCount < this.xMusicAlbum.Length; iCount++)
                    {
                        if (this.xMusicAlbum[iCount] != null)
                        {
                            this.xMusicAlbum[iCount].IsSelected = false;
                        }
                    }
                }
            }
            catch (Exception ex) { }
        }


        /// <summary>
        /// Shuts the gadget down in order. It stops the CD spin, kills the help and tutorial
        /// processes and reads the connection count. It pauses playback when the count is at most 2
        /// outside portal mode, then stops the timers and starts a save, waiting for it outside
        /// portal mode. It closes the client under the same count rule, stops the image pool and
        /// deletes the connection outside portal mode. Each remote call has its own try, so one
        /// failure does not skip the later steps.
        /// </summary>
        public void PortalClose()
        {
            try
            {
                // Setting the status to Close clears bCDCanRotate, so the render handler stops
                // advancing the angle.
                SetPortalStatus = PortalStatus.Close;

                if (selectBar.HelpFile != null)
                {
                    try
                    {
                        selectBar.HelpFile.Kill();
                    }
                    catch
                    {
                    }
                }
                if (selectBar.Tutorial != null)
                {
                    try
                    {
                        selectBar.Tutorial.Kill();
                    }
                    catch
                    {
                    }
                }

                if (IRemotingClient != null)
                {
                    try
                    {
                        // The count is filled by reference; if the call throws, the decisions
                        // below use whatever value the field already held.
                        IRemotingClient.GetConnectCount(ref this.iIRemotingClientCount);
                    }
                    catch
                    {
                    }
                }
                if (this.iIRemotingClientCount <= 2 && !bPortalMode)
                {
                     if (IRemotingClient != null)
                    {
                        // A broken connection must not skip the timers, the close and the
                        // connection removal below.
                        try
                        {
                            IRemotingClient.Pause();
                        }
                        catch
                        {
                        }
                    }
                }
                // The timers stop before the save starts, so no further volume polls trigger
                // another save.
                this.tmrSongText.Stop();
                this.tTmrTimeProgressUpdate.Stop();
                this.dispatcherBtnHiddenTimer.Stop();
                bHiddebButtonTimerStart = false;

                this.BeginSaveAlbumInfoThread();
                
                if (!bPortalMode)
                {
                    // Outside portal mode the save must finish before the client is closed and the
                    // connection deleted below; in portal mode the save runs on without waiting.
                    this.WaitForSaveThread();
                }

                if (this.iIRemotingClientCount <= 2 && !bPortalMode)
                {
                    if (IRemotingClient != null)
                    {
                        try
                        {
                            IRemotingClient.Close();
                        }
                        catch
                        {
                        }
                    }
                }

                if (this.xImagePool != null)
                {
                    this.xImagePool.Stop();
                }

				if (IRemotingClient != null && !bPortalMode)
				{
					try
					{
                        IRemotingClient.DeleteConnection();
					}
					catch 
					{
					}
				}
            }

            catch (Exception ex)
            {
				// Only a failure with no client is traced; every other exception here is discarded
				// silently.
				if (IRemotingClient == null)
				{
					TRACE("=============================MusicControl false : " + ex.Message);
				}
			}

        }

        /// <summary>
        /// In portal mode bCDCanRotate follows the argument; otherwise it is the inverse. For
        /// example, SetCDRotate(false, true) leaves rotation disabled.
        /// </summary>
        private void SetCDRotate(bool bIsPortalMode, bool bCanRotate)
        {
            try
            {
                if (bIsPortalMode)
                {
                    this.bCDCanRotate = bCanRotate;
                }
                else
                {
                    this.bCDCanRotate = !bCanRotate;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 因Portal Open/Close時控制嵌入時CD Rotate
        /// </summary>
        private void PortalOpenOrCloseToControlCDRotate(PortalStatus inPortalStatus)
        {
            // Open passes true and Close or NonExist pass false to SetCDRotate, so bPortalMode
            // decides whether the CD spins with the portal open or with it closed.
            try
            {
                switch (inPortalStatus)
                {
                    case PortalStatus.Open:
                        this.SetCDRotate(this.bPortalMode, true);
                        break;
                    case PortalStatus.Close:
                        this.SetCDRotate(this.bPortalMode, false);
                        break;
                    case PortalStatus.NonExist:
                        this.SetCDRotate(this.bPortalMode, false);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Portal Open/Close時，影響的程式碼之整合SetProperty
        /// </summary>
        public PortalStatus SetPortalStatus
        {
            // This write-only setter ignores bPortalMode: Open always enables rotation, and Close
            // or NonExist always disable it.
            set
            {
                try
                {//設定portalStatus，將關係此屬性的code集中在setProperty內
                    switch (value)
                    {
                        case PortalStatus.Open:
                            this.bCDCanRotate = true;
                            break;
                        case PortalStatus.Close:
                            this.bCDCanRotate = false;
                            break;
                        case PortalStatus.NonExist:
                            this.bCDCanRotate = false;
                            break;
                        default:
                            break;
                    }
                }
                catch (Exception ex)
                { }
            }
        }
    }
}
