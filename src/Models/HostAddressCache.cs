/*
 * Keeps a map from lower-cased computer names to the sorted address strings they resolve to,
 * filled by a background thread that walks a directory tree and resolves each computer name
 * through DNS. StartMonitor stops any running thread and starts one that scans, then waits 60
 * seconds or until StopEvent is set, and repeats. Readers can look up the first address of a name
 * or the name that owns an address. Every read and write of the map locks the map itself, and
 * readers get copies or single strings, never the live lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Net;
using System.DirectoryServices;
using Localization;

namespace Models
{

    // This class resolves the computer names found in the directory
    // and caches their addresses.
    static class HostAddressCache
    {
        static Thread co_hostResolutionThread = null;
        /// <summary>
        /// A key stays in the map even when its address list ends up empty, so readers must allow
        /// for empty lists.
        /// </summary>
        static Dictionary<string, List<string>> co_HostResolutions = new Dictionary<string, List<string>>();
        /// <summary>
        /// StopMonitor sets this to end both the scan loop and the wait between scans.
        /// </summary>
        internal static ManualResetEvent StopEvent = new ManualResetEvent(false);

        /// <summary>
        /// The keys are copied under the lock, so the caller can enumerate the result while the
        /// background thread keeps adding names.
        /// </summary>
        internal static List<string> GetHostNames()
        {
            List<string> results = new List<string>();
            lock (co_HostResolutions)
            {
                foreach (string name in co_HostResolutions.Keys)
                {
                    results.Add(name);
                }
            }
            return results;
        }

        internal static void StartMonitor()
        {
            StopMonitor();
            co_hostResolutionThread = new Thread(ThreadHostResolution);
            // A background thread, so it cannot keep the process alive when StopMonitor is skipped.
            co_hostResolutionThread.IsBackground = true;
            co_hostResolutionThread.Start();
        }

        internal static void StopMonitor()
        {
            if (co_hostResolutionThread != null)
            {
                // The stop is signalled first so the loop and any scan in progress can exit. Join
                // then waits up to 60 seconds before Abort, and any exception from either call is
                // swallowed.
                StopEvent.Set();
                try
                {
                    co_hostResolutionThread.Join(60000);
                    co_hostResolutionThread.Abort();
                }
                catch (Exception) { }
                co_hostResolutionThread = null;
                // Without this reset, the next thread started by StartMonitor would see the old
                // stop signal and exit at once.
                StopEvent.Reset();
            }
        }

        /// <summary>
        /// An input starting with StringTable.fuq() returns StringTable.fur() without reading the
        /// map. Otherwise the first key, in dictionary order, whose list holds the exact address
        /// string wins. No match gives an empty string.
        /// </summary>
        internal static string FindHostByAddress(string hostname)
        {
            string hostSearchMatch = string.Empty;
            if (hostname.StartsWith(StringTable.fuq()))
            {
                hostSearchMatch = StringTable.fur();
            }
            else
            {
                lock (co_HostResolutions)
                {
                    foreach (string curHostname in co_HostResolutions.Keys)
                    {
                        if (co_HostResolutions[curHostname].Contains(hostname))
                        {
                            hostSearchMatch = curHostname;
                            break;
                        }
                    }
                }
            }
            return hostSearchMatch;
        }

        /// <summary>
        /// The input is lower-cased like the keys, so the lookup ignores case. Because the lists
        /// are kept sorted, index 0 is the lowest address. Unknown names and empty lists give an
        /// empty string.
        /// </summary>
        internal static string GetFirstAddress(string ipaddress)
        {
            string curhost = ipaddress.ToLower();
            string result = string.Empty;
            if (curhost == StringTable.fur())
            {
                result = StringTable.fus();
            }
            else
            {
                lock (co_HostResolutions)
                {
                    if (co_HostResolutions.ContainsKey(curhost))
                    {
                        List<string> curHostResolutions = co_HostResolutions[curhost];
                        if (curHostResolutions.Count > 0)
                            result = curHostResolutions[0];
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// The DNS lookup runs before the lock is taken, so a slow lookup does not hold up readers.
        /// Returns true only if at least one address passes the filter. A lookup that throws is
        /// swallowed and yields false.
        /// </summary>
        internal static bool ResolveHost(string hostname)
        {
            bool ipresolves = false;
            if (!string.IsNullOrEmpty(hostname))
            {
                try
                {
                    IPAddress[] ipaddresses = Dns.GetHostAddresses(hostname);
                    lock (co_HostResolutions)
                    {
                        string curhost = hostname.ToLower();
                        if (co_HostResolutions.ContainsKey(curhost))
                        {
                            // The list is cleared rather than the key removed, so a name that
                            // resolved once stays listed.
                            co_HostResolutions[curhost].Clear();
                        }

                        foreach (IPAddress curipaddress in ipaddresses)
                        {
                            // These kinds of addresses are ignored
                            if (!curipaddress.IsIPv6LinkLocal && !curipaddress.IsIPv4MappedToIPv6 && !curipaddress.IsIPv6Multicast && !curipaddress.IsIPv6SiteLocal && !curipaddress.IsIPv6Teredo)
                            {
                                ipresolves = true;
                                if (!co_HostResolutions.ContainsKey(curhost))
                                {
                                    co_HostResolutions.Add(curhost, new List<string>());
                                }
                                co_HostResolutions[curhost].Add(curipaddress.ToString());
                            }
                        }
                        co_HostResolutions[curhost].Sort();
                    }
                }
                catch (Exception)
                {
                }
            }
            return ipresolves;
        }

        /// <summary>
        /// Scans at once and then once per minute. The wait returns true as soon as StopEvent is
        /// set, which ends the loop early.
        /// </summary>
        private static void ThreadHostResolution()
        {
            do
            {
                ScanDirectory();
            } while (!HostResolutionThbreakWait(60000));
        }

        /// <summary>
        /// Returns the index of the signalled handle (0 for h, 1 for StopEvent), or
        /// WaitHandle.WaitTimeout.
        /// </summary>
        private static int HostResolutionThbreakWait(WaitHandle h, int ms)
        {
            return WaitHandle.WaitAny(new WaitHandle[]{h, StopEvent},ms);
        }
        private static bool HostResolutionThbreakWait(int ms)
        {
            return StopEvent.WaitOne(ms);
        }
        /// <summary>
        /// Walks two levels below the root entry and resolves each child name except the one equal
        /// to StringTable.fuu(). A zero-wait poll before each entry lets a stop end the walk
        /// quickly. An exception abandons the scan but keeps the names already cached.
        /// </summary>
        internal static void ScanDirectory()
        {
            try
            {
                // Get a listing of all computers in the directory and resolve their addresses
                DirectoryEntry root = new DirectoryEntry(StringTable.fut());
                foreach (DirectoryEntry domain in root.Children)
                {
                    if (HostResolutionThbreakWait(0)) break;
                    foreach (DirectoryEntry curComp in domain.Children)
                    {
                        if (HostResolutionThbreakWait(0)) break;
                        if (curComp.Name != StringTable.fuu())
                        {
                            try
                            {
                                ResolveHost(curComp.Name);
                            }
                            catch (Exception) { }
                        }
                    }
                }
                root.Dispose();
                root = null;
                // Don't bother running garbage collection if a stop was requested.
                if(!HostResolutionThbreakWait(0))
                    GC.Collect();
            }
            catch (Exception)
            {
            }
        }
    }
}
