using System;

namespace AlbumControlLibrary
{
    /// <summary>
    /// The playlist an album stands for, as SetAlbumInfo stored it. AlbumID is 0 inside the
    /// select bar, 1 outside it and 2 when its playlist was deleted.
    /// </summary>
    public class AlbumInfo
    {
        public int AlbumID;
        public string AlbumGUID;
        public string AlbumText;
        public MusicAlbumType AlbumType;
        public Uri AlbumUri;
        public int SourceID;
        public int PlaylistID;
        public int TrackID;
        public int TrackdatabaseID;
    }
}
