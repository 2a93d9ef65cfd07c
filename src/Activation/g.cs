using System;
using System.Security.Cryptography;

namespace Activation
{
    /// <summary>
    /// Verifies RSA signatures (PKCS#1 v1.5) with the vendor's public key. Without a key of the
    /// given size every signature is rejected.
    /// </summary>
    internal class g
    {
        /// <summary>
        /// The digest algorithm named in the signed DigestInfo.
        /// </summary>
        internal enum h
        {
            MD5
        }

        /// <summary>
        /// DER of the algorithm identifier, with its NULL parameters.
        /// </summary>
        private static readonly byte[] Md5AlgorithmId = { 0x30, 0x0c, 0x06, 0x08, 0x2a, 0x86, 0x48, 0x86, 0xf7, 0x0d, 0x02, 0x05, 0x05, 0x00 };

        private readonly int keySize;
        private uint[] modulus;
        private byte[] exponent;
        private int modulusLength;

        internal g(int keySize)
        {
            this.keySize = keySize;
        }

        /// <summary>
        /// Loads the public key from its XML form. A key that cannot be read, or of another size,
        /// leaves the verifier without a key.
        /// </summary>
        internal void hc(string key)
        {
            modulus = null;
            exponent = null;
            try
            {
                using (RSA rsa = RSA.Create())
                {
                    rsa.FromXmlString(key);
                    RSAParameters parameters = rsa.ExportParameters(false);
                    byte[] modulusBytes = StripLeadingZeros(parameters.Modulus);
                    if (modulusBytes.Length * 8 == keySize && parameters.Exponent != null && parameters.Exponent.Length > 0)
                    {
                        modulusLength = modulusBytes.Length;
                        modulus = ToWords(modulusBytes);
                        exponent = parameters.Exponent;
                    }
                }
            }
            catch (Exception)
            {
                modulus = null;
                exponent = null;
            }
        }

        /// <summary>
        /// True only when the signature, raised to the public exponent, is exactly the PKCS#1 v1.5
        /// block 00 01 FF..FF 00 DigestInfo(algorithm, hash).
        /// </summary>
        internal bool ha(byte[] hash, byte[] signature, h algorithm)
        {
            if (modulus == null || hash == null || signature == null || signature.Length != modulusLength)
            {
                return false;
            }
            byte[] digestInfo = BuildDigestInfo(hash, algorithm);
            if (modulusLength < digestInfo.Length + 11)
            {
                return false;
            }
            uint[] s = ToWords(signature);
            if (Compare(s, modulus) >= 0)
            {
                return false;
            }
            byte[] block = ToBytes(ModPow(s, exponent, modulus), modulusLength);
            byte[] expected = new byte[modulusLength];
            expected[0] = 0x00;
            expected[1] = 0x01;
            int separator = modulusLength - digestInfo.Length - 1;
            for (int index = 2; index < separator; index++)
            {
                expected[index] = 0xff;
            }
            expected[separator] = 0x00;
            Array.Copy(digestInfo, 0, expected, separator + 1, digestInfo.Length);
            int difference = 0;
            for (int index = 0; index < modulusLength; index++)
            {
                difference |= block[index] ^ expected[index];
            }
            return difference == 0;
        }

        /// <summary>
        /// DER of SEQUENCE { algorithm, OCTET STRING hash }, its lengths taken from the hash given.
        /// </summary>
        private static byte[] BuildDigestInfo(byte[] hash, h algorithm)
        {
            byte[] algorithmId = Md5AlgorithmId;
            byte[] result = new byte[4 + algorithmId.Length + hash.Length];
            result[0] = 0x30;
            result[1] = (byte)(2 + algorithmId.Length + hash.Length);
            Array.Copy(algorithmId, 0, result, 2, algorithmId.Length);
            result[2 + algorithmId.Length] = 0x04;
            result[3 + algorithmId.Length] = (byte)hash.Length;
            Array.Copy(hash, 0, result, 4 + algorithmId.Length, hash.Length);
            return result;
        }

        private static byte[] StripLeadingZeros(byte[] value)
        {
            int start = 0;
            while (start < value.Length - 1 && value[start] == 0)
            {
                start++;
            }
            byte[] result = new byte[value.Length - start];
            Array.Copy(value, start, result, 0, result.Length);
            return result;
        }

        /// <summary>
        /// Big-endian bytes to little-endian 32-bit words.
        /// </summary>
        private static uint[] ToWords(byte[] value)
        {
            uint[] words = new uint[(value.Length + 3) / 4];
            for (int index = 0; index < value.Length; index++)
            {
                words[index / 4] |= (uint)value[value.Length - 1 - index] << (8 * (index % 4));
            }
            return words;
        }

        private static byte[] ToBytes(uint[] words, int length)
        {
            byte[] value = new byte[length];
            for (int index = 0; index < length && index / 4 < words.Length; index++)
            {
                value[length - 1 - index] = (byte)(words[index / 4] >> (8 * (index % 4)));
            }
            return value;
        }

        private static uint[] ModPow(uint[] value, byte[] power, uint[] mod)
        {
            uint[] result = new uint[] { 1 };
            foreach (byte b in power)
            {
                for (int bit = 7; bit >= 0; bit--)
                {
                    result = Remainder(Multiply(result, result), mod);
                    if (((b >> bit) & 1) != 0)
                    {
                        result = Remainder(Multiply(result, value), mod);
                    }
                }
            }
            return result;
        }

        private static uint[] Multiply(uint[] a, uint[] b)
        {
            uint[] product = new uint[a.Length + b.Length];
            for (int x = 0; x < a.Length; x++)
            {
                ulong carry = 0;
                for (int y = 0; y < b.Length; y++)
                {
                    ulong t = (ulong)a[x] * b[y] + product[x + y] + carry;
                    product[x + y] = (uint)t;
                    carry = t >> 32;
                }
                product[x + b.Length] = (uint)carry;
            }
            return product;
        }

        /// <summary>
        /// Long division one bit at a time; the remainder stays below twice the modulus, so one
        /// subtraction per bit is enough.
        /// </summary>
        private static uint[] Remainder(uint[] value, uint[] mod)
        {
            uint[] remainder = new uint[mod.Length + 1];
            for (int bit = value.Length * 32 - 1; bit >= 0; bit--)
            {
                uint carry = (value[bit / 32] >> (bit % 32)) & 1;
                for (int index = 0; index < remainder.Length; index++)
                {
                    uint next = remainder[index] >> 31;
                    remainder[index] = (remainder[index] << 1) | carry;
                    carry = next;
                }
                if (Compare(remainder, mod) >= 0)
                {
                    long borrow = 0;
                    for (int index = 0; index < remainder.Length; index++)
                    {
                        long difference = (long)remainder[index] - (index < mod.Length ? mod[index] : 0) - borrow;
                        borrow = difference < 0 ? 1 : 0;
                        remainder[index] = (uint)difference;
                    }
                }
            }
            return remainder;
        }

        private static int Compare(uint[] a, uint[] b)
        {
            for (int index = Math.Max(a.Length, b.Length) - 1; index >= 0; index--)
            {
                uint x = index < a.Length ? a[index] : 0;
                uint y = index < b.Length ? b[index] : 0;
                if (x != y)
                {
                    return x < y ? -1 : 1;
                }
            }
            return 0;
        }
    }
}
