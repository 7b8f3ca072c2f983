// Stand-in for the host program's screen object framework (Siemens.Welrator.Hmi.Utah.Common.Base): only what MediaPlayer uses.
using System;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
    /// <summary>
    /// Base of a screen object that wraps a control of the type named by GetWrappedControlType.
    /// </summary>
    public abstract class GraphicControlWrapper : IDisposable
    {
        /// <summary>
        /// The wrapped control; null until CreateControl runs.
        /// </summary>
        public Control Control { get; private set; }

        /// <summary>
        /// Creates the wrapped control, keeps it in Control and initialises the screen object.
        /// </summary>
        protected void CreateControl()
        {
            this.Control = (Control)Activator.CreateInstance(this.GetWrappedControlType());
            this.Initialize();
        }

        protected virtual void Initialize()
        {
        }

        protected abstract Type GetWrappedControlType();

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && this.Control != null)
            {
                this.Control.Dispose();
            }
        }
    }

    /// <summary>
    /// Names the group of script events a screen object belongs to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ScriptEventGroupAttribute : Attribute
    {
        public ScriptEventGroupAttribute(string name)
        {
        }
    }

    /// <summary>
    /// Names the host property a screen object property is mapped to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class MapPropertyAttribute : Attribute
    {
        public MapPropertyAttribute(string name)
        {
        }
    }
}
