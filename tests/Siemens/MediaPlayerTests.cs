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
            Assert.Null(screenObject.Control);
            Assert.Equal(1, screenObject.PlayCount);
            var control = Assert.IsType<AxMediaPlayerWrapper>(screenObject.Control);

            screenObject.FileName = "intro.avi";
            screenObject.PlayCount = 0;
            screenObject.ShowControls = false;
            screenObject.ShowStatusBar = false;
            screenObject.ShowTracker = true;
            Assert.Equal("intro.avi", control.FileName);
            Assert.Equal(0, control.PlayCount);
            Assert.False(control.ShowControls);
            Assert.False(control.ShowStatusBar);
            Assert.True(control.ShowTracker);
            Assert.Same(control, screenObject.Control);
        }

        [Fact]
        public void DisposingTheScreenObjectDisposesTheWrappedControl()
        {
            var screenObject = new MediaPlayer();
            screenObject.ShowTracker = true;
            var control = screenObject.Control;

            screenObject.Dispose();
            Assert.True(control.IsDisposed);
        }
    }
}
