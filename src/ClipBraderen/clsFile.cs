/*
 * Stores a password and a list of strings in one file and reads them back. Each string is written
 * as a 4-byte BitConverter length followed by its UTF-16 bytes, with the password first. Before
 * writing, every byte is shifted down by ten (wrapping at 256) and the file is written in reverse
 * byte order. Reading reverses the bytes back into the buffer and shifts them up again. read
 * returns null when the file does not exist.
 */
using System;
using System.Text;
using System.IO;
using System.Collections;

namespace Braderen
{
    public class clsFile
    {
        /// <summary>
        /// UTF-16 little-endian: the stored lengths are byte counts, so two bytes per ordinary
        /// character.
        /// </summary>
        static Encoding enc = Encoding.Unicode;
        const int up = 10;

        public static void Write(string fName, string psword, ArrayList ary)
        {
            // The first pass sizes the buffer so it is allocated once. For example, password "ab"
            // and one entry "x" give 4+4+4+2 = 14 bytes.
            int iSize = 4;
            int len;

            iSize += enc.GetByteCount(psword);
            for (int k = 0; k < ary.Count; k++)
            {
                string msg = (string)ary[k];

                iSize += 4;
                iSize += enc.GetByteCount(msg);
            }

            byte[] bt = new byte[iSize];

            // From here iSize is the write offset into bt.
            iSize = 0;
            len = enc.GetByteCount(psword);
            byte[] dt = BitConverter.GetBytes(len);

            System.Array.Copy(dt, 0, bt, iSize, 4);

            iSize += 4;

            dt = enc.GetBytes(psword);
            System.Array.Copy(dt, 0, bt, iSize, len);

            iSize += len;

            for (int i = 0; i < ary.Count; i++)
            {
                string msg = (string)ary[i];

                len = enc.GetByteCount(msg);
                dt = BitConverter.GetBytes(len);

                System.Array.Copy(dt, 0, bt, iSize, 4);
                iSize += 4;

                dt = enc.GetBytes(msg);
                System.Array.Copy(dt, 0, bt, iSize, len);

                iSize += len;
            }

            // chgb2 changes bt in place, and write_bin_file then writes it last byte first.
            bt = chgb2(bt);
            write_bin_file(fName, bt);
        }

        public static ArrayList read(string file, out string password)
        {
            password = null;
            ArrayList ary = new ArrayList();
            int len;
            string strData;
            int iTic;

            byte[] bt = read_bin_file(file);
            if (bt == null)
            {
                return null;
            }

            // Undoes chgb2. A byte 3 was written as 249 (3-10+256), and 249+10-256 gives 3 back.
            bt = chgb1(bt);

            iTic = 0;
            // Reads length-prefixed records until the buffer ends. The first record becomes the
            // password and the rest go into the list. An empty file returns an empty list with
            // password null. A length running past the end throws from GetString or ToInt32, which
            // are outside the try.
            while (bt.Length > iTic)
            {
                len = BitConverter.ToInt32(bt, iTic);
                iTic += 4;

                strData = enc.GetString(bt, iTic, len);
                iTic += len;

                if (password == null)
                {
                    password = strData;
                }
                else
                {
                    try
                    {
                        ary.Add(strData);
                    }
                    catch (Exception e)
                    {
                        e.ToString();
                    }
                }
            }
            return ary;
        }

        //upper
        private static byte[] chgb1(byte[] bt)
        {
            // Changes the array in place and returns the same array.
            for (int i = 0; i < bt.Length; i++)
            {
                int num = bt[i];
                num += up;

                if (num > 255)
                {
                    num -= 256;
                }

                bt[i] = (byte)num;
            }

            return bt;
        }

        //downer
        private static byte[] chgb2(byte[] bt)
        {
            for (int i = 0; i < bt.Length; i++)
            {
                int num = bt[i];
                num -= up;

                if (num < 0)
                {
                    num += 256;
                }

                bt[i] = (byte)num;
            }

            return bt;
        }

        private static byte[] read_bin_file(string file_name)
        {
            if (false == File.Exists(file_name))
            {
                return null;
            }

            //size
            FileInfo fi = new FileInfo(file_name);
            long file_size = fi.Length;

            // Fills the buffer from its end backwards, so the bytes are reversed on read, which
            // matches write_bin_file writing them last first.
            byte[] bt = new byte[file_size];
            FileStream bin = new FileStream(file_name, FileMode.Open, FileAccess.Read);
            int i;
            while ((i = bin.ReadByte()) != -1)
            {
                bt[--file_size] = (byte)i;
            }
            bin.Close();

            return bt;
        }

        private static void write_bin_file(
            string file_name, byte[] bt)
        {
            // FileMode.Create replaces any existing file.
            FileStream bin = new FileStream(file_name, FileMode.Create);
            for (int i = (bt.Length - 1); i >= 0; --i)
            {
                bin.WriteByte(bt[i]);
            }
            bin.Close();
        }
    }
}
