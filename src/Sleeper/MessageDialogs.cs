using System;
using System.Drawing;
using System.Windows.Forms;

namespace Sleeper
{
    /// <summary>
    /// Message boxes and small control checks shared by the windows. An empty caption is replaced by
    /// the product name.
    /// </summary>
    internal static class MessageDialogs
    {
        /// <summary>
        /// Shows a message with an OK button. Every message reports a refusal or a failure, so the
        /// icon is a warning, or an error when isError is set.
        /// </summary>
        internal static void ShowMessage(IWin32Window owner, string text, string caption, bool isError)
        {
            MessageBox.Show(owner, text, CaptionOrProduct(caption), MessageBoxButtons.OK, isError ? MessageBoxIcon.Error : MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Asks a Yes/No question and returns true on Yes. With defaultNo set, No is the default
        /// button.
        /// </summary>
        internal static bool AskYesNo(IWin32Window owner, string question, bool defaultNo = false, MessageBoxIcon icon = MessageBoxIcon.Question)
        {
            return MessageBox.Show(owner, question, CaptionOrProduct(null), MessageBoxButtons.YesNo, icon, defaultNo ? MessageBoxDefaultButton.Button2 : MessageBoxDefaultButton.Button1) == DialogResult.Yes;
        }

        /// <summary>
        /// True when the child is visible, not smaller than its minimum size, and lies wholly inside
        /// the container's client area.
        /// </summary>
        internal static bool IsFullyVisible(Control container, Control child)
        {
            if (!child.Visible || child.Width < child.MinimumSize.Width || child.Height < child.MinimumSize.Height)
            {
                return false;
            }
            Rectangle bounds = child.Parent == null ? child.Bounds : container.RectangleToClient(child.Parent.RectangleToScreen(child.Bounds));
            return container.ClientRectangle.Contains(bounds);
        }

        /// <summary>
        /// Runs the action on the control's thread: queued when called from another thread, at once
        /// otherwise. Nothing runs once the control is disposed or before its handle exists.
        /// </summary>
        internal static void InvokeOnUi(Control control, Action action)
        {
            if (control.IsDisposed || !control.IsHandleCreated)
            {
                return;
            }
            if (control.InvokeRequired)
            {
                control.BeginInvoke(action);
            }
            else
            {
                action();
            }
        }

        private static string CaptionOrProduct(string caption)
        {
            return string.IsNullOrEmpty(caption) ? Application.ProductName : caption;
        }
    }
}
