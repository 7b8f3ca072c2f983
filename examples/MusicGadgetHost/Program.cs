using System;
using System.Windows;
using System.Windows.Controls;
using MusicGadget;

namespace MusicGadgetHost
{
    /// <summary>
    /// The host's part: a window whose Canvas holds the gadget, which is closed with the window.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application app = new Application();
            MusicControl gadget = new MusicControl(false);
            Canvas.SetLeft(gadget, 290);
            Canvas.SetTop(gadget, 90);
            Canvas canvas = new Canvas();
            canvas.Width = 1000;
            canvas.Height = 600;
            canvas.Children.Add(gadget);

            Window window = new Window();
            window.Title = "Music gadget";
            window.SizeToContent = SizeToContent.WidthAndHeight;
            window.Content = canvas;
            window.Closing += delegate { gadget.PortalClose(); };
            app.Run(window);
        }
    }
}
