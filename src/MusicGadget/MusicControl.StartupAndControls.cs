/*
 * Builds and drives the player panel: a one-time startup sequence that connects to the player
 * client and picks a player, plus the mouse handlers for seeking, volume, the skip and close
 * buttons, and their hover or press visuals. On load the panel wires its storyboards and
 * background workers, hides every control, and starts myWorkerLunchCDUI; its DoWork pushes the
 * real setup onto the UI dispatcher, and its completion shows the controls again unless in portal
 * mode. The seek and volume handlers share the flags bDragTime, bDragVolume and bDontMove with
 * mouse capture, so a drag starts on MouseDown, updates on MouseMove and ends on MouseUp or
 * MouseLeave. Positions become seconds or volume by the pointer's X as a fraction of the canvas
 * width. Nearly every handler swallows its own exceptions, so a failed call on IRemotingClient
 * leaves the UI as it was, not crashed.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Timers;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace MusicGadget
{
    /// <summary>
    /// Control_iTunesMusicControl.xaml 的互動邏輯
    /// </summary>
    public partial class MusicControl : System.Windows.Controls.UserControl
    {
        #region 音樂變數及函數宣告
        /// <summary>
        /// Takes one string, so Dispatcher.BeginInvoke can pass the current media info to
        /// ChangeTextBoxText on the UI thread.
        /// </summary>
        public delegate void dlChangeTextBoxDelegate(string strText);
        /// <summary>
        /// Takes no arguments; used to queue UpdateNowTimeProgress on the dispatcher at Background
        /// priority after seeks, volume changes and startup.
        /// </summary>
        public delegate void dlChangeTimeProgressDelegate();

        #endregion
        #region 多音樂區域變數

        //選擇播放器處理
        private void UpdatePlayButton(string PlayState)
        {
            try
            {
                // Only the exact string "Playing" shows the pause glyph; any other state, null
                // included, shows the play glyph.
                if (PlayState == "Playing")
                {
                    pathPause.Visibility = System.Windows.Visibility.Visible;
                    pathPlay.Visibility = System.Windows.Visibility.Hidden;
                    // The progress timer is started here but not stopped in the other branch, so
                    // it keeps running after a pause.
                    tTmrTimeProgressUpdate.Start();
                }
                else
                {
                    pathPlay.Visibility = System.Windows.Visibility.Visible;
                    pathPause.Visibility = System.Windows.Visibility.Hidden;
                }
            }
            catch (Exception )
            {
            }
        }
        #endregion
        #region 專輯封面動畫
        private void ZoomSmallTransform()
        {
            
        }
        private void btn_Close_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // Marks that the press began on this button; the MouseUp handlers check this flag
                // before acting.
                bCanDoMouseUpFunction = true;
            }
            catch (Exception )
            {
            }
        }
        #endregion

        #region 專輯封面初始化
        /// <summary>
        /// Runs once when the control loads. Later steps rely on it: the handlers, storyboards and
        /// workers wired here are the ones the rest of the file uses.
        /// </summary>
        private void MYmediaPlayer_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            //拖曳命令
            MoveTarget.AddHandler(Canvas.MouseLeftButtonDownEvent, new System.Windows.Input.MouseButtonEventHandler(imgAlbumArt_MouseLeftButtonDown), true);

            //變形動畫命令
            (this.FindResource("sbMaximum") as System.Windows.Media.Animation.Storyboard).Completed += new EventHandler(sbMaximum_Completed);
            (this.FindResource("sbMinimize") as System.Windows.Media.Animation.Storyboard).Completed += new EventHandler(sbMinimize_Completed);
            (this.FindResource("sbBtnHidden") as System.Windows.Media.Animation.Storyboard).Completed += new EventHandler(sbBtnHidden_Completed);

            //搜尋圖片CD處理命令
            myWorker.DoWork+= new DoWorkEventHandler(myWorker_DoWork);
            //搜尋圖片CD命令
            myWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(myWorker_RunWorkerCompleted);

            // The two album-art handlers are attached here, before either worker runs, so results
            // raised by xImagePool during the search are not missed.
            xImagePool.AlbumArtiTunesFind += new ImagePool.AlbumArtiTunesFindHandler(xImagePool_AlbumArtiTunesFind);
            xImagePool.AlbumArtWMPFind += new ImagePool.AlbumArtWMPFindHandler(xImagePool_AlbumArtWMPFind);
            //入口初始化
            myWorkerDropInfo.DoWork += new DoWorkEventHandler(myWorkerDropInfo_DoWork);
            // Completion handlers run on the UI thread because the BackgroundWorker was created
            // there, so they may touch controls directly.
            myWorkerDropInfo.RunWorkerCompleted += new RunWorkerCompletedEventHandler(myWorkerDropInfo_RunWorkerCompleted);

            // myWorkerLunchCDUI does the player startup; it must be wired before RunWorkerAsync
            // below or DoWork would do nothing.
            myWorkerLunchCDUI.DoWork += new DoWorkEventHandler(myWorkerLunchCDUI_DoWork);
            myWorkerLunchCDUI.RunWorkerCompleted += new RunWorkerCompletedEventHandler(myWorkerLunchCDUI_RunWorkerCompleted);


            // Adds a rotation around (0, 0) by dRotateAngle as a new child of the group; each call
            // to this handler would add one more.
            DoRotateTransformGroup.Children.Add(new RotateTransform(dRotateAngle, 0, 0));

            // Scale factors are the window size over the design size; for example WindowsSize.Y
            // 300 and OriginalHeight 150 give 2.
            dCalculatedScaleFactorY = (WindowsSize.Y / OriginalHeight);
            dCalculatedScaleFactorX = (WindowsSize.X / OriginalWidth);


            // All transport controls stay hidden until the startup worker completes, so none can
            // be clicked before IRemotingClient exists.
            btn_Play.Visibility = System.Windows.Visibility.Hidden;
            btn_Next.Visibility = System.Windows.Visibility.Hidden;
            btn_Prev.Visibility = System.Windows.Visibility.Hidden;
            btn_Lunch.Visibility = System.Windows.Visibility.Hidden;
            canvasTime.Visibility = System.Windows.Visibility.Hidden;
            btn_Close.Visibility = System.Windows.Visibility.Hidden;
            canvasVolumeProgress.Visibility = System.Windows.Visibility.Hidden;

            // Must come after the DoWork and RunWorkerCompleted handlers above are attached.
            myWorkerLunchCDUI.RunWorkerAsync();

            // Resets the album art to an unrotated transform; CreatSbRotateCD replaces it again
            // when the spin storyboard is built.
            imgAlbumArt.RenderTransform = new RotateTransform(0, 0, 0);


        }
        /// <summary>
        /// Called after DoWork returns, which is when the setup has been queued, not when it has
        /// run.
        /// </summary>
        private void myWorkerLunchCDUI_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            System.Threading.ThreadStart threadStart = delegate()
            {
                // In portal mode nothing is shown, so the controls hidden in MYmediaPlayer_Loaded
                // stay hidden.
                if (!bPortalMode )
                {
                    btn_Play.Visibility = System.Windows.Visibility.Visible;
                    btn_Next.Visibility = System.Windows.Visibility.Visible;
                    btn_Prev.Visibility = System.Windows.Visibility.Visible;
                    btn_Lunch.Visibility = System.Windows.Visibility.Visible;
                    canvasTime.Visibility = System.Windows.Visibility.Visible;
                    canvasVolumeProgress.Visibility = System.Windows.Visibility.Visible;
                    if (!bPortalMode)
                        btn_Close.Visibility = System.Windows.Visibility.Visible;
                    else
                        btn_Close.Visibility = System.Windows.Visibility.Hidden;
                }
            };
            // Queued at ApplicationIdle like the setup body in DoWork. The dispatcher runs items
            // of equal priority in the order they were queued, and the setup body was queued
            // first, so the controls appear only after setup has run.
            this.Dispatcher.BeginInvoke(threadStart, System.Windows.Threading.DispatcherPriority.ApplicationIdle, null);
        }

        /// <summary>
        /// Though it runs on a worker thread, it only queues its body to the UI dispatcher, so the
        /// whole setup runs on the UI thread when the application goes idle.
        /// </summary>
        private void myWorkerLunchCDUI_DoWork(object sender, DoWorkEventArgs e)
        {
            System.Threading.ThreadStart threadStart = delegate()
            {
                
                // Fills xCreatorAgent and IRemotingClient by reference and registers the
                // media-change callback; every later step here reads IRemotingClient.
                xMusicControl.MusicAgentInit(ref xCreatorAgent, ref IRemotingClient, wrapper_MediaChangeGotMsgEventFunction);
                // Queued at Background priority, which is lower than ApplicationIdle's body here,
                // so the progress refresh runs after the rest of this setup.
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background
            , new dlChangeTimeProgressDelegate(UpdateNowTimeProgress));
                // Set before InitSelectBar and TryLunchPlayer, so code that checks bInitReady sees
                // setup as done while these calls are still running.
                bInitReady = true;
                InitSelectBar();
                TryLunchPlayer();
                InitAllBtnImageStae();
            };

            this.Dispatcher.BeginInvoke(threadStart, System.Windows.Threading.DispatcherPriority.ApplicationIdle, null);
        }

        /// <summary>
        /// Tries the preferred player index, then the other one, counting failures in iTryPlayers.
        /// Trace: Read() returns 0, SettingSelectBarData(0) throws so the count is 1, then
        /// SettingSelectBarData(1) throws so it is 2 and bIsAllFailed becomes true. If either
        /// attempt succeeds the count goes back to 0.
        /// </summary>
        private void TryLunchPlayer()
        {
            iTryPlayers = 0;
            // With no client, nothing is tried and bIsAllFailed keeps its value.
            if (IRemotingClient != null)
            {
                if (IRemotingClient.Read() == 0)//先試itunes
                {
                    try
                    {
                        SettingSelectBarData(0);
                        iTryPlayers = 0;
                    }
                    catch (Exception )
                    {
                        iTryPlayers += 1;
                    }
                }
                else //先試wmp
                {
                    try
                    {
                        SettingSelectBarData(1);
                        iTryPlayers = 0;
                    }
                    catch (Exception )
                    {
                        iTryPlayers += 1;
                    }
                }

                // The second pass only runs after the first attempt threw, and it always tries the
                // index the first pass did not.
                if (iTryPlayers > 0)
                {
                    if (IRemotingClient.Read() == 0)//先試itunes
                    {
                        try
                        {
                            SettingSelectBarData(1);
                            iTryPlayers = 0;
                        }
                        catch
                        {
                            iTryPlayers += 1;
                        }
                    }
                    else //先試wmp
                    {
                        try
                        {
                            SettingSelectBarData(0);
                            iTryPlayers = 0;
                        }
                        catch
                        {
                            iTryPlayers += 1;
                        }
                    }
                }

                // Here bIsAllFailed is only ever set to true; nothing in this method clears it
                // after a later success.
                if (iTryPlayers == 2)
                {
                    bIsAllFailed = true;
                }
            }
        }

        /// <summary>
        /// Same choice of index as TryLunchPlayer but makes a single attempt, with no fallback, and
        /// does not touch bIsAllFailed.
        /// </summary>
        private void TryLunchPlayerForEditPlayer()
        {
            iTryPlayers = 0;
            if (IRemotingClient != null)
            {
                if (IRemotingClient.Read() == 0)//先試itunes
                {
                    try
                    {
                        SettingSelectBarDataForEditPlayList(0);
                        iTryPlayers = 0;
                    }
                    catch (Exception )
                    {
                        iTryPlayers += 1;
                    }
                }
                else //先試wmp
                {
                    try
                    {
                        SettingSelectBarDataForEditPlayList(1);
                        iTryPlayers = 0;
                    }
                    catch (Exception )
                    {
                        iTryPlayers += 1;
                    }
                }
            }
        }
        #endregion

        #region 圖片瀏覽動畫創建\修改大小\改變位置
        /// <summary>
        /// 創建CD動畫
        /// </summary>
        public void CreatSbRotateCD(double InTime)
        {
            // A single keyframe, so the angle runs from its base value to 359 over InTime seconds;
            // InTime 4 gives about 90 degrees per second.
            System.Windows.Media.Animation.DoubleAnimationUsingKeyFrames dAnimation_1 = new System.Windows.Media.Animation.DoubleAnimationUsingKeyFrames();
            System.Windows.Media.Animation.SplineDoubleKeyFrame dFrame_3 = new System.Windows.Media.Animation.SplineDoubleKeyFrame();
            // The album art's transform is replaced with a fresh RotateTransform each time this is
            // called.
            System.Windows.Media.RotateTransform RotateTransform = new System.Windows.Media.RotateTransform();
            imgAlbumArt.RenderTransform = RotateTransform;

            dAnimation_1.Duration = new Duration(TimeSpan.FromSeconds(InTime));
            dFrame_3.KeyTime = System.Windows.Media.Animation.KeyTime.FromTimeSpan(TimeSpan.FromSeconds(InTime));
            dFrame_3.Value = 359;

            dAnimation_1.KeyFrames.Add(dFrame_3);

            // The path expects RenderTransform to be a TransformGroup whose first child is a
            // RotateTransform. No Storyboard.SetTarget call is made here, so the target is
            // whichever element the storyboard is begun on.
            Storyboard.SetTargetProperty(dAnimation_1, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[0].(RotateTransform.Angle)"));
            // Forever repeats each cycle from the start, so the art keeps spinning until the
            // storyboard is stopped.
            sbRotateCD.RepeatBehavior = RepeatBehavior.Forever;
            // Each call appends another animation to sbRotateCD rather than replacing the old one.
            sbRotateCD.Children.Add(dAnimation_1);
        }
        #endregion

        #region 拉伸縮放拖曳鈕（MusicSelectControl) 滑鼠按鈕事件

        //指標移入時間進度條
        private void TimeHander_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only the left button starts a drag; the move handlers check bDragTime before
            // seeking.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                bDragTime = true;
            }
        }

        #endregion

        #region 拉伸縮放拖曳鈕iTunesMusicControl 滑鼠按鈕事件

        /// <summary>
        /// Ends a seek drag: the position picked during the drag, dTagTime, is applied here and not
        /// on each move.
        /// </summary>
        private void canvasTime_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (!bCurrentAlbumHadBeenDeleted)
                {
                    // After seeking, Play or Pause is called again to match the state reported
                    // now, so playback keeps going if it was playing and stays paused otherwise.
                    IRemotingClient.SetWMPCurrentPostion(dTagTime);
                    if (IRemotingClient.sCurrentPlayState() == "Playing")
                    {
                        IRemotingClient.Play();
                    }
                    else
                    {
                        IRemotingClient.Pause();
                    }
                }

                // Runs even when the album was deleted, so the handle visuals and drag flags are
                // always reset.
                HiddenBtnTimeStart();
                BtnTimeHander("Normal");
                bDragTime = false;
                bDontMove = false;
                (sender as Canvas).ReleaseMouseCapture();
            }
            catch (Exception )
            {
                // The failure path still clears both flags and releases capture, so a failed seek
                // does not leave the bar stuck in drag mode.
                bDragTime = false;
                bDontMove = false;
                (sender as Canvas).ReleaseMouseCapture();
            }
        }
        // 當左鍵壓下，捕捉Capture

        private void canvasTime_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Capture is taken so the canvas keeps getting MouseMove and MouseUp while the pointer
            // is dragged off it.
            try
            {
                if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed && !bCurrentAlbumHadBeenDeleted)
                {
                    BtnTimeHander("Press");
                    (sender as Canvas).CaptureMouse();

                    // A null media name means nothing is loaded, so no seek is made.
                    if (IRemotingClient.sCurrentMediaName() != null && !bCurrentAlbumHadBeenDeleted)
                    {
                        // Seek time is the click fraction times the duration; X 50 on a canvas 200
                        // wide with a 240-second track gives 0.25 × 240 = 60 seconds.
                        double dSeekTime = ((e.GetPosition(canvasTime).X / canvasTime.Width) * IRemotingClient.dCurrentMediaDuration());
                        // Stored so MouseMove and MouseUp can keep or change the target position.
                        this.dTagTime = dSeekTime;
                        IRemotingClient.SetWMPCurrentPostion(dSeekTime);
                        // Stop then Start restarts the hide countdown, so the buttons stay visible
                        // while the user interacts.
                        this.dispatcherBtnHiddenTimer.Stop();
                        this.dispatcherBtnHiddenTimer.Start();
                        this.bHiddebButtonTimerStart = true;
                        this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background
                        , new dlChangeTimeProgressDelegate(UpdateNowTimeProgress));
                        bDragTime = true;
                        bDontMove = true;
                    }
                }
            }
            catch (Exception )
            {
            }
        }

        // 當滑鼠離開，鬆開Capture
        private void canvasTime_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the bar ends the drag; dTagTime keeps its last value.
            try
            {
                BtnTimeHander("Normal");
                (sender as Canvas).ReleaseMouseCapture();
                bDragTime = false;
            }
            catch (Exception )
            {
            }
        }

        // 當左鍵壓下MoveMouse，並且該components有被Capture
        private void canvasTime_MouseMove(object sender, MouseEventArgs e)
        {
            // While dragging only dTagTime and the visuals change; the player is not asked to seek
            // until canvasTime_MouseUp.
            try
            {
                // All three are needed: a drag in progress, loaded media that was not deleted, and
                // the left button still down.
                if (bDragTime && ( IRemotingClient.sCurrentMediaName()!=null && !bCurrentAlbumHadBeenDeleted ) &&
                    (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed))
                {
                    // Uses the same fraction-of-width formula as canvasTime_MouseDown; X beyond
                    // the canvas while captured gives times past the duration.
                    this.dTagTime = ((e.GetPosition(canvasTime).X / canvasTime.Width) * IRemotingClient.dCurrentMediaDuration());
                    HiddenBtnTimeStart();
                    double _dTotallTime = IRemotingClient.dCurrentMediaDuration();
                    double _dGetToWhereTag = dTagTime;
                    double dProgressRatio;
                    // Times of 0 or less, or not less than the total, leave the bar and handle
                    // where they were, so dragging past either end does not move them.
                    if (_dGetToWhereTag < _dTotallTime && _dGetToWhereTag > 0)
                    {
                        dProgressRatio = _dGetToWhereTag / _dTotallTime;
                        // The usable length excludes half the handle. TimePath 200 and a handle of
                        // 20 give 190, so the halfway point (ratio 0.5) gives a width of 95.
                        recProgress.Width = (TimePath.Width - (canvasTimeHander.Width / 2)) * dProgressRatio;
                        // Clamps the width so the bar never runs past the usable track length.
                        this.CheckrecProgressWidth();
                        // Centres the handle on the bar's right end by moving it back half its own
                        // width.
                        Canvas.SetLeft(canvasTimeHander, (Canvas.GetLeft(recProgress) + (recProgress.Width) - (canvasTimeHander.Width / 2)));
                    }
                    bDontMove = true;
                }
            }
            catch (Exception )
            {
            }
        }

        /// <summary>
        /// Caps recProgress at the track width minus half the handle; with TimePath 200 and handle
        /// 20, a width of 195 becomes 190.
        /// </summary>
        private void CheckrecProgressWidth()
        {
            try
            {
                // Skips the clamp if any of the three elements is null.
                if (recProgress != null && TimePath != null && canvasTimeHander!=null)
                {
                    if (recProgress.Width  > (TimePath.Width - (canvasTimeHander.Width / 2)))
                    {
                        recProgress.Width = TimePath.Width - (canvasTimeHander.Width / 2);
                    }
                }
            }
            catch (Exception ) { }
        }
        private void canvasBtn_Vol_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }

#endregion

#region 拉伸縮放拖曳鈕 (MusicControl使用) 滑鼠按鈕事件
        // Canvas 的Windows path 音量測試按鈕

        private void canvasVolumeProgress_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Starts a volume drag on the background canvas; the move and up handlers set the
            // volume only while bDragVolume is true.
            try
            {
                if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
                {
                    BtnVol("Press");
                    (sender as Canvas).CaptureMouse();
                    bDragVolume = true;
                    bDontMove = true;
                }
            }
            catch (Exception )
            {
            }
        }

        /// <summary>
        /// Sets the final volume from where the button was released, then ends the drag.
        /// </summary>
        private void canvasVolumeProgress_MouseUp(object sender, MouseButtonEventArgs e)
        {

            try
            {
                if (bDragVolume)
                {
                    (sender as Canvas).ReleaseMouseCapture();
                    // Volume is the X fraction times 100, truncated by the int cast; X 37.5 on a
                    // width of 50 gives 75. There is no clamp here, so a release left of or past
                    // the canvas while captured gives values below 0 or above 100.
                    int Volume = (int)(((e.GetPosition(canvasVolumeProgress).X / canvasVolumeProgress.Width)) * 100);
                    IRemotingClient.SetWMPCurrentVolume(Volume);
                    HiddenBtnTimeStart();
                    bDragVolume = false;
                    bDontMove = false;

                    // Album info is saved unless there are two or more clients and portal mode is
                    // on.
                    if (iIRemotingClientCount < 2)
                    {
                        BeginSaveAlbumInfoThread();
                    }
                    else
                    {//Portal 模式
                        if (!bPortalMode)
                        {
                            BeginSaveAlbumInfoThread();
                        }
                    }
                }
            }
            catch (Exception )
            {
            }
        }

        /// <summary>
        /// Sends the volume on every move during a drag, not only on release.
        /// </summary>
        private void canvasVolumeProgress_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // Only a drag started by canvasVolumeProgress_MouseDown or
                // RecVol_MouseLeftButtonDown gets past this check.
                if (bDragVolume)
                {
                    int Volume = (int)(((e.GetPosition(canvasVolumeProgress).X / canvasVolumeProgress.Width)) * 100);
                    IRemotingClient.SetWMPCurrentVolume(Volume);
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background
                        , new dlChangeTimeProgressDelegate(UpdateNowTimeProgress));
                    // Restarting the hide timer keeps the controls shown while the volume is being
                    // dragged.
                    this.dispatcherBtnHiddenTimer.Stop();
                    this.dispatcherBtnHiddenTimer.Start();
                    this.bHiddebButtonTimerStart = true;
                    bDontMove = true;
                }
            }
            catch (Exception )
            {
            }
        }

        /// <summary>
        /// Leaving the canvas ends the volume drag, so a move after re-entry does nothing until the
        /// button is pressed again.
        /// </summary>
        private void canvasVolumeProgress_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                (sender as Canvas).ReleaseMouseCapture();
                bDragVolume = false;
            }
            catch (Exception )
            {
            }
        }

        //Rectangle RecTimeHandler

        private void RecTimeHandler_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The seek handle can only be grabbed when a media item is loaded.
            try
            {
                if (IRemotingClient.sCurrentMediaName() != null) 
                {
                    (sender as Rectangle).CaptureMouse();
                    bDragTime = true;
                    bDontMove = true;
                }
            }
            catch (Exception )
            {
            }
        }

        /// <summary>
        /// Clears both drag flags even when no capture was taken, so leaving always ends the handle
        /// drag.
        /// </summary>
        private void RecTimeHandler_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                // Capture is only released when the guard that took it in
                // RecTimeHandler_MouseLeftButtonDown would also have passed.
                if (bDragTime && IRemotingClient.sCurrentMediaName()!=null)
                {
                    (sender as Rectangle).ReleaseMouseCapture();
                }
                bDragTime = false;
                bDontMove = false;
            }
            catch (Exception )
            {
            }
        }

        /// <summary>
        /// Unlike canvasTime_MouseMove, this seeks the player on every move instead of waiting for
        /// the button's release.
        /// </summary>
        private void RecTimeHandler_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (bDragTime && (IRemotingClient.sCurrentMediaName()!=null && !bCurrentAlbumHadBeenDeleted) && e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
                {
                    // Position is measured against canvasTime, not the handle rectangle, so the
                    // fraction covers the whole track.
                    IRemotingClient.SetWMPCurrentPostion((e.GetPosition(canvasTime).X / canvasTime.Width) * IRemotingClient.dCurrentMediaDuration());

                    // Restarting the hide countdown keeps the controls up while the handle moves.
                    this.dispatcherBtnHiddenTimer.Stop();
                    this.dispatcherBtnHiddenTimer.Start();
                    this.bHiddebButtonTimerStart = true;
                    bDontMove = true;
                }
            }
            catch (Exception )
            {
            }
        }

        /// <summary>
        /// Casts to UIElement rather than Rectangle, so any element sender can release its capture
        /// here.
        /// </summary>
        private void RecTimeHandler_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Same guard as RecTimeHandler_MouseLeave before releasing capture.
                if (bDragTime && IRemotingClient.sCurrentMediaName() != null)
                {
                    (sender as UIElement).ReleaseMouseCapture();
                }
                // Both flags are cleared whatever the guard decides, which ends the drag and lets
                // the panel move again.
                bDragTime = false;
                bDontMove = false;
            }
            catch (Exception )
            {
            }
        }

        //RecVol_Vol
        private void RecVol_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The flag is set before capture, so a MouseMove raised once capture is taken already
            // sees the drag as started.
            try
            {
                bDragVolume = true;
                (sender as Rectangle).CaptureMouse();
                bDontMove = true;
            }
            catch (Exception )
            {
            }
        }
        private void RecVol_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // Only a drag that started on RecVol, with the left button still down, sets the
                // volume.
                if (bDragVolume && e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
                {
                    // Same X-to-volume mapping as canvasVolumeProgress, measured on that canvas
                    // even though the sender is RecVol.
                    int Volume = (int)(((e.GetPosition(canvasVolumeProgress).X / canvasVolumeProgress.Width)) * 100);
                    IRemotingClient.SetWMPCurrentVolume(Volume);

                    // Restarting the hide timer keeps the controls visible during the volume drag.
                    this.dispatcherBtnHiddenTimer.Stop();
                    this.dispatcherBtnHiddenTimer.Start();
                    this.bHiddebButtonTimerStart = true;
                    bDontMove = true;
                }
            }
            catch (Exception )
            {
            }
        }
        /// <summary>
        /// Ends the volume drag on leaving, then resets the button look only if the pointer really
        /// left RecVol.
        /// </summary>
        private void RecVol_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                // Cleared first so a move that arrives during the rest of this handler sets no
                // volume.
                bDragVolume = false;
                if (!RecVol.IsMouseOver)
                {
                    BtnVol("Normal");
                }
                (sender as Rectangle).ReleaseMouseCapture();
                bDontMove = false;
            }
            catch (Exception )
            {
            }
        } 
        /// <summary>
        /// Ending a RecVol drag does not set the volume again; the last MouseMove value stays in
        /// force.
        /// </summary>
        private void RecVol_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The visual reset comes first, so the button looks normal even if a later step
                // fails.
                BtnVol("Normal");
                bDragVolume = false;
                (sender as Rectangle).ReleaseMouseCapture();
                bDontMove = false;
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region 按鈕 Image初始化 BtnImageChange
        /// <summary>
        /// Puts every button back to its normal look and syncs the play or pause glyph with the
        /// player; called at the end of startup.
        /// </summary>
        public void InitAllBtnImageStae() 
        {
            try
            {
                // Play state can only be read once IRemotingClient exists, so that step is skipped
                // before startup.
                if (IRemotingClient != null)
                {
                    UpdatePlayButton(IRemotingClient.sCurrentPlayState());
                }
                
                // Each Btn* method catches its own exceptions, so one failing reset does not stop
                // the ones after it.
                BtnTimeHander("Normal");
                BtnPlay("Normal");
                BtnPrev("Normal");
                BtnNext("Normal");
                BtnLunch("Normal");
                BtnVol("Normal");
                BtnClose("Normal");
            }
            catch (Exception )
            {
            }
        }
        // Btn:播放
        private void BtnPlay(string state)
        {
            // The hover and press images overlay the base button; an unknown state string leaves
            // them as they are.
            try
            {
                // Press shows both overlays, so the press image sits on top of the hover image.
                switch (state)
                {
                    case "Normal":
                        btn_Play_Hover.Visibility = System.Windows.Visibility.Hidden;
                        btn_Play_Press.Visibility = System.Windows.Visibility.Hidden;
                        break;
                    case "Hover":
                        btn_Play_Hover.Visibility = System.Windows.Visibility.Visible;
                        btn_Play_Press.Visibility = System.Windows.Visibility.Hidden;
                        break;
                    case "Press":
                        btn_Play_Hover.Visibility = System.Windows.Visibility.Visible;
                        btn_Play_Press.Visibility = System.Windows.Visibility.Visible;
                        break;
                }
            }
            catch (Exception)
            {
            }
        }

        // Btn:下一首
        private void BtnNext(string state)
        {
            // Same three-state overlay scheme as BtnPlay, for the next-track images.
            try
            {
                switch (state)
                {
                    case "Normal":
                        btn_Next_Hover.Visibility = System.Windows.Visibility.Hidden;
                        btn_Next_Press.Visibility = System.Windows.Visibility.Hidden;
                        break;
                    case "Hover":
                        btn_Next_Hover.Visibility = System.Windows.Visibility.Visible;
                        btn_Next_Press.Visibility = System.Windows.Visibility.Hidden;
                        break;
                    case "Press":
                        btn_Next_Hover.Visibility = System.Windows.Visibility.Visible;
                        btn_Next_Press.Visibility = System.Windows.Visibility.Visible;
                        break;
                }
            }
            catch (Exception )
            {
            }
        }
        // Btn:上一首

        private void BtnPrev(string state)
        {
            // Same overlay scheme as BtnPlay, for the previous-track images.
            try
            {
                switch (state)
                {
                    case "Normal":
                        btn_Prev_Hover.Visibility = System.Windows.Visibility.Hidden;
                        btn_Prev_Press.Visibility = System.Windows.Visibility.Hidden;
                        break;
                    case "Hover":
                        btn_Prev_Hover.Visibility = System.Windows.Visibility.Visible;
                        btn_Prev_Press.Visibility = System.Windows.Visibility.Hidden;
                        break;
                    case "Press":
                        btn_Prev_Hover.Visibility = System.Windows.Visibility.Visible;
                        btn_Prev_Press.Visibility = System.Windows.Visibility.Visible;
                        break;
                }
            }
            catch (Exception )
            {
            }
        }
        // Btn:載入清單
        private void BtnLunch(string state) 
        {
            // Same overlay scheme as BtnPlay, for the btnLunch images.
            try
            {
                switch (state)
                {
                    case "Normal":
                        btnLunch_Hover.Visibility = System.Windows.Visibility.Hidden;
                        btnLunch_Press.Visibility = System.Windows.Visibility.Hidden;
                        break;
                    case "Hover":
                        btnLunch_Hover.Visibility = System.Windows.Visibility.Visible;
                        btnLunch_Press.Visibility = System.Windows.Visibility.Hidden;
                        break;
                    case "Press":
                        btnLunch_Hover.Visibility = System.Windows.Visibility.Visible;
                        btnLunch_Press.Visibility = System.Windows.Visibility.Visible;
                        break;
                }
            }
            catch (Exception )
            {
            }
        }

        // Btn:控制時間Handle
        private void BtnTimeHander(string state)
        {
            // Here the base TimeHander_Normal image is part of every state; Hover and Press add
            // layers on top of it.
            try
            {
                switch (state)
                {
                    case "Normal":
                        TimeHander_Normal.Visibility = System.Windows.Visibility.Visible;
                        TimeHander_Hover.Visibility = System.Windows.Visibility.Hidden;
                        TimeHander_Press.Visibility = System.Windows.Visibility.Hidden;
                        break;
                    case "Hover":
                        TimeHander_Normal.Visibility = System.Windows.Visibility.Visible;
                        TimeHander_Hover.Visibility = System.Windows.Visibility.Visible;
                        TimeHander_Press.Visibility = System.Windows.Visibility.Hidden;
                        break;
                    case "Press":
                        TimeHander_Normal.Visibility = System.Windows.Visibility.Visible;
                        TimeHander_Hover.Visibility = System.Windows.Visibility.Visible;
                        TimeHander_Press.Visibility = System.Windows.Visibility.Visible;
                        break;
                }
            }
            catch (Exception )
            {
            }
        }
        /// <summary>
        /// Changes the fill colour instead of switching images; alpha stays at 230 in all three
        /// states and only the RGB part changes.
        /// </summary>
        private void BtnClose(string state)
        {
            try
            {
                switch (state)
                {
                    case "Normal":
                        pathBtnClose.Fill = new SolidColorBrush(Color.FromArgb(230, 35, 31, 32));
                        break;
                    case "Hover":
                        pathBtnClose.Fill = new SolidColorBrush(Color.FromArgb(230, 191, 32, 38));
                        break;
                    case "Press":
                        pathBtnClose.Fill = new SolidColorBrush(Color.FromArgb(230, 122, 19, 21));
                        break;
                }
            }
            catch (Exception )
            {
            }
        }
        /// <summary>
        /// Here the element named Press is visible in Normal and Hover and hidden in Press, the
        /// reverse of the other buttons' press layers.
        /// </summary>
        private void BtnVol (string state)
        {
            try
            {
                switch (state)
                {
                    case "Normal":
                        canvasBtn_Vol_Hover.Visibility = System.Windows.Visibility.Hidden;
                        canvasBtn_Vol_Press.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case "Hover":
                        canvasBtn_Vol_Hover.Visibility = System.Windows.Visibility.Visible;
                        canvasBtn_Vol_Press.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case "Press":
                        canvasBtn_Vol_Hover.Visibility = System.Windows.Visibility.Visible;
                        canvasBtn_Vol_Press.Visibility = System.Windows.Visibility.Hidden;
                        break;
                }
            }
            catch (Exception )
            {
            }
        }
        #endregion

        #region 按鈕動態控制
        //TimeHander_MouseLeave 時間握把滑鼠移開

        private void TimeHander_MouseLeave(object sender, MouseEventArgs e)
        {
            // Resets the handle look whether or not a drag is in progress.
            try
            {
                BtnTimeHander("Normal");
            }
            catch (Exception )
            {
            }
        }

        //TimeHander_MouseLeftButtonDown 時間握把滑鼠壓下
        private void TimeHander_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Shows the pressed look only; the drag itself starts in the canvas and rectangle
            // handlers.
            try
            {
                BtnTimeHander("Press");
            }
            catch (Exception )
            {
            }
        }

        // Btn:播放按下拉起\離開\移入事件
        private void btn_Play_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // bCanDoMouseUpFunction records that the press began on a button; the MouseUp handlers
            // need it before they act.
            try
            {
                bCanDoMouseUpFunction = true;
                BtnPlay("Press");
            }
            catch (Exception )
            {
            }
        }
        /// <summary>
        /// Leaving drops straight to Normal, even if the button is still held down.
        /// </summary>
        private void btn_Play_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                BtnPlay("Normal");
            }
            catch (Exception )
            {
            }
        }
        private void btn_Play_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                BtnPlay("Hover");
            }
            catch (Exception )
            {
            }
        }
        // Btn:下一首按下\拉起\離開\移入事件

        private void btn_Next_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Same pattern as the play button: set the flag, then show the pressed look.
            try
            {
                bCanDoMouseUpFunction = true;
                BtnNext("Press");
            }
            catch (Exception )
            {
            }
        }
        private void btn_Next_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                BtnNext("Normal");
            }
            catch (Exception )
            {
            }
        }

        private void btn_Next_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                BtnNext("Hover");
            }
            catch (Exception )
            {
            }
        }

        // Btn:上一首按下\拉起\離開\移入事件

        private void btn_Prev_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The flag set here allows btn_Prev_MouseUp to change track.
            try
            {
                bCanDoMouseUpFunction = true;
                BtnPrev("Press");
            }
            catch (Exception )
            {
            }
        }

        private void btn_Prev_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                BtnPrev("Hover");
            }
            catch (Exception )
            {
            }
        }

        private void btn_Prev_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                BtnPrev("Normal");
            }
            catch (Exception )
            {
            }
        }

        //Btn:載入清單 \移入\移出\按下事件
        private void btnLunch_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Also restarts the hide timer so the controls stay up after this press.
            try
            {
                bCanDoMouseUpFunction = true;
                BtnLunch("Press");
                this.HiddenBtnTimeStart();
            }
            catch (Exception )
            {
            }
        }

        private void btnLunch_MouseLeave(object sender, MouseEventArgs e)
        {
            BtnLunch("Normal");
        }

        private void btnLunch_MouseEnter(object sender, MouseEventArgs e)
        {
            BtnLunch("Hover");
        }
        /// <summary>
        /// Only the look changes on press; volume drags start in canvasVolumeProgress_MouseDown and
        /// RecVol_MouseLeftButtonDown.
        /// </summary>
        private void canvasBtn_Vol_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            BtnVol("Press");
        }
        private void canvasBtn_Vol_MouseLeave(object sender, MouseEventArgs e)
        {
        }
        private void canvasBtn_Vol_MouseEnter(object sender, MouseEventArgs e)
        {
            BtnVol("Hover");
        }

        /// <summary>
        /// Only the look changes here; btn_Close_MouseDown sets bCanDoMouseUpFunction.
        /// </summary>
        private void btn_Close_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            BtnClose("Press");
        }

        private void btn_Close_MouseLeave(object sender, MouseEventArgs e)
        {
            BtnClose("Normal");
        }

        private void btn_Close_MouseEnter(object sender, MouseEventArgs e)
        {
            BtnClose("Hover");

        }
        #endregion

        #region 上下首播函數
        //MouseUP結束時，才在做，以避免物件不存在
        
        private void btn_Prev_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // bAllowChange blocks repeat clicks: it is cleared at the start and
            // dispatcherAlowChangeTimer is started to reopen it, as nothing here sets it back to
            // true.
            try
            {
                if (bAllowChange)
                {
                    bAllowChange = false;
                    //滑鼠位在btn下就呈現focus UI
                    if (((System.Windows.Controls.Canvas)sender).IsMouseOver)
                    {
                        this.BtnPrev("Hover");
                    }
                    else
                    {
                        this.BtnPrev("Normal");
                    }

                    // The state is read before Previous so the state from before the skip decides
                    // whether the new track plays or pauses.
                    string PlayState = IRemotingClient.sCurrentPlayState();
                    // A press must have begun on a button, and the current album must not have
                    // been deleted.
                    if (bCanDoMouseUpFunction && !bCurrentAlbumHadBeenDeleted)
                    {
                        HiddenBtnTimeStart();
                        IRemotingClient.Previous();
                        // Resets dCDStart to 0 for the new track.
                        dCDStart = 0;
                        // When not playing, the art, name and text are refreshed here, then Pause
                        // keeps the new track stopped.
                        if (PlayState != "Playing")
                        {
                            ChangeAlbumArtImage(IRemotingClient.sCurrentMediaAlbumArtURL());
                            ChangeName(IRemotingClient.sCurrentMediaInfo());
                            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background
                        , new dlChangeTextBoxDelegate(ChangeTextBoxText), IRemotingClient.sCurrentMediaInfo());
                            IRemotingClient.Pause();
                        }
                        else
                        {
                            // When it was playing, Play keeps the new track going.
                            IRemotingClient.Play();

                        }
                    }
                    // Started only once per accepted click, so the lock lasts one timer period.
                    dispatcherAlowChangeTimer.Start();
                }
            }
            catch (Exception )
            {
                // A failed change must not leave the button locked.
                dispatcherAlowChangeTimer.Start();
            }
        }

        #endregion
    }
}
