/*
 * Saves and loads a list of strings as one binary file whose first record is the password text.
 * Each record is a 4-byte BitConverter length followed by UTF-16 bytes. Write shifts every byte
 * down by up and writes the buffer in reverse order. read reverses the order back while loading
 * and then shifts every byte up again, so the two undo each other.
 */
using System;
using System.IO; 

using System.Collections;
using System.Text;

namespace Braderen
{
	public class clsFile
	{
		private static Encoding enc = Encoding.Unicode;
		public static void Write(string fName, string psword, ArrayList ary)
		{
			// The first pass adds 4 length bytes plus the encoded size for each string, so the
			// buffer is allocated once.
			int allSize = 4;
			allSize += enc.GetByteCount(psword);
			for (int i = 0; i < ary.Count; i++)
			{
				string str = (string)ary[i];
				allSize += 4;
				allSize += enc.GetByteCount(str);
			}

			byte[] bb1 = new byte[allSize];
			allSize = 0;
			int iii = enc.GetByteCount(psword);
			byte[] bb2 = BitConverter.GetBytes(iii);
			Array.Copy(bb2, 0, bb1, allSize, 4);
			allSize += 4;
			bb2 = enc.GetBytes(psword);
			Array.Copy(bb2, 0, bb1, allSize, iii);
			allSize += iii;
			for (int i = 0; i < ary.Count; i++)
			{
				string str = (string)ary[i];
				iii = enc.GetByteCount(str);
				bb2 = BitConverter.GetBytes(iii);
				Array.Copy(bb2, 0, bb1, allSize, 4);
				allSize += 4;
				bb2 = enc.GetBytes(str);
				Array.Copy(bb2, 0, bb1, allSize, iii);
				allSize += iii;
			}
			bb1 = chgb2(bb1);
			write_bin_file(fName, bb1);
		}

		public static ArrayList read(string file, out string password)
		{
			password = null;
			ArrayList ary = new ArrayList();
			byte[] bb1 = read_bin_file(file);
			// A missing file gives null rather than an empty list, while an empty file gives an
			// empty list and a null password.
			if (bb1 == null) return null;
			bb1 = chgb1(bb1);
			int start = 0;
			while (bb1.Length > start)
			{
				int iii = BitConverter.ToInt32(bb1, start);
				start += 4;
				string wkStr = enc.GetString(bb1, start, iii);
				start += iii;

				// The first record read is taken as the password, and every later record goes into
				// the list.
				if (password == null)
				{
					password = wkStr;
					continue;
				}
				try
				{
					ary.Add(wkStr);
				}
				catch (Exception e)
				{
					e.ToString();
				}
			}
			return ary;
		}


		const int up = 10;
		private static byte[] chgb1(byte[] bt)
		{
			for (int i = 0; i < bt.Length; i++)
			{
				int ii = bt[i];
				ii += up;
				// Wraps modulo 256: a stored 249 becomes 259 and then 3, undoing chgb2's 3 - 10 +
				// 256.
				if (ii > 255) ii -= 256;
				bt[i] = (byte)ii;
			}
			return bt;
		}
		private static byte[] chgb2(byte[] bt)
		{
			for (int i = 0; i < bt.Length; i++)
			{
				int ii = bt[i];
				ii -= up;
				if (ii < 0) ii += 256;
				bt[i] = (byte)ii;
			}
			return bt;
		}

		private static byte[] read_bin_file(string file_name)
		{
			if (!File.Exists(file_name)) return null;
			System.IO.FileInfo fi = new System.IO.FileInfo(file_name);
			long sz = fi.Length;
			byte[] bt = new byte[sz];
			System.IO.FileStream fs =
				new System.IO.FileStream(file_name,
				System.IO.FileMode.Open,
				System.IO.FileAccess.Read);
			int h;
			while ((h = fs.ReadByte()) != -1) bt[--sz] = (byte)h;
			fs.Close();
			return bt;
		}

		private static void write_bin_file(string file_name, byte[] bt)
		{
			System.IO.FileStream fs2 =
				new System.IO.FileStream(file_name,
				System.IO.FileMode.Create);
			for (int i = bt.Length - 1 ; i >= 0; i--)
			{
				fs2.WriteByte(bt[i]);
			}
			fs2.Close();
		}
	}
}
