using System;
using System.Windows;
using System.Windows.Controls;

namespace MTGesture
{
    /// <summary>
    /// The gesture control; its GestureEventArgs carry the gestures the host passes on to
    /// MusicControl.getWindowGesture.
    /// </summary>
    public class CustomControl1 : Control
    {
        /// <summary>
        /// One gesture message: where it is and, for a zoom, the distance between the fingers.
        /// </summary>
        public class GestureEventArgs : EventArgs
        {
            public GestureEventArgs(Point location, long zoomArgument)
            {
                Location = location;
                ZoomArgument = zoomArgument;
            }

            public Point Location { get; private set; }
            public long ZoomArgument { get; private set; }
        }
    }
}
