/*
 * Declares the remote interface for a browsable list menu: navigation commands, paged item
 * retrieval through GetData, search through Find, and five events. MenuBusy and MenuStatusMsg
 * repeat the fields of MediaPlayerBusy and MediaPlayerStatusMsg one for one, so menu and player
 * notices carry identical keys in their event arguments.
 */
using System;
using System.Collections.Generic;
using Crestron.CRPC.Common;

namespace Crestron.CRPC.MediaPlayer
{
    public class MenuBusy 
    {
        public bool on  { get; set; }
        public int timeoutSec  { get; set; }

    }

    public class MenuStatusMsg
    {
        public string text  { get; set; }
        public int timeoutSec  { get; set; }
        public String userInputRequired  { get; set; }
        public string initialUserInput  { get; set; }
        public bool show  { get; set; }
        public string [] textForItems  { get; set; }
        public bool localExit  { get; set; }
    }


    /// <summary>
    /// Each entry returned by GetData holds two text lines and a URL, all strings with no defaults
    /// set here.
    /// </summary>
    public class MenuItem 
    {
        public string L1  { get; set; }
        public string L2  { get; set; }
        public string URL  { get; set; }

    }
    [CrpcInterface()]
    public interface IMenu
    {

        event MediaPlayerCrpcEventHandler<MenuUpdateEventArgs> ListChanged;
        event MediaPlayerCrpcEventHandler<MenuClearEventArgs> ClearChanged;
        event MediaPlayerCrpcEventHandler<MenuBusyEventArgs> BusyChanged;
        event MediaPlayerCrpcEventHandler<MenuStateChangedEventArgs> StateChanged;
        event MediaPlayerCrpcEventHandler<MenuStatusMsgEventArgs> StatusMsgMenuChanged;

        bool Reset();
        bool Select(int item);
        bool PressAndHold(int item);
        bool Back();
        /// <summary>
        /// Takes a starting item and a count, the same pair that ListChanged reports through
        /// MenuUpdateEventArgs.
        /// </summary>
        MenuItem[] GetData(int item, int count);
        Dictionary<string, int> Find(string query);
        bool Create();
        bool PlayAll();
        bool QuickList();
        bool Advanced();
        bool BackToTop();
        bool Favorites();
        /// <summary>
        /// Has the same parameter list as the player's StatusMsgResponse and answers the notice
        /// exposed by StatusMsgMenu.
        /// </summary>
        bool StatusMsgResponseMenu(int id, string userInput, int state, bool localExit);

        int Version { get; }
        string Language { get; set; }
        int Instance { get; }
        string Title { get; }
        string Subtitle { get; }
        int ItemCnt { get; }
        string FindDesired  { get; set; }
        string[] FindSupported { get; }
        bool FindAvailable { get; }
        int Level { get; }
        string Sorted { get; }
        int MaxReqItems { get; }
        string[] ListSpecificFunctions { get; }
        bool IsMenuAvailable { get; }
        MenuBusy Busy { get; }
        MenuStatusMsg StatusMsgMenu { get; }
        bool ListItemIcons { get; }
    }
}
