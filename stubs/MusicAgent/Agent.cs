// Stand-in for the music agent's service object: one connection per client, one shared player without sound.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using AlbumControlLibrary;
using iTunesLib;
using Remoting;
using WMPLib;

namespace MusicAgent
{
    /// <summary>
    /// A client's connection; the instance Program publishes has no client. All connections share
    /// one player, which keeps time without making sound: the position runs from Play, and at the
    /// end of a track the next one starts. Playlists come from the WMPLib stand-in for player 0 and
    /// from the iTunesLib stand-in for player 1.
    /// </summary>
    class Agent : MarshalByRefObject, AgentRemotingInterface
    {
        private static readonly object xLock = new object();
        private static List<Agent> lClients = new List<Agent>();
        private static List<string> lOutside = new List<string>();
        private static int iPlayer;
        private static bool[] bOpen = new bool[2];
        private static string sListName;
        private static List<string> lTracks = new List<string>();
        private static int iTrack;
        private static int iLoads;
        private static bool bDropOneSong;
        private static bool bRepeatOne;
        private static string sState = "Stopped";
        private static double dOffset;
        private static DateTime tStart;
        private static double dDuration;
        private static string sTitle;
        private static string sArtist;
        private static int iVolume = 50;
        private static string sGUID = "";
        private static bool bCannotBePlayed;
        private static Timer xEndTimer = new Timer(EndOfTrack, null, 200, 200);
        private AgentRemotingCreator xClient;

        public Agent(AgentRemotingCreator xClient)
        {
            this.xClient = xClient;
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        internal static string sLibraryFolder()
        {
            string sFolder = Environment.GetEnvironmentVariable("MUSIC_LIBRARY");
            return string.IsNullOrEmpty(sFolder) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyMusic), "Playlists") : sFolder;
        }

        #region Connections
        public AgentRemotingInterface Connect(AgentRemotingCreator xClient)
        {
            Agent xConnection = new Agent(xClient);
            lock (xLock)
                lClients.Add(xConnection);
            return xConnection;
        }

        public void DeleteConnection()
        {
            lock (xLock)
                lClients.Remove(this);
        }

        public void GetConnectCount(ref int count)
        {
            lock (xLock)
                count = lClients.Count;
        }

        /// <summary>
        /// Sends to every client but xExcept, outside the lock so that clients can call back. A
        /// client whose call fails is dropped.
        /// </summary>
        private static void Broadcast(object sender, RemoteMsg msg, Agent xExcept)
        {
            Agent[] xClients;
            lock (xLock)
                xClients = lClients.ToArray();
            foreach (Agent x in xClients)
            {
                if (x == xExcept)
                    continue;
                try
                {
                    x.xClient.GotMsg(sender, msg);
                }
                catch (Exception)
                {
                    lock (xLock)
                        lClients.Remove(x);
                }
            }
        }

        /// <summary>
        /// Runs xAction under the lock, then tells every client if it loaded a track
        /// (ChangeMedia) or changed the play state (DoPlayStateChange).
        /// </summary>
        private static void Change(Action xAction)
        {
            bool bMedia, bState, bDrop;
            lock (xLock)
            {
                int iOldLoads = iLoads;
                string sOldState = sState;
                xAction();
                bMedia = iLoads != iOldLoads;
                bState = sState != sOldState;
                bDrop = bDropOneSong;
            }
            if (bMedia)
                Broadcast(bDrop, RemoteMsg.ChangeMedia, null);
            if (bState)
                Broadcast(false, RemoteMsg.DoPlayStateChange, null);
        }
        #endregion

        #region Players
        /// <summary>
        /// MusicAgent.settings in the library folder: the player, then the last playlist of WMP
        /// and of iTunes.
        /// </summary>
        private static string[] ReadSettings()
        {
            string sFile = Path.Combine(sLibraryFolder(), "MusicAgent.settings");
            string[] lines = File.Exists(sFile) ? File.ReadAllLines(sFile) : new string[0];
            return lines.Concat(new[] { "0", "", "" }.Skip(lines.Length)).ToArray();
        }

