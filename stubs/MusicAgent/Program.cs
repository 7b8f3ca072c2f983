// Stand-in for the music agent: serves AgentRemotingInterface on an IPC port and plays the WMPLib/iTunesLib stand-ins' library.
using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using System.Threading;

namespace MusicAgent
{
    /// <summary>
    /// Usage: MusicAgent.exe [port name], default MusicAgentIPC. The library folder is named by the
    /// environment variable MUSIC_LIBRARY. Runs until killed.
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            string sPort = args.Length > 0 ? args[0] : "MusicAgentIPC";
            Hashtable props = new Hashtable();
            props["portName"] = sPort;
            // Full lets clients pass their callback object (an ObjRef) to Connect.
            BinaryServerFormatterSinkProvider xServerSink = new BinaryServerFormatterSinkProvider();
            xServerSink.TypeFilterLevel = TypeFilterLevel.Full;
            ChannelServices.RegisterChannel(new IpcChannel(props, new BinaryClientFormatterSinkProvider(), xServerSink), false);
            RemotingServices.Marshal(new Agent(null), sPort);
            Console.WriteLine("MusicAgent serving ipc://" + sPort + "/" + sPort + " from " + Agent.sLibraryFolder());
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
