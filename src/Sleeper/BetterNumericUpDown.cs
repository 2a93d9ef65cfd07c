using System.Windows.Forms;

namespace Sleeper
{
    /// <summary>
    /// A NumericUpDown whose Value setter still throws below Minimum or above Maximum; callers
    /// rely on that.
    /// </summary>
    internal class BetterNumericUpDown : NumericUpDown
    {
    }
}
