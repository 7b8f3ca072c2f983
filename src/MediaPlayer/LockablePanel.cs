using System.Windows.Forms;
using System.Drawing;

namespace MediaPlayer
{
	/// <summary>
	/// A Panel that is capable of "locking" the display while keeping the application message pump alive unlike "BeginUpdateInternal" / "EndUpdateInternal"
	/// </summary>
	public class LockablePanel : Panel, ILockableScreen
	{
		private bool isLocked;
		public LockablePanel()
		{
			isLocked = false;
		}
		/// <summary>
		/// Takes effect at the next paint; nothing here forces a repaint on lock or unlock.
		/// </summary>
		public void Lock() {
			isLocked = true;
		}
		public void Unlock() {
			isLocked = false;
		}
		/// <summary>
		/// While locked, only the back colour is painted, so child drawing freezes but messages
		/// keep being processed.
		/// </summary>
		protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e) {
			if (isLocked==false) {
                base.OnPaintBackground(e);
            } else {
                using (SolidBrush brush = new SolidBrush(BackColor))
                    e.Graphics.FillRectangle(brush, ClientRectangle);
            }
		}
		
        /// <summary>
        /// Painting is skipped rather than suspended, so locking never blocks the message pump.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e) {
            if (isLocked==false) {
               base.OnPaint(e);
            } else { 
            	using (SolidBrush brush = new SolidBrush(BackColor))
            		e.Graphics.FillRectangle(brush, ClientRectangle);
            }
        }
	}
	/// <summary>
	/// Defines the methods that must be implemented in order to lock a screen.
	/// </summary>
	public interface ILockableScreen
	{
		/// <summary>
		/// Locks the display. 
		/// </summary>
		void Lock();
		
		/// <summary>
		/// Unlocks the Display. 
		/// </summary>
		void Unlock();
	}
}
