// Stand-in for System.DirectoryServices.DirectoryEntry with the "WinNT:" provider (the Windows network directory
// of domains and their computers), which does not exist here. It is found first by HostAddressCache's scan, which
// lives in the same namespace: the root holds one domain, this machine, whose computers are this machine's host
// names, those /etc/hosts gives its loopback addresses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

namespace Models
{
    internal class DirectoryEntry : IDisposable
    {
        internal readonly string Name;
        internal readonly List<DirectoryEntry> Children = new List<DirectoryEntry>();

        internal DirectoryEntry(string path)
            : this(path, new[] { new DirectoryEntry(Environment.MachineName, GetHostNames().Select(name => new DirectoryEntry(name, new DirectoryEntry[0]))) })
        {
        }

        private DirectoryEntry(string name, IEnumerable<DirectoryEntry> children)
        {
            Name = name;
            Children.AddRange(children);
        }

        private static IEnumerable<string> GetHostNames()
        {
            var names = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (string line in File.ReadLines("/etc/hosts"))
            {
                string[] fields = line.Split('#')[0].Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                IPAddress address;
                if (fields.Length > 1 && IPAddress.TryParse(fields[0], out address) && IPAddress.IsLoopback(address))
                {
                    names.UnionWith(fields.Skip(1));
                }
            }
            return names;
        }

        public void Dispose()
        {
        }
    }
}
