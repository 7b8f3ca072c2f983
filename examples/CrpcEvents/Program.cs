/*
 * Main attaches one generic Print method to four static events, each typed by its event-args
 * class, then raises each once with a null sender; Print writes the args type's name and then each
 * event parameter's key and value.
 */
using System;
using System.Collections.Generic;
using Crestron.CRPC.Common;
using Crestron.CRPC.MediaPlayer;

namespace CrpcEvents
{
    /// <summary>
    /// Receives media player and menu events through typed handlers, as a CRPC caller does, and
    /// prints the parameters each one carries.
    /// </summary>
    class Program
    {
        static event MediaPlayerCrpcEventHandler<MediaPlayerBusyEventArgs> BusyChanged;
        static event MediaPlayerCrpcEventHandler<MediaPlayerStatusMsgEventArgs> StatusMsgChanged;
        static event MediaPlayerCrpcEventHandler<MediaPlayerStateChangedEventArgs> StateChanged;
        static event MediaPlayerCrpcEventHandler<MenuUpdateEventArgs> ListChanged;

        static void Print<T>(object sender, T args) where T : CrpcEventArgs
        {
            Console.WriteLine(typeof(T).Name);
            foreach (var parameter in args.EventParameters)
            {
                // A string array prints as its items joined by bars, so OK and Cancel become
                // OK|Cancel; any other value prints as it stands.
                var value = parameter.Value is string[] items ? string.Join("|", items) : parameter.Value;
                Console.WriteLine("  " + parameter.Key + " = " + value);
            }
        }

        static void Main()
        {
            // These subscriptions must come before the raises below, since raising an event with
            // no handler throws a NullReferenceException.
            BusyChanged += Print;
            StatusMsgChanged += Print;
            StateChanged += Print;
            ListChanged += Print;

            BusyChanged(null, new MediaPlayerBusyEventArgs(true, 30));
            StatusMsgChanged(null, new MediaPlayerStatusMsgEventArgs("Insert a disc", 10, "no", "", true, new[] { "OK", "Cancel" }, false));
            StateChanged(null, new MediaPlayerStateChangedEventArgs(new Dictionary<string, object> { { "playState", "Playing" }, { "volume", 40 } }));
            ListChanged(null, new MenuUpdateEventArgs(3, 12));
        }
    }
}
