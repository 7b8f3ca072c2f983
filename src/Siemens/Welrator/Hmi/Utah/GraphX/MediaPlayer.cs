namespace Siemens.Welrator.Hmi.Utah.GraphX
{
    using System.ComponentModel;
    using Siemens.Welrator.Hmi.Utah.Common.Base;
    using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace;


    /// <summary>
    /// Defines the class for the MediaPlayer.
    /// </summary>
    [ScriptEventGroup("OCX")]
    public class MediaPlayer : GraphicControlWrapper
    {
        /// <summary>
        ///  Class constructor.
        /// </summary>
        public MediaPlayer()
        {
        }


        /// <summary>
        ///  Releases the resources of the control.
        /// </summary>
        /// <param name="disposing">Indicates whether the method call comes from the Dispose method 
        /// (=true) or from the Finalize method (=false)</param>
        // ReSharper disable once RedundantOverriddenMember
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        
        /// <summary>
        /// The type returned here must stay the same as the one AxMediaPlayer casts to, or that
        /// cast yields null and every property access throws.
        /// </summary>
        protected override System.Type GetWrappedControlType()
        {
            return typeof(AxMEDIAPLAYERLib.AxMediaPlayerWrapper);
        }
        
        /// <summary>
        ///  Access to the wrapped COM control of type AxMediaPlayerWrapper.
        /// </summary>
        /// <returns>Returns AxMediaPlayer, creating the control first if it does not exist yet.</returns>
        protected AxMEDIAPLAYERLib.AxMediaPlayerWrapper AxMediaPlayer
        {
            get
            {
                // Creating on demand lets any property be read or set before the control exists,
                // for example while the designer applies default values.
                if (base.Control == null)
                {
                    base.CreateControl();
                }
                // 'as' gives null rather than an exception when the wrapped control is of another
                // type, so a mismatch shows up as a NullReferenceException in the caller.
                return base.Control as AxMEDIAPLAYERLib.AxMediaPlayerWrapper;
            }
        }

        /// <summary>
        /// Method initialises control.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
        }

        #region Properties

        /// <summary>
        /// Boolean which indicates if the status bar should be displayed or not.
        /// </summary>
        [MapProperty("ShowStatusBar"), DefaultValue(typeof(bool), "true"),   
         Category("UTAH_General")]
        public bool ShowStatusBar
        {
            // Every property passes straight through to the COM control, so the first get or set
            // may create that control.
            get { return this.AxMediaPlayer.ShowStatusBar; } 
            set { this.AxMediaPlayer.ShowStatusBar = value; } 
        }

        /// <summary>
        ///  Full Path and Name of the File in WinCC which should be displayed in the control or PNO.
        /// </summary>
        [DefaultValue(typeof(string),""), Category("UTAH_General")]
        [MapProperty("FileName")]
        public string FileName
        {
            get
            {
                return this.AxMediaPlayer.FileName;
            }
            set
            {
                // No check is made here: the value, including an empty string, goes to the control
                // unchanged.
                this.AxMediaPlayer.FileName = value;
            }
        }

        /// <summary>
        /// Sets how many times the control should play the file or PNO.
        /// If 0, it plays endless until a stop command is send.
        /// </summary>
        [Category("UTAH_General"), MapProperty("PlayCount"),
        DefaultValue(typeof(int), "1"),
        Editor(typeof(UISpinEditorPrxLimits), typeof(System.Drawing.Design.UITypeEditor))]
        public int PlayCount
        {
            get
            {
                return this.AxMediaPlayer.PlayCount;
            }
            set
            {
                // The value is not range-checked here; 0 is passed on as the endless-play setting
                // and any limits come from the spin editor only.
                this.AxMediaPlayer.PlayCount = value;
            }
        }

        /// <summary>
        /// Boolean which indicates if the control buttons should be displayed or not.
        /// </summary>
        [DefaultValue(typeof(bool), "true"), MapProperty("ShowControls"),
         Category("UTAH_General")]
        public bool ShowControls
        {
            get { return this.AxMediaPlayer.ShowControls; }
            set { this.AxMediaPlayer.ShowControls = value; }
        }

        /// <summary>
        /// Boolean which indicates if the tracker should be displayed or not.
        /// The tracker is the slider which reflects the progress of a file or PNO.
        /// </summary>
        [MapProperty("ShowTracker"), DefaultValue(typeof(bool), "false"), Category("UTAH_General")]
        public bool ShowTracker
        {
            set
            {
                // Setter before getter has no effect; both act directly on the wrapped control.
                this.AxMediaPlayer.ShowTracker = value;
            }
            get
            {
                return this.AxMediaPlayer.ShowTracker;
            }
        }
        #endregion
    }
}
