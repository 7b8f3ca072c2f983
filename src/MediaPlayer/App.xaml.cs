using System.Windows;

namespace MediaPlayer
{
    public partial class App : Application
    {
    }
}
