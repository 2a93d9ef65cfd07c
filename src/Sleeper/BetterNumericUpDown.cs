using System.Linq;
using System.Windows.Forms;

namespace Sleeper
{
    /// <summary>
    /// A NumericUpDown whose Value setter still throws below Minimum or above Maximum; callers
    /// rely on that.
    /// </summary>
    internal class BetterNumericUpDown : NumericUpDown
    {
        /// <summary>
        /// Mono docks the text box under the spin buttons, which then hide right-aligned text; in front, the
        /// text box is docked beside them.
        /// </summary>
        internal BetterNumericUpDown()
        {
            Controls.OfType<TextBox>().FirstOrDefault()?.BringToFront();
        }
    }
}
