/*
 * Stores a list of strings in a file, with the password as the first entry. Each entry is a 4-byte
 * length from BitConverter followed by that many UTF-16 bytes. Before writing, every byte is
 * lowered by 10 modulo 256, and the bytes are then written to disk in reverse order. read reverses
 * the order and adds 10 modulo 256, so read returns exactly what Write was given.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;
using System.Net.Sockets;
using System.IO.Compression;
using System.Security;

namespace Braderen
{
    public class clsFile
    {
        /// <summary>
        /// Encoding.Unicode is UTF-16 little-endian, so each character takes two bytes and GetBytes
        /// adds no byte-order mark.
        /// </summary>
        private static Encoding enc = System.Text.Encoding.Unicode;
        private const int up = 10;


        public static void Write(string fName, string psword, ArrayList ary)
        {
            // The first pass sizes the buffer. For example, password "ab" and one entry "xyz" give
            // 4+4 + 4+6 = 18 bytes.
            int len = 4;
            len += enc.GetByteCount(psword);
            for (int i = 0; i < ary.Count; i++)
            {
                string str = (string)ary[i];
                len += 4;
                len += enc.GetByteCount(str);
            }
            byte[] bt = new byte[len];
            len = 0;
            int len1 = enc.GetByteCount(psword);
            Array.Copy(BitConverter.GetBytes(len1), 0, bt, len, 4);
            len += 4;
            Array.Copy(enc.GetBytes(psword), 0, bt, len, len1); len += len1;
            for (int i = 0; i < ary.Count; i++)
            {
                string str = (string)ary[i];
                len1 = enc.GetByteCount(str);
                Array.Copy(BitConverter.GetBytes(len1), 0, bt, len, 4);
                len += 4;
                Array.Copy(enc.GetBytes(str), 0, bt, len, len1); len += len1;
            }
            bt = chgb2(bt);
            write_bin_file(fName, bt);
        }

        /// <summary>
        /// Returns null when the file does not exist. The first length-prefixed string becomes the
        /// password and every later one goes into the list, so a file holding only a password gives
        /// an empty list.
        /// </summary>
        public static ArrayList read(string file, out string password)
        {
            password = null;
            ArrayList ary = new ArrayList();
            byte[] bt = read_bin_file(file);
            if (bt == null) return null;
            bt = chgb1(bt);

            int len = 0;
            while (bt.Length > len)
            {
                int cnt = BitConverter.ToInt32(bt, len);
                len += 4;
                string str = enc.GetString(bt, len, cnt);
                len += cnt;
                if (password == null)
                {
                    password = str;
                }
                else
                {
                    try
                    {
                        ary.Add(str);
                    }
                    catch (Exception ee)
                    {
                        string ss = ee.ToString();
                    }

                }
            }
            return ary;
        }

        /// <summary>
        /// Adds up with wraparound, in place. For example, 250+10 = 260, which becomes 4.
        /// </summary>
        private static byte[] chgb1(byte[] bt)
        {
            for (int i = 0; i < bt.Length; i++)
            {
                int f = bt[i];
                f = f + up;
                if (f > 0xff)
                {
                    f = f - 0x100;
                }
                bt[i] = (byte)f;
            }
            return bt;
        }
        /// <summary>
        /// Subtracts up with wraparound, in place. For example, 5-10 = -5, which becomes 251. This
        /// exactly undoes chgb1.
        /// </summary>
        private static byte[] chgb2(byte[] bt)
        {
            for (int i = 0; i < bt.Length; i++)
            {
                int f = bt[i];
                f = f - up;
                if (f < 0)
                {
                    f = f + 0x100;
                }
                bt[i] = (byte)f;
            }
            return bt;
        }

        /// <summary>
        /// Bytes are stored from the end of the array backwards, so the result comes out reversed.
        /// This matches write_bin_file, which writes from the last byte to the first.
        /// </summary>
        private static byte[] read_bin_file(string file_name)
        {
            if (!File.Exists(file_name))
            {
                return null;
            }
            FileInfo fInfo = new FileInfo(file_name);
            long len = fInfo.Length;
            byte[] ret_bt = new byte[len];
            FileStream fs = new FileStream(file_name, FileMode.Open, FileAccess.Read);
            int buffer;
            while ((buffer = fs.ReadByte()) != -1)
            {
                ret_bt[--len] = (byte)buffer;
            }
            fs.Close();
            return ret_bt;
        }

        private static void write_bin_file(string file_name, byte[] bt)
        {
            FileStream fs = new FileStream(file_name, FileMode.Create);
            for (int i = bt.Length - 1; i >= 0; i--)
            {
                fs.WriteByte(bt[i]);
            }
            fs.Close();
        }
    }
}