        public int Read()
        {
            int i;
            return int.TryParse(ReadSettings()[0], out i) ? i : 0;
        }

        /// <summary>
        /// The current playlist is kept for the next open only when it is playable.
        /// </summary>
        public void Save(bool bPlayer, bool bPlayable)
        {
            lock (xLock)
            {
                string[] lines = ReadSettings();
                Directory.CreateDirectory(sLibraryFolder());
                if (bPlayer)
                    lines[0] = iPlayer.ToString();
                lines[1 + iPlayer] = bPlayable && !bCannotBePlayed && sListName != null ? sListName : "";
                File.WriteAllLines(Path.Combine(sLibraryFolder(), "MusicAgent.settings"), lines);
            }
        }

        public int iCurrentPlayer()
        {
            lock (xLock)
                return iPlayer;
        }

        public void MOpen(bool bRestore)
        {
            Open(0, bRestore);
        }

        public void IOpen(bool bRestore)
        {
            Open(1, bRestore);
        }

        public void MClose(bool bPlayable)
        {
            ClosePlayer(0, bPlayable);
        }

        public void IClose(bool bPlayable)
        {
            ClosePlayer(1, bPlayable);
        }

        public void Close()
        {
            ClosePlayer(iCurrentPlayer(), true);
        }

        public bool bCheckHandleExits(int player)
        {
            lock (xLock)
                return bOpen[player];
        }

        public void AllPlayerChange()
        {
            Broadcast(null, RemoteMsg.DoPlayerChange, null);
        }

        /// <summary>
        /// Makes the player current. Another player's playlist is unloaded; with bRestore an empty
        /// player loads its last saved playlist, stopped.
        /// </summary>
        private static void Open(int player, bool bRestore)
        {
            Change(() =>
            {
                if (iPlayer != player)
                {
                    iPlayer = player;
                    SetTracks(null, new List<string>(), false);
                }
                bOpen[player] = true;
                string sLast = ReadSettings()[1 + player];
                List<string> lLast = bRestore && lTracks.Count == 0 && sLast != "" ? ListTracks(sLast) : null;
                if (lLast != null)
                    SetTracks(sLast, lLast, false);
            });
        }

        /// <summary>
        /// Stops the player if it is current; without a playable album its playlist is unloaded.
        /// </summary>
        private static void ClosePlayer(int player, bool bPlayable)
        {
            Change(() =>
            {
                bOpen[player] = false;
                if (iPlayer == player)
                {
                    if (bPlayable)
                        StopTrack();
                    else
                        SetTracks(null, new List<string>(), false);
                }
            });
        }
        #endregion

        #region Playlists
        public List<ListUnit> GetPlayLists(bool bReadAll)
        {
            List<ListUnit> lUnits = new List<ListUnit>();
            if (iCurrentPlayer() == 0)
            {
                WindowsMediaPlayerClass xWMP = new WindowsMediaPlayerClass();
                IWMPPlaylist xLists = xWMP.mediaCollection.getByAttribute("MediaType", "playlist");
                for (int i = 0; i < xLists.count; i++)
                {
                    IWMPPlaylist xTracks = xWMP.playlistCollection.getByName(xLists[i].name).Item(0);
                    lUnits.Add(Unit(xLists[i].sourceURL, xLists[i].name, xTracks.count > 0 ? xTracks[0].sourceURL : null, 0, 0, 0, 0));
                }
            }
            else
            {
                IITPlaylistCollection xLists = new iTunesAppClass().LibrarySource.Playlists;
                for (int i = 1; i <= xLists.Count; i++)
                {
                    IITPlaylist p = xLists[i];
                    IITTrackCollection xTracks = p.Tracks;
                    lUnits.Add(Unit(iTunesGUID(p), p.Name, xTracks.Count > 0 ? xTracks[1].Location : null, p.sourceID, p.playlistID, p.trackID, p.TrackDatabaseID));
                }
            }
            return lUnits;
        }

