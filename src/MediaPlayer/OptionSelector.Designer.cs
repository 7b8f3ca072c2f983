using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace MediaPlayer
{
    partial class OptionSelector
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing && bitmap != null)
            {
                bitmapG.Dispose();
                bitmap.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionSelector));
            this.button4 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.button5 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // button4
            // 
            this.button4.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.button4.BackgroundImage = global::MediaPlayer.Properties.Resources.TVTuner;
            this.button4.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.button4.FlatStyle = FlatStyle.Popup;
            this.button4.Location = new Point(100, 291);
            this.button4.Name = "button4";
            this.button4.Size = new Size(210, 50);
            this.button4.TabIndex = 3;
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Click += new EventHandler(this.button4_Click);
            // 
            // button3
            // 
            this.button3.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.button3.BackgroundImage = global::MediaPlayer.Properties.Resources.OpenCapture;
            this.button3.FlatStyle = FlatStyle.Popup;
            this.button3.Location = new Point(100, 235);
            this.button3.Name = "button3";
            this.button3.Size = new Size(210, 50);
            this.button3.TabIndex = 2;
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new EventHandler(this.button3_Click);
            // 
            // button2
            // 
            this.button2.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.button2.BackgroundImage = global::MediaPlayer.Properties.Resources.PlayDVD;
            this.button2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.button2.FlatStyle = FlatStyle.Popup;
            this.button2.Location = new Point(100, 179);
            this.button2.Name = "button2";
            this.button2.Size = new Size(210, 50);
            this.button2.TabIndex = 1;
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new EventHandler(this.button2_Click);
            // 
            // button1
            // 
            this.button1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.button1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("button1.BackgroundImage")));
            this.button1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.button1.FlatStyle = FlatStyle.Popup;
            this.button1.Location = new Point(100, 67);
            this.button1.Name = "button1";
            this.button1.Size = new Size(210, 50);
            this.button1.TabIndex = 0;
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            // 
            // button5
            // 
            this.button5.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.button5.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.button5.FlatStyle = FlatStyle.Popup;
            this.button5.ForeColor = Color.White;
            this.button5.Location = new Point(100, 123);
            this.button5.Name = "button5";
            this.button5.Size = new Size(210, 50);
            this.button5.TabIndex = 4;
            this.button5.Text = "Open URL";
            this.button5.UseVisualStyleBackColor = true;
            this.button5.Click += new EventHandler(this.button5_Click);
            // 
            // OptionSelector
            // 
            this.BackColor = Color.Black;
            this.Controls.Add(this.button5);
            this.Controls.Add(this.button4);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.DoubleBuffered = true;
            this.Name = "OptionSelector";
            this.Size = new Size(410, 410);
            this.Paint += new PaintEventHandler(this.OptionSelector_Paint);
            this.ParentChanged += new EventHandler(this.OptionSelector_ParentChanged);
            this.Resize += new EventHandler(this.OptionSelector_Resize);
            this.Move += new EventHandler(this.OptionSelector_Move);
            this.ResumeLayout(false);
        }
        private Button button4;
        private Button button3;
        private Button button2;
        private Button button1;
        private Button button5;
        #endregion
    }
}
