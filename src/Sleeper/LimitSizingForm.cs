using System;
using System.Drawing;
using System.Windows.Forms;

namespace Sleeper
{
    /// <summary>
    /// A form whose height is fixed while allowHorizontalSizingOnly is set, so only its width can
    /// be changed. Cleared, the form's own MinimumSize and MaximumSize apply.
    /// </summary>
    public class LimitSizingForm : Form
    {
        protected bool allowHorizontalSizingOnly = true;

        protected override void OnLoad(EventArgs e)
        {
            if (allowHorizontalSizingOnly)
            {
                MinimumSize = new Size(MinimumSize.Width, Height);
                MaximumSize = new Size(MaximumSize.Width, Height);
            }
            base.OnLoad(e);
        }
    }
}
