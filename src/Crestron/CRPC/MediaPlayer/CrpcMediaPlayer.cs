using Crestron.CRPC.Common;

namespace Crestron.CRPC.MediaPlayer
{
    /// <summary>
    /// Defines a new delegate for handling typed CRPC events.
    /// </summary>
    public delegate void MediaPlayerCrpcEventHandler<T>(object sender, T args) where T : CrpcEventArgs;
}
