/*
 * Saves and loads a list of strings or byte arrays together with a password string in one binary
 * file. Each record is a four-byte BitConverter length followed by that many bytes, with the
 * password record first and text in UTF-16. Before writing, every byte is lowered by 10 modulo 256
 * and the file is written last byte first; reading reverses the byte order and adds 10 back, so a
 * read returns what was written. Write and read handle strings, WriteByte and ReadByte handle byte
 * arrays.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.IO;

namespace BraderenViewer
{
    public class clsFile
    {
        private static Encoding enc = Encoding.Unicode;
        /// <summary>
        /// Both chgb1 and chgb2 shift by this amount, so a changed value must stay shared for files
        /// to read back.
        /// </summary>
        private const int up = 10;

        public static void Write(string fName, string psword,ArrayList ary,bool isSort)
        {
            // The list is sorted in place, so the caller's order changes as well.
            if (isSort)
            {
                IComparer ic = new StrLenComparer();
                ary.Sort(ic);
            }

            // The size is worked out first: 4 length bytes plus the encoded bytes for the password
            // and each string, so password "ab" and one string "xyz" give 4+4+4+6 = 18.
            int total = 0;
            total += 4;
            total += enc.GetByteCount(psword);
            for (int i = 0; i < ary.Count; i++)
            {
                // Elements must be strings; any other type makes the cast throw.
                string str = (string)ary[i];
                total += 4;
                total += enc.GetByteCount(str);
            }

            byte[] bt = new byte[total];
            string str0;
            int cnt = 0;
            int total2=0;

            total2 = enc.GetByteCount(psword);
            byte[] bt2 = BitConverter.GetBytes(total2);
            Array.Copy(bt2, 0, bt, cnt, 4); cnt += 4;

            bt2 = enc.GetBytes(psword);
            Array.Copy(bt2, 0, bt, cnt, total2); cnt += total2;

            for (int i = 0; i < ary.Count; i++)
            {
                str0 = (string)ary[i];
                total2 = enc.GetByteCount(str0);
                bt2 = BitConverter.GetBytes(total2);
                Array.Copy(bt2, 0, bt, cnt, 4); cnt += 4;

                bt2 = enc.GetBytes(str0);
                Array.Copy(bt2, 0, bt, cnt, total2); cnt += total2;
            }

            // The shift is applied to the whole buffer in place just before it is written
            // reversed.
            bt = chgb2(bt);
            write_bin_file(fName, bt);
        }

        public static void WriteByte(string fName, string psword, ArrayList ary)
        {
            int total = 0;
            total += 4;
            total += enc.GetByteCount(psword);
            for (int i = 0; i < ary.Count; i++)
            {
                // Elements must be byte arrays, each stored unchanged behind its length.
                byte[] bt1 = (byte[])ary[i];
                total += 4;
                total += bt1.Length;
            }

            byte[] bt = new byte[total];
            int cnt = 0;
            int total2 = 0;

            total2 = enc.GetByteCount(psword);
            byte[] bt2 = BitConverter.GetBytes(total2);
            Array.Copy(bt2, 0, bt, cnt, 4); cnt += 4;

            bt2 = enc.GetBytes(psword);
            Array.Copy(bt2, 0, bt, cnt, total2); cnt += total2;

            for (int i = 0; i < ary.Count; i++)
            {
                byte[] bt1 = (byte[])ary[i];
                total2 = bt1.Length;
                bt2 = BitConverter.GetBytes(total2);
                Array.Copy(bt2, 0, bt, cnt, 4); cnt += 4;

                Array.Copy(bt1, 0, bt, cnt, total2); cnt += total2;
            }

            bt = chgb2(bt);
            write_bin_file(fName, bt);
        }

        public static ArrayList ReadByte(string file, out string password)
        {
            password = null;
            ArrayList aryR = new ArrayList();
            byte[] bt = read_bin_file(file);
            // A missing file returns null and leaves password null.
            if (bt == null) return null;
            bt = chgb1(bt);

            int cnt = 0;
            int total2 = 0;

            // The first record becomes password; each later record is copied into a new array in
            // file order, and a record whose copy fails is left out.
            while (bt.Length > cnt)
            {
                total2 = BitConverter.ToInt32(bt, cnt); cnt += 4;
                if (password == null)
                {
                    password = enc.GetString(bt, cnt, total2);
                }
                else
                {
                    try
                    {
                        byte[] bt2 = new byte[total2];
                        Array.Copy(bt, cnt, bt2, 0, total2);
                        aryR.Add(bt2);
                    }
                    catch(Exception ex) { ex.ToString(); }
                }
                cnt += total2;
            }

            return aryR;
        }

        public static ArrayList read(string file, ref string password)
        {
            // password carries the caller's expected value in and the stored or expected one out.
            string psword = password;
            password = null;

            ArrayList aryR = new ArrayList();
            byte[] bt = read_bin_file(file);
            // A missing file leaves the given password as it was.
            if (bt == null)
            {
                password = psword;
                return null;
            }
            bt = chgb1(bt);

            int cnt = 0;
            int total2 = 0;
            string str;

            while (bt.Length > cnt)
            {
                total2 = BitConverter.ToInt32(bt, cnt); cnt += 4;
                str = enc.GetString(bt, cnt, total2); cnt += total2;
                // The first record is the stored password; the rest are the strings in saved
                // order.
                if (password == null)
                {
                    password = str;
                }
                else
                {
                    try
                    {
                        aryR.Add(str);
                    }
                    catch (Exception ex) { ex.ToString(); }
                }
            }

            // A given password that differs from the stored one empties the list and puts the
            // caller's password back, so a mismatch yields an empty list, not null; a null
            // password accepts any file and returns the stored one.
            if (psword != null && psword != password)
            {
                password = psword;
                aryR.Clear();
            }

            return aryR;
        }

        /// <summary>
        /// Adds 10 modulo 256 to each byte in place, undoing chgb2: a stored 251 becomes 261 - 256
        /// = 5.
        /// </summary>
        private static byte[] chgb1(byte[] bt)
        {
            int b;
            for (int i = 0; i < bt.Length; i++)
            {
                b = bt[i];
                b += up;
                if (b > 255) b -= 256;
                bt[i] = (byte)b;
            }
            return bt;
        }
        /// <summary>
        /// Subtracts 10 modulo 256 in place: 5 becomes -5 + 256 = 251.
        /// </summary>
        private static byte[] chgb2(byte[] bt)
        {
            int b;
            for (int i = 0; i < bt.Length; i++)
            {
                b = bt[i];
                b -= up;
                if (b < 0) b += 256;
                bt[i] = (byte)b;
            }
            return bt;
        }
        private static byte[] read_bin_file(string file_name)
        {
            if (!File.Exists(file_name)) return null;

            FileInfo f_obj = new FileInfo(file_name);
            long iLen = f_obj.Length;

            byte[] bt = new byte[iLen];
            FileStream fs = new FileStream(file_name, FileMode.Open,
              FileAccess.Read);
            int i;
            // Bytes fill the array from its end backwards, so the first file byte lands last,
            // undoing the reversed write.
            while ((i = fs.ReadByte()) != -1)
            {
                bt[--iLen] = (byte)i;
            }
            fs.Close();

            return bt;
        }
        private static void write_bin_file(string file_name, byte[] bt)
        {
            // FileMode.Create replaces any existing file; bytes go out last to first.
            FileStream fs = new FileStream(file_name, FileMode.Create);
            for (int i = bt.Length - 1; i >= 0; i--)
            {
                fs.WriteByte(bt[i]);
            }
            fs.Close();
        }
    }
}
