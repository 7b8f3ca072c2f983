/*
 * Keeps, for the selected player (Windows Media Player or iTunes), parallel lists of playlist
 * GUIDs, names and ListInfo entries, and finds a cover image file for each album on a background
 * thread. InitImagePool builds the lists from the player's playlists, and AddAlbum, RemoveAlbum
 * and CopyData keep them in step with the albums shown. FindAllAlbumArt and FindSingleAlbumArt
 * start one worker thread, aborting any earlier one. The worker resolves an image path per album
 * and raises AlbumArtWMPFind or AlbumArtiTunesFind with the updated entry. When no art is found,
 * the relative path "cdrom.png" is stored and returned as the fallback image. The worker reads the
 * same lists that the public methods change.
 */
namespace MusicGadget
{
    using AlbumControlLibrary;
    using iTunesLib;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media.Animation;
    using System.Xml.Serialization;
    using WMPLib;

    internal class ImagePool
    {
        /// <summary>
        /// Player object that InitImagePool and GetPlaylistAlbum(IWMPPlaylist) always recreate;
        /// DownLoadWMPMusicAlubums and AddAlbum create it only when null, and HadChanged uses it as
        /// it is.
        /// </summary>
        private WindowsMediaPlayerClass WMP;
        /// <summary>
        /// Recreated by InitImagePool and GetPlaylistAlbum(MusicAlbum); AddAlbum uses it as it is,
        /// so for iTunes one of those must have run first.
        /// </summary>
        private iTunesApp itunes;
        private AlbumArtEventHandler xAlbumArtFinded;
        /// <summary>
        /// Index i of lListInfo, lGUIDTable and lListName describes the same WMP playlist, so an
        /// IndexOf on the GUID table also indexes the other two; every add or remove must touch all
        /// three to keep them aligned.
        /// </summary>
        public List<ListInfo> lListInfo = new List<ListInfo>();
        /// <summary>
        /// iTunes counterpart of the three WMP lists, kept aligned by index in the same way with
        /// lGUIDTable_iTunes and lListName_iTunes.
        /// </summary>
        public List<ListInfoItunes> lListInfo_iTunes = new List<ListInfoItunes>();
        private AlbumArtWMPFindHandler xAlbumArtWMPFind;
        private AlbumArtiTunesFindHandler xAlbumArtiTunesFind;
        public List<string> lGUIDTable = new List<string>();
        public List<string> lListName = new List<string>();
        public List<string> lGUIDTable_iTunes = new List<string>();
        public List<string> lListName_iTunes = new List<string>();
        /// <summary>
        /// Albums that FirstTimeFindMediaAlbumArt hands to the worker; CopyData replaces it with
        /// only the albums whose GUID is already in the current player's table.
        /// </summary>
        private List<MusicAlbum> lMusicAlbum = new List<MusicAlbum>();
        /// <summary>
        /// Chooses which set of lists each method uses; any other value, such as Max_Player, makes
        /// the methods skip all player-specific work.
        /// </summary>
        public PlayerSelected xNowSelectPlayer;
        /// <summary>
        /// Folder under %APPDATA% where extracted iTunes artwork is written; set again on each
        /// GetPlaylistAlbum(MusicAlbum) call.
        /// </summary>
        private string sFilePath;
        private string sCurrentPlaylist;
        /// <summary>
        /// Number of leading iTunes library playlists skipped when listing; with the 1-based
        /// collection, the first playlist read is iTunesList[8].
        /// </summary>
        private int iMediaListStart = 7;
        /// <summary>
        /// Saved by FirstTimeFindMediaAlbumArt so that Abort can restart the search and HadChanged
        /// can pass it on to SetAlbumInfo.
        /// </summary>
        private UIElement xUseControl;
        private bool bPortalMode;
        /// <summary>
        /// The single search worker; each new search aborts it, and the worker clears the field
        /// itself when it finishes normally.
        /// </summary>
        private Thread myThread;