        private static string iTunesGUID(IITPlaylist p)
        {
            return p.sourceID.ToString() + p.playlistID.ToString() + p.trackID.ToString() + p.TrackDatabaseID.ToString();
        }

        private static ListUnit Unit(string guid, string name, string sFirstTrack, int sourceID, int playlistID, int trackID, int trackDatabaseID)
        {
            ListUnit x = new ListUnit();
            x.AlbumGUID = guid;
            x.AlbumName = name;
            lock (xLock)
                x.AlbumId = lOutside.Contains(guid) ? 1 : 0;
            string sArt = sFirstTrack == null ? null : sArtOf(sFirstTrack);
            x.AlbumType = sArt != null ? MusicAlbumType.ListAlbum : MusicAlbumType.UnknownAlbum;
            x.AlbumUri = sArt != null ? new Uri(sArt) : null;
            x.sourceID = sourceID;
            x.playlistID = playlistID;
            x.trackID = trackID;
            x.trackdatabaseID = trackDatabaseID;
            return x;
        }

        /// <summary>
        /// The cover beside a track: an AlbumArt_*_Large.jpg, else AlbumArtSmall.jpg; null if none.
        /// </summary>
        private static string sArtOf(string sTrack)
        {
            string sFolder = Path.GetDirectoryName(sTrack);
            if (!Directory.Exists(sFolder))
                return null;
            return Directory.GetFiles(sFolder, "AlbumArt_*_Large.jpg").OrderBy(s => s).Concat(Directory.GetFiles(sFolder, "AlbumArtSmall.jpg")).FirstOrDefault();
        }

        /// <summary>
        /// The tracks of the current player's playlist with that name; null if there is none.
        /// </summary>
        private static List<string> ListTracks(string name)
        {
            if (iPlayer == 0)
            {
                IWMPPlaylistArray xFound = new WindowsMediaPlayerClass().playlistCollection.getByName(name);
                if (xFound.count == 0)
                    return null;
                IWMPPlaylist xList = xFound.Item(0);
                List<string> lFiles = new List<string>();
                for (int i = 0; i < xList.count; i++)
                    lFiles.Add(xList[i].sourceURL);
                return lFiles;
            }
            IITPlaylistCollection xLists = new iTunesAppClass().LibrarySource.Playlists;
            for (int i = 1; i <= xLists.Count; i++)
                if (xLists[i].Name == name)
                    return iTunesTracks(xLists[i]);
            return null;
        }

        private static List<string> iTunesTracks(IITPlaylist p)
        {
            IITTrackCollection xTracks = p.Tracks;
            List<string> lFiles = new List<string>();
            for (int i = 1; i <= xTracks.Count; i++)
                lFiles.Add(xTracks[i].Location);
            return lFiles;
        }

        public string sCurrentListName()
        {
            lock (xLock)
                return sListName;
        }

        /// <summary>
        /// Loads the playlist and starts playing its first track; an unknown name changes nothing.
        /// </summary>
        public void ChangeCurrentPlayList(string name)
        {
            Change(() =>
            {
                List<string> lFiles = ListTracks(name);
                if (lFiles != null)
                    SetTracks(name, lFiles, true);
            });
        }

        public void ChangeiTunesPlaylist(int sourceID, int playlistID, int trackID, int trackDatabaseID)
        {
            Change(() =>
            {
                IITPlaylist p = (IITPlaylist)new iTunesAppClass().GetITObjectByID(sourceID, playlistID, trackID, trackDatabaseID);
                if (p != null)
                    SetTracks(p.Name, iTunesTracks(p), true);
            });
        }

        /// <summary>
        /// Playlists are edited as files in the library folder, so clients are told at once to
        /// read them again.
        /// </summary>
        public void EditPlaylist()
        {
            Broadcast(null, RemoteMsg.DoEditPlaylist, null);
        }

        public void ReReadAlbumChanged()
        {
            Broadcast(true, RemoteMsg.DoPlayStateChange, this);
        }

