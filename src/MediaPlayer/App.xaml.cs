using System.Windows;

namespace MediaPlayer
{
    public partial class App : Application
    {
        public App()
        {
            Startup += (sender, e) => RootVisual = new Page();
            InitializeComponent();
        }
    }
}
