namespace AlbumControlLibrary
{
    /// <summary>
    /// Player state that decides which way the albums fly: forward on pause, back while playing.
    /// </summary>
    public enum AlbumipControlStatus
    {
        PlayerPause = 0,
        PlayerPlaying = 1
    }
}
