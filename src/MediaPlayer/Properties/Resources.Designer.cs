namespace MediaPlayer.Properties
{
    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("MediaPlayer.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap OpenCapture
        {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("OpenCapture"))); }
        }

        internal static global::System.Drawing.Bitmap PlayDVD
        {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("PlayDVD"))); }
        }

        internal static global::System.Drawing.Bitmap TVTuner
        {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("TVTuner"))); }
        }
    }
}
