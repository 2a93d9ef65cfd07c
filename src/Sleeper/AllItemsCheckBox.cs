using System;
using System.Windows.Forms;

namespace Sleeper
{
    /// <summary>
    /// A check box that checks or unchecks every item of a list. It reads the counts and sets the
    /// items through delegates, so it knows nothing of the list itself: checked when all items are
    /// selected, unchecked when none is, indeterminate in between, disabled when there are none.
    /// </summary>
    internal class AllItemsCheckBox : CheckBox
    {
        internal delegate int RepaintHandler();
        internal delegate int CountProvider();
        internal delegate void RowSelector(bool selected);

        internal RepaintHandler GetNumberOfItems;
        internal CountProvider GetNumberOfSelectedItems;
        internal RowSelector SetSelectedItems;

        /// <summary>
        /// Shown instead of the box's own text while no item is selected; empty keeps the text.
        /// </summary>
        internal string NoneSelectedStateLabel;

        private string allItemsText;

        internal AllItemsCheckBox()
        {
            AutoCheck = false;
        }

        /// <summary>
        /// Shows the state of the items, after selecting them all when selectAll is set.
        /// </summary>
        internal void SetCheckState(bool selectAll)
        {
            if (selectAll && SetSelectedItems != null)
            {
                SetSelectedItems(true);
            }
            int count = GetNumberOfItems != null ? GetNumberOfItems() : 0;
            int selected = GetNumberOfSelectedItems != null ? GetNumberOfSelectedItems() : 0;
            if (allItemsText == null)
            {
                allItemsText = Text;
            }
            Enabled = count > 0;
            CheckState = selected <= 0 ? CheckState.Unchecked : (selected >= count ? CheckState.Checked : CheckState.Indeterminate);
            Text = (selected <= 0 && !string.IsNullOrEmpty(NoneSelectedStateLabel)) ? NoneSelectedStateLabel : allItemsText;
        }

        /// <summary>
        /// A click selects every item unless all are selected already, in which case it clears
        /// them all. The usual three-state cycle does not run.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (SetSelectedItems != null)
            {
                SetSelectedItems(CheckState != CheckState.Checked);
            }
            SetCheckState(false);
        }
    }
}
