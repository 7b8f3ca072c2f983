namespace MusicGadget
{
    public partial class MusicControl
    {
        /// <summary>
        /// Width of the album fan, centred on half of it (210).
        /// </summary>
        const double Portal_Width = 420;

        /// <summary>
        /// Writes the text through the gadget's logger.
        /// </summary>
        void TRACE(string sText)
        {
            if (this.UELogger != null)
            {
                this.UELogger.WriteLine(sText);
            }
        }

        /// <summary>
        /// Waits for the album save started last, so the player is closed after its settings are written.
        /// </summary>
        void WaitForSaveThread()
        {
            if (SaveThread != null)
            {
                SaveThread.Join();
            }
        }
    }
}
