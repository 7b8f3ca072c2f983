// Stand-in for the host program's in-place property editors (Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace): only what MediaPlayer uses.
using System.Drawing.Design;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
    /// <summary>
    /// Property grid spin editor for numeric properties; MediaPlayer names it for PlayCount.
    /// </summary>
    public class UISpinEditorPrxLimits : UITypeEditor
    {
    }
}
