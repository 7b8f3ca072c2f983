/*
 * Keeps the gadget's album bar in step with the playlists of the active player, WMP or iTunes,
 * reached through IRemotingClient. A player switch runs SettingSelectBarDataForEditPlayList, which
 * closes and reopens the player side, reads album info and then calls CheckIsAlbumAddFunction.
 * That method compares the remote playlist list with the xMusicAlbum array and rebuilds the array
 * when playlists were added. ResetXAlbumSettingArray then realigns xAlbumSettingArray, the
 * per-album placement list, to the same order. The deletion checks match albums against a fresh
 * lPlayLists, by GUID for WMP or by the four iTunes IDs, and remove a missing album from both
 * arrays. AlbumID carries each album's state (0 normal, 1 dragged outside the bar, 2 deleted), and
 * most methods swallow exceptions, so a failure leaves the state as far as it got.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using WMPLib;
using iTunesLib;
using System.Windows.Threading;
using System.Net.Sockets;
using ShareUtilityLib;
using System.Timers;
using AlbumControlLibrary;
using System.Xml.Serialization;
using MTGesture;
namespace MusicGadget
{
    public partial class MusicControl : UserControl
    {
        #region 資料清單互動Function
        /// <summary>
        /// Switches the bar to player 0 (WMP) or 1 (iTunes). Any other value skips both branches
        /// but still runs the shared steps below. A failure midway is rethrown to the caller.
        /// </summary>
        private void SettingSelectBarDataForEditPlayList(int selectPlayer)//資料清單播放媒體功能
        {
            // The bar is cleared and bIsPlayingDropOneSong reset first, so the reselection loop
            // near the end may also match by GUID for WMP. The connection count read here is read
            // again after the player is reopened, so the later checks use the fresh value.
            try
            {
                selectBar.ClearBar();//清除列表
                bIsPlayingDropOneSong = false;
                IRemotingClient.GetConnectCount(ref iIRemotingClientCount);
                if (selectPlayer == 0)
                {/* WMP media Libaray */
                    preMenuItemName = (int)PlayerSelected.WMP;
                    if(IRemotingClient!=null)
                        UpdataeUI(IRemotingClient.sCurrentPlayState());
                    // When the album view is faded in, it is put into PlayerPlaying status with
                    // its power factor reset and the dispatcher timer running, then faded out.
                    // AlbumFadeIn near the end brings it back unless in portal mode.
                    if (bAlbumIsFadIn)
                    {
                        iCurrentStatus = (int)AlbumipControlStatus.PlayerPlaying;
                        ResetAlbumPowerFactor();
                        dispatcherTimer.Start();
                        AlbumFadeOut();
                    }
                    // lAlbumList is cleared both before and after the close/open/save sequence.
                    // The CD spin state is reset so no rotation carries over from the previous
                    // player.
                    lAlbumList.Clear();
                    dCDStart = 0;
                    bCDTimerStart = false;
                    // The close receives the inverse of bIsAlbumCannotBePlayed, and Save below
                    // receives the same value; the reopen is always called with true.
                    IRemotingClient.MClose(!bIsAlbumCannotBePlayed);//播放器段關閉
                    IRemotingClient.MOpen(true);//選定專輯開啟
                    IRemotingClient.GetConnectCount(ref iIRemotingClientCount);//讀取遠端IP數量
                    // Saving happens only with fewer than two remote connections and outside
                    // portal mode; with two or more connections, or in portal mode, nothing is
                    // saved here.
                    if (iIRemotingClientCount < 2)//只有一個遠端連線
                    {
                        if(!bPortalMode)
                            IRemotingClient.Save(true, !bIsAlbumCannotBePlayed);//存檔
                    }
                    lAlbumList.Clear();
                    // ReadAlbumInfo(0) runs before xImagePool and iNowPlayer are switched, and
                    // CheckIsAlbumAddFunction runs after. The add check therefore builds albums
                    // through its WMP branch, with zero iTunes IDs.
                    ReadAlbumInfo(0);//讀專輯資訊
                    xImagePool.xNowSelectPlayer = MusicGadget.PlayerSelected.WMP;
                    iNowPlayer = (int)PlayerSelected.WMP;
                    IRemotingClient.GetConnectCount(ref iIRemotingClientCount);
                    // With exactly one connection the WMP player is paused after the switch; the
                    // iTunes branch has no such step.
                    if (iIRemotingClientCount == 1)
                    {
                        IRemotingClient.Pause();
                    }
                    CheckIsAlbumAddFunction();
                    ChangePlayerImageAndSongText();//AlbumArt,SongText
                    // Only the WMP branch deletes the TouchGadget folder under the user's APPDATA
                    // through DeleteTraversDir.
                    DeleteTraversDir(Environment.GetEnvironmentVariable("APPDATA") + "\\TouchGadget\\");
                    CheckPlaying(IRemotingClient.sCurrentPlayState());
                    IRemotingClient.SetWMPCurrentVolume(iVolume);
                    UpdateNowTimeProgress();
                }
                else if (selectPlayer == 1)
                {
                    /* iTunes Store */
                    preMenuItemName = (int)PlayerSelected.iTunes;
                    if (IRemotingClient != null)
                        UpdataeUI(IRemotingClient.sCurrentPlayState());
                    if (bAlbumIsFadIn == true)
                    {/* Start Album Animation */
                        iCurrentStatus = (int)AlbumipControlStatus.PlayerPlaying;
                        ResetAlbumPowerFactor();
                        dispatcherTimer.Start();
                        AlbumFadeOut();
                    }
                    lAlbumList.Clear();
                    dCDStart = 0;
                    bCDTimerStart = false;
                    IRemotingClient.IClose(!bIsAlbumCannotBePlayed);//播放器段關閉
                    IRemotingClient.IOpen(true);//選定專輯開啟
                    IRemotingClient.GetConnectCount(ref iIRemotingClientCount);//讀取遠端IP數量
                    if (iIRemotingClientCount < 2)//只有一個遠端連線
                    {
                        if (!bPortalMode)
                            IRemotingClient.Save(true, !bIsAlbumCannotBePlayed);//存檔
                    }
                    lAlbumList.Clear();
                    // Same sequence as the WMP branch, with iNowPlayer set after ReadAlbumInfo(1)
                    // and before CheckIsAlbumAddFunction, so new albums carry the four iTunes IDs.
                    // Here the progress update comes before CheckPlaying.
                    ReadAlbumInfo(1);//讀專輯資訊
                    iNowPlayer = (int)PlayerSelected.iTunes;
                    xImagePool.xNowSelectPlayer = MusicGadget.PlayerSelected.iTunes;
                    CheckIsAlbumAddFunction();
                    ChangePlayerImageAndSongText();//換AlbumArt,SongText
                    // The volume is restored through SetWMPCurrentVolume in the iTunes branch as
                    // well.
                    IRemotingClient.SetWMPCurrentVolume(iVolume);
                    UpdateNowTimeProgress();                   
                    CheckPlaying(IRemotingClient.sCurrentPlayState());                    
                }
                // bPlayerChangeEventUI is false only for the duration of AllPlayerChange and is
                // set back to true right after, so code reading the flag can tell events raised
                // during this call apart.
                bPlayerChangeEventUI = false;
                IRemotingClient.AllPlayerChange();
                bPlayerChangeEventUI = true;
                string tmpMediaInfo = IRemotingClient.sCurrentMediaInfo();
                // A null media info clears songName directly and also queues ChangeTextBoxText
                // with an empty string at Background priority, so the text box is cleared after
                // pending higher-priority dispatcher work.
                if (tmpMediaInfo == null)
                {
                    songName.Text = "";
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new dlChangeTextBoxDelegate(ChangeTextBoxText), "");
                }
                else
                    songName.Text = tmpMediaInfo;
                // CheckCurrentPlayingListIsOutside ends with CleanAlbumSelect, so the loop below
                // starts from no selection and marks the current album again.
                CheckCurrentPlayingListIsOutside();
                // An album matches in two ways. Its text can equal the remote current list name,
                // or, for WMP when no single dropped song is playing, its GUID can equal the
                // stored current GUID. Only albums with AlbumID 1 get IsSelected, but any match
                // updates xCurrentGUID and pushes it back to IRemotingClient. If several albums
                // match, the last one wins.
                for (int i = 0; i < xMusicAlbum.Length; i++)
                {
                    if (IRemotingClient.sCurrentListName() == xMusicAlbum[i].AlbumInfo.AlbumText)
                    {
                        if (xMusicAlbum[i].AlbumInfo.AlbumID == 1)
                        {
                            xMusicAlbum[i].IsSelected = true;
                        }
                        xCurrentGUID = xMusicAlbum[i].AlbumInfo.AlbumGUID;
                        IRemotingClient.sSetCurrentGUID(xCurrentGUID);
                    }
                    if(iNowPlayer==(int)PlayerSelected.WMP && !bIsPlayingDropOneSong && IRemotingClient.sGetCurrentGUID() == xMusicAlbum[i].AlbumInfo.AlbumGUID)
                    {
                        if(xMusicAlbum[i].AlbumInfo.AlbumID==1)
                        {
                            xMusicAlbum[i].IsSelected=true;
                        }
                        xCurrentGUID = xMusicAlbum[i].AlbumInfo.AlbumGUID;
                        IRemotingClient.sSetCurrentGUID(xCurrentGUID);
                    }
                }               
                // CheckPlaying runs again after the reselection, so the CD animation and play
                // button follow the state reported after AllPlayerChange.
                CheckPlaying(IRemotingClient.sCurrentPlayState());
                AllowDrop = true;
                if (!bPortalMode)
                {
                    AlbumFadeIn();
                }
                if (iNowPlayer == (int)PlayerSelected.iTunes)
                {
                    selectBar.ShowiTunesWindowMin();
                }
            }
            catch (Exception)
            {
                // TryLunchPlayerForEditPlayer counts the failed attempt.
                throw;
            }
        }
        /// <summary>
        /// Maps the remote play-state string onto the CD animation. "Playing" arms the CD timer
        /// from the current time and starts the song text timer. "Paused" clears the start flag,
        /// sets the end flag and stops that timer. Any other string changes nothing, and exceptions
        /// are swallowed.
        /// </summary>
        private void CheckPlaying(string PlayState)   //刷新CD動畫
        {
            try
            {
                switch (PlayState)
                {
                    case "Playing":
                        bCDStart = true;
                        bCDEnd = false;
                        dtLastTime = System.DateTime.Now;
                        bCDTimerStart = true;
                        tmrSongText.Start();
                        UpdatePlayButton(PlayState);
                        break;
                    case "Paused":
                        bCDEnd = true;
                        bCDStart = false;
                        bCDTimerStart = false;
                        tmrSongText.Stop();
                        UpdatePlayButton(PlayState);
                        break;
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Stops playback when the album whose text equals the remote current list name has an
        /// AlbumID other than 1, i.e. it is in the bar or marked deleted rather than dragged out.
        /// The player is paused and the art shows cdrom.png. bIsAlbumCannotBePlayed is set locally
        /// and remotely, the song text is cleared and the position reset to 0. CleanAlbumSelect
        /// runs afterwards whether or not any album matched, so callers must reselect.
        /// </summary>
        private void CheckCurrentPlayingListIsOutside()//撥放中專輯已刪除
        {
            try
            {
                if (xMusicAlbum != null)
                {
                    for (int i = 0; i < xMusicAlbum.Length; i++)
                    {
                        if (xMusicAlbum[i] != null)
                        {
                            if (xMusicAlbum[i].AlbumInfo.AlbumText == IRemotingClient.sCurrentListName() && xMusicAlbum[i].AlbumInfo.AlbumID != 1)
                            {
                                IRemotingClient.Pause();
                                tmrSongText.Stop();
                                PlayStateChangeFunction("Paused");
                                ChangeAlbumArtImage("cdrom.png");
                                bIsAlbumCannotBePlayed = true;
                                IRemotingClient.SetIsAlbumCannotBePlayed(bIsAlbumCannotBePlayed);
                                songName.Text = "";
                                this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new dlChangeTextBoxDelegate(ChangeTextBoxText), "");
                                IRemotingClient.SetWMPCurrentPostion(0);
                                UpdateNowTimeProgress();
                            }
                        }
                    }
                }
                CleanAlbumSelect();
            }
            catch (Exception)
            {
            }
        }//檢查撥放清單是否已被刪除
        /// <summary>
        /// Stores the wheel speed for the CD animation. While playing, a speed of 0 halts the CD
        /// timer and any other value restarts it from now, so elapsed time is measured from the
        /// change. The album info save is started on every call, playing or not.
        /// </summary>
        private void SpeedChangeHandler(double currendSpeed)//CD動畫速度
        {
            try
            {
                dCurrendSpeed = currendSpeed;
                if (IRemotingClient.sCurrentPlayState() == "Playing")
                {
                    if (currendSpeed == 0)
                    {
                        bCDTimerStart = false;
                    }
                    else
                    {
                        dtLastTime = System.DateTime.Now;
                        bCDTimerStart = true;
                    }
                }
                BeginSaveAlbumInfoThread();//儲存Mousewheel的結果
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// A click on the player already shown (preMenuItemName, set by
        /// SettingSelectBarDataForEditPlayList) does nothing. Otherwise the switch is posted to the
        /// dispatcher through mydlMenuClickedHandlerDelegate rather than run inline, and
        /// bIsFirstTime is raised.
        /// </summary>
        private void MenuClickedHandler(int index)//SeletBar(媒體庫 iTuesn IPod 手動按鈕)Event處理
        {
            try
            {
                if (preMenuItemName != index)
                {
                    LayoutRoot.Dispatcher.BeginInvoke(mydlMenuClickedHandlerDelegate, index);
                    bIsFirstTime = true;
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion
        #region　LAYOUT互動Function
        /// <summary>
        /// Handles an album leaving its place in the bar. The exact type check excludes any other
        /// sender type, subclasses included, and deleted albums (AlbumID 2) are skipped. Others
        /// become AlbumID 1, get their handlers rewired and have the drag-out posted to the
        /// dispatcher. The remote side is told the album GUID, and iNumAlbumOutside grows by one,
        /// which turns the fan angle xInsideAlbumArrayListUnit uses for the next placement.
        /// </summary>
        private void AlbumDragOutHandler(Object sender)//專輯已從原去的位置丟出去
        {
            try
            {
                if (sender.GetType() == typeof(MusicAlbum))
                {
                    if (((MusicAlbum)sender).AlbumInfo.AlbumID != 2)
                    {
                        ((MusicAlbum)sender).AlbumInfo.AlbumID = 1;
                        // Removed first: an album dragged out, in and out again already has them,
                        // and a second MouseLeftButtonDown handler would defeat the double-click count.
                        ((MusicAlbum)sender).MouseLeftButtonUp -= new MouseButtonEventHandler(MusicControl_MouseLeftButtonUp);
                        ((MusicAlbum)sender).MouseLeftButtonDown -= new MouseButtonEventHandler(MusicControl_MouseLeftButtonDown);
                        ((MusicAlbum)sender).HitParent -= new MusicAlbum.HitParentHandler(MusicControl_HitParent);
                        ((MusicAlbum)sender).MouseLeftButtonUp += new MouseButtonEventHandler(MusicControl_MouseLeftButtonUp);
                        ((MusicAlbum)sender).MouseLeftButtonDown += new MouseButtonEventHandler(MusicControl_MouseLeftButtonDown);
                        ((MusicAlbum)sender).HitParent += new MusicAlbum.HitParentHandler(MusicControl_HitParent);
                        LayoutRoot.Dispatcher.BeginInvoke(mydlAlbumDragOutHandlerDelegate, sender);
                        IRemotingClient.AlbumDragOutAgentChanged(((MusicAlbum)sender).AlbumInfo.AlbumGUID);
                        iNumAlbumOutside++;
                    }
                }
            }
            catch (Exception)
            {
            }
        }//專輯更換位置
        /// <summary>
        /// Returns true only when the album is missing from a fresh playlist list and was removed
        /// from xMusicAlbum and xAlbumSettingArray. It returns false when the album still exists or
        /// anything fails. CheckGUID runs first so an album renamed on the player side takes its
        /// new name before the name comparison below.
        /// </summary>
        private bool ForSelectBarCheckIsAlbumDeleteFunction(object sender)//精選欄檢查專輯有沒有被刪除
        {
            try
            {
                // Reset so an index recorded by an earlier check is never reused.
                sRecodWhichItemHasBeenDeleted = "";
                lPlayLists.Clear();
                lPlayLists = IRemotingClient.GetPlayLists(false);
                CheckGUID(sender);
                // A playlist with the same name means the album still exists.
                for (int j = 0; j < lPlayLists.Count; j++)
                {
                    if (lPlayLists[j].AlbumName == ((MusicAlbum)sender).AlbumInfo.AlbumText)
                    {
                        return false;
                    }
                }
                // CheckIsAlbumDeleteFunction also records the album's index in
                // sRecodWhichItemHasBeenDeleted, which the removal below uses.
                if (CheckIsAlbumDeleteFunction(sender))
                {
                    ((MusicAlbum)sender).AlbumInfo.AlbumID = 2;
                    // A selected, deleted album stops playback. It counts as the current album
                    // only when its key equals xCurrentGUID. In that case the current GUID is
                    // cleared locally and remotely, the art falls back to cdrom.png and the
                    // position goes to 0.
                    if (((MusicAlbum)sender).IsSelected)//是被選定專輯 且已經被拉出 倒回去 => 改換專輯
                    {
                        IRemotingClient.Pause();
                        tTmrTimeProgressUpdate.Stop();
                        PlayStateChangeFunction(IRemotingClient.sCurrentPlayState());
                        if (iNowPlayer == (int)PlayerSelected.WMP)
                        {
                            if (((MusicAlbum)sender).AlbumInfo.AlbumGUID == xCurrentGUID)
                            {
                                bCurrentAlbumHadBeenDeleted = true;
                                ChangeAlbumArtImage("cdrom.png");
                                bIsAlbumCannotBePlayed = true;
                                IRemotingClient.SetIsAlbumCannotBePlayed(bIsAlbumCannotBePlayed);
                                IRemotingClient.sSetCurrentGUID("");
                                songName.Text = "";
                                this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new dlChangeTextBoxDelegate(ChangeTextBoxText), "");
                                IRemotingClient.SetWMPCurrentPostion(0);
                                UpdateNowTimeProgress();
                            }
                        }
                        else
                        {
                            // For iTunes the key compared with xCurrentGUID is the four IDs joined
                            // as text without separators: SourceID 1, PlaylistID 2, TrackID 3 and
                            // TrackdatabaseID 4 give "1234".
                            string tmpAlbumString;
                            tmpAlbumString = ((MusicAlbum)sender).AlbumInfo.SourceID.ToString() +
                                ((MusicAlbum)sender).AlbumInfo.PlaylistID.ToString() +
                                ((MusicAlbum)sender).AlbumInfo.TrackID.ToString() +
                                ((MusicAlbum)sender).AlbumInfo.TrackdatabaseID.ToString();
                            if (tmpAlbumString == xCurrentGUID)
                            {
                                bCurrentAlbumHadBeenDeleted = true;
                                ChangeAlbumArtImage("cdrom.png");
                                bIsAlbumCannotBePlayed = true;
                                IRemotingClient.SetIsAlbumCannotBePlayed(bIsAlbumCannotBePlayed);
                                IRemotingClient.sSetCurrentGUID("");
                                songName.Text = "";
                                this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new dlChangeTextBoxDelegate(ChangeTextBoxText), "");
                                IRemotingClient.SetWMPCurrentPostion(0);
                                UpdateNowTimeProgress();
                            }
                        }
                    }
                    // The album at the recorded index is hidden, removed from xImagePool and
                    // nulled, and its setting entry is removed at the same index, relying on
                    // xAlbumSettingArray being in xMusicAlbum order. The remaining albums are then
                    // copied, in order, into an array one slot shorter.
                    if (xMusicAlbum.Length > 0)
                    {
                        MusicAlbum[] tmpMusicAlbums = new MusicAlbum[xMusicAlbum.Length - 1];
                        xMusicAlbum[Convert.ToInt32(sRecodWhichItemHasBeenDeleted)].Visibility = Visibility.Hidden;
                        xImagePool.RemoveAlbum(xMusicAlbum[Convert.ToInt32(sRecodWhichItemHasBeenDeleted)]);
                        xMusicAlbum[Convert.ToInt32(sRecodWhichItemHasBeenDeleted)] = null;
                        xAlbumSettingArray.Remove(xAlbumSettingArray[Convert.ToInt32(sRecodWhichItemHasBeenDeleted)]);
                        int ishift = 0;
                        if (xMusicAlbum != null)
                        {
                            for (int j = 0; j < xMusicAlbum.Length; j++)
                            {
                                if (xMusicAlbum[j] != null)
                                {
                                    tmpMusicAlbums[ishift] = xMusicAlbum[j];
                                    ishift++;
                                }
                            }
                        }
                        xMusicAlbum = null;
                        xMusicAlbum = new MusicAlbum[tmpMusicAlbums.Length];
                        xMusicAlbum = tmpMusicAlbums;
                        // ResetXAlbumSettingArray realigns the settings by GUID with the compacted
                        // array.
                        ResetXAlbumSettingArray(xMusicAlbum);
                        bAlbumHasDelete = false;
                    }
                    else
                        return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Looks the album up in lPlayLists, which the caller must have loaded. For WMP a non-null
        /// GUID must match; for iTunes all four playlist, source, track database and track IDs must
        /// match. On a match the album takes the playlist's current name and the method returns
        /// false; true means no playlist matched. An exception also returns false, the same as a
        /// match.
        /// </summary>
        private bool CheckGUID(Object sender)//檢查GUID
        {
            try
            {
                for (int j = 0; j < lPlayLists.Count; j++)
                {
                    if (iNowPlayer == (int)PlayerSelected.WMP)
                    {
                        if (lPlayLists[j].AlbumGUID != null && lPlayLists[j].AlbumGUID == ((MusicAlbum)sender).AlbumInfo.AlbumGUID)
                        {
                            ((MusicAlbum)sender).AlbumInfo.AlbumText = lPlayLists[j].AlbumName;
                            return false;
                        }
                    }
                    else
                    {
                        if (lPlayLists[j].playlistID == ((MusicAlbum)sender).AlbumInfo.PlaylistID &&
                            lPlayLists[j].sourceID == ((MusicAlbum)sender).AlbumInfo.SourceID &&
                            lPlayLists[j].trackdatabaseID == ((MusicAlbum)sender).AlbumInfo.TrackdatabaseID &&
                            lPlayLists[j].trackID == ((MusicAlbum)sender).AlbumInfo.TrackID)
                        {
                            ((MusicAlbum)sender).AlbumInfo.AlbumText = lPlayLists[j].AlbumName;
                            return false;
                        }
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Returns false when CheckGUID finds the album, meaning it exists, and true otherwise. In
        /// the true case it first stores in sRecodWhichItemHasBeenDeleted the index of the last
        /// xMusicAlbum entry whose text equals the album's; the string stays empty when none
        /// matches. Relies on lPlayLists loaded by the caller.
        /// </summary>
        private bool CheckIsAlbumDeleteFunction(object sender)//檢查專輯有沒有被刪除
        {/* check ref no in plylist */
            try
            {
                sRecodWhichItemHasBeenDeleted = "";
                if (!CheckGUID(sender))
                {
                    return false;
                }
                if (xMusicAlbum != null)
                {
                    for (int i = 0; i < xMusicAlbum.Length; i++)
                    {
                        if (xMusicAlbum[i] != null)
                        {
                            if (xMusicAlbum[i].AlbumInfo.AlbumText == ((MusicAlbum)sender).AlbumInfo.AlbumText)
                            {
                                sRecodWhichItemHasBeenDeleted = i.ToString();
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }//檢查該專輯有無被刪除
        /// <summary>
        /// Builds the placement unit for an album. The spot lies on a circle around (210, 210),
        /// with radius 450 scaled by a random 150..249 out of 200 (337.5 to 560.25). Its angle is
        /// 260 degrees plus 20 per album already outside, or 12 per album in portal mode. Only a
        /// drop uses this spot for out and target; otherwise both are 0. Every call also rewrites
        /// the shared pAlbumSelect.
        /// </summary>
        private AlbumArrayListUnit xInsideAlbumArrayListUnit(bool bIsDrop, string GUID)
        {
            #region MusicAlbumSizeAndDirectionParameter
            double dAlbumRedundance = 450;
            double dAlbumFanDegree = 260;//half//(180/半徑250)
            double dIncrementDegree = 20;
            if (bPortalMode)
            {
                dIncrementDegree = 12;
            }
            Random randNum = new Random();

            double R0 = 0;
            R0 = dAlbumRedundance * ((randNum.Next(150, 250)) / 200.0);

            double tmpAlbumWidth, tmpAlbumHeight;
            // Album size comes from the first existing album, or from a new MusicAlbum's defaults
            // when the array is null or empty.
            if (xMusicAlbum == null)
            {
                MusicAlbum tmpMusicAlbum = new MusicAlbum();
                tmpAlbumHeight = tmpMusicAlbum.Height;
                tmpAlbumWidth = tmpMusicAlbum.Width;
            }
            else if (xMusicAlbum.Length == 0)
            {
                MusicAlbum tmpMusicAlbum = new MusicAlbum();
                tmpAlbumHeight = tmpMusicAlbum.Height;
                tmpAlbumWidth = tmpMusicAlbum.Width;
            }
            else
            {
                tmpAlbumHeight = xMusicAlbum[0].Height;
                tmpAlbumWidth = xMusicAlbum[0].Width;
            }
            // Example: no album outside and a draw of 200 give radius 450 at 260 degrees (sin
            // about -0.985, cos about -0.174). That yields X about -443 + 210 - width/2 and Y
            // about -78 + 210 - height/2; each further outside album turns the angle by 20
            // degrees.
            pAlbumSelect.X = R0 * Math.Sin(((dAlbumFanDegree + iNumAlbumOutside * dIncrementDegree) / 180.0 * Math.PI)) + 210 - tmpAlbumWidth / 2;
            pAlbumSelect.Y = R0 * Math.Cos(((dAlbumFanDegree + iNumAlbumOutside * dIncrementDegree) / 180.0 * Math.PI)) + 210 - tmpAlbumHeight / 2;
            #endregion
            AlbumArrayListUnit tmpAlbumArrayList = new AlbumArrayListUnit();
            if (bIsDrop == false)
            {
                tmpAlbumArrayList.outX = 0;
                tmpAlbumArrayList.outY = 0;
                tmpAlbumArrayList.targetX = 0;
                tmpAlbumArrayList.targetY = 0;
            }
            else
            {
                tmpAlbumArrayList.outX = pAlbumSelect.X;
                tmpAlbumArrayList.outY = pAlbumSelect.Y;
                tmpAlbumArrayList.targetX = tmpAlbumArrayList.outX;
                tmpAlbumArrayList.targetY = tmpAlbumArrayList.outY;
            }
            // The origin is centered horizontally and three quarters of an album height above the
            // control's bottom edge. Angle 0, power factor 1 and animation not done are the
            // starting values.
            tmpAlbumArrayList.originX = this.Width / 2 - tmpAlbumWidth / 2;
            tmpAlbumArrayList.originY = (this.Height) - tmpAlbumHeight * 3 / 4;//因為內文有+200所以 實際高度等於 (this.Height) - tmpAlbumHeight * 3 / 4;
            tmpAlbumArrayList.angle = 0;
            tmpAlbumArrayList.bIsAnimationDone = false;
            tmpAlbumArrayList.dPowerFactor = 1;
            tmpAlbumArrayList.GUID = GUID;
            return tmpAlbumArrayList;
        }
        /// <summary>
        /// Looks the GUID up in the parallel lists built by CheckIsAlbumAddFunction and returns
        /// that album's AlbumID, or 0 for an unknown GUID.
        /// </summary>
        private int GetMusciAlubmID(string GUID)
        {
            int index = lXmusicAlbumGUIDList.IndexOf(GUID);
            if (index > -1)
            {
                return lTmpXmusicAlbumList[index].AlbumInfo.AlbumID;
            }
            return 0;
        }
        /// <summary>
        /// Keeps xMusicAlbum in step with the remote playlists. It first counts albums still
        /// present, marking missing ones AlbumID 2 and recording every non-null album and its GUID
        /// in two parallel lists. Only when the remote list holds more playlists than that count is
        /// the array rebuilt; otherwise only the worker is started. During the rebuild the bar is
        /// refilled and iNumAlbumOutside recounted from zero. bIsDrop places new albums on the fan
        /// and selects the last album.
        /// </summary>
        private void CheckIsAlbumAddFunction(bool bIsDrop = false)
        {
            try
            {
                iTrueExistsListNum = 0;
                lPlayLists.Clear();
                lPlayLists = IRemotingClient.GetPlayLists(true);
                //計算真實存在的專輯數
                lTmpXmusicAlbumList.Clear();
                lXmusicAlbumGUIDList.Clear();
                if (xMusicAlbum != null)
                {
                    for (int i = 0; i < xMusicAlbum.Length; i++)
                    {
                        if (xMusicAlbum[i] != null)
                        {
                            if (CheckIsAlbumDeleteFunction(xMusicAlbum[i]) == false)
                            {
                                iTrueExistsListNum++;
                            }
                            else
                            {
                                xMusicAlbum[i].AlbumInfo.AlbumID = 2;
                            }
                            lTmpXmusicAlbumList.Add(xMusicAlbum[i]);
                            lXmusicAlbumGUIDList.Add(xMusicAlbum[i].AlbumInfo.AlbumGUID);
                        }
                    }
                }
                // Example: three albums, all still present, and four playlists trigger the
                // rebuild; four playlists against four present albums do not.
                if (lPlayLists.Count > iTrueExistsListNum)//讀模式撥放清單數大於不等於AlbumArray //有新的專輯被加入
                {
                    #region 有新的專輯被加入
                    MusicAlbum[] tmpMusicAlbum = new MusicAlbum[lPlayLists.Count];
                    System.Collections.Generic.List<string> tmpPlayListsGUIDList = new System.Collections.Generic.List<string>();
                    selectBar.ClearBar();
                    iNumAlbumOutside = 0;
                    System.Collections.Generic.List<Remoting.ListUnit> lAddList = new System.Collections.Generic.List<Remoting.ListUnit>();
                    //建立tmpPlayListsGUIDList
                    foreach (var v in lPlayLists)
                    {
                        tmpPlayListsGUIDList.Add(v.AlbumGUID);
                    }
                    // Example: old albums [A, B, C] and playlists [A, B, C, D]. For ip 0 and 1 the
                    // index is where A and B now sit. For ip 2, the last old slot, the index is
                    // that of playlists[2] itself. Each builds its slot from the playlist at that
                    // index. At ip 3 every still-empty slot, here slot 3 for D, is built from the
                    // playlist at the same position. An old album whose GUID is gone gives index
                    // -1 and builds nothing.
                    for (int ip = 0; ip < lPlayLists.Count; ip++)
                    {
                        int index = 0;
                        bool bCreateFlag = false;
                        if (ip < xMusicAlbum.Length - 1)
                        {
                            index = tmpPlayListsGUIDList.IndexOf(xMusicAlbum[ip].AlbumInfo.AlbumGUID);
                            bCreateFlag = true;
                        }
                        if (ip == xMusicAlbum.Length - 1)
                        {
                            index = tmpPlayListsGUIDList.IndexOf(lPlayLists[ip].AlbumGUID);
                            bCreateFlag = true;
                        }
                        // index is still 0 here, so the test passes whenever ip is past the old
                        // array. The first such pass fills every empty slot, and later passes find
                        // none.
                        if (ip > xMusicAlbum.Length - 1 && index > -1)
                        {
                            bCreateFlag = false;
                            for (int ik = 0; ik < tmpMusicAlbum.Length; ik++)
                            {
                                if (tmpMusicAlbum[ik] == null)
                                {
                                    lAddList.Add(lPlayLists[ik]);
                                    tmpMusicAlbum[ik] = new MusicAlbum();
                                    string strGUID;
                                    strGUID = lPlayLists[ik].AlbumGUID;
                                    int albumIDIndex;
                                    int ID;
                                    // A playlist new to the gadget defaults to AlbumID 1, so it
                                    // starts outside the bar, and it is queued in lAddList for a
                                    // placement unit. An album known from before keeps its
                                    // AlbumID.
                                    albumIDIndex = lXmusicAlbumGUIDList.IndexOf(strGUID);
                                    if (albumIDIndex > -1)
                                    {
                                        ID = lTmpXmusicAlbumList[albumIDIndex].AlbumInfo.AlbumID;
                                    }
                                    else
                                    {
                                        ID = 1;
                                    }
                                    if (iNowPlayer == (int)PlayerSelected.WMP)
                                    {
                                        tmpMusicAlbum[ik].SetAlbumInfo(xImagePool.AlbumType(strGUID),
                                            xImagePool.AlbumUri(strGUID),
                                            lPlayLists[ik].AlbumName,
                                            ID/*2 已刪除 1 已隱藏 0 正常*/,
                                            0,
                                            0,
                                            0,
                                            0,
                                            this,
                                            lPlayLists[ik].AlbumGUID,
                                            /*ClosePortal || OpenPortal*/bPortalMode);
                                    }
                                    else if (iNowPlayer == (int)PlayerSelected.iTunes)
                                    {
                                        tmpMusicAlbum[ik].SetAlbumInfo(xImagePool.AlbumType(strGUID),
                                            xImagePool.AlbumUri(strGUID),
                                            lPlayLists[ik].AlbumName,
                                            ID/*2 已刪除 1 已隱藏 0 正常*/,
                                            lPlayLists[ik].sourceID,
                                            lPlayLists[ik].playlistID,
                                            lPlayLists[ik].trackID,
                                            lPlayLists[ik].trackdatabaseID,
                                            this,
                                            lPlayLists[ik].AlbumGUID,
                                            /*ClosePortal || OpenPortal*/bPortalMode);
                                    }
                                    // Albums outside the bar (ID 1) are hidden in the bar, get the
                                    // mouse and HitParent handlers and are added as outside items,
                                    // counted in iNumAlbumOutside. The others are shown as normal
                                    // bar items.
                                    if (ID == 1)
                                    {
                                        tmpMusicAlbum[ik].Visibility = Visibility.Hidden;
                                        tmpMusicAlbum[ik].MouseLeftButtonUp += new MouseButtonEventHandler(MusicControl_MouseLeftButtonUp);
                                        tmpMusicAlbum[ik].MouseLeftButtonDown += new MouseButtonEventHandler(MusicControl_MouseLeftButtonDown);
                                        tmpMusicAlbum[ik].HitParent += new MusicAlbum.HitParentHandler(MusicControl_HitParent);
                                        selectBar.AddBarItemOutside(tmpMusicAlbum[ik]);
                                        iNumAlbumOutside++;
                                    }
                                    else
                                    {
                                        tmpMusicAlbum[ik].Visibility = Visibility.Visible;
                                        selectBar.AddBarItem(tmpMusicAlbum[ik]);
                                    }
                                }
                            }

                        }
                        if (index > -1)
                        {
                            //如果是已存在的專輯且不為空 => 要check是否已輸出
                            if (bCreateFlag == true)
                            {
                                if (tmpMusicAlbum[index] == null)
                                {
                                    tmpMusicAlbum[index] = new MusicAlbum();
                                    string strGUID = lPlayLists[index].AlbumGUID;
                                    int ID;
                                    ID = GetMusciAlubmID(strGUID);
                                    MusicAlbumType tmpATp;
                                    Uri tmpAUri;
                                    tmpATp = xImagePool.AlbumType(strGUID);
                                    tmpAUri = xImagePool.AlbumUri(strGUID);
                                    // Without an art URI, or for a CD type, the album uses
                                    // cdrom.png. Albums found here default to AlbumID 0 through
                                    // GetMusciAlubmID.
                                    if (tmpAUri == null || tmpATp == MusicAlbumType.CD)
                                    {
                                        tmpAUri = new Uri("cdrom.png", UriKind.RelativeOrAbsolute);
                                    }
                                    if (iNowPlayer == (int)PlayerSelected.WMP)
                                    {
                                        tmpMusicAlbum[index].SetAlbumInfo(tmpATp,
                                            tmpAUri,
                                            lPlayLists[index].AlbumName,
                                            ID/*2 已刪除 1 已隱藏 0 正常*/,
                                            0,
                                            0,
                                            0,
                                            0,
                                            this,
                                            lPlayLists[index].AlbumGUID,
                                            /*ClosePortal || OpenPortal*/bPortalMode);
                                    }
                                    else if (iNowPlayer == (int)PlayerSelected.iTunes)
                                    {
                                        tmpMusicAlbum[index].SetAlbumInfo(tmpATp,
                                            tmpAUri,
                                            lPlayLists[index].AlbumName,
                                            ID/*2 已刪除 1 已隱藏 0 正常*/,
                                            lPlayLists[index].sourceID,
                                            lPlayLists[index].playlistID,
                                            lPlayLists[index].trackID,
                                            lPlayLists[index].trackdatabaseID,
                                            this,
                                            lPlayLists[index].AlbumGUID,
                                            /*ClosePortal || OpenPortal*/bPortalMode);
                                    }
                                    tmpMusicAlbum[index].Visibility = Visibility.Hidden;
                                    if (ID == 1)
                                    {
                                        tmpMusicAlbum[index].MouseLeftButtonUp += new MouseButtonEventHandler(MusicControl_MouseLeftButtonUp);
                                        tmpMusicAlbum[index].MouseLeftButtonDown += new MouseButtonEventHandler(MusicControl_MouseLeftButtonDown);
                                        tmpMusicAlbum[index].HitParent += new MusicAlbum.HitParentHandler(MusicControl_HitParent);
                                        selectBar.AddBarItemOutside(tmpMusicAlbum[index]);
                                        iNumAlbumOutside++;
                                    }
                                    else
                                    {
                                        tmpMusicAlbum[index].Visibility = Visibility.Visible;
                                        selectBar.AddBarItem(tmpMusicAlbum[index]);
                                    }
                                }
                            }
                        }
                    }
                    // Only newly seen playlists get units here, placed on the fan when bIsDrop is
                    // set; ResetXAlbumSettingArray below reorders and completes the list.
                    foreach (var v in lAddList)
                    {
                        xAlbumSettingArray.Add(xInsideAlbumArrayListUnit(bIsDrop,v.AlbumGUID));
                    }
                    #endregion
                    // AlbumControlLibrary.MusicAlbum[] tmpMusicAlbum(oldArray) MusicAlbum[] xMusicAlbum(new Array)
                    for (int i = 0; i < xMusicAlbum.Length; i++)
                    {
                        xMusicAlbum[i].Visibility = Visibility.Collapsed;
                        xMusicAlbum[i].MouseLeftButtonUp -= new MouseButtonEventHandler(MusicControl_MouseLeftButtonUp);
                        xMusicAlbum[i].MouseLeftButtonDown -= new MouseButtonEventHandler(MusicControl_MouseLeftButtonDown);
                        xMusicAlbum[i].HitParent -= new MusicAlbum.HitParentHandler(MusicControl_HitParent);
                    }
                    // Slots no branch filled get a collapsed cdrom placeholder with AlbumID 2 and
                    // an empty GUID, so the new array holds no nulls.
                    for (int i = 0; i < tmpMusicAlbum.Length; i++)
                    {
                        if (tmpMusicAlbum[i] == null)
                        {
                            tmpMusicAlbum[i] = new MusicAlbum();
                            tmpMusicAlbum[i].SetAlbumInfo(AlbumControlLibrary.MusicAlbumType.CD,
                        new Uri("cdrom.png", UriKind.RelativeOrAbsolute), "",
                     2,
                     0,
                     0,
                     0,
                     0,
                     this,
                     "",
                    false);
                            tmpMusicAlbum[i].Visibility = Visibility.Collapsed;
                        }
                    }
                    xMusicAlbum = null;
                    xMusicAlbum = new MusicAlbum[lPlayLists.Count];
                    xMusicAlbum = tmpMusicAlbum;
                    ResetXAlbumSettingArray(xMusicAlbum);
                    // After a drop the new album is expected last and outside (AlbumID 1).
                    // Otherwise the method returns here, which skips the save and the worker start
                    // below.
                    if (bIsDrop)
                    {//加到最後
                        if (xMusicAlbum.Length <= 0 || xMusicAlbum[xMusicAlbum.Length - 1] == null || xMusicAlbum[xMusicAlbum.Length - 1].AlbumInfo.AlbumID != 1)
                        {
                            return;
                        }
                        xMusicAlbum[xMusicAlbum.Length - 1].Visibility = Visibility.Hidden;
                        try
                        {
                            // Removing before adding leaves exactly one of each handler on the
                            // dropped album, even if it already had them.
                            xMusicAlbum[xMusicAlbum.Length - 1].MouseLeftButtonUp -= new MouseButtonEventHandler(MusicControl_MouseLeftButtonUp);
                            xMusicAlbum[xMusicAlbum.Length - 1].MouseLeftButtonDown -= new MouseButtonEventHandler(MusicControl_MouseLeftButtonDown);
                            xMusicAlbum[xMusicAlbum.Length - 1].HitParent -= new MusicAlbum.HitParentHandler(MusicControl_HitParent);
                            xMusicAlbum[xMusicAlbum.Length - 1].MouseLeftButtonUp += new MouseButtonEventHandler(MusicControl_MouseLeftButtonUp);
                            xMusicAlbum[xMusicAlbum.Length - 1].MouseLeftButtonDown += new MouseButtonEventHandler(MusicControl_MouseLeftButtonDown);
                            xMusicAlbum[xMusicAlbum.Length - 1].HitParent += new MusicAlbum.HitParentHandler(MusicControl_HitParent);
                        }
                        catch
                        {
                            xMusicAlbum[xMusicAlbum.Length - 1].MouseLeftButtonUp += new MouseButtonEventHandler(MusicControl_MouseLeftButtonUp);
                            xMusicAlbum[xMusicAlbum.Length - 1].MouseLeftButtonDown += new MouseButtonEventHandler(MusicControl_MouseLeftButtonDown);
                            xMusicAlbum[xMusicAlbum.Length - 1].HitParent += new MusicAlbum.HitParentHandler(MusicControl_HitParent);
                        }
                        // The dropped album becomes the only selection and the current GUID,
                        // locally and remotely, and is added to xImagePool.
                        CleanAlbumSelect();
                        xMusicAlbum[xMusicAlbum.Length - 1].IsSelected = true;
                        xCurrentGUID = xMusicAlbum[xMusicAlbum.Length - 1].AlbumInfo.AlbumGUID;
                        IRemotingClient.sSetCurrentGUID(xCurrentGUID);
                        xImagePool.AddAlbum(xMusicAlbum[xMusicAlbum.Length - 1]);
                    }
                    BeginSaveAlbumInfoThread();
                }
                // The background worker starts only when idle, so a call made during a run does
                // not start a second one.
                if (!myWorker.IsBusy)
                {
                    myWorker.RunWorkerAsync(); //開始執行非同步處理
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Rebuilds xAlbumSettingArray with one unit per album, in the order of inMusicAlbums. A
        /// unit is reused from the old list by GUID (first match). Albums with no unit get a fresh
        /// one at 0,0; a null GUID or null slot gets one with an empty GUID. Example: old units [B,
        /// A] and albums [A, B, C] give [A's unit, B's unit, a new unit for C].
        /// </summary>
        private void ResetXAlbumSettingArray(MusicAlbum[] inMusicAlbums)
        {
            try
            {
                System.Collections.Generic.List<AlbumArrayListUnit> tmpList = new System.Collections.Generic.List<AlbumArrayListUnit>();
                System.Collections.Generic.List<string> tmp = new System.Collections.Generic.List<string>();
                // One entry per unit, null GUIDs included, so an index in tmp is an index in
                // xAlbumSettingArray.
                foreach (var vv in xAlbumSettingArray)
                {
                    tmp.Add(vv != null ? vv.GUID : null);
                }
                foreach (var mAlbums in inMusicAlbums)
                {
                    if (mAlbums != null)
                    {
                        if (mAlbums.AlbumInfo.AlbumGUID != null)
                        {
                            int index = tmp.IndexOf(mAlbums.AlbumInfo.AlbumGUID);
                            if (index > -1 && xAlbumSettingArray[index] != null)
                            {
                                tmpList.Add(xAlbumSettingArray[index]);
                            }
                            else
                            {
                                tmpList.Add(xInsideAlbumArrayListUnit(false, mAlbums.AlbumInfo.AlbumGUID));
                            }
                        }
                        else
                        {
                            tmpList.Add(xInsideAlbumArrayListUnit(false, ""));
                        }
                    }
                    else
                    {
                        tmpList.Add(xInsideAlbumArrayListUnit(false, ""));
                    }
                }
                // The list is replaced only here, after every album has its unit, so an exception
                // earlier leaves xAlbumSettingArray as it was.
                xAlbumSettingArray.Clear();
                xAlbumSettingArray = tmpList;
            }
            catch (Exception)
            {
            }
        }//轉換 xMusicAlbum => xAlbumSettingArray 中間容器結構為 XAlbumSettingArray
        #endregion
    }
}
