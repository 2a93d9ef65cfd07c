/*
 * Carries the PolicyNames row that rowChanged subscribers should show. It is null when ReloadItems
 * finds no programs.
 */
namespace Activation {
    using System;
    using Models;

    internal class RowChangedArgs : EventArgs
    {
        private PolicyNames row;

        internal RowChangedArgs(PolicyNames prog)
        {
            this.SetRow(prog);
        }

        internal PolicyNames GetRow()
        {
            return this.row;
        }

        internal void SetRow(PolicyNames prog)
        {
            this.row = prog;
        }
    }
}
