/*
 * Defines the argument objects for the menu's events, each writing its values into the inherited
 * EventParameters under fixed keys. MenuClearEventArgs adds nothing, and MenuStateChangedEventArgs
 * may wrap a dictionary supplied by the caller. The busy and status-message arguments use the same
 * keys as their player counterparts and differ from them only in type.
 */
using System.Collections.Generic;
using Crestron.CRPC.Common;

namespace Crestron.CRPC.MediaPlayer
{
    public class MenuUpdateEventArgs : CrpcEventArgs
    {
        /// <summary>
        /// No range check happens here, so zero or negative values are stored exactly as given.
        /// </summary>
        public MenuUpdateEventArgs(int item,int count)
        {
            EventParameters["item"]=item;
            EventParameters["count"]=count;
        }
    }
    public class MenuClearEventArgs : CrpcEventArgs
    {
        /// <summary>
        /// Adds no parameters; the event type alone signals that the list was cleared.
        /// </summary>
        public MenuClearEventArgs()
        {
        }
    }

    public class MenuBusyEventArgs : CrpcEventArgs
    {
        public MenuBusyEventArgs(bool on, int timeoutSec)
        {
            EventParameters["on"] = on;
            EventParameters["timeoutSec"] = timeoutSec;
        }
    }

    public class MenuStateChangedEventArgs : CrpcEventArgs
    {
        public MenuStateChangedEventArgs()
        {
        }
        /// <summary>
        /// Which keys the dictionary holds is decided entirely by the caller building it.
        /// </summary>
        public MenuStateChangedEventArgs(Dictionary<string,object> dict):base(dict)
        {
        }
    }

    public class MenuStatusMsgEventArgs : CrpcEventArgs
    {
        /// <summary>
        /// Uses the same seven keys as MediaPlayerStatusMsgEventArgs, so code that reads one
        /// message can read the other.
        /// </summary>
        public MenuStatusMsgEventArgs(string text, int timeoutSec, string userInputRequired, string initialUserInput, bool show, string[] textForItems, bool localExit)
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

}
