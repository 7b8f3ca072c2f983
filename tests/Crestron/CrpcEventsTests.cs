using System.Collections.Generic;
using Crestron.CRPC.MediaPlayer;
using Xunit;

namespace Tests.Crestron
{
    public class CrpcEventsTests
    {
        [Fact]
        public void MediaPlayerEventsCarryTheirParameters()
        {
            var busy = new MediaPlayerBusyEventArgs(true, 15);
            Assert.Equal(true, busy.EventParameters["on"]);
            Assert.Equal(15, busy.EventParameters["timeoutSec"]);

            var items = new[] { "Yes", "No" };
            var status = new MediaPlayerStatusMsgEventArgs("Ready?", 5, "yes", "abc", true, items, false);
            Assert.Equal("Ready?", status.EventParameters["text"]);
            Assert.Equal(5, status.EventParameters["timeoutSec"]);
            Assert.Equal("yes", status.EventParameters["userInputRequired"]);
            Assert.Equal("abc", status.EventParameters["initialUserInput"]);
            Assert.Equal(true, status.EventParameters["show"]);
            Assert.Same(items, status.EventParameters["textForItems"]);
            Assert.Equal(false, status.EventParameters["localExit"]);

            Assert.Equal(2, new MediaPlayerStateChangedByBrowseContextEventArgs(2).EventParameters["instance"]);
        }

        [Fact]
        public void MenuEventsCarryTheirParameters()
        {
            var update = new MenuUpdateEventArgs(4, 9);
            Assert.Equal(4, update.EventParameters["item"]);
            Assert.Equal(9, update.EventParameters["count"]);

            var busy = new MenuBusyEventArgs(false, 20);
            Assert.Equal(false, busy.EventParameters["on"]);
            Assert.Equal(20, busy.EventParameters["timeoutSec"]);

            var status = new MenuStatusMsgEventArgs("Pick one", 8, "no", "", false, new[] { "A" }, true);
            Assert.Equal("Pick one", status.EventParameters["text"]);
            Assert.Equal(true, status.EventParameters["localExit"]);

            Assert.Empty(new MenuClearEventArgs().EventParameters);
        }

        [Fact]
        public void StateChangedEventsCarryTheDictionaryEntries()
        {
            var dict = new Dictionary<string, object> { { "playState", "Paused" }, { "volume", 30 } };
            var player = new MediaPlayerStateChangedEventArgs(dict);
            var menu = new MenuStateChangedEventArgs(dict);
            Assert.Equal(dict, player.EventParameters);
            Assert.Equal(dict, menu.EventParameters);
            Assert.Empty(new MediaPlayerStateChangedEventArgs().EventParameters);
        }
    }
}
