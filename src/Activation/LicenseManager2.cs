/*
 * Produces, encodes, checks, stores and fetches license text tied to this machine. A license
 * string from License.Serialize is passed through Encrypt, Base64-encoded and posted to a remote
 * endpoint. The Base64 reply is decoded, passed through Decrypt and split into a 128-byte header
 * and a payload; the payload's SHA-1 hash and the header must be accepted by signer, which
 * receives publicKey through InitializeChannel. Saved license files are read back through
 * RandomFileReader, decoded the same way and parsed into a License; any failure yields the default
 * text or null. GetHardwareId picks the fingerprint scheme from the version text stored in a
 * license.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Diagnostics;
using System.Net;
using System.IO;
using System.Linq;
using Licensing;
using static Localization.StringTable;

namespace Activation
{
    static class LicenseManager2
    {
        internal static string lastLicenseText;
        internal static ASCIIEncoding AsciiEncoder = new ASCIIEncoding();
        /// <summary>
        /// Shared by every verification in ExtractVerifiedPayload; InitializeChannel hands it the
        /// assembled publicKey.
        /// </summary>
        internal static g signer = new g(1024);

        private const int HeaderLength = 128;

        private static readonly string publicKeyPart1 = GetString156();
        private static readonly string publicKeyPart2 = GetString157();
        private static readonly string publicKeyPart3 = GetString158();
        private static readonly string publicKeyPart4 = GetString159();
        private static readonly string publicKeyPart5 = GetString160();
        private static readonly string publicKeyPart6 = GetString161();
        private static readonly string publicKeyPart7 = GetString162();
        private static readonly string publicKeyPart8 = GetString163();
        private static readonly string publicKeyPart9 = GetString164();
        private static readonly string publicKeyPart10 = GetString165();

        /// <summary>
        /// Static field initializers run in declaration order, so the ten parts are already set
        /// here; moving this line above them would concatenate nulls.
        /// </summary>
        private static readonly string publicKey = publicKeyPart1 + publicKeyPart2 + publicKeyPart3 + publicKeyPart4 + publicKeyPart5 + publicKeyPart6 + publicKeyPart7 + publicKeyPart8 + publicKeyPart9 + publicKeyPart10;

        /// <summary>
        /// The arguments go into License(name, expirydate, key) by position: prefix becomes Owner,
        /// macAddress becomes Product, and expiryDate becomes MachineId, which also selects the
        /// fingerprint scheme through GetHardwareId.
        /// </summary>
        internal static string CreateLicenseText(string prefix, string macAddress, string expiryDate)
        {
            License license = new License(prefix, macAddress, expiryDate);
            return license.Serialize();
        }

        /// <summary>
        /// When the header check fails, ExtractVerifiedPayload returns null and Encoding.GetString
        /// throws ArgumentNullException, so callers see an exception rather than empty text.
        /// </summary>
        internal static string DecodeLicense(string path, byte[] content)
        {
            byte[] decrypteddata = ExtractVerifiedPayload(Decrypt(content));
            return Encoding.UTF8.GetString(decrypteddata);
        }

        internal static void InitializeChannel()
        {
            signer.hc(publicKey);
        }

        internal static string GetHardwareId(string version, bool replace = false)
        {
            string macAddress = string.Empty;
            Version v;
            if (!string.IsNullOrWhiteSpace(version))
            {
                if (Version.TryParse(version, out v))
                {
                    if (v >= new Version(1, 1, 19, 0))
                    {
                        macAddress = MachineId.GetMachineId(replace);
                    }
                    else if (v >= new Version(1, 1, 13, 0))
                    {
                        macAddress = k.ih();
                    }
                }
            }
            // This fallback also covers a first or second branch that produced an empty string.
            if (string.IsNullOrEmpty(macAddress))
            {
                macAddress = j.hu();
            }
            return macAddress;
        }

        internal static bool VerifyLicense(string license, string licensekey)
        {
            License license0 = new License(license);
            // MachineId holds the version text the license was issued under, so the fingerprint is
            // recomputed the same way. Both the plain and the pair-swapped disk-serial variants
            // are accepted, so a license issued under either one still matches.
            bool f = (license0.Fingerprint == GetHardwareId(license0.MachineId, false) || license0.Fingerprint == GetHardwareId(license0.MachineId, true));
            return f && licensekey == license0.Owner;
        }

        /// <summary>
        /// The layout is bytes 0 to 127 for the header and everything after them for the payload.
        /// For example, 300 input bytes give a 128-byte header and a 172-byte payload. Input of 128
        /// bytes or fewer throws, so a returned payload is never empty. The method returns null,
        /// not an exception, when signer rejects the hash.
        /// </summary>
        internal static byte[] ExtractVerifiedPayload(byte[] data)
        {
            if (data.Length <= 128)
            {
                throw new CryptographicException(GetString147());
            }

            byte[] bHash = new byte[128];
            byte[] bData;
            for (int i = 0; i < 128; i++)
            {
                bHash[i] = data[i];
            }

            bData = new byte[data.Length - 128];
            for (int i = 0; i < (data.Length - 128); i++)
            {
                bData[i] = data[i + 128];

            }

            SHA1CryptoServiceProvider sha = new SHA1CryptoServiceProvider();
            byte[] bComputedHashString = sha.ComputeHash(bData);
            if (!signer.ha(bComputedHashString, bHash, g.h.MD5))
            {
                return null;
            }

            return bData;
        }

        /// <summary>
        /// The suffix appended here is the same one LoadLicenseText reads, so the two calls pair on
        /// one path prefix. WriteAllBytes replaces any existing file.
        /// </summary>
        internal static void SaveLicenseFile(string name, byte[] content)
        {
            File.WriteAllBytes(name + GetString148(), content);
        }

        /// <summary>
        /// Every failure is swallowed and the GetString10 default is returned, whether the file is
        /// missing, the reflection read throws or decoding fails. tmpPath is a prefix, not the full
        /// file name.
        /// </summary>
        internal static string LoadLicenseText(string tmpPath)
        {
            string licenseFlatString = GetString10();
            try
            {
                byte[] decryptedData = RandomFileReader.ReadFileBytesRandomly(tmpPath + GetString148());
                licenseFlatString = DecodeLicense(tmpPath, decryptedData);
            }
            catch (Exception)
            {
            }
            return licenseFlatString;
        }

        /// <summary>
        /// The result is null when the loaded text is blank or when parsing throws. os is passed
        /// through as the file path prefix.
        /// </summary>
        internal static License LoadLicense(string os)
        {
            License license = null;
            try
            {
                string licenseFlatString = LoadLicenseText(os);
                if (!string.IsNullOrWhiteSpace(licenseFlatString))
                {
                    license = new License(licenseFlatString);
                }
            }
            catch (Exception)
            {
            }
            return license;
        }

        /// <summary>
        /// lastResponse keeps the GetString10 default on success and otherwise carries the error
        /// text or the empty-reply message. The return value is the raw decoded reply, and it is
        /// null when nothing usable arrived.
        /// </summary>
        internal static byte[] RequestLicense(string path, string license, out string lastResponse)
        {
            lastResponse = GetString10();
            string createRequest = Convert.ToBase64String(Encrypt(Encoding.UTF8.GetBytes(license)));
            string responseFromServer = null;
            try
            {
                WebRequest request = WebRequest.Create(GetString149());
                // 120000 milliseconds is a two-minute timeout.
                request.Timeout = 120000;
                request.Method = GetString150();
                request.ContentType = GetString151();
                // Base64 text is pure ASCII, so its character count equals its UTF-8 byte count;
                // this keeps ContentLength and the Write count below in agreement.
                request.ContentLength = createRequest.Length;

                Stream dataStream = request.GetRequestStream();
                dataStream.Write(Encoding.UTF8.GetBytes(createRequest), 0, createRequest.Length);
                dataStream.Close();

                WebResponse response = request.GetResponse();
                long len = response.ContentLength;
                Stream dataStreamResponse = response.GetResponseStream();

                StreamReader reader = new StreamReader(dataStreamResponse);
                responseFromServer = reader.ReadToEnd();

                if (string.IsNullOrWhiteSpace(responseFromServer))
                {
                    lastResponse = GetString152();
                }
            }
            catch (WebException we)
            {
                lastResponse = we.Message;
            }
            catch (Exception e)
            {
                lastResponse = e.ToString();
            }

            byte[] temp = null;
            // Base64 decoding and DecodeLicense sit outside the try block. A malformed or
            // unverifiable reply therefore throws out of this method, while a reply that decodes
            // cleanly is returned undecrypted for SaveLicenseFile.
            if (!string.IsNullOrWhiteSpace(responseFromServer))
            {
                temp = Convert.FromBase64String(responseFromServer);
                DecodeLicense(path, temp);
            }
            return temp;
        }

        internal static bool IsBlocked(string data)
        {
            return false;
        }

        /// <summary>
        /// Encrypt and Decrypt share EntropyKey, so records and requests written with one can only
        /// be read with the other.
        /// </summary>
        internal static byte[] Encrypt(byte[] cipher)
        {
            return i.hn(cipher, EntropyKey);
        }

        internal static byte[] Decrypt(byte[] cipher)
        {
            return i.ho(cipher, EntropyKey);
        }

        /// <summary>
        /// These use a separate key from GetString153, so their output cannot be read back through
        /// Decrypt.
        /// </summary>
        internal static byte[] EncryptWithAuditKey(byte[] data)
        {
            return i.hn(data, Encoding.UTF8.GetBytes(GetString153()));
        }

        internal static byte[] DecryptWithAuditKey(byte[] data)
        {
            return i.ho(data, Encoding.UTF8.GetBytes(GetString153()));
        }

        private static readonly string entropyPart1 = GetString166();
        private static readonly string entropyPart2 = GetString167();
        private static readonly string entropyPart3 = GetString168();

        /// <summary>
        /// This is declared after its three parts, so declaration-order initialization has already
        /// set them.
        /// </summary>
        internal static byte[] EntropyKey = Encoding.UTF8.GetBytes(entropyPart1 + entropyPart2 + entropyPart3);

        /// <summary>
        /// Entries are stored oldest first, so index Count-1-index walks back from the newest
        /// entry, looking at no more than 10. Any entry stamped later than now plus one day marks
        /// the clock as set back; for example, it is now the 1st and the newest entry is from the
        /// 3rd. A missing or unreadable log counts as valid.
        /// </summary>
        internal static bool IsClockValid()
        {
            EncryptWithAuditKey(Encoding.UTF8.GetBytes(GetString154()));
            bool result = true;
            try
            {
                using (EventLog log = new EventLog(GetString155()))
                {
                    var entryCount = log.Entries;
                    for (int index = 0; index < Math.Min(entryCount.Count, 10); index++)
                    {
                        if (entryCount[entryCount.Count - index - 1].TimeWritten > DateTime.Now.AddDays(1))
                        {
                            result = false;
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
                result = true;
            }
            EncryptWithAuditKey(Encoding.UTF8.GetBytes(DateTime.Now.ToString()));
            
            return result;
        }
    }
}
