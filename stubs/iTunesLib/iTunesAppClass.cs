// Stand-in for the iTunes interop library: its library source holds the .m3u playlists in the folder named by MUSIC_LIBRARY.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace iTunesLib
{
    public interface iTunesApp
    {
        IITSource LibrarySource { get; }

        object GetITObjectByID(int sourceID, int playlistID, int trackID, int databaseID);
    }

    public enum ITPlaylistKind
    {
        ITPlaylistKindUser
    }

    /// <summary>
    /// Reads the library again on each call from the folder named by the environment variable
    /// MUSIC_LIBRARY (default: the Playlists folder in the user's Music folder). A playlist has the
    /// IDs (1, hash of its file name, 0, 0); its track n has (1, the playlist's ID, n, hash of
    /// the track's path).
    /// </summary>
    public class iTunesAppClass : iTunesApp
    {
        public IITSource LibrarySource
        {
            get
            {
                IITSource xSource = new IITSource();
                string sFolder = Environment.GetEnvironmentVariable("MUSIC_LIBRARY");
                if (string.IsNullOrEmpty(sFolder))
                    sFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyMusic), "Playlists");
                if (Directory.Exists(sFolder))
                    foreach (string file in Directory.GetFiles(sFolder, "*.m3u").OrderBy(s => s, StringComparer.OrdinalIgnoreCase))
                        xSource.Playlists.lItems.Add(new IITPlaylist(file));
                return xSource;
            }
        }

        /// <summary>
        /// Finds playlists only; null when no playlist has these IDs.
        /// </summary>
        public object GetITObjectByID(int sourceID, int playlistID, int trackID, int databaseID)
        {
            return LibrarySource.Playlists.lItems.FirstOrDefault(p => p.sourceID == sourceID && p.playlistID == playlistID && p.trackID == trackID && p.TrackDatabaseID == databaseID);
        }

        internal static int Hash(string s)
        {
            int h = 0;
            foreach (char c in s)
                h = unchecked(h * 31 + c);
            return h & 0x7FFFFFFF;
        }
    }

    public class IITSource
    {
        public IITPlaylistCollection Playlists = new IITPlaylistCollection();
    }

    /// <summary>
    /// 1-based, like the other collections here.
    /// </summary>
    public class IITPlaylistCollection
    {
        internal List<IITPlaylist> lItems = new List<IITPlaylist>();

        public int Count
        {
            get { return lItems.Count; }
        }

        public IITPlaylist this[int index]
        {
            get { return lItems[index - 1]; }
        }
    }

    public class IITPlaylist
    {
        public string Name;
        public ITPlaylistKind Kind = ITPlaylistKind.ITPlaylistKindUser;
        public int sourceID = 1;
        public int playlistID;
        public int trackID;
        public int TrackDatabaseID;
        private string sFile;

        internal IITPlaylist(string sPlaylistFile)
        {
            sFile = sPlaylistFile;
            Name = Path.GetFileNameWithoutExtension(sPlaylistFile);
            playlistID = iTunesAppClass.Hash(Path.GetFileName(sPlaylistFile));
        }

        /// <summary>
        /// One path a line, '#' lines skipped, relative paths taken from the playlist's folder.
        /// </summary>
        public IITTrackCollection Tracks
        {
            get
            {
                IITTrackCollection xTracks = new IITTrackCollection();
                foreach (string line in File.ReadAllLines(sFile).Select(s => s.Trim()).Where(s => s.Length > 0 && !s.StartsWith("#")))
                {
                    IITTrack t = new IITTrack();
                    t.Location = Path.Combine(Path.GetDirectoryName(sFile), line);
                    t.playlistID = playlistID;
                    t.trackID = xTracks.lItems.Count + 1;
                    t.TrackDatabaseID = iTunesAppClass.Hash(t.Location);
                    xTracks.lItems.Add(t);
                }
                return xTracks;
            }
        }
    }

    public class IITTrackCollection
    {
        internal List<IITTrack> lItems = new List<IITTrack>();

        public int Count
        {
            get { return lItems.Count; }
        }

        public IITTrack this[int index]
        {
            get { return lItems[index - 1]; }
        }
    }

    public class IITTrack
    {
        public string Location;
        public int sourceID = 1;
        public int playlistID;
        public int trackID;
        public int TrackDatabaseID;

        /// <summary>
        /// The images beside the track: AlbumArt_*_Large.jpg files, then AlbumArtSmall.jpg.
        /// </summary>
        public IITArtworkCollection Artwork
        {
            get
            {
                IITArtworkCollection xArt = new IITArtworkCollection();
                string sFolder = Path.GetDirectoryName(Location);
                if (Directory.Exists(sFolder))
                    foreach (string file in Directory.GetFiles(sFolder, "AlbumArt_*_Large.jpg").OrderBy(s => s).Concat(Directory.GetFiles(sFolder, "AlbumArtSmall.jpg")))
                        xArt.lItems.Add(new IITArtwork { sFile = file });
                return xArt;
            }
        }
    }

    public class IITArtworkCollection
    {
        internal List<IITArtwork> lItems = new List<IITArtwork>();

        public int Count
        {
            get { return lItems.Count; }
        }

        public IITArtwork this[int index]
        {
            get { return lItems[index - 1]; }
        }
    }

    public class IITArtwork
    {
        internal string sFile;

        public void SaveArtworkToFile(string filePath)
        {
            File.Copy(sFile, filePath, true);
        }
    }
}
