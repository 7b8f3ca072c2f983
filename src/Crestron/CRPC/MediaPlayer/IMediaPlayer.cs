/*
 * Declares the remote control surface of a media player: transport, preset, tuner, rating and menu
 * commands, read-only state properties, and four events whose argument types derive from
 * CrpcEventArgs, as the handler delegate's constraint requires. The three small classes hold the
 * structured values returned by StatusMsg, Busy and Rating. Their lowercase property names match
 * the keys that the event argument classes write into EventParameters. A status message or busy
 * notice therefore uses the same field names whether it is read as a property or received in an
 * event.
 */
using System;
using System.Collections.Generic;
using Crestron.CRPC.Common;

namespace Crestron.CRPC.MediaPlayer
{
    /// <summary>
    /// userInputRequired is typed as a string rather than a bool, and nothing here gives
    /// textForItems a default, so it stays null unless a caller assigns it.
    /// </summary>
    public class MediaPlayerStatusMsg
    {
        public string text  { get; set; }
        public int timeoutSec  { get; set; }
        public string userInputRequired  { get; set; }
        public string initialUserInput  { get; set; }
        public bool show  { get; set; }
        public string []textForItems  { get; set; }
        public bool localExit { get; set; }
    }

    /// <summary>
    /// on and timeoutSec are spelled exactly as the keys MediaPlayerBusyEventArgs stores, so this
    /// class and that event describe the same busy notice.
    /// </summary>
    public class MediaPlayerBusy 
    {
        public bool on  { get; set; }
        public int timeoutSec  { get; set; }

    }

    public class MediaPlayerRating 
    {
        public int current  { get; set; }
        public int max  { get; set; }
        public int system  { get; set; }
    }

    /// <summary>
    /// Most commands report their outcome as a bool; Seek returns an int, and GetMenu returns a
    /// string-to-string dictionary for the given uuid.
    /// </summary>
    [CrpcInterface()]
    public interface IMediaPlayer 
    {
        event MediaPlayerCrpcEventHandler<MediaPlayerStateChangedEventArgs> StateChanged;
        event MediaPlayerCrpcEventHandler<MediaPlayerStatusMsgEventArgs> StatusMsgChanged;
        event MediaPlayerCrpcEventHandler<MediaPlayerBusyEventArgs> BusyChanged;
        event MediaPlayerCrpcEventHandler<MediaPlayerStateChangedByBrowseContextEventArgs> StateChangedByBrowseContext;

        bool Play();
        bool PlayAll();
        bool Pause();
        bool Stop();
        bool Rewind();
        bool Ffwd();
        bool NextTrack();
        bool PreviousTrack();

        bool NextPreset();
        bool PreviousPreset();

        bool TuneUp();
        bool TuneDown();
        bool ScanUp();
        bool ScanDown();
        bool NextCategory();
        bool PreviousCategory();
        bool BandSelect(string band);

        bool Shuffle();
        bool Repeat();
        bool ThumbsUp();
        bool ThumbsDown();
        bool BookmarkArtist();
        bool BookmarkTrack();
        bool Star (int id);
        /// <summary>
        /// Takes the same localExit flag that MediaPlayerStatusMsg exposes, along with an id, the
        /// user's input and a state value.
        /// </summary>
        bool StatusMsgResponse(int id, string userInput, int state, bool localExit);
        bool DirectTune(string band, string frequency);
        int Seek(int time);
        bool LaunchExt(int instance);
        Dictionary<string, string> GetMenu(string uuid);

        int Version { get; }
        int Instance { get; }
        /// <summary>
        /// ActionsSupported is the only property on this interface with a setter; every other
        /// property is read-only to callers.
        /// </summary>
        string[] ActionsSupported { get; set; }
        string[] ActionsAvailable { get; }
        string[] PropertiesSupported { get; }
        int RewindSpeed { get; }
        int FfwdSpeed { get; } 
        string ProviderName { get; }
        string PlayerState { get; }
        int PlayerIcon { get; }
        string PlayerIconURL { get; }
        string PlayerName { get; }
        string LaunchURI { get; }
        string LaunchIconURL { get; }
        string StreamState { get; }
        string MediaType { get; }
        string Title { get; }
        string Artist { get; }
        string Album { get; }
        string Genre { get; }
        string Composer { get; }
        string AlbumArtUrl { get; }
        string StationName { get; }
        int ElapsedSec { get; }
        int TrackSec { get; }
        int TrackNum { get; }
        int TrackCnt { get; }
        string NextTitle { get; }
        bool MediaReady { get; }
        int ShuffleState { get; } 
        int RepeatState { get; }
        string[] TextLines { get; }
        string[] Band { get; }
        MediaPlayerStatusMsg StatusMsg { get; }
        MediaPlayerBusy Busy { get; }
        MediaPlayerRating Rating { get; }
        bool ProgressBar { get; }
        bool AlbumArt { get; }
        string UIMode { get; }

    }
}
