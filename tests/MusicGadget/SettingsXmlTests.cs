/*
 * Round-trips the album and player settings through AlbumXML and PlayerSettingXML, with APPDATA
 * pointed at a fresh temporary folder. The second argument selects the file set: 0 selects the
 * WMP-prefixed files and 1 the iTunes-prefixed ones, as the asserted names show. The constructor
 * creates the TouchGadget subfolder, and Dispose restores APPDATA and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using MusicGadget;
using Xunit;

namespace Tests.MusicGadget
{
    /// <summary>
    /// The gadget's two settings files, written and read under %APPDATA%\TouchGadget, with APPDATA
    /// pointed at a test folder.
    /// </summary>
    public class SettingsXmlTests : IDisposable
    {
        private readonly string sAppData = Path.Combine(Path.GetTempPath(), "SettingsXmlTests" + Guid.NewGuid().ToString("N"));
        private readonly string sOldAppData = Environment.GetEnvironmentVariable("APPDATA");

        public SettingsXmlTests()
        {
            // The gadget's constructor makes this folder; the writers don't.
            Directory.CreateDirectory(Path.Combine(sAppData, "TouchGadget"));
            Environment.SetEnvironmentVariable("APPDATA", sAppData);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("APPDATA", sOldAppData);
            Directory.Delete(sAppData, true);
        }

        /// <summary>
        /// Derives distinct values from the name, so "Rock" gets AlbumGUID "gRock", and units built
        /// from different names differ.
        /// </summary>
        private static AlbumXML.AlbumSettingUnit Album(string sName, int iOutside)
        {
            return new AlbumXML.AlbumSettingUnit { PlaylistName = sName, AlbumGUID = "g" + sName, SourceID = 1, PlaylistID = 2, TrackID = 3, TrackdatabaseID = 4, IsAlbumOutside = iOutside };
        }

        [Fact]
        public void AlbumSetting_ReadsBackWhatEachPlayerWrote()
        {
            List<AlbumXML.AlbumSettingUnit> lWMP = new List<AlbumXML.AlbumSettingUnit> { Album("Rock", 1), Album("Jazz", 0) };
            List<AlbumXML.AlbumSettingUnit> liTunes = new List<AlbumXML.AlbumSettingUnit> { Album("Pop", 1) };
            new AlbumXML().WriteAlbumSetting(lWMP, 0);
            new AlbumXML().WriteAlbumSetting(liTunes, 1);

            // Each file set reads back exactly its own list, which shows that the two writes did
            // not overwrite each other.
            Assert.Equal(lWMP, new AlbumXML().readAlbumSetting(0));
            Assert.Equal(liTunes, new AlbumXML().readAlbumSetting(1));
            // Ordinal sorting puts uppercase 'W' before lowercase 'i', which fixes the expected
            // order and also shows that only these two files were written.
            Assert.Equal(new[] { "WMPAlbumSetting.xml", "iTunesAlbumSetting.xml" }, Directory.GetFiles(Path.Combine(sAppData, "TouchGadget")).Select(Path.GetFileName).OrderBy(s => s, StringComparer.Ordinal));
        }

        [Fact]
        public void AlbumSetting_FailedWriteLetsAnotherThreadRead()
        {
            // With the folder removed, the write is expected to throw, since the writers don't
            // create the folder.
            Directory.Delete(Path.Combine(sAppData, "TouchGadget"));
            Assert.ThrowsAny<IOException>(() => new AlbumXML().WriteAlbumSetting(new List<AlbumXML.AlbumSettingUnit> { Album("Rock", 1) }, 0));

            // A read on another thread must finish within five seconds, so the failed write must
            // not leave anything held that blocks later readers.
            Thread xReader = new Thread(() => new AlbumXML().readAlbumSetting(0));
            xReader.Start();
            Assert.True(xReader.Join(5000));
        }

        [Fact]
        public void PlayerSetting_ReadsBackEachPlayersVolumesOfAtLeast5()
        {
            new PlayerSettingXML().WritePlayerSetting(new List<PlayerSettingXML.PlayerSettingUnit> { new PlayerSettingXML.PlayerSettingUnit { Volume = 3, Speed = 1.5 }, new PlayerSettingXML.PlayerSettingUnit { Volume = 6, Speed = 2 } }, 0);
            new PlayerSettingXML().WritePlayerSetting(new List<PlayerSettingXML.PlayerSettingUnit> { new PlayerSettingXML.PlayerSettingUnit { Volume = 5, Speed = 0.5 } }, 1);

            // Volume 3 reads back as 5 while 6 stays 6, which shows that volumes below 5 are
            // raised to 5; the speeds come back unchanged.
            Assert.Equal(new[] { "5 1.5", "6 2" }, new PlayerSettingXML().readPlayerSetting(0).Select(x => x.Volume + " " + x.Speed));
            Assert.Equal(new[] { "5 0.5" }, new PlayerSettingXML().readPlayerSetting(1).Select(x => x.Volume + " " + x.Speed));
            Assert.True(File.Exists(Path.Combine(sAppData, "TouchGadget", "iTunesPlayerSetting.xml")));
        }

        [Fact]
        public void MissingFiles_ReadAsEmptyLists()
        {
            // Nothing has been written at this point, so the files are absent and each read is
            // expected to return an empty list rather than throw.
            Assert.Empty(new AlbumXML().readAlbumSetting(0));
            Assert.Empty(new PlayerSettingXML().readPlayerSetting(1));
        }
    }
}
