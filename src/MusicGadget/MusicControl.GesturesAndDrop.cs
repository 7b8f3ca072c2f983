/*
 * Turns touch gestures, album stepping and file drops into commands for the remote player client,
 * and keeps the album controls and album-art image in step with what that client plays. Zoom and
 * pan gestures change the volume by an offset measured from a baseline taken early in each
 * gesture. NextList and PrevList walk the xMusicAlbum array to find the selected Normal album,
 * move the selection forward or backward with wrap-around, and switch the WMP or iTunes playlist
 * to match. A drop clears AllowDrop, then runs GetDropInfo on the UI thread from a background
 * worker, and the worker's completion sets AllowDrop back. Most paths share xCurrentGUID, the
 * selection flags on each album and IRemotingClient, and every exception is swallowed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.IO;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Threading;
using System.Windows.Interop;
using System.Threading;
using Remoting;
using System.Windows.Media.Effects;
using System.Windows.Media.Media3D;
using MTGesture;
using Microsoft.Win32;
using System.ComponentModel;
using WMPLib;
using AlbumControlLibrary;


namespace MusicGadget
{
    /// <summary>
    /// MusicControl.xaml 的互動邏輯
    /// </summary>
    public partial class MusicControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Handles one gesture message by its id. GID_BEGIN resets the per-gesture state. The first
        /// zoom or pan message after it only clears bIsGestureBegin, and the next one records the
        /// baseline. Later messages turn the distance from that baseline into a volume change. Any
        /// exception ends handling silently.
        /// </summary>
        public void getWindowGesture(String gid, CustomControl1.GestureEventArgs e)
        {
            try
            {
                // No gesture is handled while bIsAllFailed is set.
                if (bIsAllFailed == false)
                {
                    switch (gid)
                    {
                        case "WM_CLOSE":
                            PortalClose();
                            break;

                        case "GID_BEGIN":
                         
                            // Both start offsets go back to 0, which is the marker for "no
                            // baseline yet" in the zoom and pan cases below. bCanDoMouseUpFunction
                            // is cleared as each gesture begins.
                            GestureBeginLocation = e.Location;
                            bIsGestureBegin = true;
                            iPanOffsetStart = 0;
                            iZoomOffsetStart = 0;
                            bFakePantoDrag = true;
                            bCanDoMouseUpFunction = false;
                            break;
                        case "GID_ZOOM":
                             // The first zoom message after GID_BEGIN is used up here, so the
                             // baseline comes from the second message.
                             if(bIsGestureBegin == true)
                             {
                                 bIsGestureBegin = false;

                                 break;
                             }

                             // Zero stands for "no baseline yet". If the zoom argument really is
                             // 0, the next message takes the baseline again.
                             if (iZoomOffsetStart == 0)
                             {
                                 iZoomOffsetStart = (int)e.ZoomArgument;
                                 break;
                             }
 
                        
                             // Integer division makes each 10 zoom units one volume step,
                             // truncated toward zero. With a baseline of 400 and an argument of
                             // 455, the offset is 55 / 10 = 5.
                             iZoomOffset = ((int)e.ZoomArgument - iZoomOffsetStart) / 10;
                    
                             // This acts only when the offset differs from iOffsetTempValue by 2
                             // or more. With iOffsetTempValue at 5, an offset of 6 is ignored and
                             // 7 acts. iOffsetTempValue is shared with the pan case and is not
                             // reset by GID_BEGIN.
                             if (!(iZoomOffset < iOffsetTempValue + 2 && iZoomOffset > iOffsetTempValue - 2))
                             {
                                 // The whole offset from the baseline is added to the volume the
                                 // client reports now, not just the change since the last step.
                                 iVolume = IRemotingClient.iCurrentVolume() + iZoomOffset;
                                 IRemotingClient.SetWMPCurrentVolume(iVolume);
                                 UpdateNowTimeProgress();
                                 iOffsetTempValue = iZoomOffset;
                             }
                             break;

                        case "GID_PAN":

                            // As with zoom, the first pan message after GID_BEGIN only clears the
                            // begin flag.
                            if (bIsGestureBegin == true)
                            {
                                bIsGestureBegin = false;

                                break;
                            }

                            // The baseline is the truncated X coordinate of the second pan
                            // message. A value of 0 counts as unset and is taken again.
                            if (iPanOffsetStart == 0)
                            {
                                iPanOffsetStart = (int)e.Location.X;
                                break;
                            }
                            
                            // Every 10 pixels of horizontal travel is one step. Moving from X=120
                            // to X=87 gives (87 - 120) / 10 = -3.
                            iPanOffset = ((int)e.Location.X - iPanOffsetStart) / 10;

                            // Nothing follows the switch, so returning here has the same effect as
                            // the break in the zoom case.
                            if (iPanOffset < iOffsetTempValue + 2 && iPanOffset > iOffsetTempValue - 2)
                                return;

                            // The cumulative pan offset is added to the current volume, and the
                            // control's progress display is then refreshed.
                            iVolume = IRemotingClient.iCurrentVolume() + iPanOffset;
                            IRemotingClient.SetWMPCurrentVolume(iVolume);
                            UpdateNowTimeProgress();

                            iOffsetTempValue = iPanOffset;
                            break;
                    }
                }
             
            }
            catch (Exception e1)
            {
            	
            }
        }

        /// <summary>
        /// Moves the selection to the next Normal album, wrapping from the end to the start, and
        /// points the player at that album's playlist. It first checks for a deleted album and, if
        /// it finds one, puts the control into its "cannot be played" state. It then keeps the
        /// player playing or paused as it was before the switch. Exceptions are swallowed, which
        /// can leave the selection half changed.
        /// </summary>
        private void NextList()
        {
            try
            {
                String sPlayState = null;
                int i = 0;

                // lPlayLists is cleared and then replaced with a fresh list from the client before
                // the album checks below run.
                lPlayLists.Clear();
                lPlayLists = IRemotingClient.GetPlayLists(false);
               
                // The scan stops at the first album that CheckIsAlbumDeleteFunction reports as
                // deleted, or at the first selected Normal album. If neither turns up, i ends
                // equal to the array length.
                do
                {
                    // Each step sleeps 20 ms and pumps the message queue, so the UI keeps
                    // responding. Ten albums add at least 200 ms to the scan.
                    System.Threading.Thread.Sleep(20);
                    DoEvents();
                    if (xMusicAlbum != null && xMusicAlbum.Length > i)
                    {
                        // For a deleted album, the album is blanked, its GUID and list entry are
                        // handled, playback stops, the art falls back to cdrom.png, and the
                        // "cannot be played" flag is set both locally and on the client.
                        if (xMusicAlbum != null && xMusicAlbum.Length > i && xMusicAlbum[i] != null && CheckIsAlbumDeleteFunction(xMusicAlbum[i]))
                        {
                            xMusicAlbum[i].AlbumInfo.AlbumID = (byte)MusicAlbumType.Blank;
                            CheckGUID(xMusicAlbum[i]);
                            DeleteAlbumListNotExistFunction(xMusicAlbum[i]);
                            IRemotingClient.Stop();
                            UpdatePlayButton("Paused");
                            
                            tmrSongText.Stop();

                            ChangeAlbumArtImage("cdrom.png");
                            bIsAlbumCannotBePlayed = true;
                            IRemotingClient.SetIsAlbumCannotBePlayed(bIsAlbumCannotBePlayed);

                            
                            // The song name is cleared right away, and a second clear is queued at
                            // background priority through ChangeTextBoxText.
                            songName.Text = "";
                            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new dlChangeTextBoxDelegate(ChangeTextBoxText), "");

                            bCDStart = false;
                            bCDEnd = true;
                            break;
                        }
                        if (xMusicAlbum != null && xMusicAlbum.Length > i && xMusicAlbum[i] != null && xMusicAlbum[i].AlbumInfo.AlbumID == (byte)MusicAlbumType.Normal)
                        {
                            if (xMusicAlbum[i].IsSelected == true)
                            {
                                break;
                            }
                        }
                    }
                    i++;
                }
                while (xMusicAlbum != null && i < xMusicAlbum.Length);
                // No album was selected and none was found deleted, so the first Normal album is
                // selected. The step below then moves on from it.
                if (xMusicAlbum != null && i == xMusicAlbum.Length)
                {
                    for (int j = 0; j < xMusicAlbum.Length; j++)
                    {
                        if (xMusicAlbum[j] != null)
                        {
                            if (xMusicAlbum[j].AlbumInfo.AlbumID == (byte)MusicAlbumType.Normal)
                            {
                                CleanAlbumSelect();
                                xMusicAlbum[j].IsSelected = true;

                                xCurrentGUID = xMusicAlbum[j].AlbumInfo.AlbumGUID;
                                IRemotingClient.sSetCurrentGUID(xCurrentGUID);
                                break;
                            }
                        }

                    }
                }

                // This sweeps for deleted albums again, starting at the index where the scan
                // stopped. When the scan stopped on a deleted album, that same album is checked
                // again.
                if (xMusicAlbum != null)
                {
                    for (int j = i; j < xMusicAlbum.Length; j++)
                    {
                        if (xMusicAlbum != null && xMusicAlbum[j] != null && CheckIsAlbumDeleteFunction(xMusicAlbum[j]))
                        {
                            xMusicAlbum[j].AlbumInfo.AlbumID = (byte)MusicAlbumType.Blank;
                            CheckGUID(xMusicAlbum[j]);
                            DeleteAlbumListNotExistFunction(xMusicAlbum[j]);
                            IRemotingClient.Stop();
                            UpdatePlayButton("Paused");
                           
                            tmrSongText.Stop();
                            ChangeAlbumArtImage("cdrom.png");
                            bIsAlbumCannotBePlayed = true;
                            IRemotingClient.SetIsAlbumCannotBePlayed(bIsAlbumCannotBePlayed);
                            songName.Text = "";
                            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new dlChangeTextBoxDelegate(ChangeTextBoxText), "");

                            bCDStart = false;
                            bCDEnd = true;
                            break;
                        }
                    }
                }
                // success is set only when a WMP or iTunes playlist switch was issued. It decides
                // whether the wrap-around search runs.
                bool success = false;
                if (xMusicAlbum != null)
                {
                    for (int j = 0; j < xMusicAlbum.Length; j++)
                    {
                        if (xMusicAlbum[j] != null)
                        {
                            if (xMusicAlbum[j].AlbumInfo.AlbumID == (byte)MusicAlbumType.Normal)
                            {

                                if (xMusicAlbum[j].IsSelected == true)
                                {
                                    // The play state is read before anything changes, so it can be
                                    // restored after the switch.
                                    sPlayState = IRemotingClient.sCurrentPlayState();
                                    xMusicAlbum[j].IsSelected = false;
                                    // temp is where the forward search starts from. When the
                                    // selected album is last, temp becomes -1 so the search starts
                                    // at 0. With 5 albums and j = 4, the search checks 0 to 4.
                                    // With j = 2, it checks 3 and 4.
                                    int temp = j;
                                    if (j + 1 == xMusicAlbum.Length)
                                        temp = -1;

                                    if (xMusicAlbum != null)
                                    {
                                        // CleanAlbumSelect runs for every non-Normal album passed
                                        // on the way, so the selection may be empty until a target
                                        // is found.
                                        for (int k = temp + 1; k < xMusicAlbum.Length; k++)
                                        {
                                            if (xMusicAlbum != null && xMusicAlbum[k] != null && xMusicAlbum[k].AlbumInfo.AlbumID == (byte)MusicAlbumType.Normal)
                                            {
                                                if (preMenuItemName == (int)PlayerSelected.WMP)
                                                {
                                                    // WMP playlists are switched by the album's display
                                                    // text.
                                                    IRemotingClient.ChangeCurrentPlayList(xMusicAlbum[k].AlbumInfo.AlbumText);
                                                    xCurrentGUID = xMusicAlbum[k].AlbumInfo.AlbumGUID;
                                                    IRemotingClient.sSetCurrentGUID(xCurrentGUID);
                                                    
                                                    bCurrentAlbumHadBeenDeleted = false;
                                                    bIsPlayingDropOneSong = false;
                                                    success = true;
                                                }
                                                else if (preMenuItemName == (int)PlayerSelected.iTunes)
                                                {
                                                    // iTunes playlists are switched by the four IDs
                                                    // stored on the album.
                                                    IRemotingClient.ChangeiTunesPlaylist(xMusicAlbum[k].AlbumInfo.SourceID, xMusicAlbum[k].AlbumInfo.PlaylistID, xMusicAlbum[k].AlbumInfo.TrackID, xMusicAlbum[k].AlbumInfo.TrackdatabaseID);
                                                    xCurrentGUID = xMusicAlbum[k].AlbumInfo.AlbumGUID;
                                                    IRemotingClient.sSetCurrentGUID(xCurrentGUID);
                                                    
                                                    bCurrentAlbumHadBeenDeleted = false;
                                                    bIsPlayingDropOneSong = false;
                                                    success = true;
                                                }
                                                // The new album becomes the only selected one. Its
                                                // GUID is stored locally and sent to the client even
                                                // if neither player branch ran.
                                                CleanAlbumSelect();
                                                xMusicAlbum[k].IsSelected = true;
                                                xCurrentGUID = xMusicAlbum[k].AlbumInfo.AlbumGUID;
                                                IRemotingClient.sSetCurrentGUID(xCurrentGUID);
                                                break;
                                            }
                                            else
                                            {
                                                CleanAlbumSelect();
                                            }
                                        }
                                    }
                                    // When nothing was switched going forward, this wraps to
                                    // indices 0..temp. That range includes j, so a lone Normal
                                    // album selects itself again. With j = 4, temp is -1 and the
                                    // range is empty.
                                    if (!success)
                                    {
                                        for (int k = 0; k <= temp; k++)
                                        {
                                            if (xMusicAlbum != null && xMusicAlbum[k] != null && xMusicAlbum[k].AlbumInfo.AlbumID == (byte)MusicAlbumType.Normal)
                                            {
                                                if (preMenuItemName == (int)PlayerSelected.WMP)
                                                {
                                                    IRemotingClient.ChangeCurrentPlayList(xMusicAlbum[k].AlbumInfo.AlbumText);
                                                    xCurrentGUID = xMusicAlbum[k].AlbumInfo.AlbumGUID;
                                                    IRemotingClient.sSetCurrentGUID(xCurrentGUID);
                                                    
                                                    bCurrentAlbumHadBeenDeleted = false;
                                                    bIsPlayingDropOneSong = false;
                                                    success = true;
                                                }
                                                else if (preMenuItemName == (int)PlayerSelected.iTunes)
                                                {
                                                    IRemotingClient.ChangeiTunesPlaylist(xMusicAlbum[k].AlbumInfo.SourceID, xMusicAlbum[k].AlbumInfo.PlaylistID, xMusicAlbum[k].AlbumInfo.TrackID, xMusicAlbum[k].AlbumInfo.TrackdatabaseID);
                                                    xCurrentGUID = xMusicAlbum[k].AlbumInfo.AlbumGUID;
                                                    IRemotingClient.sSetCurrentGUID(xCurrentGUID);
                                                    
                                                    bCurrentAlbumHadBeenDeleted = false;
                                                    bIsPlayingDropOneSong = false;
                                                    success = true;
                                                }
                                                CleanAlbumSelect();

                                                xMusicAlbum[k].IsSelected = true;
                                                xCurrentGUID = xMusicAlbum[k].AlbumInfo.AlbumGUID;
                                                IRemotingClient.sSetCurrentGUID(xCurrentGUID);
                                                break;
                                            }
                                            else
                                            {
                                                CleanAlbumSelect();

                                            }
                                        }
                                    }

                                    // If the player was playing before the switch, dCDStart is
                                    // reset and playback resumes on the new list.
                                    if (sPlayState == "Playing")
                                    {
                                        dCDStart = 0;
                                        IRemotingClient.Play();
                                    }
                                    else
                                    {
                                        String playStateBeforeSkip = IRemotingClient.sCurrentPlayState();
                                        // In any other state the player is paused. For WMP, the
                                        // code then checks every 20 ms, sending Pause again each
                                        // time, until the client reports "Paused" or 1000 checks
                                        // have passed, which is at least 20 seconds.
                                        IRemotingClient.Pause();
                                        if (preMenuItemName == (int)PlayerSelected.WMP)
                                        { 
                                            int waitCount = 0;
                                            while (true)
                                            {
                                                System.Threading.Thread.Sleep(20);
                                                DoEvents();
                                                waitCount++;
                                                if (IRemotingClient.sCurrentPlayState() == "Paused" || waitCount == 1000)
                                                    break;
                                                IRemotingClient.Pause();
                                            }
                                        }
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
              
            }
            catch (Exception e)
            {
                
            }
        }

        /// <summary>
        /// Moves the selection to the previous Normal album, wrapping from the start to the end. It
        /// mirrors NextList, but its first scan does not guard against null entries or a null
        /// array. It also keeps the current album selected until a target is found, and its
        /// wrap-around search leaves out the current album.
        /// </summary>
        private void PrevList()
        {
            try
            {
                String sPlayState = null;
                int i = 0;

                lPlayLists.Clear();
                lPlayLists = IRemotingClient.GetPlayLists(false);

               
                // As in NextList, this stops at a deleted album or at the selected Normal album,
                // sleeping 20 ms and pumping messages on each step.
                do
                {
                    System.Threading.Thread.Sleep(20);
                    DoEvents();
                    if (CheckIsAlbumDeleteFunction(xMusicAlbum[i]))
                    {
                        xMusicAlbum[i].AlbumInfo.AlbumID = (byte)MusicAlbumType.Blank;
                        CheckGUID(xMusicAlbum[i]);
                        DeleteAlbumListNotExistFunction(xMusicAlbum[i]);
                        IRemotingClient.Stop();
                        UpdatePlayButton("Paused");

                        tmrSongText.Stop();
                        ChangeAlbumArtImage("cdrom.png");
                        bIsAlbumCannotBePlayed = true;
                        IRemotingClient.SetIsAlbumCannotBePlayed(bIsAlbumCannotBePlayed);
                        songName.Text = "";
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new dlChangeTextBoxDelegate(ChangeTextBoxText), "");

                        bCDStart = false;
                        bCDEnd = true;
                        break;
                    }
                    if (xMusicAlbum[i].AlbumInfo.AlbumID == (byte)MusicAlbumType.Normal)
                    {
                        if (xMusicAlbum[i].IsSelected == true)
                        {
                            break;
                        }
                    }
                    i++;
                }
                while (i != xMusicAlbum.Length);
                // With no selection, the last Normal album is selected, and the step below starts
                // from it.
                if (i == xMusicAlbum.Length)
                {
                    for (int j = xMusicAlbum.Length - 1; j >= 0; j--)
                    {
                        if (xMusicAlbum[j].AlbumInfo.AlbumID == (byte)MusicAlbumType.Normal)
                        {
                            CleanAlbumSelect();

                            xMusicAlbum[j].IsSelected = true;

                            xCurrentGUID = xMusicAlbum[j].AlbumInfo.AlbumGUID;
                            IRemotingClient.sSetCurrentGUID(xCurrentGUID);
                            break;
                        }

                    }
                }

                // Deleted albums are checked again from index i to the end, with the same handling
                // as the first scan.
                if (xMusicAlbum != null)
                {
                    for (int j = i; j < xMusicAlbum.Length; j++)
                    {
                        if (xMusicAlbum != null && xMusicAlbum[j] != null && CheckIsAlbumDeleteFunction(xMusicAlbum[j]))
                        {
                            xMusicAlbum[j].AlbumInfo.AlbumID = (byte)MusicAlbumType.Blank;
                            CheckGUID(xMusicAlbum[j]);
                            DeleteAlbumListNotExistFunction(xMusicAlbum[j]);
                            IRemotingClient.Stop();
                            UpdatePlayButton("Paused");
                            tmrSongText.Stop();
                            ChangeAlbumArtImage("cdrom.png");
                            bIsAlbumCannotBePlayed = true;
                            IRemotingClient.SetIsAlbumCannotBePlayed(bIsAlbumCannotBePlayed);
                            songName.Text = "";
                            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new dlChangeTextBoxDelegate(ChangeTextBoxText), "");

                            bCDStart = false;
                            bCDEnd = true;
                            break;
                        }
                    }
                }
                bool success = false;
                if (xMusicAlbum != null)
                {
                    for (int j = 0; j < xMusicAlbum.Length; j++)
                    {

                        if (xMusicAlbum[j] != null && xMusicAlbum[j].AlbumInfo.AlbumID == (byte)MusicAlbumType.Normal)
                        {

                            if (xMusicAlbum[j].IsSelected == true)
                            {
                                sPlayState = IRemotingClient.sCurrentPlayState();
                                // The backward search starts at temp - 1. When the first album is
                                // selected, temp becomes the length so the search starts at the
                                // last index. With 5 albums and j = 0, it checks 4 down to 0. With
                                // j = 2, it checks 1 and 0.
                                int temp = j;
                                if (j - 1 == -1)
                                    temp = xMusicAlbum.Length;

                                if (xMusicAlbum != null)
                                {
                                    // Unlike NextList, j is not deselected first. The search walks
                                    // toward index 0 and stops at the first Normal album.
                                    for (int k = temp - 1; k > -1; k--)
                                    {
                                        if (xMusicAlbum != null && xMusicAlbum[k] != null && xMusicAlbum[k].AlbumInfo.AlbumID == (byte)MusicAlbumType.Normal)
                                        {
                                            if (preMenuItemName == (int)PlayerSelected.WMP)
                                            {
                                                IRemotingClient.ChangeCurrentPlayList(xMusicAlbum[k].AlbumInfo.AlbumText);
                                                xCurrentGUID = xMusicAlbum[k].AlbumInfo.AlbumGUID;
                                                IRemotingClient.sSetCurrentGUID(xCurrentGUID);
                                                
                                                bCurrentAlbumHadBeenDeleted = false;
                                                bIsPlayingDropOneSong = false;
                                                success = true;
                                            }
                                            else if (preMenuItemName == (int)PlayerSelected.iTunes)
                                            {
                                                IRemotingClient.ChangeiTunesPlaylist(xMusicAlbum[k].AlbumInfo.SourceID, xMusicAlbum[k].AlbumInfo.PlaylistID, xMusicAlbum[k].AlbumInfo.TrackID, xMusicAlbum[k].AlbumInfo.TrackdatabaseID);
                                                xCurrentGUID = xMusicAlbum[k].AlbumInfo.AlbumGUID;
                                                IRemotingClient.sSetCurrentGUID(xCurrentGUID);
                                                
                                                bCurrentAlbumHadBeenDeleted = false;
                                                bIsPlayingDropOneSong = false;
                                                success = true;
                                            }
                                            CleanAlbumSelect();
                                            xMusicAlbum[k].IsSelected = true;
                                            xCurrentGUID = xMusicAlbum[k].AlbumInfo.AlbumGUID;
                                            IRemotingClient.sSetCurrentGUID(xCurrentGUID);
                                            break;
                                        }
                                        else
                                        {
                                            // Passing a non-Normal album clears the selection and
                                            // then reselects j, so j stays the selected album
                                            // until a target is found.
                                            CleanAlbumSelect();
                                            xMusicAlbum[j].IsSelected = true;
                                            xCurrentGUID = xMusicAlbum[j].AlbumInfo.AlbumGUID;
                                            IRemotingClient.sSetCurrentGUID(xCurrentGUID);
                                        }

                                    }
                                }
                                if (!success)
                                {
                                    // The wrap-around search checks from the last index down to
                                    // temp + 1. With 5 albums and j = 2, it checks 4 and 3. With j
                                    // = 0, temp is 5 and nothing is checked.
                                    if (xMusicAlbum.Length > 0)
                                    {
                                        for (int k = xMusicAlbum.Length - 1; k > temp; k--)
                                        {
                                            if (xMusicAlbum != null && xMusicAlbum[k] != null && xMusicAlbum[k].AlbumInfo.AlbumID == (byte)MusicAlbumType.Normal)
                                            {
                                                if (preMenuItemName == (int)PlayerSelected.WMP)
                                                {
                                                    IRemotingClient.ChangeCurrentPlayList(xMusicAlbum[k].AlbumInfo.AlbumText);
                                                    xCurrentGUID = xMusicAlbum[k].AlbumInfo.AlbumGUID;
                                                    IRemotingClient.sSetCurrentGUID(xCurrentGUID);
                                                    
                                                    bCurrentAlbumHadBeenDeleted = false;
                                                    bIsPlayingDropOneSong = false;
                                                    success = true;
                                                }
                                                else if (preMenuItemName == (int)PlayerSelected.iTunes)
                                                {
                                                    IRemotingClient.ChangeiTunesPlaylist(xMusicAlbum[k].AlbumInfo.SourceID, xMusicAlbum[k].AlbumInfo.PlaylistID, xMusicAlbum[k].AlbumInfo.TrackID, xMusicAlbum[k].AlbumInfo.TrackdatabaseID);
                                                    xCurrentGUID = xMusicAlbum[k].AlbumInfo.AlbumGUID;
                                                    IRemotingClient.sSetCurrentGUID(xCurrentGUID);
                                                    
                                                    bCurrentAlbumHadBeenDeleted = false;
                                                    bIsPlayingDropOneSong = false;
                                                    success = true;
                                                }
                                                CleanAlbumSelect();

                                                xMusicAlbum[k].IsSelected = true;
                                                xCurrentGUID = xMusicAlbum[k].AlbumInfo.AlbumGUID;
                                                IRemotingClient.sSetCurrentGUID(xCurrentGUID);
                                                break;
                                            }
                                            else
                                            {
                                                CleanAlbumSelect();
                                                xMusicAlbum[j].IsSelected = true;
                                                xCurrentGUID = xMusicAlbum[j].AlbumInfo.AlbumGUID;
                                                
                                                IRemotingClient.sSetCurrentGUID(xCurrentGUID);
                                            }
                                        }
                                    }
                                }

                                // The play state is restored the same way as in NextList. Pause is
                                // sent again every 20 ms until WMP reports "Paused" or 1000 checks
                                // have passed.
                                if (sPlayState == "Playing")
                                {
                                    dCDStart = 0;
                                    IRemotingClient.Play();
                                }
                                else
                                {
                                    IRemotingClient.Pause();
                                    if (preMenuItemName == (int)PlayerSelected.WMP)
                                    { 
                                        int waitCount = 0;
                                        while (true)
                                        {
                                            System.Threading.Thread.Sleep(20);
                                            DoEvents();
                                            waitCount++;
                                            if (IRemotingClient.sCurrentPlayState() == "Paused" || waitCount == 1000)
                                                break;
                                            IRemotingClient.Pause();
                                        }
                                    }   
                                }
                                break;
                            }

                        }
                    }
                }

            }
            catch (Exception e)
            {

            }
        }
        /// <summary>
        /// Returns true when the file's extension is a supported media type. As a side effect, it
        /// adds the file to lGetDropSongList and sets bPlaylistResult. It returns false when the
        /// extension is not listed or anything throws.
        /// </summary>
        private bool IsSupportedExtension(string path)
        {
            try
            {
                DropSongListUnit xDropSong = new DropSongListUnit();
                string ext;

                ext = Path.GetExtension(path).ToLower(); //取得檔名的副檔名，在轉為小寫
                // Padding with spaces makes the search match a whole entry in the client's
                // media-type string. "Song.MP3" becomes " .mp3 ", so an entry like ".mp" cannot
                // match it.
                ext = " " + ext + " ";

                if (IRemotingClient.sMediaType().IndexOf(ext) > -1)
                {
                    xDropSong.SongName = Path.GetFileNameWithoutExtension(path);
                    xDropSong.SongPath = path;
                    lGetDropSongList.Add(xDropSong);
                    bPlaylistResult = true;

                    return true;
                }
            }
            catch (Exception e2)
            {
                // Any failure while reading the extension or calling the client counts as
                // unsupported.
                return false;
            }
            return false;
        }

        /// <summary>
        /// Walks a folder depth-first, checking files before subfolders, and collects every
        /// supported file into lGetDropSongList. An exception stops the walk of the folder where it
        /// happens. The parent's loop still goes on to the next sibling, because each recursive
        /// call catches its own exceptions.
        /// </summary>
        private void TraversDir(string dir)
        {
            try
            { //處理資料夾的函數
                string[] files;
                files = Directory.GetFiles(dir); //取得此資料夾底下的所有檔名

                if (files.Length != 0)
                { //代表資料夾底下有檔案
                    foreach (string f in files)
                    { //此資料夾底下有檔案的話，跑迴圈
                        // The return value is ignored here. Collecting the file happens inside
                        // IsSupportedExtension.
                        IsSupportedExtension(f);
                    }
                }

                string[] directs = Directory.GetDirectories(dir); //取得此資料夾底下的所有資料夾
                foreach (string d in directs)
                { //此資料夾底下有資料夾的話，跑迴圈 
                    //因為有可能有N層資料夾存在，所以需要使用遞迴的方式，重複下去，直到所有資料夾跑完。
                    TraversDir(d);
                }
            }
            catch(Exception e)
            { 
            }
        }



        /// <summary>
        /// Runs on the UI thread for a drop. Dropped folders are walked for media files, and
        /// dropped files are checked one by one. A single playable file is played at once, and
        /// several songs are made into a new playlist on the client, which then becomes current.
        /// Any unsupported file, or too many albums, makes it set AllowDrop back and stop.
        /// </summary>
        private void GetDropInfo(DragEventArgs inDragHandler)
        {
            try
            {
                 // The list is cleared first, so it holds only this drop's songs.
                 lGetDropSongList.Clear();
                 // GetData returns null when the drop holds no file list, and the null check below
                 // then ends the method.
                 string[] files = (string[])inDragHandler.Data.GetData(DataFormats.FileDrop);
                 DropSongListUnit addAllLocalPath = new DropSongListUnit();
                 string ext;
                 
                 if (files == null)
                 {
                     return;
                 }

                 
                 for (int k = 0; k < files.Length; k++)
                 {
                     try
                     {
                        // Directory.GetFiles throws for a path that is not a folder, so plain
                        // files go to the catch block. A length is never below 0, so every folder
                        // is walked.
                        if ((Directory.GetFiles(files[k])).Length >= 0)
                         {
                            TraversDir(files[k]);
                         }
                       
                     }
                     catch
                     {
                         
                         // Files are checked against the media types and, when the current player
                         // is WMP, also against the playlist types. The same space padding as
                         // IsSupportedExtension is used.
                         ext = Path.GetExtension(files[k]).ToLower(); //取得檔名的副檔名，在轉為小寫
                         ext = " " + ext + " ";

                         if (IRemotingClient.sMediaType().IndexOf(ext) > -1 || ((iNowPlayer == (int)PlayerSelected.WMP) && (IRemotingClient.sMediaPlayListType().IndexOf(ext) > -1)))
                         {
                             // A single dropped file is played directly and is not added to the
                             // list, so the list count stays 0 below.
                             if (files.Length == 1)
                             {
                                bPlaylistResult = DoDropSwitch(files[k]);
                                 bGetDrop = true;
                             }
                             else
                             {
                                 // With several entries dropped, files are only collected here.
                                 // The playlist is built from them after the loop.
                                 addAllLocalPath.SongName = Path.GetFileNameWithoutExtension(files[k]);
                                 addAllLocalPath.SongPath = files[k];
                                 lGetDropSongList.Add(addAllLocalPath);
                                 bPlaylistResult = true;
                             }
                         }
                         else
                         {
                             // One unsupported file ends the whole drop, including entries already
                             // collected. AllowDrop is set back here because this return skips the
                             // rest of the method.
                             this.AllowDrop = true;
                             return;
                         }
                     }
                 }

                

                 // A multi-song drop is refused when iPlaylistNumberReftoSong + 15 reaches
                 // iNumAlbumOutside. With 5 and 20, 20 <= 20 refuses it. With 5 and 21, the drop
                 // goes ahead.
                 if (lGetDropSongList.Count > 1 && IRemotingClient.iPlaylistNumberReftoSong + 15 <= (iNumAlbumOutside) )
                 {
                     this.AllowDrop = true;
                     return;
                 }

         
                 ReadAlbumInfo(iNowPlayer);
                 ChangePlayerImageAndSongText();
                 if (lGetDropSongList.Count > 1)
                 {
                     // GetDropList fills in the new playlist's name, its iTunes IDs and its GUID
                     // through ref parameters, and the branches below use those values.
                     IRemotingClient.GetDropList(lGetDropSongList, ref GetAddListName, ref DropSourceId, ref DropPlaylistID, ref DropTrackID, ref DropTrackDatabaseID, ref AlbumGUID);
                 }
                 else if (lGetDropSongList.Count == 1)
                 {
                     // A single song found inside a dropped folder is played directly, the same
                     // way as a single dropped file.
                     DoDropSwitch(lGetDropSongList[0].SongPath);
                     bGetDrop = true;
                 }
                 CheckIsAlbumAddFunction(true);

                 // The player is chosen by preMenuItemName here, while the file checks above used
                 // iNowPlayer.
                 if (preMenuItemName == (int)PlayerSelected.WMP && lGetDropSongList.Count > 1)
                 {
                     bGetDrop = true;
                     IRemotingClient.PlayStateAgentChanged(true);
                     IRemotingClient.ChangeCurrentPlayList(GetAddListName);
                     bCurrentAlbumHadBeenDeleted = false;
                     bIsPlayingDropOneSong = false;

                     xCurrentGUID = AlbumGUID;
                     IRemotingClient.sSetCurrentGUID(xCurrentGUID);
                 }
                 else if (preMenuItemName == (int)PlayerSelected.iTunes && lGetDropSongList.Count > 1)
                 {
                     bGetDrop = true;
                     IRemotingClient.PlayStateAgentChanged(true);
                     IRemotingClient.ChangeiTunesPlaylist(DropSourceId, DropPlaylistID, DropTrackID, DropTrackDatabaseID);
                     bCurrentAlbumHadBeenDeleted = false;
                     bIsPlayingDropOneSong = false;

                     xCurrentGUID = AlbumGUID;
                     IRemotingClient.sSetCurrentGUID(xCurrentGUID);
                 }


                 // Normal album controls are shown unless an album fade-in is under way.
                 for (int i = 0; i < xMusicAlbum.Length; i++)
                 {

                     if (!bAlbumIsFadIn && xMusicAlbum != null && xMusicAlbum[i] != null && xMusicAlbum[i].AlbumInfo.AlbumID == (byte)MusicAlbumType.Normal)
                     {

                         xMusicAlbum[i].Visibility = Visibility.Visible;
                     }
                 }

                 bPlaylistResult = false;
                 if (lGetDropSongList.Count > 1)
                 {
                     // After a playlist is built, pending image-pool work is aborted and album art
                     // is flagged to be downloaded again.
                     xImagePool.Abort(null, false);
                     bDropRedownLoadAlbumArt = true;
                     
                 }

                 
                 // Playback starts only when the client is not already playing.
                 if (lGetDropSongList.Count > 1 && IRemotingClient != null && IRemotingClient.sCurrentPlayState() != "Playing")
                 {
                     IRemotingClient.Play();
                 }

                 // bDropSuccess stays true only until the worker's completion callback clears it.
                 bDropSuccess = true;

            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Runs after the drop worker finishes. It queues a reset on the dispatcher that sets
        /// AllowDrop back and clears bDropSuccess, so the next drop is accepted.
        /// </summary>
        private void myWorkerDropInfo_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ThreadStart callback = delegate()
            {
                this.AllowDrop = true;
                bDropSuccess = false;
                return;
            };
            this.Dispatcher.BeginInvoke(callback);
        
        }

        private void myWorkerDropInfo_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Invoke is synchronous, so this worker thread waits until GetDropInfo has
                // finished on the UI thread. The args come from DragHandler, which the drop
                // handler stored.
                this.Dispatcher.Invoke(DispatcherPriority.Background, new dlGetDropInfoDelegate(GetDropInfo), DragHandler);
            }
            catch (Exception e1)
            {
            }
        }

        /// <summary>
        /// Takes a drop only while AllowDrop is set, and hands the work to myWorkerDropInfo.
        /// </summary>
        private void myMusicGadget_Drop(object sender, DragEventArgs e)
        {
            try
            {
                if (this.AllowDrop == true)
                {
                    // AllowDrop doubles as a busy flag. It is cleared here and set back in
                    // myWorkerDropInfo_RunWorkerCompleted or on an early return in GetDropInfo, so
                    // drops that arrive meanwhile are ignored.
                    this.AllowDrop = false;
                   
                        // The event args are stored for the worker to read. bGetDrop is cleared so
                        // it is true afterward only if GetDropInfo started playback.
                        DragHandler = e;
                        bGetDrop = false;
                         myWorkerDropInfo.RunWorkerAsync();
                  
                 }

            }
            catch (Exception e1)
            {
            }
        }

        /// <summary>
        /// Plays one file on the client by pausing, setting it as the current media and playing. It
        /// returns true on success and false if any client call throws. On failure,
        /// bIsPlayingDropOneSong keeps its earlier value.
        /// </summary>
        private bool DoDropSwitch(string file)
        {
            try
            {
                bCurrentAlbumHadBeenDeleted = false;
                IRemotingClient.Pause();
                IRemotingClient.SetCurrentPlayMedia(file);

                IRemotingClient.Play();
                
                // This flag marks a single dropped song as playing, and ChangeAlbumArtImage then
                // skips updating the image pool. The playlist switches in this file clear it
                // again.
                bIsPlayingDropOneSong = true;
                bAlreadySetMode = false;
                return true;
             }
             catch (Exception e)
             {
                 return false;
             }
        }

        /// <summary>
        /// Copies an album-art path into the image pool entry for the album's GUID and rebuilds the
        /// album's info for the given player. It adds the album to the pool when the GUID is not
        /// yet listed. The album is marked selected and returned. For a player other than WMP or
        /// iTunes, it is returned unchanged.
        /// </summary>
        private MusicAlbum CheckPoolData(MusicAlbum inMusicAlbum, string path, PlayerSelected inPlayerSelected)
        {
            // The type passed on is Blank unless the album text is exactly "25 Most Played".
            MusicAlbumType albumType = MusicAlbumType.Blank;
            if (inMusicAlbum.AlbumInfo.AlbumText == "25 Most Played")                
             albumType = MusicAlbumType.MostPlayed;

            String albumTitle = inMusicAlbum.AlbumInfo.AlbumText;

            if (inPlayerSelected == PlayerSelected.WMP)
            {
                // index starts at -1. If the lookup throws, the album counts as missing and is
                // added to the pool below.
                int index = -1;
                           
                try
                {
                    // When the GUID is found, the pool's art URI is updated and its stored name
                    // replaces the album text as the title.
                    index = xImagePool.lGUIDTable.IndexOf(inMusicAlbum.AlbumInfo.AlbumGUID);

                    if (index > -1)
                    {
                        xImagePool.lListInfo[index].AlbumArtUri = new Uri(path, UriKind.RelativeOrAbsolute);
                        albumTitle = xImagePool.lListName[index];
                    }
                }
                catch
                {

                }


                Uri AlbumUri = new Uri(path, UriKind.RelativeOrAbsolute);

                if (AlbumUri == null || albumType == MusicAlbumType.Normal)
                    AlbumUri = new Uri("cdrom.png", UriKind.RelativeOrAbsolute);
                // WMP albums get zeros for the four iTunes IDs.
                inMusicAlbum.SetAlbumInfo(albumType,
                                                      AlbumUri,
                                                      albumTitle,
                                                      inMusicAlbum.AlbumInfo.AlbumID,
                                                      0,
                                                      0,
                                                      0,
                                                      0,
                                                      this,
                                                      inMusicAlbum.AlbumInfo.AlbumGUID,
                                                      bPortalMode);
                inMusicAlbum.IsSelected = true;

                 // Albums not yet in the pool are added after their info has been set.
                 if (index <= -1)
                    xImagePool.AddAlbum(inMusicAlbum);

                return inMusicAlbum;
            }
            else if (inPlayerSelected == PlayerSelected.iTunes)
            {
                // Unlike the WMP branch, index starts at 0, so an exception during the lookup
                // leaves it at 0 and the album is not added to the pool.
                int index = 0;

                try
                {
                    index = xImagePool.lGUIDTable_iTunes.IndexOf(inMusicAlbum.AlbumInfo.AlbumGUID);

                    if (index > -1)
                    {
                        xImagePool.lListInfo_iTunes[index].AlbumArtUri = new Uri(path, UriKind.RelativeOrAbsolute);
                        albumTitle = xImagePool.lListName_iTunes[index];
                    }
                }
                catch
                {

                }

                Uri AlbumUri = new Uri(path, UriKind.RelativeOrAbsolute);

                if (AlbumUri == null || albumType == MusicAlbumType.Normal)
                    AlbumUri = new Uri("cdrom.png", UriKind.RelativeOrAbsolute);
                // iTunes albums keep their source, playlist, track and track-database IDs.
                inMusicAlbum.SetAlbumInfo(albumType,
                                                      AlbumUri,
                                                      albumTitle,
                                                      inMusicAlbum.AlbumInfo.AlbumID,
                                                      inMusicAlbum.AlbumInfo.SourceID,
                                                      inMusicAlbum.AlbumInfo.PlaylistID,
                                                      inMusicAlbum.AlbumInfo.TrackID,
                                                      inMusicAlbum.AlbumInfo.TrackdatabaseID,

                                                      this,
                                                      inMusicAlbum.AlbumInfo.AlbumGUID,
                                                      bPortalMode);
                inMusicAlbum.IsSelected = true;

                if (index <= -1)
                    xImagePool.AddAlbum(inMusicAlbum);

                return inMusicAlbum;
            }

            return inMusicAlbum;
                
        }



        /// <summary>
        /// Shows the art at path in imgAlbumArt, falling back to cdrom.png. When real art is shown
        /// for the current album and that album had no art or the placeholder, the new path is also
        /// saved into the image pool.
        /// </summary>
        private void ChangeAlbumArtImage(String path)
        {
            if (xMusicAlbum == null)
                return;

            try
            {
                BitmapImage bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                // The image is decoded at the display width of imgAlbumArt rather than at the
                // file's full size.
                bitmapImage.DecodePixelWidth = (int)imgAlbumArt.Width;

                // A null path, an empty path or a file that does not exist is replaced with
                // cdrom.png. A relative path is checked against the working directory.
                if (path == null ||
                    path == "" ||
                    !System.IO.File.Exists(new Uri(path, UriKind.RelativeOrAbsolute).OriginalString))
                    path = "cdrom.png";

                bitmapImage.UriSource = new Uri(path, UriKind.RelativeOrAbsolute);
                bitmapImage.EndInit();

                imgAlbumArt.Source = bitmapImage;
                // The bitmap is frozen after it is assigned, so it can no longer be changed.
                bitmapImage.Freeze();
            }
            catch
            {
                // On any failure, the image is loaded from cdrom.png only if that file exists. If
                // this also fails, the previous image stays.
                BitmapImage bitmapImage = new BitmapImage();
                Uri UriAlbumArt = new Uri("cdrom.png", UriKind.RelativeOrAbsolute);

                if (File.Exists(UriAlbumArt.OriginalString))
                {
                    try
                    {
                        bitmapImage.BeginInit();
                        bitmapImage.DecodePixelWidth = (int)imgAlbumArt.Width;
                        bitmapImage.UriSource = UriAlbumArt;
                        bitmapImage.EndInit();

                        imgAlbumArt.Source = bitmapImage;
                        bitmapImage.Freeze();
                    }
                    catch
                    {
                    }
                }
            }
          
            for (int i = 0; i < xMusicAlbum.Length; i++)
            {
                // The pool is updated only for real art. A path that was replaced with cdrom.png
                // above also skips this step.
                if (path != "cdrom.png")
                {
                    if (xMusicAlbum[i] != null && xCurrentGUID == xMusicAlbum[i].AlbumInfo.AlbumGUID)
                    {
                        if (xMusicAlbum[i].AlbumInfo.AlbumUri == null ||
                           xMusicAlbum[i].AlbumInfo.AlbumUri.OriginalString == "cdrom.png")
                        {
                            // While a single dropped song is playing, the pool is left unchanged.
                            // CheckPoolData also marks the album as selected.
                            if (preMenuItemName == (int)PlayerSelected.WMP && !bIsPlayingDropOneSong)
                            {
                                CheckPoolData(xMusicAlbum[i], path, PlayerSelected.WMP);
                            }
                            else if (preMenuItemName == (int)PlayerSelected.iTunes && !bIsPlayingDropOneSong)
                            {
                                CheckPoolData(xMusicAlbum[i], path, PlayerSelected.iTunes);
                            }


                            // An Add-type album is switched to large text without rotation. Its
                            // height is multiplied by selectBar.SCALE_VALUE and it is given the
                            // select bar's margin.
                            if (xMusicAlbum[i].AlbumInfo.AlbumID == (byte)MusicAlbumType.Add)
                            {
                                xMusicAlbum[i].LargeTextMode = true;
                                xMusicAlbum[i].bRotateEffectEnable = false;

                                xMusicAlbum[i].Height *= selectBar.SCALE_VALUE;
                                xMusicAlbum[i].Margin = selectBar.musicMarginValue;
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ends a drag. When the fade-in is over, it saves the released album's canvas position. If
        /// the mouse is released outside the select bar, it starts saving album info. When the
        /// down-count is 1, it flags the album mouse-up.
        /// </summary>
        private void MusicControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                isDragging = false;

                if (bIsAlbumFadeInOver)
                {
                    for (int i = 0; i < xMusicAlbum.Length; i++)
                    {
                        // If the sender is not a MusicAlbum, this cast throws, and the catch skips
                        // the rest of the handler.
                        if (xMusicAlbum[i] == (MusicAlbum)sender)
                        {
                            xAlbumSettingArray[i].outX = Canvas.GetLeft(xMusicAlbum[i]);
                            xAlbumSettingArray[i].outY= Canvas.GetTop(xMusicAlbum[i]);
                        }
                    }
                }


                // The select bar's bounds come from its canvas position and size.
                double X = Canvas.GetLeft(selectBar);
                double Y = Canvas.GetTop(selectBar);
                double toWidth = X + selectBar.Width;
                double toHeight = Y + selectBar.Height;

                Point MousePosition = e.GetPosition(this);

                // The comparisons are strict, so a release exactly on an edge of the bar counts as
                // outside and saves the album info.
                if ((MousePosition.X > X) && (MousePosition.X < toWidth) && (MousePosition.Y > Y) && (MousePosition.Y < toHeight))
                {
                }
                else
                {
                    BeginSaveAlbumInfoThread();
                  
                }

                // bMusicAlbumMouseUp is set only when exactly one album mouse-down has been
                // counted.
                if (bAlbumMouseDownCount == 1)
                {
                    bMusicAlbumMouseUp = true;
                }
            }
            catch (Exception e1)
            {
            }
        }
    }
}
