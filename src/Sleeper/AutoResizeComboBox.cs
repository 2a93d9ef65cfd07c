using System;
using System.Windows.Forms;

namespace Sleeper
{
    /// <summary>
    /// A combo box whose drop-down list is widened to its longest item, never narrower than the box.
    /// </summary>
    internal class AutoResizeComboBox : ComboBox
    {
        protected override void OnDropDown(EventArgs e)
        {
            int width = Width;
            foreach (object item in Items)
            {
                width = Math.Max(width, TextRenderer.MeasureText(GetItemText(item), Font).Width + SystemInformation.VerticalScrollBarWidth);
            }
            DropDownWidth = width;
            base.OnDropDown(e);
        }
    }
}
