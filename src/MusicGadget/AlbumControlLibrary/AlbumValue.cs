namespace AlbumControlLibrary
{
    /// <summary>
    /// Where an album lies, as stored in AlbumInfo.AlbumID.
    /// </summary>
    public enum AlbumValue
    {
        Inside = 0,
        Outside = 1
    }
}
