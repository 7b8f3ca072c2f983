/*
 * Checks that MediaPlayer creates its AxMediaPlayerWrapper control only when a property is first
 * set, and that it forwards each property value to that control.
 */
using AxMEDIAPLAYERLib;
using Siemens.Welrator.Hmi.Utah.GraphX;
using Xunit;

namespace Tests.Siemens
{
    public class MediaPlayerTests
    {
        [Fact]
        public void PropertiesPassToTheWrappedControlCreatedOnFirstUse()
        {
            var screenObject = new MediaPlayer();
            // Before any property is set, no control exists yet.
            Assert.Null(screenObject.Control);

            screenObject.FileName = "intro.avi";
            screenObject.PlayCount = 0;
            screenObject.ShowControls = false;
            screenObject.ShowStatusBar = false;
            screenObject.ShowTracker = true;
            // The values, including 0 and false, must all reach the control that the first setter
            // created.
            var control = Assert.IsType<AxMediaPlayerWrapper>(screenObject.Control);
            Assert.Equal("intro.avi", control.FileName);
            Assert.Equal(0, control.PlayCount);
            Assert.False(control.ShowControls);
            Assert.False(control.ShowStatusBar);
            Assert.True(control.ShowTracker);
        }
    }
}
