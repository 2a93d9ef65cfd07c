using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Sleeper
{
    /// <summary>
    /// Tells whether a key is held down. A message filter records key-down and key-up messages
    /// before they are dispatched, so the state is already current inside OnKeyDown or OnEnter. The
    /// filter must be installed at start-up, before the first window is shown.
    /// </summary>
    internal class KeyboardState
    {
        private static readonly HashSet<Keys> pressed = new HashSet<Keys>();
        private readonly Keys key;

        private KeyboardState(Keys key)
        {
            this.key = key;
        }

        internal static void Install()
        {
            Application.AddMessageFilter(new KeyFilter());
        }

        internal static KeyboardState Of(Keys key)
        {
            return new KeyboardState(key);
        }

        internal bool IsPressed()
        {
            lock (pressed)
            {
                return pressed.Contains(key);
            }
        }

        /// <summary>
        /// Records the keys and lets every message through. Leaving the application forgets all
        /// keys, since their key-up messages go elsewhere.
        /// </summary>
        private class KeyFilter : IMessageFilter
        {
            private const int WM_KEYDOWN = 0x100;
            private const int WM_KEYUP = 0x101;
            private const int WM_SYSKEYDOWN = 0x104;
            private const int WM_SYSKEYUP = 0x105;
            private const int WM_ACTIVATEAPP = 0x1C;

            public bool PreFilterMessage(ref Message m)
            {
                Keys code = (Keys)(m.WParam.ToInt64() & (long)Keys.KeyCode);
                lock (pressed)
                {
                    switch (m.Msg)
                    {
                        case WM_KEYDOWN:
                        case WM_SYSKEYDOWN:
                            pressed.Add(code);
                            break;
                        case WM_KEYUP:
                        case WM_SYSKEYUP:
                            pressed.Remove(code);
                            break;
                        case WM_ACTIVATEAPP:
                            if (m.WParam == IntPtr.Zero)
                            {
                                pressed.Clear();
                            }
                            break;
                    }
                }
                return false;
            }
        }
    }
}
