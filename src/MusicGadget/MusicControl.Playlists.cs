/*
 * Keeps the album controls on the playlist bar in step with the active player's playlists, and
 * switches the current playlist when an album is selected or dropped. ResetMusicAlbum builds
 * xMusicAlbum from lPlayLists, and the index into xMusicAlbum also indexes xAlbumSettingArray and
 * lPlayLists in the other methods. MusicControl_HitParent and SettingAlbumData move the chosen
 * album and keep xCurrentGUID and the client's GUID pointing at it. SettingSelectBarData switches
 * players in a fixed order: fade the albums out, close one player and open the other, save, reread
 * album info, then queue a selection pass on the dispatcher. DoEditPlaylistFunction rereads album
 * info with retries and resets the UI when no playlists come back.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace MusicGadget
{
    /// <summary>
    /// MusicControl.xaml 的互動邏輯
    /// </summary>
    public partial class MusicControl : UserControl
    {
        /// <summary>
        /// Does its work only while bInitReady is true. Every exit from that branch, including an
        /// exception caught below, sets bCanPressBtnEditPlylist back to true so the edit button can
        /// be pressed again. It has three outcomes: the player handle is missing, so the UI is
        /// blanked; no playlists appear after the retries, so the UI is blanked and the player
        /// relaunched; or playlists are read, so the albums are reset and faded in.
        /// </summary>
        private void DoEditPlaylistFunction()
        {
            try
            {
                if (bInitReady == true)
                {
                    if (IRemotingClient != null)
                    {
                        // Save runs before the handle check, so it also happens on the path that
                        // returns early.
                        IRemotingClient.Save(true, false);
                    }

                    // If bCheckHandleExits reports no handle for iNowPlayer, the album art, song
                    // text, time bar and volume bar are reset to empty, and the method returns
                    // without reading any album info.
                    if (IRemotingClient != null && IRemotingClient.bCheckHandleExits(iNowPlayer) == false)
                    {
                        ChangeAlbumArtImage("cdrom.png");
                        songName.Text = "";
                        this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new dlChangeTextBoxDelegate(ChangeTextBoxText), "");
                        // The factor 0 keeps the form of the width formula with a fraction of
                        // zero. With TimePath.Width 200 and a handle 20 wide, (200 - 10) * 0 gives
                        // a width of 0.
                        recProgress.Width = (TimePath.Width - canvasTimeHander.Width / 2) * 0;
                        CheckrecProgressWidth();
                        // Places the handle so that its centre sits on the right end of the
                        // progress bar. With a bar width of 0 and a handle 20 wide, the handle's
                        // left edge is the bar's left edge minus 10.
                        Canvas.SetLeft(this.canvasTimeHander, Canvas.GetLeft(this.recProgress) + this.recProgress.Width - this.canvasTimeHander.Width / 2);
                        vProgress.Width = (canvasVolumeProgress.Width - canvasBtn_Vol.Width / 2) * 0;
                        Canvas.SetLeft(this.canvasBtn_Vol, Canvas.GetLeft(this.vProgress) + this.vProgress.Width - this.canvasBtn_Vol.Width / 2);
                        UpdatePlayButton("Paused");
                        UpdateNowTimeProgress();
                        bCanPressBtnEditPlylist = true;
                        return;
                    }
                    // With bIsFirstTime set, the next SetSelectBarAlbum takes its first-time
                    // branch, which clears xAlbumSettingArray and rebuilds the album array.
                    bIsFirstTime = true;
                    lAlbumList.Clear();
                    int iTry;
                    iTry = 0;
                    bool bTry;
                    bTry = true;
                    // Each pass sleeps 20 ms, pumps DoEvents and calls ReadAlbumInfo. Success
                    // means lPlayLists is non-empty afterwards. The first three empty reads raise
                    // iTry to 1, 2 and 3 and call TryLunchPlayer. The fourth empty read takes the
                    // give-up branch, so ReadAlbumInfo runs at most four times.
                    while (bTry)
                    {
                        System.Threading.Thread.Sleep(20);
                        DoEvents();
                        ReadAlbumInfo(iNowPlayer);
                        if (lPlayLists.Count != 0)
                        {
                            bTry = false;
                        }
                        else if (lPlayLists.Count == 0)
                        {
                            if (iTry < 3)
                            {
                                iTry++;
                                TryLunchPlayer();
                            }
                            else
                            {
                                // The Pause and state update are wrapped in an empty catch, so a
                                // failure there does not stop the UI reset that follows.
                                try
                                {
                                    if (IRemotingClient != null)
                                    {
                                        IRemotingClient.Pause();
                                        PlayStateChangeFunction(IRemotingClient.sCurrentPlayState());
                                    }
                                }
                                catch
                                {
                                }
                                // Stopping tTmrTimeProgressUpdate and setting
                                // bCurrentAlbumHadBeenDeleted leaves the control with no current
                                // album while the display is blanked.
                                tTmrTimeProgressUpdate.Stop();
                                bCurrentAlbumHadBeenDeleted = true;
                                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new dlChangeTextBoxDelegate(ChangeTextBoxText), "");

                                if (IRemotingClient != null)
                                {
                                    IRemotingClient.SetWMPCurrentPostion(0);
                                }

                                ChangeAlbumArtImage("cdrom.png");
                                songName.Text = "";
                                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new dlChangeTextBoxDelegate(ChangeTextBoxText), "");
                                recProgress.Width = (TimePath.Width - canvasTimeHander.Width / 2) * 0;
                                Canvas.SetLeft(this.canvasTimeHander, Canvas.GetLeft(this.recProgress) + this.recProgress.Width - this.canvasTimeHander.Width / 2);
                                vProgress.Width = (canvasVolumeProgress.Width - canvasBtn_Vol.Width / 2) * 0;
                                Canvas.SetLeft(this.canvasBtn_Vol, Canvas.GetLeft(this.vProgress) + this.vProgress.Width - this.canvasBtn_Vol.Width / 2);
                                UpdatePlayButton("Paused");
                                UpdateNowTimeProgress();
                                bTry = false;
                                // This path saves album info, re-enables the edit button and
                                // relaunches the current player, then returns early. That skips
                                // the sleep at the end of the loop and all of the success handling
                                // below.
                                BeginSaveAlbumInfoThread();
                                bCanPressBtnEditPlylist = true;
                                selectBar.LunchPlayer(IRemotingClient.iCurrentPlayer());
                                return;
                            }
                        }
                        // Also runs on the pass that succeeded, so a successful read waits another
                        // 100 ms before the loop exits.
                        System.Threading.Thread.Sleep(100);
                    }
                    // Any iNowPlayer value other than PlayerSelected.WMP is treated as
                    // PlayerSelected.iTunes for xImagePool.
                    if (iNowPlayer == (int)PlayerSelected.WMP)
                    {
                        xImagePool.xNowSelectPlayer = PlayerSelected.WMP;
                    }
                    else
                    {
                        xImagePool.xNowSelectPlayer = PlayerSelected.iTunes;
                    }
                    ChangePlayerImageAndSongText();

                    // The flag is set locally and mirrored to the client before the current album
                    // is looked up.
                    bIsAlbumCannotBePlayed = true;
                    if (IRemotingClient != null)
                    {
                        IRemotingClient.SetIsAlbumCannotBePlayed(bIsAlbumCannotBePlayed);
                    }
                    // xCurrentGUID is cleared first, then set to the GUID of the first album whose
                    // IsSelected is true. If no album is selected, it stays null and the client is
                    // not told.
                    xCurrentGUID = null;
                    for (int i = 0; i < xMusicAlbum.Length; i++)
                    {
                        if (xMusicAlbum[i].IsSelected)
                        {
                            xCurrentGUID = xMusicAlbum[i].AlbumInfo.AlbumGUID;
                            if (IRemotingClient != null)
                            {
                                IRemotingClient.sSetCurrentGUID(xCurrentGUID);
                            }
                            break;
                        }
                    }
                    // Pause, state refresh, blank display, position 0 and volume iVolume bring the
                    // player to a known paused state before the albums are faded in.
                    IRemotingClient.Pause();
                    PlayStateChangeFunction(IRemotingClient.sCurrentPlayState());
                    tTmrTimeProgressUpdate.Stop();
                    bCurrentAlbumHadBeenDeleted = true;
                    ChangeAlbumArtImage("cdrom.png");
                    songName.Text = "";
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new dlChangeTextBoxDelegate(ChangeTextBoxText), "");

                    IRemotingClient.SetWMPCurrentPostion(0);
                    IRemotingClient.SetWMPCurrentVolume(iVolume);
                    UpdateNowTimeProgress();
                    // Fades in only when the albums are not already faded in. iCurrentStatus is
                    // set and ResetAlbumPowerFactor and dispatcherTimer.Start run before
                    // AlbumFadeIn, the same order SettingSelectBarData uses.
                    if (bAlbumIsFadIn == false)
                    {
                        iCurrentStatus = (int)AlbumControlLibrary.AlbumipControlStatus.PlayerPause;
                        ResetAlbumPowerFactor();
                        dispatcherTimer.Start();
                        AlbumFadeIn();
                    }
                    IRemotingClient.Pause();
                    selectBar.LunchPlayer(IRemotingClient.iCurrentPlayer());
                    bBringiTunesToTop = true;
                    BeginSaveAlbumInfoThread();
                    bCanPressBtnEditPlylist = true;
                }
            }
            catch (Exception)
            {
                // Exceptions are swallowed here; only the button flag is restored, so the UI may
                // be left part-way through the reset.
                bCanPressBtnEditPlylist = true;
            }
        }

        string GetURL(string inURL)
        {
            string thisExeFilePath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase) + "\\";
            thisExeFilePath = thisExeFilePath.Replace(@"file:\", ""); // c# 是使用 file:/// 必須先拿掉 file:/, 然後 SpawnURLStreamReader 才能抓到正確檔名
            return thisExeFilePath + inURL;
        }

        /// <summary>
        /// Replaces lPlayLists with the client's playlists and builds one new MusicAlbum per
        /// playlist at the same index. Saved entries in lAlbumList are matched to playlists, given
        /// the current playlist name, and supply the outside flag that decides where each album
        /// goes on selectBar. Any exception is swallowed, which can leave the array half built.
        /// </summary>
        private void ResetMusicAlbum()
        {
            try
            {
                // Reset to 0 for each playlist, so a playlist with no saved entry is placed inside
                // the bar.
                int iIsOutside = 0;
                if (lPlayLists != null)
                {
                    lPlayLists.Clear();
                }
                //由本機端讀所有歌單資訊
                lPlayLists = IRemotingClient.GetPlayLists(true);
                iNumAlbumOutside = 0;
                // Both branches allocate a fresh array sized to lPlayLists.Count, so earlier
                // controls are never reused. With no playlists the array is empty and the bar
                // stays cleared.
                if (xMusicAlbum == null)
                {
                    xMusicAlbum = new AlbumControlLibrary.MusicAlbum[lPlayLists.Count];
                }
                else
                {
                    xMusicAlbum = null;
                    xMusicAlbum = new AlbumControlLibrary.MusicAlbum[lPlayLists.Count];
                }
                selectBar.ClearBar();
                // Only PlayerSelected.WMP and PlayerSelected.iTunes are handled. For any other
                // preMenuItemName no controls are created and the array's entries stay null.
                if (preMenuItemName == (int)PlayerSelected.WMP)
                {
                    for (int i = 0; i < lPlayLists.Count; i++)
                    {
                        xMusicAlbum[i] = new AlbumControlLibrary.MusicAlbum(this);
                        iIsOutside = 0;
                        for (int j = 0; j < lAlbumList.Count; j++)
                        {
                            // Saved WMP settings are matched by AlbumGUID, and the first matching
                            // entry wins because of the break.
                            if (lAlbumList[j].AlbumGUID == lPlayLists[i].AlbumGUID)
                            {
                                // The entry is read into temp, its PlaylistName is replaced with
                                // the player's current name, and it is stored back at index j.
                                // This way the saved setting follows a renamed playlist.
                                AlbumXML.AlbumSettingUnit temp = new AlbumXML.AlbumSettingUnit();
                                temp = lAlbumList[j];
                                temp.PlaylistName = lPlayLists[i].AlbumName;
                                lAlbumList[j] = temp;
                                iIsOutside = lAlbumList[j].IsAlbumOutside;
                                break;
                            }
                        }

                        string strGUID = lPlayLists[i].AlbumGUID;
                        // The art type and URI come from xImagePool by GUID. A missing URI or a
                        // Local type falls back to the relative cdrom.png image.
                        AlbumControlLibrary.MusicAlbumType type = xImagePool.AlbumType(strGUID);
                        System.Uri uri = xImagePool.AlbumUri(strGUID);
                        if (uri == null || type == AlbumControlLibrary.MusicAlbumType.Local)
                            uri = new Uri("cdrom.png", UriKind.RelativeOrAbsolute);

                        // The WMP branch passes 0 for the four numeric IDs that the iTunes branch
                        // fills in.
                        xMusicAlbum[i].SetAlbumInfo(type,
                                                    uri,
                                                    lPlayLists[i].AlbumName,
                                                    iIsOutside,
                                                    0,
                                                    0,
                                                    0,
                                                    0,
                                                    this,
                                                    lPlayLists[i].AlbumGUID,
                                                    bPortalMode);
                        // Only albums whose saved IsAlbumOutside is 1 get the mouse and HitParent
                        // handlers and are placed outside the bar. iNumAlbumOutside counts them,
                        // and SettingAlbumData uses that count to choose an angle.
                        if (iIsOutside == 1)
                        {
                            xMusicAlbum[i].MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.MusicControl_MouseLeftButtonUp);
                            xMusicAlbum[i].MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.MusicControl_MouseLeftButtonDown);
                            xMusicAlbum[i].HitParent += new AlbumControlLibrary.MusicAlbum.HitParentHandler(MusicControl_HitParent);
                            
                            selectBar.AddBarItemOutside(xMusicAlbum[i]);
                            iNumAlbumOutside++;
                        }
                        else
                        {
                            selectBar.AddBarItem(xMusicAlbum[i]);
                        }
                    }
                    selectBar.SetSelectImg(preMenuItemName);
                }
                else if (preMenuItemName == (int)PlayerSelected.iTunes)
                {
                    for (int i = 0; i < lPlayLists.Count; i++)
                    {
                        xMusicAlbum[i] = new AlbumControlLibrary.MusicAlbum(this);
                        iIsOutside = 0;
                        for (int j = 0; j < lAlbumList.Count; j++)
                        {
                            // iTunes entries are matched on all four of SourceID, PlaylistID,
                            // TrackdatabaseID and TrackID, not on AlbumGUID.
                            if (lAlbumList[j].SourceID == lPlayLists[i].sourceID &&
                                lAlbumList[j].PlaylistID == lPlayLists[i].playlistID &&
                                lAlbumList[j].TrackdatabaseID == lPlayLists[i].trackdatabaseID &&
                                lAlbumList[j].TrackID == lPlayLists[i].trackID)
                            {
                                AlbumXML.AlbumSettingUnit temp = new AlbumXML.AlbumSettingUnit();
                                temp = lAlbumList[j];
                                temp.PlaylistName = lPlayLists[i].AlbumName;
                                lAlbumList[j] = temp;
                                iIsOutside = lAlbumList[j].IsAlbumOutside;
                                break;
                            }
                        }
                       
                        string strGUID = lPlayLists[i].AlbumGUID;
                        AlbumControlLibrary.MusicAlbumType type = xImagePool.AlbumType(strGUID);
                        System.Uri uri = xImagePool.AlbumUri(strGUID);
                        if (uri == null || type == AlbumControlLibrary.MusicAlbumType.Local)
                            uri = new Uri("cdrom.png", UriKind.RelativeOrAbsolute);
                        // Unlike the WMP branch, this passes the playlist's four IDs through so
                        // they can later be given to ChangeiTunesPlaylist.
                        xMusicAlbum[i].SetAlbumInfo(type,
                                                    uri,
                                                    lPlayLists[i].AlbumName,
                                                    iIsOutside,
                                                    lPlayLists[i].sourceID,
                                                    lPlayLists[i].playlistID,
                                                    lPlayLists[i].trackID,
                                                    lPlayLists[i].trackdatabaseID,
                                                    this,
                                                    lPlayLists[i].AlbumGUID,
                                                    bPortalMode);

                        if (iIsOutside == 1)
                        {
                            xMusicAlbum[i].MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.MusicControl_MouseLeftButtonUp);
                            xMusicAlbum[i].MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.MusicControl_MouseLeftButtonDown);
                            xMusicAlbum[i].HitParent += new AlbumControlLibrary.MusicAlbum.HitParentHandler(MusicControl_HitParent);
                            selectBar.AddBarItemOutside(xMusicAlbum[i]);
                            iNumAlbumOutside++;
                        }
                        else
                        {
                            selectBar.AddBarItem(xMusicAlbum[i]);
                        }
                    }
                    selectBar.SetSelectImg(preMenuItemName);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Starts myWorker if it is idle, then either rebuilds the album array or only repositions
        /// it. The rebuild happens when bIsFirstTime is set, and the flag is cleared afterwards so
        /// later calls only reposition. Exceptions are swallowed.
        /// </summary>
        void SetSelectBarAlbum()
        {
            try
            {
                if (bIsFirstTime)
                {
                    // The IsBusy check matters because BackgroundWorker.RunWorkerAsync throws
                    // InvalidOperationException when the worker is already running.
                    if (!this.myWorker.IsBusy)
                    {
                        myWorker.RunWorkerAsync();
                    }
                    // xAlbumSettingArray is cleared before InitMusicAlbumArray, so the rebuild
                    // does not start from stale positions that are indexed like xMusicAlbum.
                    xAlbumSettingArray.Clear();
                    InitMusicAlbumArray();
                    bIsFirstTime = false;
                }
                else
                {
                    if (!this.myWorker.IsBusy)
                    {
                        myWorker.RunWorkerAsync();
                    }
                    InitMusicAlbumPosition();
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Handles an outside album reaching the parent; ResetMusicAlbum attaches this handler only
        /// to outside albums. The sender is hidden and parked at pAlbumSelect, and playback is
        /// paused and the display blanked. A non-deleted album (AlbumID not 2) then becomes the
        /// current playlist, and a deleted one clears the state if it was current. In both cases
        /// the sender ends up selected. Exceptions are swallowed.
        /// </summary>
        void MusicControl_HitParent(AlbumControlLibrary.MusicAlbum sender)
        {
            try
            {
                {
                    // isLocal stays true only if every album's AlbumType is Local, and it is also
                    // true for an empty array. Only then is myWorker started, and only if it is
                    // idle.
                    bool isLocal = true;
                    for (int i = 0; i < xMusicAlbum.Length; i++)
                    {
                        if (xMusicAlbum[i].AlbumInfo.AlbumType != AlbumControlLibrary.MusicAlbumType.Local)
                            isLocal = false;
                    }
                    if(isLocal && !this.myWorker.IsBusy)
                        myWorker.RunWorkerAsync();
                    DeleteAlbumListNotExistFunction(sender);
                    bIsPlaybyBtnorHitCD = true;
                    sender.Visibility = Visibility.Hidden;
                    // pAlbumSelect holds the point that SettingAlbumData last computed for a
                    // dropped album.
                    Canvas.SetLeft(sender, pAlbumSelect.X);
                    Canvas.SetTop(sender, pAlbumSelect.Y);
                    // Finds the sender's slot by reference and sets its out and target positions
                    // to that point. With target equal to out, there is no distance left to slide.
                    for (int i = 0; i < xMusicAlbum.Length; i++)
                    {
                        if (xMusicAlbum[i] == sender)
                        {
                            //轉為FadeIn前的角度,為可用的值
                            xAlbumSettingArray[i].outX = pAlbumSelect.X;
                            xAlbumSettingArray[i].outY = pAlbumSelect.Y;
                            //給定滑動的目標值
                            xAlbumSettingArray[i].targetX = xAlbumSettingArray[i].outX;
                            xAlbumSettingArray[i].targetY = xAlbumSettingArray[i].outY;
                            break;
                        }
                    }


                    IRemotingClient.Pause();
                    //選中時,換Item的動畫只有確認換Item,會銜接上CD的轉動
                    bCDStart = false;
                    bCDEnd = true;
                    tmrSongText.Stop();
                    ChangeAlbumArtImage("cdrom.png");
                    songName.Text = "";
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new dlChangeTextBoxDelegate(ChangeTextBoxText), "");
                    // Resets the position to 0 before the playlist changes, so the time display
                    // starts from zero for the new list.
                    IRemotingClient.SetWMPCurrentPostion(0);
                    UpdateNowTimeProgress();

                    Console.WriteLine("Sender Album Name = {0}", sender.AlbumInfo.AlbumText);
                    // CheckGUID runs on the sender before its AlbumID decides which branch to
                    // take.
                    CheckGUID(sender);

                    if (sender.AlbumInfo.AlbumID != 2)  //非刪除的專輯
                    {   
                        // WMP changes the playlist by the album's text, while iTunes changes it by
                        // the four IDs stored in ResetMusicAlbum. Both clear bGetDrop and
                        // bIsPlayingDropOneSong and record the sender's GUID as current.
                        if (preMenuItemName == (int)PlayerSelected.WMP)
                        {
                            bGetDrop = false;
                            IRemotingClient.ChangeCurrentPlayList(sender.AlbumInfo.AlbumText); //Name
                            xCurrentGUID = sender.AlbumInfo.AlbumGUID;
                            IRemotingClient.sSetCurrentGUID(xCurrentGUID);
                            bCurrentAlbumHadBeenDeleted = false;
                            bIsPlayingDropOneSong = false;
                        }
                        else if (preMenuItemName == (int)PlayerSelected.iTunes)
                        {
                            bGetDrop = false;
                            IRemotingClient.ChangeiTunesPlaylist(sender.AlbumInfo.SourceID,
                                                                sender.AlbumInfo.PlaylistID,
                                                                sender.AlbumInfo.TrackID,
                                                                sender.AlbumInfo.TrackdatabaseID);
                            xCurrentGUID = sender.AlbumInfo.AlbumGUID;
                            IRemotingClient.sSetCurrentGUID(xCurrentGUID);
                            bCurrentAlbumHadBeenDeleted = false;
                            bIsPlayingDropOneSong = false;
                        }
                    }
                    else //刪除的專輯
                    {
                        IRemotingClient.Pause();
                        // A deleted album clears the playback state only if it is the current one.
                        // WMP compares the album's AlbumGUID with xCurrentGUID.
                        if (iNowPlayer == (int)PlayerSelected.WMP)
                        {
                            if (sender.AlbumInfo.AlbumGUID == xCurrentGUID)
                            {
                                bCurrentAlbumHadBeenDeleted = true;
                                ChangeAlbumArtImage("cdrom.png");
                                bIsAlbumCannotBePlayed = true;
                                IRemotingClient.SetIsAlbumCannotBePlayed(bIsAlbumCannotBePlayed);
                                IRemotingClient.sSetCurrentGUID("");
                                songName.Text = "";
                                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new dlChangeTextBoxDelegate(ChangeTextBoxText), "");
                                IRemotingClient.SetWMPCurrentPostion(0);
                                UpdateNowTimeProgress();
                            }
                        }
                        else
                        {
                            // Other players compare a key made by concatenating SourceID,
                            // PlaylistID, TrackID and TrackdatabaseID as text. For IDs 12, 34, 5
                            // and 6 the key is "123456".
                            string GUID = sender.AlbumInfo.SourceID.ToString() +
                                            sender.AlbumInfo.PlaylistID.ToString() +
                                            sender.AlbumInfo.TrackID.ToString() +
                                            sender.AlbumInfo.TrackdatabaseID.ToString();
                            if (GUID == xCurrentGUID)
                            {
                                bCurrentAlbumHadBeenDeleted = true;
                                ChangeAlbumArtImage("cdrom.png");
                                bIsAlbumCannotBePlayed = true;
                                IRemotingClient.SetIsAlbumCannotBePlayed(bIsAlbumCannotBePlayed);
                                IRemotingClient.sSetCurrentGUID("");
                                songName.Text = "";
                                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new dlChangeTextBoxDelegate(ChangeTextBoxText), "");
                                IRemotingClient.SetWMPCurrentPostion(0);
                                UpdateNowTimeProgress();
                            }
                        }
                    }
                    // Whichever branch ran, the sender becomes the selected album and its GUID is
                    // pushed to the client. This replaces the value just set in the deleted-album
                    // branch.
                    CleanAlbumSelect();
                    sender.IsSelected = true;
                    xCurrentGUID = sender.AlbumInfo.AlbumGUID;
                    IRemotingClient.sSetCurrentGUID(xCurrentGUID);
                    PlayStateChangeFunction(IRemotingClient.sCurrentPlayState());
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// sender must be a MusicAlbum, or the cast throws and the exception is swallowed below.
        /// For a non-deleted album it finds the slot whose AlbumText matches, puts the sender in
        /// that slot with AlbumID 1, and rebuilds its info. It then syncs the selection with the
        /// client and, if the album was dropped inside myMusic after the fade-in, picks a new
        /// outside position and switches to its playlist. Album info is saved at the end either
        /// way.
        /// </summary>
        void SettingAlbumData(object sender)
        {
            try
            {
                // 450 is the base radius, 260 the start angle in degrees, and 20 the degrees added
                // for each album already outside. Portal mode uses 12 instead of 20.
                double EasyFadeRandowmX = 450;
                double EasyFadeRandowmY = 260;
                double iAlbumOutDegree = 20;

                if (bPortalMode)
                {
                    iAlbumOutDegree = 12;
                }

                Random randowm = new Random();
                double tempLength = 0;
                if (((AlbumControlLibrary.MusicAlbum)sender).AlbumInfo.AlbumID != 2) //非刪除的專輯
                {
                    CheckGUID(sender);
                    // Walks lPlayLists.Count slots of xMusicAlbum, which relies on ResetMusicAlbum
                    // having sized both the same. Only the first slot with the same AlbumText is
                    // replaced.
                    for (int i = 0; i < lPlayLists.Count; i++)
                    {
                        if (xMusicAlbum[i].AlbumInfo.AlbumText == ((AlbumControlLibrary.MusicAlbum)sender).AlbumInfo.AlbumText)
                        {
                            xMusicAlbum[i] = (AlbumControlLibrary.MusicAlbum)sender;
                            // AlbumID 1 goes into the fourth argument of SetAlbumInfo below, the
                            // argument that ResetMusicAlbum fills with the saved IsAlbumOutside
                            // value.
                            xMusicAlbum[i].AlbumInfo.AlbumID = 1;
                            //Record whether Cover exist...or not
                            AlbumControlLibrary.MusicAlbumType type = xMusicAlbum[i].AlbumInfo.AlbumType;
                            System.Uri uri = xMusicAlbum[i].AlbumInfo.AlbumUri;
                            if (uri == null || type == AlbumControlLibrary.MusicAlbumType.Local)
                                uri = new Uri("cdrom.png", UriKind.RelativeOrAbsolute);
                            if (preMenuItemName == (int)PlayerSelected.WMP)
                            {
                                xMusicAlbum[i].SetAlbumInfo(type,
                                                            uri,
                                                            xMusicAlbum[i].AlbumInfo.AlbumText,
                                                            xMusicAlbum[i].AlbumInfo.AlbumID,
                                                            0,
                                                            0,
                                                            0,
                                                            0,
                                                            this,
                                                            xMusicAlbum[i].AlbumInfo.AlbumGUID,
                                                            bPortalMode);
                            }
                            else if (preMenuItemName == (int)PlayerSelected.iTunes)
                            {
                                xMusicAlbum[i].SetAlbumInfo(type,
                                                            uri,
                                                            xMusicAlbum[i].AlbumInfo.AlbumText,
                                                            xMusicAlbum[i].AlbumInfo.AlbumID,
                                                            xMusicAlbum[i].AlbumInfo.SourceID,
                                                            xMusicAlbum[i].AlbumInfo.PlaylistID,
                                                            xMusicAlbum[i].AlbumInfo.TrackID,
                                                            xMusicAlbum[i].AlbumInfo.TrackdatabaseID,
                                                            this,
                                                            xMusicAlbum[i].AlbumInfo.AlbumGUID,
                                                            bPortalMode);
                            }

                            // The slot's out position is first taken from where the album
                            // currently sits on the canvas; a drop into myMusic replaces it below.
                            xAlbumSettingArray[i].outX = Canvas.GetLeft(xMusicAlbum[i]);
                            xAlbumSettingArray[i].outY = Canvas.GetTop(xMusicAlbum[i]);

                            // The album is selected if its text matches the client's current list
                            // name. For WMP it is also selected if the client's GUID matches,
                            // unless a single dropped song is playing.
                            if (IRemotingClient.sCurrentListName() == xMusicAlbum[i].AlbumInfo.AlbumText)
                            {
                                CleanAlbumSelect();
                                xMusicAlbum[i].IsSelected = true;
                                xCurrentGUID = xMusicAlbum[i].AlbumInfo.AlbumGUID;
                                IRemotingClient.sSetCurrentGUID(xCurrentGUID);
                            }
                            if (iNowPlayer == (int)PlayerSelected.WMP)
                            {
                                if (bIsPlayingDropOneSong == false)
                                {
                                    if (IRemotingClient.sGetCurrentGUID() == xMusicAlbum[i].AlbumInfo.AlbumGUID)
                                    {
                                        CleanAlbumSelect();
                                        xMusicAlbum[i].IsSelected = true;
                                        xCurrentGUID = xMusicAlbum[i].AlbumInfo.AlbumGUID;
                                        IRemotingClient.sSetCurrentGUID(xCurrentGUID);
                                    }
                                }
                            }

                            double MyMusicAlbumMinX;
                            double MyMusicAlbumMinY;
                            double MyMusicAlbumMaxX;
                            double MyMusicAlbumMaxY;

                            // Builds myMusic's bounds from its canvas position and size. The
                            // album's top-left corner must lie strictly inside, so a corner
                            // exactly on an edge does not count as a drop.
                            MyMusicAlbumMinX = Canvas.GetLeft(myMusic);
                            MyMusicAlbumMinY = Canvas.GetTop(myMusic);
                            MyMusicAlbumMaxX = (MyMusicAlbumMinX + myMusic.Width);
                            MyMusicAlbumMaxY = (MyMusicAlbumMinY + myMusic.Height);
                            bool inMyMusicAlbum = (Canvas.GetLeft(xMusicAlbum[i]) > MyMusicAlbumMinX) &
                                                    (Canvas.GetLeft(xMusicAlbum[i]) < MyMusicAlbumMaxX) &
                                                    (Canvas.GetTop(xMusicAlbum[i]) > MyMusicAlbumMinY) &
                                                    (Canvas.GetTop(xMusicAlbum[i]) < MyMusicAlbumMaxY);

                            // A drop counts only after the album fade-in has finished
                            // (bIsAlbumFadeInOver).
                            if (inMyMusicAlbum && bIsAlbumFadeInOver)
                            {
                                HiddenBtnTimeStart();
                                bIsPlaybyBtnorHitCD = true;
                                if (xMusicAlbum[i].AlbumInfo.AlbumID == 1)
                                {
                                    xMusicAlbum[i].Visibility = Visibility.Hidden;
                                }
                                // Random.Next(150, 250) returns 150 to 249, so tempLength is 450 *
                                // n / 200, from 337.5 up to 560.25.
                                tempLength = EasyFadeRandowmX * randowm.Next(150, 250) / 200;
                                double tempR = 210, tempV = 210;
                                // Places the album on a circle around (210, 210), half its width
                                // and height up and to the left so that it is centred on the
                                // point. With no outside albums and n = 200, the radius is 450 and
                                // the angle 260°. X is about 450 * -0.985 + 210 = -233.2 and Y
                                // about 450 * -0.174 + 210 = 131.9, before subtracting the half
                                // sizes.
                                pAlbumSelect.X = tempLength * Math.Sin((EasyFadeRandowmY + iNumAlbumOutside * iAlbumOutDegree) / 180 * Math.PI) + tempR - xMusicAlbum[i].Width / 2;
                                pAlbumSelect.Y = tempLength * Math.Cos((EasyFadeRandowmY + iNumAlbumOutside * iAlbumOutDegree) / 180 * Math.PI) + tempV - xMusicAlbum[i].Height / 2;

                                //轉為FadeIn前的角度,為可用的值
                                xAlbumSettingArray[i].outX = pAlbumSelect.X;
                                xAlbumSettingArray[i].outY = pAlbumSelect.Y;
                                //給定滑動的目標值
                                xAlbumSettingArray[i].targetX = xAlbumSettingArray[i].outX;
                                xAlbumSettingArray[i].targetY = xAlbumSettingArray[i].outY;

                                // Switches to the dropped album's playlist the same way
                                // MusicControl_HitParent does, by name for WMP and by the four IDs
                                // for iTunes.
                                if (preMenuItemName == (int)PlayerSelected.WMP)
                                {
                                    bGetDrop = false;
                                    IRemotingClient.ChangeCurrentPlayList(((AlbumControlLibrary.MusicAlbum)sender).AlbumInfo.AlbumText); //Name
                                    xCurrentGUID = ((AlbumControlLibrary.MusicAlbum)sender).AlbumInfo.AlbumGUID;
                                    IRemotingClient.sSetCurrentGUID(xCurrentGUID);
                                    bCurrentAlbumHadBeenDeleted = false;
                                    bIsPlayingDropOneSong = false;
                                }
                                else if (preMenuItemName == (int)PlayerSelected.iTunes)
                                {
                                    bGetDrop = false;
                                    IRemotingClient.ChangeiTunesPlaylist(((AlbumControlLibrary.MusicAlbum)sender).AlbumInfo.SourceID,
                                                                        ((AlbumControlLibrary.MusicAlbum)sender).AlbumInfo.PlaylistID,
                                                                        ((AlbumControlLibrary.MusicAlbum)sender).AlbumInfo.TrackID,
                                                                        ((AlbumControlLibrary.MusicAlbum)sender).AlbumInfo.TrackdatabaseID);
                                    xCurrentGUID = ((AlbumControlLibrary.MusicAlbum)sender).AlbumInfo.AlbumGUID;
                                    IRemotingClient.sSetCurrentGUID(xCurrentGUID);
                                    bCurrentAlbumHadBeenDeleted = false;
                                    bIsPlayingDropOneSong = false;
                                }
                            }
                            break;
                        }
                    }
                }
                // Runs whether or not the album was deleted or matched.
                this.BeginSaveAlbumInfoThread();
            }
            catch (Exception)
            {
            }
        }

        // 設定 selectBar 的歌單及 Players 看 player 的參數是 0 or 1;
        private void TrySettingSelectBarData(Int32 selectPlayer)
        {
            // preMenuItemName is saved first because SettingSelectBarData overwrites it at the
            // start of either branch. If switching fails, the previous player is set up again; a
            // second failure is swallowed. bIsFirstTime is set only when the first attempt
            // succeeds.
            int tempPre = preMenuItemName;
            try
            {
                SettingSelectBarData(selectPlayer);
                bIsFirstTime = true;
            }
            catch
            {
                try
                {
                    SettingSelectBarData(tempPre);
                }
                catch
                {
                }
            }
        }

        // 設定 selectBar 的歌單及 Players 看 player 的參數是 0 or 1;
        private void SettingSelectBarData(Int32 selectPlayer) //0=wmp, 1=itunes
        {   
            // 0 selects WMP, and any other value takes the iTunes branch. Each branch fades the
            // albums out if they are shown, closes the other player and opens this one, saves,
            // rereads album info and updates iNowPlayer. The shared tail then notifies the client,
            // restores the song text, queues a selection pass and fades the albums in. Exceptions
            // are rethrown so TrySettingSelectBarData can fall back.
            try
            {
                selectBar.ClearBar();
                //iIRemotingClientCount用來判斷是否是第一次進來，若是只沒有人連線是0，一個人是1，兩個人是2。
                IRemotingClient.GetConnectCount(ref iIRemotingClientCount);
                if (selectPlayer == 0) //WMP
                {
                    preMenuItemName = (int)PlayerSelected.WMP;
                    if (IRemotingClient != null) 
                    {
                        this.UpdataeUI(IRemotingClient.sCurrentPlayState());
                    }
                    // When the albums are faded in, the ones not inside are hidden with a
                    // synchronous Dispatcher.Invoke, and DoEvents runs before AlbumFadeOut.
                    if (bAlbumIsFadIn == true)
                    {
                        iCurrentStatus = (int)AlbumControlLibrary.AlbumipControlStatus.PlayerPlaying;
                        ResetAlbumPowerFactor();
                        dispatcherTimer.Start();
                        this.Dispatcher.Invoke(new FunctionDelegate(HiddenNotInSideAlbumsForItunesChangeToWMP));
                        DoEvents();
                        AlbumFadeOut();
                    }
                    lAlbumList.Clear();
                    this.dCDStart = 0;
                    this.bCDTimerStart = false;
                    // xImagePool is pointed at the new player before Abort is called on the
                    // current album array.
                    this.xImagePool.xNowSelectPlayer = PlayerSelected.WMP;
                    this.xImagePool.Abort(this.xMusicAlbum, true);
                    // The WMP branch calls IClose before MOpen, and the iTunes branch calls MClose
                    // before IOpen. The bool passed to the close call is true only when
                    // bIsAlbumCannotBePlayed is false.
                    if (bIsAlbumCannotBePlayed)
                        IRemotingClient.IClose(false);
                    else
                        IRemotingClient.IClose(true);
                    IRemotingClient.MOpen(bAgentCanReadLastTimePlayInfoXML);

                    // The WMP branch rereads the connection count after opening, while the iTunes
                    // branch uses the count read before the switch. Save runs only with two or
                    // fewer connections, and Pause only with zero or one.
                    IRemotingClient.GetConnectCount(ref iIRemotingClientCount);
                    if (iIRemotingClientCount <= 2)
                        IRemotingClient.Save(true, !bIsAlbumCannotBePlayed);
                    lAlbumList.Clear();
                    ReadAlbumInfo(0);
                    iNowPlayer = (int)PlayerSelected.WMP;
                    if (iIRemotingClientCount == 1 || iIRemotingClientCount == 0)
                        IRemotingClient.Pause();
                    ChangePlayerImageAndSongText();
                    // Only the WMP branch deletes the TouchGadget folder under the APPDATA
                    // environment variable.
                    DeleteTraversDir(Environment.GetEnvironmentVariable("APPDATA") + "\\TouchGadget\\");
                    CheckPlaying(IRemotingClient.sCurrentPlayState());
                    UpdateNowTimeProgress();
                }
                else //itunes
                {
                    preMenuItemName = (int)PlayerSelected.iTunes;
                    if (IRemotingClient != null) 
                    {
                        this.UpdataeUI(IRemotingClient.sCurrentPlayState());
                    }
                    if (bAlbumIsFadIn == true)
                    {
                        iCurrentStatus = (int)AlbumControlLibrary.AlbumipControlStatus.PlayerPlaying;
                        ResetAlbumPowerFactor();
                        dispatcherTimer.Start();
                        this.Dispatcher.Invoke(new FunctionDelegate(HiddenNotInSideAlbumsForItunesChangeToWMP));
                        DoEvents();
                        AlbumFadeOut();
                    }
                    lAlbumList.Clear();
                    this.dCDStart = 0;
                    this.bCDTimerStart = false;
                    this.xImagePool.xNowSelectPlayer = PlayerSelected.iTunes;
                    this.xImagePool.Abort(this.xMusicAlbum, true);
                    if (bIsAlbumCannotBePlayed)
                        IRemotingClient.MClose(false);
                    else
                        IRemotingClient.MClose(true);
                    IRemotingClient.IOpen(bAgentCanReadLastTimePlayInfoXML);
                    if (iIRemotingClientCount <= 2)
                            IRemotingClient.Save(true, !bIsAlbumCannotBePlayed);
                    lAlbumList.Clear();
                    ReadAlbumInfo(1);
                    iNowPlayer = (int)PlayerSelected.iTunes;
                    ChangePlayerImageAndSongText();
                    IRemotingClient.SetWMPCurrentVolume(iVolume);
                    UpdateNowTimeProgress();
                    CheckPlaying(IRemotingClient.sCurrentPlayState());
                }
                // bPlayerChangeEventUI is false only for the duration of AllPlayerChange. If that
                // call throws, the flag stays false and the exception goes to the rethrow below.
                bPlayerChangeEventUI = false;
                IRemotingClient.AllPlayerChange();
                bPlayerChangeEventUI = true;
                //取UI資訊﹐避免切換時看不到歌名
                string str = IRemotingClient.sCurrentMediaInfo();
                if (str == null)
                {
                    songName.Text = "";
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new dlChangeTextBoxDelegate(ChangeTextBoxText), "");
                }
                else
                {
                    songName.Text = str;
                }
                // ThreadStart is used only as a parameterless delegate type.
                // Dispatcher.BeginInvoke queues it to run on the UI thread after this method
                // returns, not on a new thread. The loop has no break, so when several albums
                // match, the last match sets xCurrentGUID. Only albums with AlbumID 1 get
                // IsSelected, but the GUID is recorded for any match.
                ThreadStart ts = delegate()
                {
                    CheckCurrentPlayingListIsOutside();
                    if (xMusicAlbum != null)
                    {
                        for (int i = 0; i < xMusicAlbum.Length; i++)
                        {
                            if (xMusicAlbum[i] != null)
                            {
                                if (IRemotingClient.sCurrentListName() == xMusicAlbum[i].AlbumInfo.AlbumText)
                                {
                                    if (xMusicAlbum[i].AlbumInfo.AlbumID == 1)
                                        xMusicAlbum[i].IsSelected = true;
                                    xCurrentGUID = xMusicAlbum[i].AlbumInfo.AlbumGUID;
                                    IRemotingClient.sSetCurrentGUID(xCurrentGUID);
                                }
                                if (iNowPlayer == (int)PlayerSelected.WMP)
                                {
                                    if (bIsPlayingDropOneSong == false)
                                    {
                                        if (IRemotingClient.sGetCurrentGUID() == xMusicAlbum[i].AlbumInfo.AlbumGUID)
                                        {
                                            if (xMusicAlbum[i].AlbumInfo.AlbumID == 1)
                                                xMusicAlbum[i].IsSelected = true;
                                            xCurrentGUID = xMusicAlbum[i].AlbumInfo.AlbumGUID;
                                            IRemotingClient.sSetCurrentGUID(xCurrentGUID);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    return;
                };
                this.Dispatcher.BeginInvoke(ts);
                //display the notify message box...or not
                if (iNowPlayer == (int)PlayerSelected.iTunes)
                    selectBar.ShowiTunesWindowMin();
                // For WMP the connection count is read again, and playback is paused only with
                // zero or one connection.
                if (iNowPlayer == (int)PlayerSelected.WMP)
                {
                    IRemotingClient.GetConnectCount(ref iIRemotingClientCount);
                    if (iIRemotingClientCount == 1 || iIRemotingClientCount == 0)
                        IRemotingClient.Pause();
                }
                // CheckPlaying receives the play state as a string here, after the client has been
                // notified of the player change.
                string MediaPlayingStatus = IRemotingClient.sCurrentPlayState().ToString();
                this.CheckPlaying(MediaPlayingStatus);              
                IRemotingClient.SetWMPCurrentVolume(iVolume);
                this.AllowDrop = true;
                // Outside portal mode the albums fade in with iCurrentStatus set to PlayerPause,
                // after ResetAlbumPowerFactor and dispatcherTimer.Start, as in
                // DoEditPlaylistFunction.
                if (bPortalMode == false)
                {
                    iCurrentStatus = (int)AlbumControlLibrary.AlbumipControlStatus.PlayerPause;
                    ResetAlbumPowerFactor();
                    dispatcherTimer.Start();
                    AlbumFadeIn();
                }
            }
            catch (Exception)
            {
                // The callers fall back to another player.
                throw;
            }
        }
    }
}
