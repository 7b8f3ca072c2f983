// Stand-in for the media player control that MediaPlayer wraps (AxMEDIAPLAYERLib): only the properties MediaPlayer reads and writes.
using System.Windows.Forms;

namespace AxMEDIAPLAYERLib
{
    /// <summary>
    /// Media player control; its defaults are the ones MediaPlayer declares.
    /// </summary>
    public class AxMediaPlayerWrapper : Control
    {
        public string FileName { get; set; } = "";

        public int PlayCount { get; set; } = 1;

        public bool ShowControls { get; set; } = true;

        public bool ShowStatusBar { get; set; } = true;

        public bool ShowTracker { get; set; } = false;
    }
}
