namespace MusicSelectBarControl
{
    /// <summary>
    /// What the bar lists; only playlists are used.
    /// </summary>
    public enum SelectControlAlbumTypeEnum
    {
        SelectControlAlbumTypeEnum_PlayList
    }

    /// <summary>
    /// An album (a MusicAlbum) was dragged out of the bar, or back into it.
    /// </summary>
    public delegate void AlbumDragEventHandler(object album);
    /// <summary>
    /// A player menu item was clicked; index is the order it was added in.
    /// </summary>
    public delegate void MenuEventHandler(int index);
    public delegate void SpeedEventHandler(double speed);
    /// <summary>
    /// Asks whether the album's playlist is gone; true means the owner has dropped it.
    /// </summary>
    public delegate bool CheckIsAlbumDeleteDelegate(object album);
    public delegate void CheckIsAlbumAddDelegate();
    public delegate void CloseSelectBarDelegate();
}
