/*
 * Defines the argument objects for the player's events. Each constructor writes its values into
 * the inherited EventParameters under fixed keys, and these keys match the property names of
 * MediaPlayerBusy and MediaPlayerStatusMsg. MediaPlayerStateChangedEventArgs either starts with no
 * parameters or passes a prebuilt dictionary to the base constructor.
 */
using System.Collections.Generic;
using Crestron.CRPC.Common;

namespace Crestron.CRPC.MediaPlayer
{
    public class MediaPlayerBusyEventArgs : CrpcEventArgs
    {
        public MediaPlayerBusyEventArgs(bool state, int timeout)
        {
            // The keys on and timeoutSec must keep the exact spelling of MediaPlayerBusy's
            // properties to stay aligned with them.
            EventParameters["on"] = state;
            EventParameters["timeoutSec"] = timeout;
        }
    }


    public class MediaPlayerStateChangedEventArgs : CrpcEventArgs
    {
        public MediaPlayerStateChangedEventArgs()
        {
        }
        public MediaPlayerStateChangedEventArgs(Dictionary<string, object> dict)
            : base(dict)
        {
        }
    }

    public class MediaPlayerStatusMsgEventArgs : CrpcEventArgs
    {
        public MediaPlayerStatusMsgEventArgs(string text, int timeoutSec, string userInputRequired, string initialUserInput, bool show, string[] textForItems, bool localExit)
        { 
            EventParameters["text"] = text;
            EventParameters["timeoutSec"] = timeoutSec;
            EventParameters["userInputRequired"] = userInputRequired;
            EventParameters["initialUserInput"] = initialUserInput;
            EventParameters["show"] = show;
            EventParameters["textForItems"] = textForItems;
            EventParameters["localExit"] = localExit;
        }

    }
    public class MediaPlayerStateChangedByBrowseContextEventArgs : CrpcEventArgs
    {
        public MediaPlayerStateChangedByBrowseContextEventArgs(int instance)
        {
            // Stores an int under the key instance, the same kind of value as the Instance
            // property and LaunchExt's parameter.
            EventParameters["instance"] = instance;
        }
    }
}
