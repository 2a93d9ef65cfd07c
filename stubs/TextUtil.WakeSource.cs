// Stand-in for the wake source Windows reports (powercfg /lastwake). Linux keeps no such record for the program to
// read, so there is no source: the engine then names a wake timer due at that time, or no reason.
namespace Activation
{
    internal static partial class TextUtil
    {
        internal static string GetWakeSource()
        {
            return string.Empty;
        }
    }
}
