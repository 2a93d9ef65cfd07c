using System;
using System.Numerics;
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
        private BigInteger modulus;
        private BigInteger exponent;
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
            modulusLength = 0;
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
                        modulus = ToNumber(modulusBytes);
                        exponent = ToNumber(parameters.Exponent);
                    }
                }
            }
            catch (Exception)
            {
                modulusLength = 0;
            }
        }

        /// <summary>
        /// True only when the signature, raised to the public exponent, is exactly the PKCS#1 v1.5
        /// block 00 01 FF..FF 00 DigestInfo(algorithm, hash).
        /// </summary>
        internal bool ha(byte[] hash, byte[] signature, h algorithm)
        {
            if (modulusLength == 0 || hash == null || signature == null || signature.Length != modulusLength)
            {
                return false;
            }
            byte[] digestInfo = BuildDigestInfo(hash);
            if (modulusLength < digestInfo.Length + 11)
            {
                return false;
            }
            BigInteger s = ToNumber(signature);
            if (s >= modulus)
            {
                return false;
            }
            byte[] block = ToBytes(BigInteger.ModPow(s, exponent, modulus), modulusLength);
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
        private static byte[] BuildDigestInfo(byte[] hash)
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
        /// Big-endian unsigned bytes to a number.
        /// </summary>
        private static BigInteger ToNumber(byte[] value)
        {
            byte[] littleEndian = new byte[value.Length + 1];
            for (int index = 0; index < value.Length; index++)
            {
                littleEndian[index] = value[value.Length - 1 - index];
            }
            return new BigInteger(littleEndian);
        }

        private static byte[] ToBytes(BigInteger number, int length)
        {
            byte[] littleEndian = number.ToByteArray();
            byte[] value = new byte[length];
            for (int index = 0; index < length && index < littleEndian.Length; index++)
            {
                value[length - 1 - index] = littleEndian[index];
            }
            return value;
        }
    }
}
