using System.Net;

namespace Activation
{
    /// <summary>
    /// A monitored host given by its address, with the broadcast address its wake-up packets go to.
    /// </summary>
    internal class AddressPair
    {
        internal readonly IPAddress Address;
        internal readonly IPAddress Broadcast;

        internal AddressPair(IPAddress address, IPAddress broadcast)
        {
            Address = address;
            Broadcast = broadcast;
        }

        /// <summary>
        /// "address/broadcast", as the monitor settings store it and the monitors window lists it.
        /// </summary>
        public override string ToString()
        {
            return Address + "/" + Broadcast;
        }

        internal static bool TryParse(string text, out AddressPair pair)
        {
            pair = null;
            string[] parts = text.Split('/');
            IPAddress address;
            IPAddress broadcast;
            if (parts.Length == 2 && IPAddress.TryParse(parts[0], out address) && IPAddress.TryParse(parts[1], out broadcast))
            {
                pair = new AddressPair(address, broadcast);
            }
            return pair != null;
        }
    }
}
