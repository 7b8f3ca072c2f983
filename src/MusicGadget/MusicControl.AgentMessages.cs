/*
 * Handles messages from the remoting link to the music player and turns them into UI work on the
 * WPF dispatcher: media, player, playlist and play-state changes, and albums dragged into or out
 * of the select bar. Play-state strings drive the album animation: "Playing" sends the albums back
 * and starts the progress and song-text timers, "Paused" brings them forward, and any other state
 * starts a polling timer that re-enters the same handler. Album and player settings are written to
 * XML on a worker thread under SaveMutex and read back to rebuild album positions. Almost every
 * method returns at once until bInitReady is set, and swallows its own exceptions. Taps, gestures
 * and drag events feed a scattered-mode flag that is sent asynchronously to ScatteredMode
 * subscribers.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Threading;
using System.ComponentModel;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Xml.Serialization;
using System.IO;
using System.Diagnostics;
using System.Media;
using System.Windows.Media.Media3D;
using System.Windows.Media.Effects;
using MTGesture;
using System.Windows.Threading;
using AlbumControlLibrary;
using MusicSelectBarControl;

namespace MusicGadget
{
    public partial class MusicControl : UserControl
    {
        /// <summary>
        /// Entry point for remoting messages, which can arrive off the UI thread, so each case only
        /// queues work with Dispatcher.BeginInvoke. The meaning of sender depends on msg: a bool
        /// for ChangeMedia and DoPlayStateChange, and an album GUID string for the two drag
        /// messages. Messages that arrive before bInitReady are dropped, not queued. Player state
        /// such as the current media info is read here when the message arrives, not when the
        /// queued call runs.
        /// </summary>
        private void wrapper_MediaChangeGotMsgEventFunction(object sender, object msg)
        {
            try
            {
                if (bInitReady)
                {
                    if ((Remoting.RemoteMsg)msg == Remoting.RemoteMsg.ChangeMedia)
                    {
                        // The bool in sender is passed through as MediaChangeFunction's second
                        // argument; a sender of any other type makes the cast throw, and the empty
                        // catch drops the message.
                        this.Dispatcher.BeginInvoke(new MediaChangeDelegate(MediaChangeFunction), IRemotingClient.sCurrentMediaInfo(), (bool)sender);
                    }
                    else if ((Remoting.RemoteMsg)msg == Remoting.RemoteMsg.DoPlayerChange)
                    {
                        this.Dispatcher.BeginInvoke(new PlayerChangeDelegate(PlayerChangeFunction), IRemotingClient.iCurrentPlayer());
                    }
                    else if ((Remoting.RemoteMsg)msg == Remoting.RemoteMsg.DoEditPlaylist)
                    {
                        this.Dispatcher.BeginInvoke(new EditPlaylistDelegate(DoEditPlaylistFunction));
                    }
                    else if ((Remoting.RemoteMsg)msg == Remoting.RemoteMsg.DoPlayStateChange)
                    {
                        this.Dispatcher.BeginInvoke(new PlayStateChangeDelegate(PlayStateChangeFunction), IRemotingClient.sCurrentPlayState());
                        // When sender is true, an album re-read is queued after the play-state
                        // update. Both calls use BeginInvoke at the default priority, so they run
                        // in the order they were queued.
                        if ((bool)sender)
                        {
                            this.Dispatcher.BeginInvoke(new ReReadAlbumOutDelegate(ReReadAlbumFunction));
                        }
                    }
                    else if ((Remoting.RemoteMsg)msg == Remoting.RemoteMsg.MovefromInToOut)
                    {
                        // MovefromInToOut goes to DoDragInFunction and MovefromOutToIn goes to
                        // DoDragOutFunction. The GUID in sender is what those methods match
                        // against each album's AlbumGUID.
                        this.Dispatcher.BeginInvoke(new AlbumDragInDelegate(DoDragInFunction), sender);
                    }
                    else if ((Remoting.RemoteMsg)msg == Remoting.RemoteMsg.MovefromOutToIn)
                    {
                        this.Dispatcher.BeginInvoke(new AlbumDragOutDelegate(DoDragOutFunction), sender);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        #region Check Unknow PlayState Chaged
        /// <summary>
        /// Polls the player while its state is unresolved. The timer is stopped only when the state
        /// is something other than "UnKnowState", and then PlayStateChangeFunction handles that
        /// state. If that state is neither "Playing" nor "Paused", for example "Stopped", the
        /// default case there starts this timer again, so polling goes on until the player reports
        /// one of those two states.
        /// </summary>
        private void dispatcherCheckUnknowPlayStateTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                if (IRemotingClient.sCurrentPlayState() != "UnKnowState")
                {
                    this.dispatcherCheckUnknowPlayStateTimer.Stop();
                    this.PlayStateChangeFunction(IRemotingClient.sCurrentPlayState());
                }
                DoEvents();
            }
            catch
            {
                // Failures in the poll are only logged, and only when a logger exists. The timer
                // keeps running, so the next tick tries again.
                if (this.UELogger != null)
                {
                    this.UELogger.WriteLine(System.DateTime.Now.ToString() + "[dispatcherCheckUnknowPlayStateTimer] error.");
                }
            }
        }
        #endregion

        #region PlayStateChangeFunction//3
        /// <summary>
        /// Applies a play-state string from the player to the control. "Playing" starts the
        /// progress and song-text timers, shows art and name, and sends the albums back. "Paused"
        /// stops those timers and may bring the albums forward. Any other string leaves the display
        /// as it is and starts the polling timer. The states are compared as exact, case-sensitive
        /// strings.
        /// </summary>
        private void PlayStateChangeFunction(string msg)
        {
            try
            {
                if (!bInitReady)//等外掛初始化完成之前,先讓外掛本身處理就好
                {
                    return;
                }

                // The unknown-state timer is stopped both before and after UpdatePlayButton, so it
                // stays stopped whatever that call does. Only the default case below starts it
                // again.
                dispatcherCheckUnknowPlayStateTimer.Stop();
                UpdatePlayButton(msg);
                dispatcherCheckUnknowPlayStateTimer.Stop();
                switch (msg)
                {
                    case "Playing"://播放中保持在前景
                        {
                            {

                                // Reaching "Playing" shows that the current album can be played,
                                // so the flag is cleared both here and on the remote side.
                                bIsAlbumCannotBePlayed = false;
                                IRemotingClient.SetIsAlbumCannotBePlayed(bIsAlbumCannotBePlayed);
                                tTmrTimeProgressUpdate.Start();
                                // bCDStart records that a "Playing" state was handled. The
                                // "Paused" case acts only while it is true, so a "Paused" with no
                                // "Playing" before it does nothing.
                                bCDStart = true;
                                bCDEnd = false;
                                bCDTimerStart = true;
                                // The name is filled in only when the text box is empty. A name
                                // already shown stays until ChangeName or ChangeTextBoxText
                                // replaces it.
                                if (songName.Text == string.Empty)
                                {
                                    var songInfo = IRemotingClient.sCurrentMediaInfo();
                                    if (songInfo != null)
                                    {
                                        this.ChangeName(songInfo);
                                    }
                                    else
                                    {
                                        songName.Text = string.Empty;

                                        // The text box update is queued at Background priority, so
                                        // it runs after the dispatcher work of higher priority
                                        // already waiting.
                                        this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new dlChangeTextBoxDelegate(ChangeTextBoxText), "");
                                    }
                                }

                                this.tmrSongText.Start();
                            }
                            ChangeAlbumArtImage(IRemotingClient.sCurrentMediaAlbumArtURL());
                            // iCurrentStatus is set and the power factors are reset before
                            // dispatcherTimer starts, so the AlbumFadeOut animation begins from
                            // the playing status with fresh factors.
                            iCurrentStatus = (int)AlbumipControlStatus.PlayerPlaying;
                            this.ResetAlbumPowerFactor();
                            this.dispatcherTimer.Start();
                            this.AlbumFadeOut();//專輯往後跑
                            bIsPlaybyBtnorHitCD = false;

                            // While playing, an open select bar is closed and scattered mode is
                            // worked out again, with neither a tap nor a drag-out.
                            if (selectBar.bIsVisible)
                            {
                                selectBar.Hidden();
                                DoScatteredModeEvent(false, false);
                            }
                            // Starts the auto-hide timer for the buttons. The player should now
                            // report "Playing", which HiddenBtnTimeStart needs before it arms the
                            // timer.
                            HiddenBtnTimeStart();
                            break;
                        }
                    case "Paused":
                        {
                            // A second "Paused" after the first does nothing, because bCDStart is
                            // cleared here and is set again only by "Playing".
                            if (bCDStart)
                            {
                                tTmrTimeProgressUpdate.Stop();
                                dispatcherBtnHiddenTimer.Stop();
                                bHiddebButtonTimerStart = false;
                                bCDEnd = true;
                                bCDStart = false;
                                tmrSongText.Stop();
                                // The albums come forward only when the time handle is not being
                                // dragged, the albums are not already in front, and iPlayerStatus
                                // already says PlayerPause. Tap_Operation sets that value when the
                                // user sends the albums forward, so a pause reported by the player
                                // while iPlayerStatus is PlayerPlaying leaves the albums where
                                // they are.
                                if (!bDragTime && !bAlbumIsFadIn && iPlayerStatus == (int)AlbumipControlStatus.PlayerPause)
                                {
                                    iCurrentStatus = (int)AlbumipControlStatus.PlayerPause;
                                    ResetAlbumPowerFactor();
                                    // The first time in portal mode, the pause status is recorded
                                    // but no fade-in is run.
                                    if (!bIsFirstTimeInPortal)
                                    {
                                        dispatcherTimer.Start();
                                        AlbumFadeIn();//專輯往前回前面
                                    }
                                }
                            }
                        }
                        break;
                    default:
                        {
                            // Any state string other than the two above, including "UnKnowState",
                            // starts the poll. Its tick calls this method again with the state the
                            // player reports at that moment.
                            dispatcherCheckUnknowPlayStateTimer.Start();
                        }
                        break;
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion


        /// <summary>
        /// Brings the album list and the display back into line with the player after a re-read.
        /// The album array is built if it does not exist yet, the select bar is refilled, and then
        /// the current track's art and name are shown. If the player reports no media name, a
        /// placeholder disc is shown and the album is marked as not playable.
        /// </summary>
        private void ChangePlayerImageAndSongText()
        {
            try
            {
                if (!bInitReady)
                {
                    return;
                }

                bIsPlaylistAlbumSet = false;
                //復位時間
                Canvas.SetLeft(canvasTimeHander, Canvas.GetLeft(recProgress) + recProgress.Width - canvasTimeHander.Width / 2);

                // If the albums are in front, they are sent back before the album set is rebuilt.
                if (bAlbumIsFadIn)
                {
                    this.AlbumFadeOut();
                }
                // ResetMusicAlbum runs only when no album array exists yet. In both branches the
                // select bar is refilled and told how many albums are outside. bIsPlaylistAlbumSet
                // is set only when the array already existed.
                if (xMusicAlbum == null)
                {
                    ResetMusicAlbum();
                    SetSelectBarAlbum();
                    selectBar.iDragoutAlbumCount = iNumAlbumOutside;
                }
                else
                {
                    SetSelectBarAlbum();
                    selectBar.iDragoutAlbumCount = iNumAlbumOutside;
                    bIsPlaylistAlbumSet = true;
                }
                // The media name is asked for again in each test, so the two branches test the
                // player's state at that moment. Together they cover a null name, an empty name
                // and a non-empty name.
                if(IRemotingClient.sCurrentMediaName() != null && IRemotingClient.sCurrentMediaName() != string.Empty)
                {
                    ChangeAlbumArtImage(IRemotingClient.sCurrentMediaAlbumArtURL());
                    ChangeName(IRemotingClient.sCurrentMediaInfo());
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new dlChangeTextBoxDelegate(ChangeTextBoxText), IRemotingClient.sCurrentMediaInfo());
                }
                else if(IRemotingClient.sCurrentMediaName() == null || IRemotingClient.sCurrentMediaName() == string.Empty)
                {
                    // "cdrom.png" is the placeholder art that the album-art lookups below also
                    // treat as meaning no real art.
                    ChangeAlbumArtImage("cdrom.png");
                    bIsAlbumCannotBePlayed = true;
                    IRemotingClient.SetIsAlbumCannotBePlayed(bIsAlbumCannotBePlayed);
                    songName.Text = "";

                    this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new dlChangeTextBoxDelegate(ChangeTextBoxText), "");
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds the text that the song-name timer shows; it leaves songName.Text unchanged. The
        /// name is put after one space for each whole unit of RecTimeHandler's width, rounded up: a
        /// width of 120 gives 120 spaces and a width of 120.5 gives 121. iSongTextCount goes back
        /// to zero with the new text. A null name adds nothing after the spaces.
        /// </summary>
        private void ChangeName(string inName)
        {
            try
            {
                if (!bInitReady)
                {
                    return;
                }

                iSongTextCount = 0;
                sSongText = string.Empty;
                for (int i = 0; i < RecTimeHandler.Width; i++)
                {
                    sSongText += " ";
                }
                sSongText += inName;
            }
            catch (Exception)
            {
            }
        }

        #region Save Album info to xml
        /// <summary>
        /// Writes the album layout and the player settings for one player to XML. It runs on the
        /// thread from BeginSaveAlbumInfoThread, so Player arrives as a boxed int. SaveMutex lets
        /// only one save run at a time. bIsAlbumInfoSaveDone is false for as long as a save is
        /// running and becomes true only when both writes succeed.
        /// </summary>
        public void SaveAlbumInfo(object Player)
        {
            try
            {
                 if (!bInitReady)
                 {
                     return;
                 }
                bool tmp = true;
                // On the failure path the mutex is released in the catch block and tmp is set
                // false, so the release after the try is skipped. The mutex is released once on
                // each path.
                SaveMutex.WaitOne();
                try
                {
                    bIsAlbumInfoSaveDone = false;
                    Debug.WriteLine("Begin Save !!!!!! ");
                    AlbumXML albumSetting = new AlbumXML();//0:Wmp 1:Itunes 2:Nothing

                    lAlbumList.Clear();
                    // The stored IsAlbumOutside field takes the album's AlbumID, which holds the
                    // inside or outside value that DoDragInFunction and DoDragOutFunction assign.
                    for (int n = 0; n < xMusicAlbum.Length; n++)
                    {
                        xMine = new AlbumXML.AlbumSettingUnit();
                        xMine.PlaylistName = xMusicAlbum[n].AlbumInfo.AlbumText;
                        xMine.IsAlbumOutside = xMusicAlbum[n].AlbumInfo.AlbumID;
                        // Player 0 records each album by its GUID and zeroes the numeric IDs. Any
                        // other value records playlist, source, track database and track IDs and
                        // sets no GUID, so a reader must choose the identity by the same player
                        // value.
                        if ((int)Player == 0)
                        {
                            xMine.AlbumGUID = xMusicAlbum[n].AlbumInfo.AlbumGUID;
                            xMine.PlaylistID = 0;
                            xMine.SourceID = 0;
                            xMine.TrackdatabaseID = 0;
                            xMine.TrackID = 0;
                        }
                        else
                        {
                            xMine.AlbumGUID = null;
                            xMine.PlaylistID = xMusicAlbum[n].AlbumInfo.PlaylistID;
                            xMine.SourceID = xMusicAlbum[n].AlbumInfo.SourceID;
                            xMine.TrackdatabaseID = xMusicAlbum[n].AlbumInfo.TrackdatabaseID;
                            xMine.TrackID = xMusicAlbum[n].AlbumInfo.TrackID;
                        }
                        lAlbumList.Add(xMine);
                    }
                    albumSetting.WriteAlbumSetting(lAlbumList, (int)Player);

                    lPlayerSettingList.Clear();
                    PlayerSettingXML playerSetting = new PlayerSettingXML();
                    xPlayerSettingMine = new PlayerSettingXML.PlayerSettingUnit();
                    // Only one settings unit is written: the current speed and the volume the
                    // player reports at the time of the save.
                    xPlayerSettingMine.Speed = dCurrendSpeed;
                    xPlayerSettingMine.Volume = IRemotingClient.iCurrentVolume();
                    lPlayerSettingList.Add(xPlayerSettingMine);
                    playerSetting.WritePlayerSetting(lPlayerSettingList, (int)Player);

                    bIsAlbumInfoSaveDone = true;
                }
                catch
                {
                    SaveMutex.ReleaseMutex();

                    tmp = false;
                }
                if (tmp)
                {
                    SaveMutex.ReleaseMutex();
                }
                Debug.WriteLine("End Save !!!!!! ");
            }
            catch (Exception)
            {
            }
        }
        #endregion
        #region Read Album info to xml
        /// <summary>
        /// Reads the player settings and album list for the given player from XML, applies speed
        /// and volume, and rebuilds the albums. After the first run it also adds an
        /// AlbumArrayListUnit layout entry for each new playlist, or removes entries, until
        /// xAlbumSettingArray has exactly lPlayLists.Count entries. Errors at any step are
        /// swallowed, and later steps are skipped.
        /// </summary>
        public void ReadAlbumInfo(int Player)
        {
            try
            {
                PlayerSettingXML playerSetting = new PlayerSettingXML();
                lPlayerSettingList.Clear();
                // The lists are replaced by whatever the readers return, so the earlier Clear
                // calls only empty the old list objects.
                lPlayerSettingList = playerSetting.readPlayerSetting(Player);

                AlbumXML albumSetting = new AlbumXML();
                lAlbumList.Clear();
                lAlbumList = albumSetting.readAlbumSetting(Player);

                if (lPlayerSettingList.Count > 0)
                {
                    dCurrendSpeed = lPlayerSettingList[0].Speed;
                    // A stored speed above 100 falls back to 50. Lower values, including negative
                    // ones, are kept as they are.
                    if (dCurrendSpeed > 100)
                    {
                        dCurrendSpeed = 50.0;
                    }
                    selectBar.dDefaultSpeedValue = dCurrendSpeed;
                    IRemotingClient.GetConnectCount(ref iIRemotingClientCount);
                    iVolume = lPlayerSettingList[0].Volume;
                }

                // Inside albums are made visible again before the select bar is cleared and the
                // albums are reset, because an earlier fade-out may have hidden them.
                if (xMusicAlbum != null)
                {
                    for (int i = 0; i < xMusicAlbum.Length; i++)
                    {
                        if (xMusicAlbum[i] != null)
                        {
                            if (xMusicAlbum[i].AlbumInfo.AlbumID == (int)AlbumControlLibrary.AlbumValue.Inside)
                            {
                                xMusicAlbum[i].Visibility = System.Windows.Visibility.Visible;
                            }
                        }
                    }
                }
                selectBar.ClearBar();
                ResetMusicAlbum();

                if (!bIsFirstTime)
                {
                    double AlbumOutX = 0;
                    const double AlbumOutW = 450;
                    const double AlbumOutAngle = 260;
                    // Base is the angle step in degrees between the out positions of neighbouring
                    // albums. Portal mode uses the tighter 12-degree step.
                    double Base = 20.0; //角度限制

                    if (bPortalMode)
                    {
                        Base = 12.0;
                    }

                    Random xRandom = new Random();
                    // The layout is touched only when the counts differ, when a drop is pending,
                    // or when there are fewer layout entries than albums.
                    if (lAlbumList.Count != lPlayLists.Count || bGetDrop || xAlbumSettingArray.Count < xMusicAlbum.Length)
                    {
                        // New entries are added starting at the current count. xMusicAlbum is
                        // indexed with the same i, so it must have at least lPlayLists.Count
                        // albums; if not, the exception goes to the outer catch and the remaining
                        // entries are not added.
                        for (int i = xAlbumSettingArray.Count; i < lPlayLists.Count; i++)
                        {
                            AlbumArrayListUnit xAlbumArrayListUnit = new AlbumArrayListUnit();
                            xAlbumArrayListUnit.outX = 0;
                            xAlbumArrayListUnit.outY = 0;
                            xAlbumArrayListUnit.targetX = 0;
                            xAlbumArrayListUnit.targetY = 0;
                            if (bGetDrop)
                            {
                                // When the albums come from a drop, they start on a ring around
                                // the portal centre. The radius is 450 times a random value from
                                // 150 to 249, divided by 200, giving 337.5 to 560.25. The angle is
                                // 260 + i × Base degrees, turned into radians with the constant.
                                // For i = 0, sin(260°) is about -0.985 and cos(260°) is about
                                // -0.174, so the first album starts up and to the left of centre.
                                AlbumOutX = AlbumOutW * xRandom.Next(150, 250) / 200.0;
                                xAlbumArrayListUnit.outX = AlbumOutX * Math.Sin((AlbumOutAngle + i * Base) / 180 * 3.1415926) + Portal_Width / 2.0 - xMusicAlbum[i].Width / 2.0;
                                xAlbumArrayListUnit.outY = AlbumOutX * Math.Cos((AlbumOutAngle + i * Base) / 180 * 3.1415926) + Portal_Width / 2.0 - xMusicAlbum[i].Height / 2.0;
                            }
                            // The origin centres the album horizontally and puts its top three
                            // quarters of its height above the control's bottom edge. For example,
                            // a control 400 wide and an album 100 wide and high give originX 150
                            // and originY Height - 75.
                            xAlbumArrayListUnit.originX = this.Width / 2.0 - xMusicAlbum[i].Width / 2.0;
                            xAlbumArrayListUnit.originY = this.Height - xMusicAlbum[i].Height * 3.0 / 4.0;
                            xAlbumArrayListUnit.angle = 0;
                            xAlbumArrayListUnit.bIsAnimationDone = false;
                            xAlbumArrayListUnit.dPowerFactor = 1.0;
                            // The GUID links this layout entry to its album. DoDragOutFunction
                            // uses it to find the entry whose out position it changes.
                            xAlbumArrayListUnit.GUID = xMusicAlbum[i].AlbumInfo.AlbumGUID;
                            xAlbumSettingArray.Add(xAlbumArrayListUnit);
                        }

                        // Removes extra entries from the end. For example, 7 entries and 5
                        // playlists remove the element at index 5 twice, which leaves 5.
                        for (int i = xAlbumSettingArray.Count; i > lPlayLists.Count; i--)
                        {
                            if (xAlbumSettingArray.Count > lPlayLists.Count)
                            {
                                xAlbumSettingArray.Remove(xAlbumSettingArray[lPlayLists.Count]);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        /// <summary>
        /// Starts or stops the timer that hides the buttons. The timer runs only while the player
        /// reports "Playing", the control is not small and bHasOffSet is false. Otherwise it is
        /// stopped and the flag is cleared.
        /// </summary>
        private void HiddenBtnTimeStart()
        {
            try
            {
                if (!bInitReady)
                {
                    return;
                }

                if (IRemotingClient.sCurrentPlayState() != "Playing" || bIsSmall || bHasOffSet)
                {
                    dispatcherBtnHiddenTimer.Stop();
                    bHiddebButtonTimerStart = false;
                }
                else if (!bHasOffSet)
                {
                    // The timer is restarted only while the play button's path is visible. Stop
                    // and then Start gives it a full interval again, so each call delays the
                    // hiding.
                    if (pathPlay.Visibility == System.Windows.Visibility.Visible)//Button is visible
                    {
                        if (!bIsSmall)
                        {
                            dispatcherBtnHiddenTimer.Stop();
                            dispatcherBtnHiddenTimer.Start();
                            bHiddebButtonTimerStart = true;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void LayoutRoot_MouseUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Raised by DoScatteredModeEvent in portal mode. Each subscriber is called asynchronously
        /// with the new scattered-mode flag and the value 1.
        /// </summary>
        public event ScatteredEventHandler ScatteredMode;
        public void AddScatteredModeHandler(ScatteredEventHandler handler) 
        { 
            ScatteredMode += handler; 
        }

        #region goto next Song
        /// <summary>
        /// Skips to the next track, with bAllowChange as a gate: a second call while it is false
        /// does nothing. The flag is cleared only here, and dispatcherAlowChangeTimer is started on
        /// both the normal and the exception path. The skip itself also needs
        /// bCanDoMouseUpFunction, which the Up and Down gestures clear, and an album that has not
        /// been deleted.
        /// </summary>
        private void DoNextBtnFunction()
        {
            try
            {
                if (!bInitReady)
                {
                    return;
                }

                if (bAllowChange)
                {
                    bAllowChange = false;
                    // The state is read before Next, because the skip can change what the player
                    // reports. It decides whether the new track is left paused or keeps playing.
                    var tmpstr = IRemotingClient.sCurrentPlayState();
                    if (bCanDoMouseUpFunction && !bCurrentAlbumHadBeenDeleted)
                    {
                        HiddenBtnTimeStart();
                        IRemotingClient.Next();
                        dCDStart = 0;
                        // When not playing, the new track's art and name are shown and the player
                        // is paused again, so skipping while paused changes the track without
                        // starting it.
                        if (tmpstr != "Playing")
                        {
                            ChangeAlbumArtImage(IRemotingClient.sCurrentMediaAlbumArtURL());
                            ChangeName(IRemotingClient.sCurrentMediaInfo());
                            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new dlChangeTextBoxDelegate(ChangeTextBoxText), IRemotingClient.sCurrentMediaInfo());
                            IRemotingClient.Pause();
                        }
                        else
                        {
                            IRemotingClient.Play();
                        }
                    }
                    this.dispatcherAlowChangeTimer.Start();
                }
            }
            catch (Exception)
            {
                this.dispatcherAlowChangeTimer.Start();
            }
        }
        #endregion
        #region goto prev Song
        /// <summary>
        /// Goes back one track, with the same gate, state check and pause-or-play rule as
        /// DoNextBtnFunction, but calls Previous.
        /// </summary>
        private void DoPrevBtnFunction()
        {
            try
            {
                if (!bInitReady)
                {
                    return;
                }

                if (bAllowChange)
                {
                    bAllowChange = false;
                    var tmpstr = IRemotingClient.sCurrentPlayState();
                    if (bCanDoMouseUpFunction && !bCurrentAlbumHadBeenDeleted)
                    {
                        HiddenBtnTimeStart();
                        IRemotingClient.Previous();
                        dCDStart = 0;
                        if (tmpstr != "Playing")
                        {
                            ChangeAlbumArtImage(IRemotingClient.sCurrentMediaAlbumArtURL());
                            ChangeName(IRemotingClient.sCurrentMediaInfo());
                            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new dlChangeTextBoxDelegate(ChangeTextBoxText), IRemotingClient.sCurrentMediaInfo());
                            IRemotingClient.Pause();
                        }
                        else
                        {
                            IRemotingClient.Play();
                        }
                    }
                    this.dispatcherAlowChangeTimer.Start();
                }
            }
            catch (Exception)
            {
                this.dispatcherAlowChangeTimer.Start();
            }
        }
        #endregion

        /// <summary>
        /// Acts on ink gestures drawn on the album area when not everything has failed. A gesture
        /// is used only while no drag is running, and only the first recognition result is checked:
        /// right and left change the track, and up and down change the list. Each action is queued
        /// on the dispatcher. Mouse capture then ends and the button auto-hide is updated.
        /// </summary>
        private void MoveTargetInkCanvas_Gesture(object sender, InkCanvasGestureEventArgs e)
        {
            try
            {
                if (!bInitReady)
                {
                    return;
                }

                if (!bIsAllFailed)
                {
                    if (!bCanMove)
                    {
                        switch (e.GetGestureRecognitionResults()[0].ApplicationGesture)
                        {
                            case ApplicationGesture.Tap:
                                break;

                            case ApplicationGesture.Right://下一首
                                this.Dispatcher.BeginInvoke(new FunctionDelegate(DoNextBtnFunction));
                                break;
                            case ApplicationGesture.Left://上一首
                                this.Dispatcher.BeginInvoke(new FunctionDelegate(DoPrevBtnFunction));
                                break;
                            // Up and down clear bCanDoMouseUpFunction before the queued call runs,
                            // which also blocks the next and previous functions until the flag is
                            // set again. The list is changed only when there is at least one
                            // album.
                            case ApplicationGesture.Up://列表往上換
                                if (xMusicAlbum.Length != 0)
                                {
                                    this.Dispatcher.BeginInvoke(new FunctionDelegate(PrevList));
                                }
                                bCanDoMouseUpFunction = false;
                                break;
                            case ApplicationGesture.Down://列表往下換
                                bCanDoMouseUpFunction = false;
                                if (xMusicAlbum.Length != 0)
                                {
                                    this.Dispatcher.BeginInvoke(new FunctionDelegate(NextList));
                                }
                                break;
                            default: break;
                        }
                    }
                    // The drag state is cleared only when this element holds the mouse capture. In
                    // portal mode the capture is kept.
                    if ((sender as System.Windows.UIElement).IsMouseCaptured)
                    {
                        bMouseDown = false;
                        bCanMove = false;
                        if (bPortalMode == false)
                        {
                            (sender as System.Windows.UIElement).ReleaseMouseCapture();
                        }
                    }
                    HiddenBtnTimeStart();
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// When the pointer leaves, the shadow-end storyboard is played, the press and drag flags
        /// are cleared, and the capture is released outside portal mode. FindResource throws if the
        /// resource is missing, and the catch then skips the flag reset.
        /// </summary>
        private void MoveTarget_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                if (!bInitReady)
                {
                    return;
                }
                Storyboard sbStoryboard = this.FindResource("CDShadDoswEnd") as Storyboard;
                sbStoryboard.Begin();

                bMouseDown = false;
                bCanMove = false;

                if ((sender as System.Windows.UIElement).IsMouseCaptured)
                {
                    if (bPortalMode == false)
                    {
                        (sender as System.Windows.UIElement).ReleaseMouseCapture();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs SaveAlbumInfo on a new thread for the current player. lAlbumList is cleared here,
        /// before the thread starts and fills it. If the thread cannot be created, SaveThread stays
        /// null and the Start call throws into the outer catch.
        /// </summary>
        private void BeginSaveAlbumInfoThread()
        {
            try
            {
                if (!bInitReady)
                {
                    return;
                }
                lAlbumList.Clear();
                SaveThread = null;
                try
                {
                    SaveThread = new Thread(new ParameterizedThreadStart(SaveAlbumInfo));
                }
                catch (Exception)
                {
                }
                SaveThread.Start(iNowPlayer);
            }
            catch (Exception)
            {
            }

        }
        /// <summary>
        /// Shows the play, next, previous and launch buttons and the time and volume panels, and
        /// records the shown-buttons mode. The close button is shown only when the control can be
        /// minimized.
        /// </summary>
        private void VisibleBtn()
        {
            try
            {
                if (!bInitReady)
                {
                    return;
                }
                xButtonState = ButtonState.ShowBtnMode;
                btn_Play.Visibility = System.Windows.Visibility.Visible;
                btn_Next.Visibility = System.Windows.Visibility.Visible;
                btn_Prev.Visibility = System.Windows.Visibility.Visible;
                btn_Lunch.Visibility = System.Windows.Visibility.Visible;
                canvasTime.Visibility = System.Windows.Visibility.Visible;
                canvasVolumeProgress.Visibility = System.Windows.Visibility.Visible;
                if (bCanMinimize)
                {
                    btn_Close.Visibility = System.Windows.Visibility.Visible;
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// 解決AlbumFadeOut跑的過程中視窗縮小造成AlbumFadeOut沒跑完的情況
        /// </summary>
        private void CheckAlbumFadeOutAndHidden()
        {
            try
            {
                if (!bInitReady)
                {
                    return;
                }
                // Runs only when the albums are not in front. It compares doubles with ==, so only
                // an album whose left and top equal these values exactly is hidden.
                if (!bAlbumIsFadIn)
                {
                    if (xMusicAlbum != null)
                    {
                        if (CD != null)
                        {
                            for (int i = 0; i < xMusicAlbum.Length; i++)
                            {
                                if (xMusicAlbum != null)
                                {
                                    if (xMusicAlbum[i] != null)
                                    {
                                        if (Canvas.GetLeft(xMusicAlbum[i]) == CD.Width / 2.0 && Canvas.GetTop(xMusicAlbum[i]) == CD.Height - xMusicAlbum[i].Height * 3.0 / 4.0)
                                        {
                                            xMusicAlbum[i].Visibility = System.Windows.Visibility.Hidden;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Handles a tap on the control. It shows the buttons and restarts their auto-hide timer,
        /// and toggles the albums: albums in front go back with a playing status, albums behind
        /// come forward with a pause status. It also restores the control to full size if it was
        /// small. Scattered mode is then worked out again as a tap.
        /// </summary>
        public void Tap_Operation()
        {
            try
            {
                if (!bInitReady)
                {
                    return;
                }

                // The flag is cleared first, so the fade-in branch below never skips AlbumFadeIn
                // within a tap.
                bIsFirstTimeInPortal = false;
                if (!bIsAllFailed && this.AllowDrop)
                {
                    if (!bHasOffSet)
                    {
                        dispatcherBtnHiddenTimer.Stop();
                        dispatcherBtnHiddenTimer.Start();
                        bHiddebButtonTimerStart = true;
                        VisibleBtn();
                    }
                    HiddenBtnTimeStart();

                    if (!bHasOffSet)
                    {
                        if (!bCanMove)
                        {
                            if (!bIsSmall)
                            {
                                // The toggle needs bCanAlbumFadeIn and clears it, so a second tap
                                // does not toggle until something else sets it again. The select
                                // bar is closed first.
                                if (bCanAlbumFadeIn && selectBar != null)
                                {
                                    selectBar.Hidden();
                                    bCanAlbumFadeIn = false;
                                    if (bAlbumIsFadIn)
                                    {
                                        //回到專輯前面,回到播放中狀態
                                        iPlayerStatus = (int)AlbumipControlStatus.PlayerPlaying;
                                        iCurrentStatus = (int)AlbumipControlStatus.PlayerPlaying;
                                        ResetAlbumPowerFactor();
                                        dispatcherTimer.Start();
                                        this.AlbumFadeOut();//專輯往後跑
                                    }
                                    else if (!bAlbumIsFadIn)
                                    {
                                        //跑到專輯後面,回到暫停中狀態
                                        iCurrentStatus = (int)AlbumipControlStatus.PlayerPause;
                                        ResetAlbumPowerFactor();
                                        if (!bIsFirstTimeInPortal)
                                        {
                                            dispatcherTimer.Start();
                                            this.AlbumFadeIn();
                                        }
                                        iPlayerStatus = (int)AlbumipControlStatus.PlayerPause;
                                    }
                                }
                            }
                        }
                    }
                }
                // Leaving small mode tells the select bar and plays the sbMaximum storyboard as a
                // controllable animation. This happens even when bIsAllFailed is set or drops are
                // not allowed.
                if (bIsSmall && bHasOffSet == false)
                {
                    bIsSmall = false;
                    selectBar.SetSmall(bIsSmall);
                    Storyboard sbStoryboard = this.FindResource("sbMaximum") as Storyboard;
                    sbStoryboard.Begin(this, true);
                }

                DoScatteredModeEvent(true, false);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Deletes the file when its extension is exactly ".jpg" after lowercasing, and returns
        /// whether it did. For example, "a.JPG" matches, but "a.jpeg" does not. The spaces only pad
        /// both sides of the comparison. The true result means the extension matched; a failed
        /// delete is not reported.
        /// </summary>
        private bool IsSupportedExtensionForDeleteiTunesPhoto(string path)
        {

            string extension = " " + System.IO.Path.GetExtension(path).ToLower() + " ";
            if (extension == " .jpg ")
            {
                DeletePicture(path);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Deletes the .jpg files directly in the given folder; subfolders are not searched. Each
        /// delete swallows its own error, so a file that cannot be deleted does not stop the
        /// others. A missing folder ends the method quietly.
        /// </summary>
        private void DeleteTraversDir(string dir)
        {
            try
            {
                string[] imgLst = System.IO.Directory.GetFiles(dir);
                if (imgLst.Length > 0)
                {
                    foreach (var imgPath in imgLst)
                    {
                        IsSupportedExtensionForDeleteiTunesPhoto(imgPath);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        private void DeletePicture(string fileURL)
        {
            try
            {
                File.Delete(fileURL);
            }
            catch { }
        }

        /// <summary>
        /// Handles an album moved from outside back into the player, identified by the GUID in
        /// sender. Every album with that GUID is handled, with no break. A selected album pauses
        /// the player, and DraginStopUI clears the display if the album was the current one. An
        /// album marked outside goes into the select bar and is marked inside.
        /// </summary>
        private void DoDragInFunction(object sender)
        {
            try
            {
                if (!bInitReady)
                {
                    return;
                }

                string tmpGUID = sender as string;
                for (int i = 0; i < xMusicAlbum.Length; i++)
                {
                    if (tmpGUID == xMusicAlbum[i].AlbumInfo.AlbumGUID)
                    {
                        if (xMusicAlbum[i].IsSelected)
                        {
                            IRemotingClient.Pause();
                        }
                        DraginStopUI(tmpGUID);
                        if (xMusicAlbum[i].AlbumInfo.AlbumID == (int)AlbumValue.Outside)
                        {
                            selectBar.SyncAlbumDragIn(xMusicAlbum[i], bPortalMode);
                            xMusicAlbum[i].AlbumInfo.AlbumID = (int)AlbumValue.Inside;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Clears the current track when the album leaving is the one playing: placeholder art,
        /// empty GUID and name, pause, and a progress refresh. Under WMP the position is also set
        /// back to zero first. An album that is not current changes nothing.
        /// </summary>
        private void DraginStopUI(string tmpGUID)
        {
            try
            {
                if (!bInitReady)
                {
                    return;
                }

                if (iNowPlayer == (int)PlayerSelected.WMP)
                {
                    if (tmpGUID == xCurrentGUID)
                    {
                        ChangeAlbumArtImage("cdrom.png");
                        IRemotingClient.sSetCurrentGUID("");
                        songName.Text = "";

                        this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new dlChangeTextBoxDelegate(ChangeTextBoxText), "");

                        IRemotingClient.SetWMPCurrentPostion(0);
                        IRemotingClient.Pause();
                        UpdateNowTimeProgress();
                    }
                }
                else
                {
                    if (tmpGUID == xCurrentGUID)
                    {
                        ChangeAlbumArtImage("cdrom.png");
                        IRemotingClient.sSetCurrentGUID("");
                        songName.Text = "";

                        this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new dlChangeTextBoxDelegate(ChangeTextBoxText), "");

                        IRemotingClient.Pause();
                        UpdateNowTimeProgress();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Handles an album moved from the player to the outside. Only the first album with that
        /// GUID that is inside is handled, and it is marked outside. Its layout entry gets a random
        /// out position with both coordinates from -150 to -101. Then the albums are rebuilt and
        /// come forward in the pause status, and scattered mode is forced on.
        /// </summary>
        private void DoDragOutFunction(object sender)
        {
            try
            {
                if (!bInitReady)
                {
                    return;
                }

                string tmpGUID = sender as string;
                for (int i = 0; i < xMusicAlbum.Length; i++)
                {
                    if (bInitReady && tmpGUID == xMusicAlbum[i].AlbumInfo.AlbumGUID)
                    {
                        if (xMusicAlbum[i].AlbumInfo.AlbumID == (int)AlbumValue.Inside)
                        {
                            selectBar.SyncAlbumDragOut(xMusicAlbum[i], bPortalMode);
                            xMusicAlbum[i].AlbumInfo.AlbumID = (int)AlbumValue.Outside;
                            // An album now outside needs the handlers for a drop on the disc and a
                            // double click; removing first keeps each attached once.
                            xMusicAlbum[i].MouseLeftButtonUp -= new MouseButtonEventHandler(MusicControl_MouseLeftButtonUp);
                            xMusicAlbum[i].MouseLeftButtonDown -= new MouseButtonEventHandler(MusicControl_MouseLeftButtonDown);
                            xMusicAlbum[i].HitParent -= new MusicAlbum.HitParentHandler(MusicControl_HitParent);
                            xMusicAlbum[i].MouseLeftButtonUp += new MouseButtonEventHandler(MusicControl_MouseLeftButtonUp);
                            xMusicAlbum[i].MouseLeftButtonDown += new MouseButtonEventHandler(MusicControl_MouseLeftButtonDown);
                            xMusicAlbum[i].HitParent += new MusicAlbum.HitParentHandler(MusicControl_HitParent);
                            for (int j = 0; j < xAlbumSettingArray.Count; j++)
                            {
                                if (xAlbumSettingArray[j].GUID == xMusicAlbum[i].AlbumInfo.AlbumGUID)
                                {
                                    // A new Random is seeded from the current millisecond for each
                                    // matching entry, so out positions can repeat when the same
                                    // GUID matches more than once within one millisecond.
                                    System.Random xRandom = new Random(DateTime.Now.Millisecond);
                                    xAlbumSettingArray[j].outX = xRandom.Next(-150, -100);
                                    xAlbumSettingArray[j].outY = xRandom.Next(-150, -100);
                                }
                            }
                            // Order matters: the current fade-out first, then the array is
                            // rebuilt, then the status and power factors are reset before the
                            // timer drives the fade-in.
                            AlbumFadeOut();
                            InitMusicAlbumArray();
                            iCurrentStatus = (int)AlbumipControlStatus.PlayerPause;
                            ResetAlbumPowerFactor();
                            dispatcherTimer.Start();
                            AlbumFadeIn();

                            DoScatteredModeEvent(false, true);
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// One-shot timer: it asks the remote side to re-read the albums once and then stops
        /// itself. If the remote call throws, the timer is not stopped and fires again.
        /// </summary>
        private void dispatcherReReadAlbumTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                if (!bInitReady)
                {
                    return;
                }
                IRemotingClient.ReReadAlbumChanged();
                dispatcherReReadAlbumTimer.Stop();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reloads albums and settings for the current player, brings the display back into line,
        /// and then sends the albums back. bGetDrop is cleared only after ReadAlbumInfo has used
        /// it.
        /// </summary>
        private void ReReadAlbum()
        {
            try
            {
                if (!bInitReady)
                {
                    return;
                }
                lAlbumList.Clear();

                //WMP 跟 iTunes 兩種狀態進來歌曲重新找
                ReadAlbumInfo(iNowPlayer);

                ChangePlayerImageAndSongText();

                bGetDrop = false;
                AlbumFadeOut();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// bGetDrop is set before ReReadAlbum, so ReadAlbumInfo places new albums on the random
        /// drop ring, and ReReadAlbum clears it again. If bGetDrop is already true when this runs,
        /// the call only clears it and nothing is read.
        /// </summary>
        private void ReReadAlbumFunction()
        {
            try
            {
                if (!bInitReady)
                {
                    return;
                }

                if (!bGetDrop)
                {
                    bGetDrop = true;
                    ReReadAlbum();
                }
                else
                {
                    bGetDrop = false;
                }
            }
            catch (Exception)
            {
            }

        }


        /// <summary>
        /// Works out scattered mode in portal mode and publishes it. It first hides albums left at
        /// the end of a fade-out. The gesture handler is attached only while the mode is on, and
        /// all ScatteredMode subscribers are told the result. Outside portal mode it only does the
        /// hiding step.
        /// </summary>
        private void DoScatteredModeEvent(bool Tap, bool bDargOutEvent)
        {
            try
            {
                if (!bInitReady)
                {
                    return;
                }

                CheckAlbumFadeOutAndHidden();
                if (bPortalMode)
                {
                    if (Tap)
                    {
                        bIsScatteredMode = !bIsScatteredMode;
                    }
                    // After these checks the mode equals bAlbumIsFadIn || selectBar.bIsVisible, or
                    // true for a drag-out event. For example, albums behind and a hidden bar give
                    // false, whatever the tap did.
                    if (bAlbumIsFadIn || selectBar.bIsVisible)
                    {
                        bIsScatteredMode = true;
                    }
                    if (!bAlbumIsFadIn)
                    {
                        if (!selectBar.bIsVisible)
                        {
                            bIsScatteredMode = false;
                        }
                    }
                    if (bDargOutEvent)
                    {
                        bIsScatteredMode = true;
                    }
                    if (MovAbleObject != null)
                    {
                        //既然可能已經加過event那就先移除再加比較安全
                        try
                        {
                            MovAbleObject.Gesture -= MoveTargetInkCanvas_Gesture;
                        }
                        catch (Exception)
                        {
                        }
                        if (bIsScatteredMode)
                        {
                            MovAbleObject.Gesture += MoveTargetInkCanvas_Gesture;
                        }
                    }
                    if (ScatteredMode != null)
                    {
                        // Subscribers are called one by one through asynchronous delegate
                        // BeginInvoke, so their code runs on pool threads and not on the UI
                        // thread. The 20 ms sleep before each one blocks the calling thread: three
                        // subscribers give 60 ms. Only an exception from BeginInvoke itself
                        // removes a subscriber; exceptions inside a handler do not reach this
                        // catch.
                        Delegate[] invList = ScatteredMode.GetInvocationList();

                        // Explicitly send notifications to each target.
                        foreach (ScatteredEventHandler handler in invList)
                        {
                            System.Threading.Thread.Sleep(20);
                            DoEvents();
                            try
                            {
                                handler.BeginInvoke(bIsScatteredMode, 1, null, null);
                            }
                            catch (Exception)
                            {
                                ScatteredMode -= handler;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void myWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        /// <summary>
        /// The worker only marshals AddBW back to the UI thread at Render priority. Invoke blocks
        /// the worker until AddBW has finished.
        /// </summary>
        private void myWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Render, new dlGetListAlbumArtDelegate(AddBW), bPortalMode);
        }

        /// <summary>
        /// Gives the image pool the current album array and then starts the first album-art search,
        /// passing this control and the portal flag. The first call must come before the second.
        /// </summary>
        private void AddBW(bool bportalMode)
        {
            try
            {
                xImagePool.InitImagePool(xMusicAlbum);

                xImagePool.FirstTimeFindMediaAlbumArt(this, bportalMode);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Called when the image pool finds WMP art for an album. GetAlbumArtMutex lets only one
        /// result be applied at a time. The art is replaced only when the album has no URI, has the
        /// placeholder, or points to a file that no longer exists. Invoke is synchronous, so the
        /// mutex is held until SetMusicAlbum has finished on the UI thread, and it is released even
        /// if that throws.
        /// </summary>
        void xImagePool_AlbumArtWMPFind(ListInfo inListInfo, MusicAlbum inMusicAlbum)
        {
            //Set Name and Set Album GUID
            GetAlbumArtMutex.WaitOne();
            try
            {
                if (inMusicAlbum != null)
                {
                    if (inMusicAlbum.AlbumInfo.AlbumUri == null || inMusicAlbum.AlbumInfo.AlbumUri.OriginalString == "cdrom.png" || !File.Exists(inMusicAlbum.AlbumInfo.AlbumUri.OriginalString))
                    {
                        this.Dispatcher.Invoke(DispatcherPriority.Background, new dlSetAlbumArtDelegate(SetMusicAlbum), inListInfo, inMusicAlbum);
                    }
                }
            }
            catch (Exception)
            {
            }
            GetAlbumArtMutex.ReleaseMutex();
        }

        /// <summary>
        /// The iTunes version of the WMP callback above. It uses the same mutex and replacement
        /// rule, with the iTunes list info type and SetMusicAlbum overload.
        /// </summary>
        void xImagePool_AlbumArtiTunesFind(ListInfoItunes inListInfo, MusicAlbum inMusicAlbum)
        {
            //Set Name and Set Album GUID
            GetAlbumArtMutex.WaitOne();
            try
            {
                if (inMusicAlbum != null)
                {
                    if (inMusicAlbum.AlbumInfo.AlbumUri == null || inMusicAlbum.AlbumInfo.AlbumUri.OriginalString == "cdrom.png" || !File.Exists(inMusicAlbum.AlbumInfo.AlbumUri.OriginalString))
                    {
                        this.Dispatcher.Invoke(DispatcherPriority.Background, new dlSetAlbumArtItunesDelegate(SetMusicAlbum), inListInfo, inMusicAlbum);
                    }
                }
            }
            catch (Exception)
            {
            }
            GetAlbumArtMutex.ReleaseMutex();
        }
    }
}
