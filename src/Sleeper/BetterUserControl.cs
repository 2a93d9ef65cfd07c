using System.Drawing;
using System.Windows.Forms;

namespace Sleeper
{
    /// <summary>
    /// A panel placed in a window's designer. Mono scales the panel's controls in its own constructor and, with the
    /// window, only its location, after the designer has set it back to its design size; here its size is scaled
    /// with the window too, as on Windows.
    /// </summary>
    public class BetterUserControl : UserControl
    {
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified | BoundsSpecified.Size);
        }
    }
}
