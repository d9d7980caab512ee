// Stand-in for Xxtea: the XXTEA block cipher (Wheeler and Needham's corrected block TEA) with the base64 helpers the combat loader calls.
using System;
using System.Text;

namespace Xxtea
{
    public static class XXTEA
    {
        private const uint Delta = 0x9E3779B9;

        public static byte[] Encrypt(byte[] data, byte[] key)
        {
            if (data == null || data.Length == 0)
            {
                return data;
            }
            uint[] v = ToUIntArray(data, true);
            uint[] k = ToUIntArray(FixKey(key), false);
            return ToByteArray(EncryptBlock(v, k), false);
        }

        public static byte[] Encrypt(byte[] data, string key)
        {
            return Encrypt(data, Encoding.UTF8.GetBytes(key ?? string.Empty));
        }

        public static byte[] Decrypt(byte[] data, byte[] key)
        {
            if (data == null || data.Length == 0)
            {
                return data;
            }
            if (data.Length % 4 != 0 || data.Length < 8)
            {
                return null;
            }
            uint[] v = ToUIntArray(data, false);
            uint[] k = ToUIntArray(FixKey(key), false);
            return ToByteArray(DecryptBlock(v, k), true);
        }

        public static byte[] Decrypt(byte[] data, string key)
        {
            return Decrypt(data, Encoding.UTF8.GetBytes(key ?? string.Empty));
        }

        public static string EncryptToBase64String(string data, string key)
        {
            byte[] encrypted = Encrypt(Encoding.UTF8.GetBytes(data ?? string.Empty), key);
            return Convert.ToBase64String(encrypted ?? new byte[0]);
        }

        public static string DecryptBase64StringToString(string data, string key)
        {
            if (string.IsNullOrEmpty(data))
            {
                return data;
            }
            byte[] decrypted = Decrypt(Convert.FromBase64String(data.Trim()), key);
            return decrypted == null ? null : Encoding.UTF8.GetString(decrypted);
        }

        private static uint[] EncryptBlock(uint[] v, uint[] k)
        {
            int n = v.Length - 1;
            if (n < 1)
            {
                return v;
            }
            uint z = v[n];
            uint y;
            uint sum = 0;
            int rounds = 6 + 52 / (n + 1);
            while (rounds-- > 0)
            {
                sum = unchecked(sum + Delta);
                uint e = (sum >> 2) & 3;
                int p;
                for (p = 0; p < n; p++)
                {
                    y = v[p + 1];
                    z = unchecked(v[p] += Mx(sum, y, z, p, e, k));
                }
                y = v[0];
                z = unchecked(v[n] += Mx(sum, y, z, p, e, k));
            }
            return v;
        }

        private static uint[] DecryptBlock(uint[] v, uint[] k)
        {
            int n = v.Length - 1;
            if (n < 1)
            {
                return v;
            }
            uint z;
            uint y = v[0];
            int rounds = 6 + 52 / (n + 1);
            uint sum = unchecked((uint)rounds * Delta);
            while (rounds-- > 0)
            {
                uint e = (sum >> 2) & 3;
                int p;
                for (p = n; p > 0; p--)
                {
                    z = v[p - 1];
                    y = unchecked(v[p] -= Mx(sum, y, z, p, e, k));
                }
                z = v[n];
                y = unchecked(v[0] -= Mx(sum, y, z, p, e, k));
                sum = unchecked(sum - Delta);
            }
            return v;
        }

        private static uint Mx(uint sum, uint y, uint z, int p, uint e, uint[] k)
        {
            return unchecked((((z >> 5) ^ (y << 2)) + ((y >> 3) ^ (z << 4))) ^ ((sum ^ y) + (k[(p & 3) ^ e] ^ z)));
        }

        private static byte[] FixKey(byte[] key)
        {
            byte[] fixedKey = new byte[16];
            if (key != null)
            {
                Array.Copy(key, fixedKey, Math.Min(key.Length, 16));
            }
            return fixedKey;
        }

        // Little-endian words; with includeLength the byte count is stored in one extra last word.
        private static uint[] ToUIntArray(byte[] data, bool includeLength)
        {
            int length = data.Length;
            int n = (length & 3) == 0 ? (length >> 2) : ((length >> 2) + 1);
            uint[] result;
            if (includeLength)
            {
                result = new uint[n + 1];
                result[n] = (uint)length;
            }
            else
            {
                result = new uint[n];
            }
            for (int i = 0; i < length; i++)
            {
                result[i >> 2] |= (uint)data[i] << ((i & 3) << 3);
            }
            return result;
        }

        private static byte[] ToByteArray(uint[] data, bool includeLength)
        {
            int n = data.Length << 2;
            if (includeLength)
            {
                int m = (int)data[data.Length - 1];
                n -= 4;
                if (m < n - 3 || m > n)
                {
                    return null;
                }
                n = m;
            }
            byte[] result = new byte[n];
            for (int i = 0; i < n; i++)
            {
                result[i] = (byte)(data[i >> 2] >> ((i & 3) << 3));
            }
            return result;
        }
    }
}
