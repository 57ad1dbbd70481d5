/*
 * Generates and checks 25-symbol keys written as five dash-separated groups. Generate takes 15
 * random bytes, keeps the first five as a seed, and overwrites the other ten with the first ten
 * bytes of SHA-256 over the seed plus the password. Those 15 bytes become 24 base-32 symbols, and
 * a 25th symbol holds a small byte-sum check. Validate checks the layout, decodes the 15 bytes,
 * and recomputes the check and the hash from the seed and the same password bytes.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace Serial
{
    public static class SerialKey
    {
        public const string password = "SERIAL_KEY_SECRET_PLACEHOLDER";
        /// <summary>
        /// Holds 32 symbols, one for each 5-bit value; I, O, 0 and 2 are left out.
        /// </summary>
        private const string Charset = "ABCDEFGHJKLMNPQRSTUVWXYZ13456789";

        public static string Generate(byte[] password)
        {
            // Generate the serial number.
            Byte[] guid = new Byte[15];
            RandomNumberGenerator.Create().GetBytes(guid);
            Byte[] serialData = new Byte[5 + password.Length];
            Buffer.BlockCopy(guid, 0, serialData, 0, 5);
            Buffer.BlockCopy(password, 0, serialData, 5, password.Length);
            Byte[] serial = SHA256.Create().ComputeHash(serialData);
            Buffer.BlockCopy(serial, 0, guid, 5, 10);

            // Byte sum starting at 17, kept to its low 5 bits: a sum of 300 gives 317, 317 & 31 =
            // 29, and Charset[29] is '7'.
            int check = 17;
            for (int i = 0; i < serialData.Length; i++)
                check += serialData[i];

            string str = Encode(guid) + Charset[check & 0x1f];
            string output = String.Empty;
            // The 24 encoded symbols plus the check make 25, split into five groups of five with
            // four dashes, for 29 characters in all.
            for (int i = 0; i < 5; i++)
            {
                output += str.Substring(i * 5, 5);
                if (i < 4) output += '-';
            }

            return output;
        }

        public static Boolean Validate(String serial, Byte[] password)
        {
            serial = serial.ToUpper();

            if (serial.Length != 29)
                return false;

            for (int i = 0; i < 29; i++)
            {
                // Positions 5, 11, 17 and 23 must be dashes, and every other position must be a
                // charset symbol; upper-casing above lets lower-case input pass.
                if (i % 6 == 5 && serial[i] != '-')
                    return false;
                if (i % 6 != 5 && !Charset.Contains(Convert.ToString(serial[i])))
                    return false;
            }

            // Decode reads the first 24 of the 25 symbols into 15 bytes, and the check symbol at
            // position 28 is compared separately.
            Byte[] data = Decode(serial.Replace("-", String.Empty));
            Byte[] serialData = new Byte[5 + password.Length];
            Buffer.BlockCopy(data, 0, serialData, 0, 5);
            Buffer.BlockCopy(password, 0, serialData, 5, password.Length);

            int check = 17;
            for (int i = 0; i < serialData.Length; i++)
                check += serialData[i];
            if ((check & 0x1f) != GetPosition(serial[28]))
                return false;

            byte[] serial2 = SHA256.Create().ComputeHash(serialData);
            for (int i = 0; i < 10; i++)
            {
                if (data[i + 5] != serial2[i])
                    return false;
            }
            return true;
        }

        private static String Encode(byte[] data)
        {
            string output = String.Empty;
            for (int i = 0; i < data.Length; i += 5)
            {
                // Packs each 5 bytes (40 bits) into 8 symbols, most significant bits first, so
                // data.Length must be a multiple of 5, as the 15 bytes from Generate are.
                output += Charset[(data[i] >> 3) & 0x1f];
                output += Charset[((data[i] << 2) | (data[i + 1] >> 6)) & 0x1f];
                output += Charset[(data[i + 1] >> 1) & 0x1f];
                output += Charset[((data[i + 1] << 4) | (data[i + 2] >> 4)) & 0x1f];
                output += Charset[((data[i + 2] << 1) | (data[i + 3] >> 7)) & 0x1f];
                output += Charset[(data[i + 3] >> 2) & 0x1f];
                output += Charset[((data[i + 3] << 3) | (data[i + 4] >> 5)) & 0x1f];
                output += Charset[data[i + 4] & 0x1f];
            }
            return output;
        }

        private static Byte[] Decode(String data)
        {
            byte[] lut = new byte[256];
            for (Int32 i = 0; i < Charset.Length; i++)
                lut[Charset[i]] = (byte)i;

            // 25 symbols give 25 * 5 / 8 = 15 bytes; the loop stops once fewer than 8 remain, so
            // the trailing symbol is ignored.
            byte[] output = new byte[data.Length * 5 / 8];
            int j = 0;
            for (int i = 0; i <= data.Length - 8; )
            {
                byte a = lut[data[i++]];
                byte b = lut[data[i++]];
                byte c = lut[data[i++]];
                byte d = lut[data[i++]];
                byte e = lut[data[i++]];
                byte f = lut[data[i++]];
                byte g = lut[data[i++]];
                byte h = lut[data[i++]];
                output[j++] = (byte)((a << 3) | (b >> 2));
                output[j++] = (byte)((b << 6) | (c << 1) | (d >> 4));
                output[j++] = (byte)((d << 4) | (e >> 1));
                output[j++] = (byte)((e << 7) | (f << 2) | (g >> 3));
                output[j++] = (byte)((g << 5) | h);
            }
            return output;
        }

        private static int GetPosition(Char character)
        {
            // Returns -1 for a character outside the charset, which never equals a value masked to
            // 5 bits.
            for (int i = 0; i < 32; i++) if (Charset[i] == character) return i;
            return -1;
        }
    }
}
