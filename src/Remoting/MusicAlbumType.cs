namespace AlbumControlLibrary
{
    /// <summary>
    /// Kind of album shown for a playlist. Declared here because the agent (through ListUnit) and
    /// the gadget both use it. Add, Normal and Blank double as AlbumID codes 0, 1 and 2.
    /// </summary>
    public enum MusicAlbumType
    {
        Add = 0,
        Normal = 1,
        Blank = 2,
        MostPlayed,
        CD,
        Local,
        ListAlbum,
        UnknownAlbum,
        SpecialAlbum,
        most_played,
        off
    }
}
