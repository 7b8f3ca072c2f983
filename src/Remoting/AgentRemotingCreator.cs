using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;

namespace Remoting
{
    /// <summary>
    /// Connects to the agent over an IPC channel. The agent calls GotMsg on this object through the
    /// process's own callback channel, and GotMsg hands the message to the Wrapper_Function.
    /// </summary>
    public class AgentRemotingCreator : MarshalByRefObject
    {
        private static IpcChannel xCallbackChannel;
        private Wrapper_Function xMsgFunction;

        /// <summary>
        /// Throws when no agent serves sServiceName.
        /// </summary>
        public object ConnectToService(string sServiceName, Wrapper_Function xFunction)
        {
            lock (typeof(AgentRemotingCreator))
            {
                if (xCallbackChannel == null)
                {
                    Hashtable props = new Hashtable();
                    props["portName"] = sServiceName + Guid.NewGuid().ToString("N");
                    xCallbackChannel = new IpcChannel(props, null, null);
                    ChannelServices.RegisterChannel(xCallbackChannel, false);
                }
            }
            xMsgFunction = xFunction;
            AgentRemotingInterface xService = (AgentRemotingInterface)Activator.GetObject(typeof(AgentRemotingInterface), "ipc://" + sServiceName + "/" + sServiceName);
            return xService.Connect(this);
        }

        public void GotMsg(object sender, object msg)
        {
            xMsgFunction(sender, msg);
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
