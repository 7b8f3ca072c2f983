/*
 * Runs MusicAgent.exe under mono as a separate process against a temporary library of WAV files
 * and .m3u playlists, then talks to it through the gadget's remoting client. The player library
 * classes are also used in-process, so their album GUIDs can be checked against the agent's, and a
 * playlist is driven through play, pause and next.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using MusicGadget;
using Remoting;
using Xunit;

namespace Tests.MusicAgent
{
    /// <summary>
    /// Each test starts the agent stand-in on the gadget's port MusicAgentIPC and on a library of
    /// two playlists it writes (MUSIC_LIBRARY, read by the player stand-ins in this process too),
    /// and connects to it through the gadget's MusicSet.MusicAgentInit.
    /// </summary>
    [Collection("MusicLibrary")]
    public class MusicAgentTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own folder, its own
        /// agent process and its own teardown in Dispose.
        /// </summary>
        private readonly string sRoot = Path.Combine(Path.GetTempPath(), "MusicAgentTests" + Guid.NewGuid().ToString("N"));
        private readonly List<RemoteMsg> lMsgs = new List<RemoteMsg>();
        private readonly string sOldLibrary = Environment.GetEnvironmentVariable("MUSIC_LIBRARY");
        private readonly Process xAgent;

        public MusicAgentTests()
        {
            Directory.CreateDirectory(sRoot);
            // Set before Process.Start so that the child inherits it along with this process's
            // environment.
            Environment.SetEnvironmentVariable("MUSIC_LIBRARY", sRoot);
            File.WriteAllLines(Path.Combine(sRoot, "Rock.m3u"), new[] { Wav("a1"), Wav("a2") });
            // The "#EXTM3U" line is skipped by the playlist parsers, so Jazz holds one track and
            // Rock holds two.
            File.WriteAllLines(Path.Combine(sRoot, "Jazz.m3u"), new[] { "#EXTM3U", Wav("b1") });
            ProcessStartInfo xStart = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MusicAgent.exe") + "\"");
            xStart.UseShellExecute = false;
            xStart.RedirectStandardOutput = true;
            xAgent = Process.Start(xStart);
            // The agent prints its single line only after it registers the channel and marshals
            // the agent object, so reading that line waits until it can take connections.
            xAgent.StandardOutput.ReadLine();
        }

        public void Dispose()
        {
            xAgent.Kill();
            xAgent.WaitForExit();
            // Mono's IpcChannel leaves the killed agent's socket file in the temp folder.
            File.Delete(Path.Combine(Path.GetTempPath(), "MusicAgentIPC"));
            Environment.SetEnvironmentVariable("MUSIC_LIBRARY", sOldLibrary);
            Directory.Delete(sRoot, true);
        }

        /// <summary>
        /// 30 s of silence, 1 kHz 8-bit mono.
        /// </summary>
        private string Wav(string name)
        {
            string sFile = Path.Combine(sRoot, name + ".wav");
            using (BinaryWriter w = new BinaryWriter(File.Create(sFile)))
            {
                w.Write("RIFF".ToCharArray());
                // The RIFF size is 36 header bytes plus the 30000 data bytes.
                w.Write(36 + 30000);
                w.Write("WAVEfmt ".ToCharArray());
                // Written as little-endian ints: fmt size 16, then 0x10001 giving PCM format 1
                // with 1 channel, a rate of 1000 samples and 1000 bytes per second, and 0x80001
                // giving block align 1 with 8 bits per sample.
                foreach (int i in new[] { 16, 0x10001, 1000, 1000, 0x80001 })
                    w.Write(i);
                w.Write("data".ToCharArray());
                w.Write(30000);
                // 128 is silence in unsigned 8-bit PCM; 30000 bytes at 1000 bytes a second gives
                // the 30 s expected below.
                w.Write(Enumerable.Repeat((byte)128, 30000).ToArray());
            }
            return sFile;
        }

        private AgentRemotingInterface Connect()
        {
            AgentRemotingCreator xCreator = null;
            AgentRemotingInterface xClient = null;
            // The callback locks lMsgs because remoting may deliver messages on another thread
            // while the test reads the list.
            new MusicSet().MusicAgentInit(ref xCreator, ref xClient, (sender, msg) => { lock (lMsgs) lMsgs.Add((RemoteMsg)msg); });
            return xClient;
        }

        [Fact]
        public void GadgetListGuids_AreTheAgentsAlbumGuids()
        {
            AgentRemotingInterface xClient = Connect();
            xClient.MOpen(false);
            List<ListUnit> lWMP = xClient.GetPlayLists(true);
            xClient.IOpen(false);
            List<ListUnit> liTunes = xClient.GetPlayLists(true);
            WMPLib.IWMPPlaylist xWMPLists = new WMPLib.WindowsMediaPlayerClass().mediaCollection.getByAttribute("MediaType", "playlist");
            iTunesLib.IITPlaylistCollection xiTunesLists = new iTunesLib.iTunesAppClass().LibrarySource.Playlists;

            Assert.Equal(new[] { new ListInfo(xWMPLists[0]).GUID, new ListInfo(xWMPLists[1]).GUID }, lWMP.Select(x => x.AlbumGUID));
            // The iTunesLib collection is 1-based, so [1] and [2] are the same first two playlists
            // that [0] and [1] give on the WMPLib side.
            Assert.Equal(new[] { new ListInfoItunes(xiTunesLists[1]).GUID, new ListInfoItunes(xiTunesLists[2]).GUID }, liTunes.Select(x => x.AlbumGUID));
        }

        [Fact]
        public void ChosenPlaylist_PlaysPausesAndMovesOn()
        {
            AgentRemotingInterface xClient = Connect();
            xClient.IOpen(false);
            // OrdinalIgnoreCase sorting puts Jazz before Rock, so index 1 should be Rock.
            ListUnit xRock = xClient.GetPlayLists(false)[1];
            xClient.ChangeiTunesPlaylist(xRock.sourceID, xRock.playlistID, xRock.trackID, xRock.trackdatabaseID);
            xClient.Play();

            Assert.Equal("Playing", xClient.sCurrentPlayState());
            Assert.Equal("Rock", xClient.sCurrentListName());
            Assert.Equal("a1", xClient.sCurrentMediaName());
            // The precision argument rounds both values to one decimal place before comparing.
            Assert.Equal(30, xClient.dCurrentMediaDuration(), 1);
            lock (lMsgs)
                Assert.Equal("ChangeMedia DoPlayStateChange", string.Join(" ", lMsgs));
            xClient.Pause();
            Assert.Equal("Paused", xClient.sCurrentPlayState());
            xClient.Next();
            Assert.Equal("a2", xClient.sCurrentMediaName());
            Assert.Equal("Paused", xClient.sCurrentPlayState());
        }
    }

    /// <summary>
    /// Sharing the collection keeps these tests from running in parallel with MusicAgentTests,
    /// which changes MUSIC_LIBRARY for the whole process and starts an agent on MusicAgentIPC.
    /// </summary>
    [Collection("MusicLibrary")]
    public class NoMusicAgentTests
    {
        [Fact]
        public void MusicAgentInit_WithoutAgent_LeavesClientNullAndRetriesNextTime()
        {
            AgentRemotingCreator xCreator = null;
            AgentRemotingInterface xClient = null;
            new MusicSet().MusicAgentInit(ref xCreator, ref xClient, (sender, msg) => { });
            // With no agent listening, both refs stay null, so the next MusicAgentInit call starts
            // over.
            Assert.Null(xClient);
            Assert.Null(xCreator);
        }
    }
}
