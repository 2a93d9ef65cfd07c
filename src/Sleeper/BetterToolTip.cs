/*
 * A ToolTip whose only constructor adds it to the given component container.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Sleeper
{
    internal class BetterToolTip : ToolTip
    {
        internal BetterToolTip(IContainer container) : base(container)
        {
        }
    }
}
