using System;
using AlbumControlLibrary;

namespace Remoting
{
    /// <summary>
    /// One playlist of the current player. AlbumGUID is the playlist's source URL for WMP, and its
    /// four IDs written one after another for iTunes. AlbumId is 1 for an album dragged out of the
    /// select bar, else 0.
    /// </summary>
    [Serializable]
    public class ListUnit
    {
        public string AlbumGUID;
        public string AlbumName;
        public int AlbumId;
        public MusicAlbumType AlbumType;
        public Uri AlbumUri;
        public int sourceID;
        public int playlistID;
        public int trackID;
        public int trackdatabaseID;
    }

    /// <summary>
    /// One dropped song.
    /// </summary>
    [Serializable]
    public struct DropSongListUnit
    {
        public string SongName;
        public string SongPath;
    }
}