        /// <summary>
        /// This and AlbumDragOutAgentChanged tell every client, the sender too: the gadget that asks
        /// for the current album to be brought out (MediaChangeFunction) moves it only on its own
        /// message.
        /// </summary>
        public void AlbumDragInAgentChanged(string guid)
        {
            lock (xLock)
                lOutside.Remove(guid);
            Broadcast(guid, RemoteMsg.MovefromInToOut, null);
        }

        public void AlbumDragOutAgentChanged(string guid)
        {
            lock (xLock)
                if (!lOutside.Contains(guid))
                    lOutside.Add(guid);
            Broadcast(guid, RemoteMsg.MovefromOutToIn, null);
        }

        public void sSetCurrentGUID(string guid)
        {
            lock (xLock)
                sGUID = guid;
        }

        public string sGetCurrentGUID()
        {
            lock (xLock)
                return sGUID;
        }

        public void SetIsAlbumCannotBePlayed(bool bCannotBePlayed)
        {
            lock (xLock)
                Agent.bCannotBePlayed = bCannotBePlayed;
        }
        #endregion

        #region Playback
        private static void SetTracks(string name, List<string> lFiles, bool bPlay)
        {
            bool bHadTracks = lTracks.Count > 0;
            sListName = name;
            lTracks = lFiles;
            bDropOneSong = false;
            bRepeatOne = false;
            if (lFiles.Count > 0)
                Load(0);
            else if (bHadTracks)
                iLoads++;
            sState = bPlay && lFiles.Count > 0 ? "Playing" : "Stopped";
            if (sState == "Stopped")
                dOffset = 0;
        }

        /// <summary>
        /// Makes track index current at position 0, with its duration and title from its tags
        /// (the file name when it has no title). An unreadable file has duration 0.
        /// </summary>
        private static void Load(int index)
        {
            iTrack = index;
            iLoads++;
            dOffset = 0;
            tStart = DateTime.Now;
            dDuration = 0;
            sTitle = Path.GetFileNameWithoutExtension(lTracks[index]);
            sArtist = null;
            try
            {
                using (TagLib.File f = TagLib.File.Create(lTracks[index]))
                {
                    dDuration = f.Properties.Duration.TotalSeconds;
                    if (!string.IsNullOrEmpty(f.Tag.Title))
                        sTitle = f.Tag.Title;
                    sArtist = f.Tag.FirstPerformer;
                }
            }
            catch (Exception)
            {
            }
        }

        private static void StopTrack()
        {
            if (lTracks.Count > 0)
            {
                sState = "Stopped";
                dOffset = 0;
            }
        }

        private static double dPosition()
        {
            double d = sState == "Playing" ? dOffset + (DateTime.Now - tStart).TotalSeconds : dOffset;
            return Math.Min(d, dDuration);
        }

        private static void EndOfTrack(object state)
        {
            Change(() =>
            {
                if (sState == "Playing" && dDuration > 0 && dPosition() >= dDuration)
                {
                    if (bRepeatOne)
                    {
                        dOffset = 0;
                        tStart = DateTime.Now;
                    }
                    else
                        Load((iTrack + 1) % lTracks.Count);
                }
            });
        }

        public void Play()
        {
            Change(() =>
            {
                if (lTracks.Count > 0 && sState != "Playing")
                {
                    tStart = DateTime.Now;
                    sState = "Playing";
                }
            });
        }

        public void Pause()
        {
            Change(() =>
            {
                if (lTracks.Count > 0 && sState != "Paused")
                {
                    dOffset = dPosition();
                    sState = "Paused";
                }
            });
        }

        public void Stop()
        {
            Change(StopTrack);
        }

        public void Next()
        {
            Change(() =>
            {
                if (lTracks.Count > 0)
                    Load((iTrack + 1) % lTracks.Count);
            });
        }

        public void Previous()
        {
            Change(() =>
            {
                if (lTracks.Count > 0)
                    Load((iTrack + lTracks.Count - 1) % lTracks.Count);
            });
        }

