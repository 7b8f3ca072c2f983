/*
 * Checks how ListInfo and ListInfoItunes classify playlists and report changes to them, using a
 * temporary library folder that MUSIC_LIBRARY points at. The constructor writes two .m3u lists and
 * an empty art file into that folder. Tests then read the lists back through WMPLib or iTunesLib
 * collections by index. Dispose restores the old variable and deletes the folder, so each test
 * starts from fresh files. The shared "MusicLibrary" collection keeps these tests from running in
 * parallel with others that change the same process-wide variable.
 */
using System;
using System.IO;
using AlbumControlLibrary;
using MusicGadget;
using Xunit;

namespace Tests.MusicGadget
{
    /// <summary>
    /// ListInfo and ListInfoItunes on playlists the WMPLib and iTunesLib stand-ins read from a
    /// library folder the test writes (MUSIC_LIBRARY).
    /// </summary>
    [Collection("MusicLibrary")]
    public class ListInfoTests : IDisposable
    {
        /// <summary>
        /// The GUID in the name gives each test its own folder, because xUnit builds a new instance
        /// of the class for every test.
        /// </summary>
        private readonly string sRoot = Path.Combine(Path.GetTempPath(), "ListInfoTests" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Saved so that Dispose can put the variable back; if it was null, setting it back to null
        /// removes it again.
        /// </summary>
        private readonly string sOldLibrary = Environment.GetEnvironmentVariable("MUSIC_LIBRARY");

        public ListInfoTests()
        {
            Directory.CreateDirectory(sRoot);
            File.WriteAllText(Path.Combine(sRoot, "25 Most Played.m3u"), "a.mp3");
            File.WriteAllText(Path.Combine(sRoot, "Rock.m3u"), "b.mp3");
            File.WriteAllText(Path.Combine(sRoot, "AlbumArtSmall.jpg"), "");
            Environment.SetEnvironmentVariable("MUSIC_LIBRARY", sRoot);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("MUSIC_LIBRARY", sOldLibrary);
            // The delete is recursive because the folder still holds whatever files a test left in
            // it.
            Directory.Delete(sRoot, true);
        }

        /// <summary>
        /// 0 = "25 Most Played", 1 = "Rock".
        /// </summary>
        private static WMPLib.IWMPMedia WMPList(int i)
        {
            return new WMPLib.WindowsMediaPlayerClass().mediaCollection.getByAttribute("MediaType", "playlist")[i];
        }

        /// <summary>
        /// Expects each change to be reported once: after NameChanged, the same ListInfo reports
        /// NoChanged, so the first call takes in the new name. The art is deleted before the list,
        /// so AlbumArtDeleted is checked while Rock.m3u still exists.
        /// </summary>
        [Fact]
        public void GetChangeInfo_ReportsRenameOnceThenMissingArtThenDeletedList()
        {
            WMPLib.IWMPMedia xRock = WMPList(1);
            ListInfo xInfo = new ListInfo(xRock);
            xInfo.AlbumArtUri = new Uri(Path.Combine(sRoot, "AlbumArtSmall.jpg"));
            // Baseline: with the art present and nothing changed, the expected result is
            // NoChanged.
            Assert.Equal(AlbumListChangeInfo.NoChanged, xInfo.GetChangeInfo(xRock));

            // The player renames the list; its source URL stays.
            xRock.name = "Rock Classics";
            Assert.Equal(AlbumListChangeInfo.NameChanged, xInfo.GetChangeInfo(xRock));
            Assert.Equal(AlbumListChangeInfo.NoChanged, xInfo.GetChangeInfo(xRock));

            File.Delete(Path.Combine(sRoot, "AlbumArtSmall.jpg"));
            Assert.Equal(AlbumListChangeInfo.AlbumArtDeleted, xInfo.GetChangeInfo(xRock));
            File.Delete(Path.Combine(sRoot, "Rock.m3u"));
            Assert.Equal(AlbumListChangeInfo.ListDeleted, xInfo.GetChangeInfo(xRock));
        }

        /// <summary>
        /// Builds a separate ListInfo for each case, because the expected results depend on whether
        /// art was given and on which list is used.
        /// </summary>
        [Fact]
        public void WMPAlbumType_PlaceholderAndMostPlayed()
        {
            Uri xArt = new Uri(Path.Combine(sRoot, "AlbumArtSmall.jpg"));
            ListInfo xNoArt = new ListInfo(WMPList(1));
            ListInfo xRock = new ListInfo(WMPList(1)) { AlbumArtUri = xArt };
            ListInfo xMost = new ListInfo(WMPList(0)) { AlbumArtUri = xArt };

            Assert.Equal(MusicAlbumType.UnknownAlbum, xNoArt.xGetMusicAlbumType);
            // When no AlbumArtUri is set, the expected value is the relative placeholder
            // cdrom.png.
            Assert.Equal("cdrom.png", xNoArt.AlbumArtUri.OriginalString);
            Assert.Equal(MusicAlbumType.ListAlbum, xRock.xGetMusicAlbumType);
            Assert.Equal(xArt, xRock.AlbumArtUri);
            // The property is read twice on the most-played list: SpecialAlbum is expected the
            // first time and UnknownAlbum the second, so its result changes between reads.
            Assert.Equal(MusicAlbumType.SpecialAlbum, xMost.xGetMusicAlbumType);
            Assert.Equal(MusicAlbumType.UnknownAlbum, xMost.xGetMusicAlbumType);
        }

        [Fact]
        public void iTunesAlbumType_PlaceholderAndMostPlayed()
        {
            // Index 1 takes the role that WMPList(0) has above, and index 2 the role of
            // WMPList(1).
            iTunesLib.IITPlaylistCollection xLists = new iTunesLib.iTunesAppClass().LibrarySource.Playlists;
            Uri xArt = new Uri(Path.Combine(sRoot, "AlbumArtSmall.jpg"));
            ListInfoItunes xNoArt = new ListInfoItunes(xLists[2]);
            ListInfoItunes xRock = new ListInfoItunes(xLists[2]) { AlbumArtUri = xArt };
            ListInfoItunes xMost = new ListInfoItunes(xLists[1]) { AlbumArtUri = xArt };

            Assert.Equal(MusicAlbumType.UnknownAlbum, xNoArt.xGetMusicAlbumType);
            Assert.Equal("cdrom.png", xNoArt.AlbumArtUri.OriginalString);
            Assert.Equal(MusicAlbumType.ListAlbum, xRock.xGetMusicAlbumType);
            Assert.Equal(xArt, xRock.AlbumArtUri);
            Assert.Equal(MusicAlbumType.SpecialAlbum, xMost.xGetMusicAlbumType);
            Assert.Equal(MusicAlbumType.UnknownAlbum, xMost.xGetMusicAlbumType);
        }
    }
}
