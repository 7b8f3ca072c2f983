// Stand-in for DirectShow, the Windows media renderer and device layer: a graph "renders" its source as text on the video window.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace DirectShow
{
    /// <summary>
    /// The kinds of device a graph can render from.
    /// </summary>
    public enum DeviceCategory
    {
        DvdDrive,
        VideoCapture,
        TVTuner
    }

    /// <summary>
    /// Thrown when a source cannot be rendered.
    /// </summary>
    public class RenderException : Exception
    {
        public RenderException(string message, Exception inner) : base(message, inner)
        {
        }
    }

    /// <summary>
    /// Renders one source into a video window, stopped until Run.
    /// </summary>
    public class FilterGraph
    {
        private readonly Control videoWindow;
        private string source;

        public FilterGraph(Control videoWindow)
        {
            this.videoWindow = videoWindow;
            videoWindow.Paint += VideoWindow_Paint;
        }

        /// <summary>
        /// The devices of a category present on this machine: one stand-in device each.
        /// </summary>
        public static string[] GetDevices(DeviceCategory category)
        {
            switch (category)
            {
                case DeviceCategory.DvdDrive:
                    return new[] { "DVD drive" };
                case DeviceCategory.VideoCapture:
                    return new[] { "Video capture device" };
                default:
                    return new[] { "TV tuner" };
            }
        }

        public void RenderFile(string fileName)
        {
            long length;
            try
            {
                using (FileStream stream = File.OpenRead(fileName))
                {
                    length = stream.Length;
                }
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                throw new RenderException("Cannot render " + fileName + ": " + ex.Message, ex);
            }
            Show("File " + fileName + " (" + length + " bytes)", "Stopped");
        }

        public void RenderURL(string url)
        {
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                throw new RenderException("Cannot render " + url + ": not an absolute URL", null);
            }
            Show("URL " + uri.AbsoluteUri, "Stopped");
        }

        public void RenderDevice(string device)
        {
            Show("Device " + device, "Stopped");
        }

        public void Run()
        {
            Show(source, "Running");
        }

        private void Show(string source, string state)
        {
            this.source = source;
            videoWindow.Text = source + " - " + state;
            videoWindow.Invalidate();
        }

        private void VideoWindow_Paint(object sender, PaintEventArgs e)
        {
            if (source != null)
            {
                TextRenderer.DrawText(e.Graphics, videoWindow.Text, videoWindow.Font, videoWindow.ClientRectangle, Color.White,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
            }
        }
    }
}
