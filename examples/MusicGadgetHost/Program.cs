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
            // The gadget is not scaled; its select bar reaches 270 px left of it and 620 px below
            // its top.
            gadget.dScaleFactor = 1;
            Canvas.SetLeft(gadget, 340);
            Canvas.SetTop(gadget, 40);
            Canvas canvas = new Canvas();
            canvas.Width = 1100;
            canvas.Height = 720;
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
