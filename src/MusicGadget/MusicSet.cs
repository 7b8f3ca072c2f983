using System;

using System.Security.Cryptography;
#region Modify for AlbumControl begin
#endregion Modify for AlbumControl end

namespace MusicGadget
{
    class MusicSet
    {
        public void MusicAgentInit(ref Remoting.AgentRemotingCreator xCreator, ref Remoting.AgentRemotingInterface IRemotingClient, Remoting.Wrapper_Function MediaChange)
        {
            try
            {
                // The ref parameters keep the creator and client across calls.
                if (xCreator == null)
                {
                    Remoting.Wrapper_Function MusicAgentMediaChange = new Remoting.Wrapper_Function(MediaChange);
                    // The creator is stored before connecting; if the connect throws, it is set
                    // back to null so a later call tries again.
                    xCreator = new Remoting.AgentRemotingCreator();
                    IRemotingClient = (Remoting.AgentRemotingInterface)xCreator.ConnectToService("MusicAgentIPC", MusicAgentMediaChange);
                }
            }
            catch (Exception)
            {
                xCreator = null;
            }

        }

    }
}