        /// <summary>
        /// Accessors are synchronized on this instance, so handlers added or removed from several
        /// threads at once are not lost.
        /// </summary>
        public event AlbumArtEventHandler AlbumArtFinded
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.xAlbumArtFinded += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.xAlbumArtFinded -= value;
            }
        }
        /// <summary>
        /// Raised on the worker thread, not the UI thread, so handlers that touch WPF elements must
        /// marshal back to the dispatcher.
        /// </summary>
        public event AlbumArtWMPFindHandler AlbumArtWMPFind
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.xAlbumArtWMPFind += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.xAlbumArtWMPFind -= value;
            }
        }
        public event AlbumArtiTunesFindHandler AlbumArtiTunesFind
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.xAlbumArtiTunesFind += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.xAlbumArtiTunesFind -= value;
            }
        }

        /// <summary>
        /// Looks in the song's folder first for WMP's large album art named after the song's
        /// WMCollectionID, then for AlbumArtSmall.jpg, and returns "cdrom.png" when neither exists.
        /// Example: a song in D:\Music\X with ID "123" is first checked against
        /// D:\Music\X\AlbumArt_123_Large.jpg.
        /// </summary>
        private string sGetAlbumURL(IWMPMedia IWMPMediaSong)
        {
            string str = "";
            string path = "cdrom.png";
            string dir = "";
            if (((IWMPMedia3)IWMPMediaSong).getAttributeCountByType("WMCollectionID", "") > 0)
            {
                // If reading the ID or folder throws, path keeps "cdrom.png", so the large-art
                // check cannot succeed and the search falls through to AlbumArtSmall.jpg.
                try
                {
                    str = ((IWMPMedia3)IWMPMediaSong).getItemInfoByType("WMCollectionID", "", 0).ToString();
                    dir = Path.GetDirectoryName(IWMPMediaSong.sourceURL);
                    path = dir + @"\" + @"AlbumArt_" + str + "_Large.jpg";
                }
                catch
                {
                }
            }
            // The ID count is tested again so that a "cdrom.png" in the working folder is not
            // returned on this branch for a song without an ID.
            if (File.Exists(path) && (((IWMPMedia3)IWMPMediaSong).getAttributeCountByType("WMCollectionID", "") > 0))
            {
                return path;
            }
            path = Path.GetDirectoryName(IWMPMediaSong.sourceURL) + "\\" + "AlbumArtSmall.jpg";
            if (File.Exists(path))
            {
                return path;
            }
            return "cdrom.png";
        }

        /// <summary>
        /// Returns the first art path found by walking the playlist's songs in order, or
        /// "cdrom.png" when the player cannot be created, the playlist is empty or no song has art.
        /// </summary>
        private string GetPlaylistAlbum(IWMPPlaylist inPlaylist)
        {
            if (WMP != null)
                WMP = null;
            try
            {
                WMP = new WindowsMediaPlayerClass();
            }
            catch
            {
                return "cdrom.png";
            }
            string ss = "";

            bool bFound = false;
            int ic = -1;
            // Retries reading count every 10 ms until it stops throwing; there is no retry limit,
            // so the worker waits here as long as it keeps failing.
            while (ic < 0)
            {
                try
                {
                    ic = inPlaylist.count;
                }
                catch (Exception ex)
                {
                    Thread.Sleep(10);
                }
            }
            for (int i = 0; i < ic; i++)
            {
                if (!bFound)
                {
                    ss = sGetAlbumURL(inPlaylist[i]);
                    if (ss != "cdrom.png")
                    {
                        bFound = true;
                        break;
                    }
                }

            }
            if (!bFound)
                ss = "cdrom.png";
            return ss;
        }

        /// <summary>
        /// Opens the album's iTunes playlist by its four stored IDs and, for the first track with
        /// artwork, saves that artwork as a JPEG in sFilePath named by joining the track's four
        /// IDs, returning the path. Example: IDs 1, 2, 3 and 4 give ...\TouchGadget\1234.jpg. A
        /// file already there is reused without saving. Once one save throws, bSaveFailed stays set
        /// and the method returns "cdrom.png" even if later tracks have art.
        /// </summary>
        private string GetPlaylistAlbum(MusicAlbum inMusicAlbum)
        {
            string ss = "";
            bool bFound = false;
            bool bSaveFailed = false;
            sFilePath = Environment.GetEnvironmentVariable("APPDATA") + "\\" + "TouchGadget" + "\\";
            sFilePath = sFilePath.Replace("file:\\", "");
            if (itunes != null)
                itunes = null;
            itunes = new iTunesAppClass();
            IITPlaylist inPlaylist =  (IITPlaylist)itunes.GetITObjectByID( inMusicAlbum.AlbumInfo.SourceID, inMusicAlbum.AlbumInfo.PlaylistID, inMusicAlbum.AlbumInfo.TrackID, inMusicAlbum.AlbumInfo.TrackdatabaseID);
            IITTrackCollection iit = inPlaylist.Tracks;
            for (int i = 0; i < iit.Count; i++)
            {
                // iTunes collections are 1-based, so loop index i reads item i + 1.
                IITTrack t = iit[1 + i];
                IITArtworkCollection iat = t.Artwork;
                if (iat.Count > 0)
                {
                    ss = sFilePath + t.sourceID + t.playlistID + t.trackID + t.TrackDatabaseID + ".jpg";
                    IITArtwork ii = iat[1];
                    if (!File.Exists(ss))
                    {
                        try
                        {
                            ii.SaveArtworkToFile(ss);
                        }
                        catch (Exception ex)
                        {
                            bSaveFailed = true;
                            ss = "cdrom.png";
                        }
                    }
                    if (!bSaveFailed)
                    {
                        bFound = true;
                        break;
                    }
                }
            }
            if (!bFound)
            {
                ss = "cdrom.png";
                bFound = true;
            }

            return ss;
        }

        /// <summary>
        /// Empties every table, copies the albums into lMusicAlbum, then rebuilds the tables for
        /// the selected player only. If the WMP object cannot be created it returns with the tables
        /// empty but lMusicAlbum filled.
        /// </summary>
        public void InitImagePool(MusicAlbum[] inMusicAlbums)
        {
            lMusicAlbum.Clear();
            lGUIDTable.Clear();
            lListName.Clear();
            lListInfo.Clear();

            lGUIDTable_iTunes.Clear();
            lListName_iTunes.Clear();
            lListInfo_iTunes.Clear();
            for (int i = 0; i < inMusicAlbums.Length; i++)
            {
                lMusicAlbum.Add(inMusicAlbums[i]);
            }

            if (xNowSelectPlayer == PlayerSelected.WMP)
            {
                if (WMP != null)
                    WMP = null;
                try
                {
                    WMP = new WindowsMediaPlayerClass();
                }
                catch (Exception ex)
                {
                    return;
                }
                IWMPPlaylist collection = WMP.mediaCollection.getByAttribute("MediaType", "playlist");
                for (int i = 0; i < collection.count; i++)
                {
                    // Playlists whose source URL contains "Sync Playlists" are left out of the
                    // tables.
                    if (!collection[i].sourceURL.Contains("Sync Playlists"))
                    {
                        ListInfo li = new ListInfo(collection[i]);
                        lGUIDTable.Add(li.GUID);
                        lListName.Add(li.Name);
                        lListInfo.Add(li);
                    }
                }
            }
            else if (xNowSelectPlayer == PlayerSelected.iTunes)
            {
                if (itunes != null)
                    itunes = null;
                itunes = new iTunesAppClass();
                IITPlaylistCollection iTunesList = itunes.LibrarySource.Playlists;
                for (int i = iMediaListStart; i < iTunesList.Count; i++)
                {
                    IITPlaylist inPlaylist = iTunesList[1 + i];
                    // Only user-made playlists are listed; other ITPlaylistKind values are
                    // skipped.
                    if (inPlaylist.Kind == ITPlaylistKind.ITPlaylistKindUser)
                    {
                        ListInfoItunes li = new ListInfoItunes(inPlaylist);
                        lGUIDTable_iTunes.Add(li.GUID);
                        lListName_iTunes.Add(li.Name);
                        lListInfo_iTunes.Add(li);
                    }
                }
            }



        }

        /// <summary>
        /// Stops the worker, then either rebuilds all tables (bClearAll) or trims them to the given
        /// albums through CopyData, and restarts the search over lMusicAlbum with the control and
        /// mode saved by the last FirstTimeFindMediaAlbumArt call.
        /// </summary>
        public void Abort(MusicAlbum[] inMusicAlbums, bool bClearAll)
        {
            if (this.myThread != null)
            {
                this.myThread.Abort();
            }
            if (bClearAll)
            {
                // Exceptions from the rebuild are dropped so the search below still restarts.
                try { InitImagePool(inMusicAlbums); }
                catch { }
            }
            else
            {
                CopyData(inMusicAlbums);
            }

            FirstTimeFindMediaAlbumArt(xUseControl, bPortalMode);
        }

        /// <summary>
        /// Keeps, in the order of inMusicAlbums, only the albums whose GUID is already in the
        /// current player's table, building fresh parallel lists. Example: table [A, B, C] and
        /// input [C, X, A] give tables [C, A] and the matching two albums; X is dropped. An album
        /// passed twice is kept twice.
        /// </summary>
        public void CopyData(MusicAlbum[] inMusicAlbums)
        {
            if (xNowSelectPlayer == PlayerSelected.WMP)
            {
                List<string> lstrTemp = new List<string>();
                List<ListInfo> lListInfotemp = new List<ListInfo>();
                List<string> xListNameTemp = new List<string>();
                List<MusicAlbum> lMusicAlbumTemp = new List<MusicAlbum>();

                foreach (MusicAlbum inMA in inMusicAlbums)
                {
                    int idx = lGUIDTable.IndexOf(inMA.AlbumInfo.AlbumGUID);
                    if (idx > -1)
                    {
                        lstrTemp.Add(lGUIDTable[idx]);
                        lListInfotemp.Add(lListInfo[idx]);
                        xListNameTemp.Add(lListName[idx]);
                        lMusicAlbumTemp.Add(inMA);
                    }
                }

                // The old lists are cleared before the fields are replaced, so any outside
                // reference to them now sees them empty.
                lGUIDTable.Clear();
                lListInfo.Clear();
                lListName.Clear();
                lMusicAlbum.Clear();

                lGUIDTable = lstrTemp;
                lListInfo = lListInfotemp;
                lListName = xListNameTemp;
                lMusicAlbum = lMusicAlbumTemp;
            }
            else if (xNowSelectPlayer == PlayerSelected.iTunes)
            {
                List<string> lstrTemp = new List<string>();
                List<ListInfoItunes> lListInfotemp = new List<ListInfoItunes>();
                List<string> xListNameTemp = new List<string>();
                List<MusicAlbum> lMusicAlbumTemp = new List<MusicAlbum>();

                foreach (MusicAlbum inMA in inMusicAlbums)
                {
                    int idx = lGUIDTable_iTunes.IndexOf(inMA.AlbumInfo.AlbumGUID);
                    if (idx > -1)
                    {
                        lstrTemp.Add(lGUIDTable_iTunes[idx]);
                        lListInfotemp.Add(lListInfo_iTunes[idx]);
                        xListNameTemp.Add(lListName_iTunes[idx]);
                        lMusicAlbumTemp.Add(inMA);
                    }
                }

                lGUIDTable_iTunes.Clear();
                lListInfo_iTunes.Clear();
                lListName_iTunes.Clear();
                lMusicAlbum.Clear();

                lGUIDTable_iTunes = lstrTemp;
                lListInfo_iTunes = lListInfotemp;
                lListName_iTunes = xListNameTemp;
                lMusicAlbum = lMusicAlbumTemp;
            }
        }

        /// <summary>
        /// Leaves myThread set; the next Find call aborts it again, which does nothing to an
        /// already stopped thread.
        /// </summary>
        public void Stop()
        {
            if (myThread != null)
                myThread.Abort();
        }

        /// <summary>
        /// Each start first aborts the previous worker, so a newer search replaces an older one
        /// instead of running after it; the list itself, not a copy, is passed to the worker.
        /// </summary>
        public void FindAllAlbumArt(List<MusicAlbum> inlMusicAlbums)
        {
            if (myThread != null)
            {
                myThread.Abort();
                myThread = null;
            }

            ParameterizedThreadStart threadInfo = new ParameterizedThreadStart(DoFindMediaAlbumArtFunction);
            myThread = new Thread(threadInfo);
            myThread.Start(inlMusicAlbums);
        }

        /// <summary>
        /// Same as FindAllAlbumArt for one album; the worker tells the two cases apart by the
        /// argument's type.
        /// </summary>
        public void FindSingleAlbumArt(MusicAlbum inMusicAlbum)
        {
            if (myThread != null)
            {
                myThread.Abort();
                myThread = null;
            }

            ParameterizedThreadStart threadInfo = new ParameterizedThreadStart(DoFindMediaAlbumArtFunction);
            myThread = new Thread(threadInfo);
            myThread.Start(inMusicAlbum);
        }

        /// <summary>
        /// Searches only when the entry has no URI yet or its stored file no longer exists; a
        /// stored "cdrom.png" counts as final and is never searched again. On success it stores the
        /// new URI and raises AlbumArtWMPFind.
        /// </summary>
        private void DownLoadWMPMusicAlubums(MusicAlbum inMusicAlbum)
        {
            try
            {
                // A throwaway player object checks that WMP can be created; if not, the album is
                // skipped.
                new WindowsMediaPlayerClass();
            }
            catch
            {
                return;
            }
            int xClassIndex = lGUIDTable.IndexOf(inMusicAlbum.AlbumInfo.AlbumGUID);
            if (xClassIndex > -1)
            {
                string xPlaylistName = lListName[xClassIndex];
                Uri xUri = lListInfo[xClassIndex].AlbumArtUri;

                if ((xUri == null) || (xUri.OriginalString == "cdrom.png") || (!File.Exists(xUri.OriginalString)))
                {
                    if ((xUri == null) || (xUri.OriginalString != "cdrom.png"))
                    {
                        if (WMP == null)
                            WMP = new WindowsMediaPlayerClass();
                        string xUriString;
                        IWMPPlaylist xPlaylist = null;

                        // Up to three tries, 10 ms apart, to get a non-empty playlist by name;
                        // Loop is set to 3 on success to leave the loop. The name lookup takes the
                        // first playlist with that name.
                        for (int Loop = 0; Loop < 3; )
                        {
                            if (WMP.playlistCollection.getByName(xPlaylistName).Item(0).count > 0)
                                xPlaylist = WMP.playlistCollection.getByName(xPlaylistName).Item(0);

                            if (xPlaylist != null)
                            {
                                Loop = 3;
                                xUriString = GetPlaylistAlbum(xPlaylist);
                                lListInfo[xClassIndex].AlbumArtUri = new Uri(xUriString, UriKind.RelativeOrAbsolute);
                               
                                if (inMusicAlbum != null)
                                {

                                    if (xAlbumArtWMPFind != null)
                                    {
                                        xAlbumArtWMPFind(lListInfo[xClassIndex], inMusicAlbum);
                                    }
                                }
                            }
                            else
                            {
                                Loop++;
                                Thread.Sleep(10);
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Same search rule as the WMP version, but the art comes from
        /// GetPlaylistAlbum(MusicAlbum), which finds the playlist by the album's stored IDs rather
        /// than by name.
        /// </summary>
        private void DownLoadiTunesMusicAlbums(MusicAlbum inMusicAlbum)
        {
            int xClassIndex = lGUIDTable_iTunes.IndexOf(inMusicAlbum.AlbumInfo.AlbumGUID);
            if (xClassIndex > -1)
            {
                string xPlaylistName = lListName_iTunes[xClassIndex];
                Uri xUri = lListInfo_iTunes[xClassIndex].AlbumArtUri;

                if ((xUri == null) || (xUri.OriginalString == "cdrom.png")||(!File.Exists(xUri.OriginalString)))
                {
                    if ((xUri == null) || (xUri.OriginalString != "cdrom.png"))
                    {
                        string xUriString = GetPlaylistAlbum(inMusicAlbum);
                        lListInfo_iTunes[xClassIndex].AlbumArtUri = new Uri(xUriString, UriKind.RelativeOrAbsolute);
                        if (inMusicAlbum != null)
                        {
                            if (xAlbumArtiTunesFind != null)
                            {
                                xAlbumArtiTunesFind(lListInfo_iTunes[xClassIndex], inMusicAlbum);
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Worker body: the argument is either the List&lt;MusicAlbum&gt; from FindAllAlbumArt or
        /// the single MusicAlbum from FindSingleAlbumArt, and is dispatched to the lookup for the
        /// selected player. The critical region tells the host that aborting this thread may affect
        /// other work in the domain.
        /// </summary>
        private void DoFindMediaAlbumArtFunction(object o)
        {
            Thread.BeginCriticalRegion();
            try
            {

                if (xNowSelectPlayer == PlayerSelected.WMP)
                {
                    List<MusicAlbum> MusicAlbumList = o as List<MusicAlbum>;
                    if (MusicAlbumList != null)
                    {
                        foreach (MusicAlbum x in MusicAlbumList)
                        {
                            // One album's failed lookup does not end the search for the others.
                            if (x != null)
                            {
                                try
                                {
                                    DownLoadWMPMusicAlubums(x);
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                        // After the loop the last album is looked up again outside the per-album
                        // try, so an exception from it reaches the outer catch.
                        if (MusicAlbumList.Count > 0)
                        {
                            if (MusicAlbumList[MusicAlbumList.Count - 1] != null)
                                DownLoadWMPMusicAlubums(MusicAlbumList[MusicAlbumList.Count - 1]);
                        }
                    }
                    else if (MusicAlbumList == null)
                    {
                        MusicAlbum MusicAlbumItem = o as MusicAlbum;
                        if (MusicAlbumItem != null)
                        {
                            DownLoadWMPMusicAlubums(MusicAlbumItem);
                        }
                    }

                    // Cleared so the next Find call has no finished thread to abort, unless a newer
                    // search has already replaced this thread.
                    Interlocked.CompareExchange(ref myThread, null, Thread.CurrentThread);
                }
                else if (xNowSelectPlayer == PlayerSelected.iTunes)
                {
                    List<MusicAlbum> MusicAlbumList = o as List<MusicAlbum>;
                    if (MusicAlbumList != null)
                    {
                        foreach (MusicAlbum x in MusicAlbumList)
                        {
                            if (x != null)
                            {
                                try
                                {
                                    DownLoadiTunesMusicAlbums(x);
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                        if (MusicAlbumList.Count > 0)
                        {
                            if (MusicAlbumList[MusicAlbumList.Count - 1] != null)
                                DownLoadiTunesMusicAlbums(MusicAlbumList[MusicAlbumList.Count - 1]);
                        }
                    }
                    else if (MusicAlbumList == null)
                    {
                        MusicAlbum MusicAlbumItem = o as MusicAlbum;
                        if (MusicAlbumItem != null)
                        {
                            DownLoadiTunesMusicAlbums(MusicAlbumItem);
                        }
                    }

                    Interlocked.CompareExchange(ref myThread, null, Thread.CurrentThread);
                }
            }
            catch (Exception ex)
            {
            }
            Thread.EndCriticalRegion();
        }

        /// <summary>
        /// Saves the control and mode for Abort and HadChanged, then starts a search over every
        /// album in lMusicAlbum.
        /// </summary>
        public void FirstTimeFindMediaAlbumArt(UIElement getUserControl, bool bPortalMode)
        {
            xUseControl = getUserControl;
            this.bPortalMode = bPortalMode;
            FindAllAlbumArt(lMusicAlbum);
        }

        /// <summary>
        /// Appends the album, then adds to the tables the first WMP playlist whose source URL
        /// equals the album's GUID, or the first iTunes user playlist with that GUID. When none
        /// matches the tables are left unchanged, so later lookups by that GUID find nothing. No
        /// art search is started here.
        /// </summary>
        public void AddAlbum(MusicAlbum inMusicAlbum)
        {
            lMusicAlbum.Add(inMusicAlbum);
            if (xNowSelectPlayer == PlayerSelected.WMP)
            {
                if (WMP == null)
                    try
                    {
                        WMP = new WindowsMediaPlayerClass();
                    }
                    catch (Exception ex)
                    {
                        return;
                    }
                IWMPPlaylist collection = WMP.mediaCollection.getByAttribute("MediaType", "playlist");
                for (int i = 0; i < collection.count; i++)
                {
                    IWMPMedia item = collection[i];
                    if (item.sourceURL == inMusicAlbum.AlbumInfo.AlbumGUID)
                    {
                        ListInfo li = new ListInfo(item);
                        lGUIDTable.Add(li.GUID);
                        lListName.Add(li.Name);
                        lListInfo.Add(li);
                        return;
                    }
                }
            }
            else if (xNowSelectPlayer == PlayerSelected.iTunes)
            {
                IITPlaylistCollection iTunesList = itunes.LibrarySource.Playlists;
                for (int i = iMediaListStart; i < iTunesList.Count; i++)
                {
                    IITPlaylist inPlaylist = iTunesList[1 + i];
                    if (inPlaylist.Kind == ITPlaylistKind.ITPlaylistKindUser)
                    {
                        ListInfoItunes li = new ListInfoItunes(inPlaylist);
                        // Only the album's own playlist is added, as for WMP.
                        if (li.GUID == inMusicAlbum.AlbumInfo.AlbumGUID)
                        {
                            lGUIDTable_iTunes.Add(li.GUID);
                            lListName_iTunes.Add(li.Name);
                            lListInfo_iTunes.Add(li);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes the GUID and name at the index of the album's GUID, then the first ListInfo with
        /// that GUID, then the album object from lMusicAlbum. The GUID and name are removed only
        /// when an album with the same GUID is in lMusicAlbum.
        /// </summary>
        public void RemoveAlbum(MusicAlbum inMusicAlbum)
        {
            if (xNowSelectPlayer == PlayerSelected.WMP)
            {
                foreach (var x in lMusicAlbum)
                {
                    if (x.AlbumInfo.AlbumGUID == inMusicAlbum.AlbumInfo.AlbumGUID)
                    {
                        // The name is removed at the GUID's index, since the album's text need not
                        // be its playlist's name.
                        int idx = lGUIDTable.IndexOf(x.AlbumInfo.AlbumGUID);
                        if (idx > -1)
                        {
                            lGUIDTable.RemoveAt(idx);
                            lListName.RemoveAt(idx);
                        }
                        break;
                    }


                }

                foreach (var x in lListInfo)
                {
                    if (x.GUID == inMusicAlbum.AlbumInfo.AlbumGUID)
                    {
                        lListInfo.Remove(x);
                        // Removing inside foreach is only safe because the loop breaks at once;
                        // carrying on would throw on the changed list.
                        break;
                    }

                }
            }
            else if (xNowSelectPlayer == PlayerSelected.iTunes)
            {
                foreach (var x in lMusicAlbum)
                {
                    if (x.AlbumInfo.AlbumGUID == inMusicAlbum.AlbumInfo.AlbumGUID)
                    {
                        int idx = lGUIDTable_iTunes.IndexOf(x.AlbumInfo.AlbumGUID);
                        if (idx > -1)
                        {
                            lGUIDTable_iTunes.RemoveAt(idx);
                            lListName_iTunes.RemoveAt(idx);
                        }
                        break;
                    }


                }

                foreach (var x in lListInfo_iTunes)
                {
                    if (x.GUID == inMusicAlbum.AlbumInfo.AlbumGUID)
                    {
                        lListInfo_iTunes.Remove(x);
                        break;
                    }

                }
            }



            lMusicAlbum.Remove(inMusicAlbum);
        }

        /// <summary>
        /// WMP only: finds the playlist whose source URL equals the album GUID, asks its ListInfo
        /// what changed and rebuilds the album's settings. A deleted picture clears the URI, and a
        /// new name replaces the text. The text "25 Most Played" forces most_played; otherwise a
        /// missing URI turns the type off, and off or no URI shows "cdrom.png". Example: art
        /// deleted on an ordinary playlist gives a null URI, type off, and SetAlbumInfo with
        /// cdrom.png.
        /// </summary>
        public void HadChanged(MusicAlbum inMusicAlbum)
        {
            string xGUID = inMusicAlbum.AlbumInfo.AlbumGUID;
            int xClassIndex = lGUIDTable.IndexOf(xGUID);

            IWMPPlaylist collection = WMP.mediaCollection.getByAttribute("MediaType", "playlist");
            for (int i = 0; i < collection.count; i++)
            {
                IWMPMedia item = collection[i];
                if (item.sourceURL == xGUID)
                {
                    AlbumListChangeInfo  hadChanged = lListInfo[xClassIndex].GetChangeInfo(item);
                    MusicAlbumSettingInfo xAlbumSettingInfo = new MusicAlbumSettingInfo();
                    xAlbumSettingInfo.inGUID = lListInfo[xClassIndex].GUID;
                    xAlbumSettingInfo.inAlbumText = inMusicAlbum.AlbumInfo.AlbumText;
                    xAlbumSettingInfo.inAlbumUri = inMusicAlbum.AlbumInfo.AlbumUri;
                    xAlbumSettingInfo.inMusicAlbumType = inMusicAlbum.AlbumInfo.AlbumType;
                    xAlbumSettingInfo.AlbumID = inMusicAlbum.AlbumInfo.AlbumID;

                    switch (hadChanged)
                    {
                        case AlbumListChangeInfo.AlbumArtDeleted:
                            xAlbumSettingInfo.inAlbumUri = null;
                            break;
                        case AlbumListChangeInfo.NameChanged:
                            xAlbumSettingInfo.inAlbumText = item.name;
                            break;
                        default:
                            break;
                    }
                    if (xAlbumSettingInfo.inAlbumText == "25 Most Played")
                    {
                        xAlbumSettingInfo.inMusicAlbumType = MusicAlbumType.most_played;
                    }
                    else
                    {
                        if (xAlbumSettingInfo.inAlbumText != "25 Most Played")
                            if (xAlbumSettingInfo.inAlbumUri == null)
                                xAlbumSettingInfo.inMusicAlbumType = MusicAlbumType.off;
                    }

                    MusicAlbumType musicType = xAlbumSettingInfo.inMusicAlbumType;
                    Uri musicUri = xAlbumSettingInfo.inAlbumUri;

                    if ((musicUri == null) || (musicType == MusicAlbumType.off))
                    {
                        musicUri = new Uri("cdrom.png", UriKind.RelativeOrAbsolute);
                    }

                    inMusicAlbum.SetAlbumInfo(musicType
                       , musicUri, xAlbumSettingInfo.inAlbumText, xAlbumSettingInfo.AlbumID, 0, 0, 0, 0, xUseControl, xAlbumSettingInfo.inGUID, bPortalMode);

                    return;
                }
            }
        }

        /// <summary>
        /// Returns the art URI of the first entry with this GUID only if its file exists, otherwise
        /// "cdrom.png". File.Exists resolves relative paths against the working folder, so a stored
        /// "cdrom.png" is returned as it is only if that file is there.
        /// </summary>
        public Uri AlbumUri(string GUID)
        {
            if (xNowSelectPlayer == PlayerSelected.WMP)
            {
                foreach (var x in lListInfo)
                {
                    if (x.GUID == GUID)
                    {
                        if (File.Exists(x.AlbumArtUri.OriginalString))
                            return x.AlbumArtUri;
                        else
                            return new Uri("cdrom.png", UriKind.RelativeOrAbsolute);
                    }
                }
            }
            else if (xNowSelectPlayer == PlayerSelected.iTunes)
            {
                foreach (var x in lListInfo_iTunes)
                {
                    if (x.GUID == GUID)
                    {
                        if (File.Exists(x.AlbumArtUri.OriginalString))
                            return x.AlbumArtUri;
                        else
                            return new Uri("cdrom.png", UriKind.RelativeOrAbsolute);
                    }
                }
            }
            return new Uri("cdrom.png", UriKind.RelativeOrAbsolute);
        }

        /// <summary>
        /// Type of the first entry with this GUID in the current player's list, or off when none
        /// matches or the player is neither WMP nor iTunes.
        /// </summary>
        public MusicAlbumType AlbumType(string GUID)
        {
            if (xNowSelectPlayer == PlayerSelected.WMP)
            {
                foreach (var x in lListInfo)
                {
                    if (x.GUID == GUID)
                    {
                        return x.xGetMusicAlbumType;
                    }
                }
            }
            else if (xNowSelectPlayer == PlayerSelected.iTunes)
            {
                foreach (var x in lListInfo_iTunes)
                {
                    if (x.GUID == GUID)
                    {
                        return x.xGetMusicAlbumType;
                    }
                }
            }
            return MusicAlbumType.off;
        }

      
        public delegate void AlbumArtEventHandler();

        public delegate void AlbumArtSingleEventHandler(ListInfo inListInfo, MusicAlbum inMusicAlbum);

        /// <summary>
        /// Signature of AlbumArtWMPFind: the entry whose AlbumArtUri was just set and the album it
        /// belongs to.
        /// </summary>
        public delegate void AlbumArtWMPFindHandler(ListInfo inListInfo, MusicAlbum inMusicAlbum);

        /// <summary>
        /// Signature of AlbumArtiTunesFind, carrying the updated iTunes entry and its album.
        /// </summary>
        public delegate void AlbumArtiTunesFindHandler(ListInfoItunes inListInfo, MusicAlbum inMusicAlbum);
    }
}
