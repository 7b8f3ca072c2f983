using System.Collections.Generic;

namespace Remoting
{
    /// <summary>
    /// Receives the agent's messages: msg is a boxed RemoteMsg. sender is a bool for ChangeMedia
    /// (a single dropped song plays) and DoPlayStateChange (re-read the albums), and the album
    /// GUID for the two Move messages.
    /// </summary>
    public delegate void Wrapper_Function(object sender, object msg);

    public enum RemoteMsg
    {
        ChangeMedia,
        DoPlayerChange,
        DoEditPlaylist,
        DoPlayStateChange,
        MovefromInToOut,
        MovefromOutToIn
    }

    /// <summary>
    /// The music agent as one connected client sees it. Player 0 is WMP and 1 is iTunes; times are
    /// in seconds and the volume is 0-100.
    /// </summary>
    public interface AgentRemotingInterface
    {
        /// <summary>
        /// Registers a client whose GotMsg receives the messages; returns its connection.
        /// </summary>
        AgentRemotingInterface Connect(AgentRemotingCreator xClient);
        void DeleteConnection();
        void GetConnectCount(ref int count);

        int Read();
        void Save(bool bPlayer, bool bPlayable);
        int iCurrentPlayer();
        void MOpen(bool bRestore);
        void MClose(bool bPlayable);
        void IOpen(bool bRestore);
        void IClose(bool bPlayable);
        void Close();
        bool bCheckHandleExits(int player);
        void AllPlayerChange();

        List<ListUnit> GetPlayLists(bool bReadAll);
        string sCurrentListName();
        void ChangeCurrentPlayList(string name);
        void ChangeiTunesPlaylist(int sourceID, int playlistID, int trackID, int trackDatabaseID);
        void EditPlaylist();
        void ReReadAlbumChanged();
        void AlbumDragInAgentChanged(string guid);
        void AlbumDragOutAgentChanged(string guid);
        void sSetCurrentGUID(string guid);
        string sGetCurrentGUID();
        void SetIsAlbumCannotBePlayed(bool bCannotBePlayed);

        void Play();
        void Pause();
        void Stop();
        void Next();
        void Previous();
        void PlayStateAgentChanged(bool bReReadAlbum);
        void SetRepeatModeOne();
        string sCurrentPlayState();
        string sCurrentMediaName();
        string sCurrentMediaInfo();
        string sCurrentMediaAlbumArtURL();
        double dCurrentMediaDuration();
        double dCurrentMediaPosition();
        void SetWMPCurrentPostion(double seconds);
        int iCurrentVolume();
        void SetWMPCurrentVolume(int volume);

        string sMediaType();
        string sMediaPlayListType();
        void SetCurrentPlayMedia(string path);
        void GetDropList(List<DropSongListUnit> songs, ref string name, ref int sourceID, ref int playlistID, ref int trackID, ref int trackDatabaseID, ref string guid);
        int iPlaylistNumberReftoSong { get; }
    }
}
