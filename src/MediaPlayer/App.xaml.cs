/*
 * Application class that hooks Startup before InitializeComponent and, on startup, sets RootVisual
 * to a new Page.
 */
using System.Windows;

namespace MediaPlayer
{
    public partial class App : Application
    {
        public App()
        {
            this.Startup += new StartupEventHandler(Application_Startup);
            InitializeComponent();
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            this.RootVisual = new Page();
        }
    }
}
