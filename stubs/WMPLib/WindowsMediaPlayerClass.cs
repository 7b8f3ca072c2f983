// Stand-in for the Windows Media Player interop library: its media library is the .m3u playlists in the folder named by MUSIC_LIBRARY.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace WMPLib
{
    /// <summary>
    /// The player. Each call reads the library again from the folder named by the environment
    /// variable MUSIC_LIBRARY (default: the Playlists folder in the user's Music folder).
    /// </summary>
    public class WindowsMediaPlayerClass
    {
        public IWMPMediaCollection mediaCollection = new IWMPMediaCollection();
        public IWMPPlaylistCollection playlistCollection = new IWMPPlaylistCollection();

        internal static string[] PlaylistFiles()
        {
            string sFolder = Environment.GetEnvironmentVariable("MUSIC_LIBRARY");
            if (string.IsNullOrEmpty(sFolder))
                sFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyMusic), "Playlists");
            if (!Directory.Exists(sFolder))
                return new string[0];
            string[] files = Directory.GetFiles(sFolder, "*.m3u");
            Array.Sort(files, StringComparer.OrdinalIgnoreCase);
            return files;
        }

        /// <summary>
        /// The tracks of a playlist file: one path a line, '#' lines skipped, relative paths taken
        /// from the playlist's folder.
        /// </summary>
        internal static IWMPPlaylist Tracks(string sPlaylistFile)
        {
            IWMPPlaylist xList = new IWMPPlaylist();
            foreach (string line in File.ReadAllLines(sPlaylistFile).Select(s => s.Trim()).Where(s => s.Length > 0 && !s.StartsWith("#")))
                xList.lItems.Add(new IWMPMedia3(Path.Combine(Path.GetDirectoryName(sPlaylistFile), line), Path.GetFileNameWithoutExtension(line), 0));
            return xList;
        }
    }

    public class IWMPMediaCollection
    {
        /// <summary>
        /// Only the MediaType attribute is known: "playlist" gives one media item per playlist
        /// file; any other query gives an empty list.
        /// </summary>
        public IWMPPlaylist getByAttribute(string attribute, string value)
        {
            IWMPPlaylist xList = new IWMPPlaylist();
            if (attribute == "MediaType" && value == "playlist")
                foreach (string file in WindowsMediaPlayerClass.PlaylistFiles())
                    xList.lItems.Add(new IWMPMedia3(file, Path.GetFileNameWithoutExtension(file), WindowsMediaPlayerClass.Tracks(file).count));
            return xList;
        }
    }

    public class IWMPPlaylistCollection
    {
        public IWMPPlaylistArray getByName(string name)
        {
            IWMPPlaylistArray xArray = new IWMPPlaylistArray();
            foreach (string file in WindowsMediaPlayerClass.PlaylistFiles())
                if (Path.GetFileNameWithoutExtension(file) == name)
                    xArray.lLists.Add(WindowsMediaPlayerClass.Tracks(file));
            return xArray;
        }
    }

    public class IWMPPlaylistArray
    {
        internal List<IWMPPlaylist> lLists = new List<IWMPPlaylist>();

        public int count
        {
            get { return lLists.Count; }
        }

        public IWMPPlaylist Item(int index)
        {
            return lLists[index];
        }
    }

    public class IWMPPlaylist
    {
        internal List<IWMPMedia> lItems = new List<IWMPMedia>();

        public int count
        {
            get { return lItems.Count; }
        }

        public IWMPMedia this[int index]
        {
            get { return lItems[index]; }
        }
    }

    /// <summary>
    /// A track or a playlist file. For a playlist, markerCount is its number of tracks.
    /// </summary>
    public class IWMPMedia
    {
        public string sourceURL;
        public string name;
        public int markerCount;
    }

    /// <summary>
    /// Knows one attribute, WMCollectionID: the id X of an AlbumArt_X_Large.jpg beside the file.
    /// </summary>
    public class IWMPMedia3 : IWMPMedia
    {
        internal IWMPMedia3(string sPath, string sName, int iCount)
        {
            sourceURL = sPath;
            name = sName;
            markerCount = iCount;
        }

        public int getAttributeCountByType(string attribute, string language)
        {
            return attribute == "WMCollectionID" && CollectionID() != null ? 1 : 0;
        }

        public object getItemInfoByType(string attribute, string language, int index)
        {
            return attribute == "WMCollectionID" ? CollectionID() : null;
        }

        private string CollectionID()
        {
            string sFolder = Path.GetDirectoryName(sourceURL);
            if (!Directory.Exists(sFolder))
                return null;
            string sArt = Directory.GetFiles(sFolder, "AlbumArt_*_Large.jpg").OrderBy(s => s).FirstOrDefault();
            return sArt == null ? null : Path.GetFileName(sArt).Substring(9, Path.GetFileName(sArt).Length - 19);
        }
    }
}
