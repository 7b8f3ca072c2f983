using System;
using System.Drawing;
using System.Windows.Forms;

namespace MediaPlayer
{
    partial class DShowMediaPlayer
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new MediaPlayer.LockablePanel();
            this.mediaPlayer1 = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.mediaPlayer1);
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(640, 410);
            this.panel1.TabIndex = 0;
            // 
            // mediaPlayer1
            // 
            this.mediaPlayer1.BackColor = Color.Black;
            this.mediaPlayer1.Dock = DockStyle.Fill;
            this.mediaPlayer1.Location = new Point(0, 0);
            this.mediaPlayer1.Name = "mediaPlayer1";
            this.mediaPlayer1.Size = new Size(440, 410);
            this.mediaPlayer1.TabIndex = 0;
            // 
            // groupBox1
            // 
            this.groupBox1.Dock = DockStyle.Right;
            this.groupBox1.Location = new Point(440, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(200, 410);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Media";
            // 
            // DShowMediaPlayer
            // 
            this.ClientSize = new Size(640, 410);
            this.Controls.Add(this.panel1);
            this.Name = "DShowMediaPlayer";
            this.Text = "DShowMediaPlayer";
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private LockablePanel panel1;
        private Panel mediaPlayer1;
        private GroupBox groupBox1;
    }
}
