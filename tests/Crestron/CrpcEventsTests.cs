/*
 * Checks that the two media player event argument types pass their constructor values to a
 * subscribed handler as the EventParameters dictionary; each test declares its own event, hooks a
 * lambda that captures the dictionary, raises the event directly and reads keys back.
 */
using System.Collections.Generic;
using Crestron.CRPC.MediaPlayer;
using Xunit;

namespace Tests.Crestron
{
    public class CrpcEventsTests
    {
        event MediaPlayerCrpcEventHandler<MediaPlayerStatusMsgEventArgs> StatusMsgChanged;
        event MediaPlayerCrpcEventHandler<MenuBusyEventArgs> BusyChanged;

        [Fact]
        public void MediaPlayerStatusMessageReachesTheHandler()
        {
            IDictionary<string, object> received = null;
            StatusMsgChanged += (sender, args) => received = args.EventParameters;

            StatusMsgChanged(this, new MediaPlayerStatusMsgEventArgs("Insert a disc", 10, "no", "", true, new[] { "OK" }, false));

            Assert.Equal("Insert a disc", received["text"]);
            // Assert.Equal on an object value compares with Equals, so this passes only if the
            // dictionary holds a boxed int, not a long or a string.
            Assert.Equal(10, received["timeoutSec"]);
            Assert.Equal(true, received["show"]);
        }

        [Fact]
        public void MenuBusyReachesTheHandler()
        {
            IDictionary<string, object> received = null;
            BusyChanged += (sender, args) => received = args.EventParameters;

            BusyChanged(this, new MenuBusyEventArgs(true, 20));

            Assert.Equal(true, received["on"]);
            Assert.Equal(20, received["timeoutSec"]);
        }
    }
}