        public void PlayStateAgentChanged(bool bReReadAlbum)
        {
            Broadcast(bReReadAlbum, RemoteMsg.DoPlayStateChange, null);
        }

        public void SetRepeatModeOne()
        {
            lock (xLock)
                bRepeatOne = true;
        }

        public string sCurrentPlayState()
        {
            lock (xLock)
                return sState;
        }

        public string sCurrentMediaName()
        {
            lock (xLock)
                return lTracks.Count > 0 ? sTitle : null;
        }

        public string sCurrentMediaInfo()
        {
            lock (xLock)
                return lTracks.Count == 0 ? null : string.IsNullOrEmpty(sArtist) ? sTitle : sArtist + " - " + sTitle;
        }

        public string sCurrentMediaAlbumArtURL()
        {
            lock (xLock)
                return lTracks.Count > 0 ? sArtOf(lTracks[iTrack]) : null;
        }

        public double dCurrentMediaDuration()
        {
            lock (xLock)
                return lTracks.Count > 0 ? dDuration : 0;
        }

        public double dCurrentMediaPosition()
        {
            lock (xLock)
                return dPosition();
        }

        public void SetWMPCurrentPostion(double seconds)
        {
            lock (xLock)
            {
                dOffset = Math.Max(0, Math.Min(seconds, dDuration));
                tStart = DateTime.Now;
            }
        }

        public int iCurrentVolume()
        {
            lock (xLock)
                return iVolume;
        }

        public void SetWMPCurrentVolume(int volume)
        {
            lock (xLock)
                iVolume = Math.Max(0, Math.Min(volume, 100));
        }
        #endregion

        #region Drop
        public string sMediaType()
        {
            return iCurrentPlayer() == 0 ? " .mp3 .wma .wav " : " .mp3 .m4a .aac .wav ";
        }

        public string sMediaPlayListType()
        {
            return " .m3u ";
        }

        /// <summary>
        /// Plays one dropped file, or the tracks of a dropped .m3u file, outside any playlist.
        /// </summary>
        public void SetCurrentPlayMedia(string path)
        {
            Change(() =>
            {
                bool bList = Path.GetExtension(path).ToLower() == ".m3u";
                SetTracks(null, bList ? File.ReadAllLines(path).Select(s => s.Trim()).Where(s => s.Length > 0 && !s.StartsWith("#")).Select(s => Path.Combine(Path.GetDirectoryName(path), s)).ToList() : new List<string> { path }, false);
                bDropOneSong = !bList;
            });
        }

        /// <summary>
        /// Writes the songs as a new playlist "Drop list n" in the library folder and returns its
        /// name, IDs and GUID as the current player sees them. It does not switch to it.
        /// </summary>
        public void GetDropList(List<DropSongListUnit> songs, ref string name, ref int sourceID, ref int playlistID, ref int trackID, ref int trackDatabaseID, ref string guid)
        {
            lock (xLock)
            {
                Directory.CreateDirectory(sLibraryFolder());
                int n = 1;
                while (File.Exists(Path.Combine(sLibraryFolder(), "Drop list " + n + ".m3u")))
                    n++;
                name = "Drop list " + n;
                File.WriteAllLines(Path.Combine(sLibraryFolder(), name + ".m3u"), songs.Select(s => s.SongPath));
                foreach (ListUnit x in GetPlayLists(true))
                {
                    if (x.AlbumName == name)
                    {
                        sourceID = x.sourceID;
                        playlistID = x.playlistID;
                        trackID = x.trackID;
                        trackDatabaseID = x.trackdatabaseID;
                        guid = x.AlbumGUID;
                    }
                }
            }
        }

        /// <summary>
        /// The number of playlists GetDropList has made that are still in the library.
        /// </summary>
        public int iPlaylistNumberReftoSong
        {
            get { return Directory.Exists(sLibraryFolder()) ? Directory.GetFiles(sLibraryFolder(), "Drop list *.m3u").Length : 0; }
        }
        #endregion
    }
}
