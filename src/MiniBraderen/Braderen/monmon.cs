/*
 * Holds one month's records, named by the first six characters it is given. It loads and saves
 * them as name.dat, plus a name.dt file of distinct day keys, inside the folder passed in. states
 * gates both directions: read loads only at 0 and write saves only at 2.
 */
using System;
using System.Collections; 
using System.IO; 

namespace Braderen
{
	public class monmon
	{
		public ArrayList ary, arywk;
		public string name;
		public int states;//0:No Read　1:Read 2:Update
		public monmon(string str)
		{
			name = str.Substring(0, 6);
			states = 0;
			ary = null;
			arywk = null; 
		}
		public string getPassword(string str)
		{
			string pawd = null;
			ary = clsFile.read(Path.Combine(str, name + ".dat"), out pawd); 
			return pawd;
		}
		public void read(string str)
		{
			if (states == 0)
			{
				states = 1;
				string pawd = null;
				ary = clsFile.read(Path.Combine(str, name + ".dat"), out pawd);
			}
		}
		public void read2(string str)
		{
			if (arywk == null)
			{
				string pawd = null;
				arywk = clsFile.read(Path.Combine(str, name + ".dt"), out pawd);
			}
		}

		public void write(string str, string pawd)
		{
			if (states == 2)
			{
				// yyyyMM.dat -> data/
				clsFile.Write(Path.Combine(str, name + ".dat"), pawd, ary);
				ArrayList ary2 = new ArrayList();
				for (int i = 0; i < ary.Count; i++)
				{
					// Characters 1 to 8 after the flag are the yyyyMMdd part of each record's
					// stamp.
					string kk = ((string)ary[i]).Substring(1, 8);
					if (!ary2.Contains(kk))
					{
						ary2.Add(kk);
					}
				}
				clsFile.Write(Path.Combine(str, name + ".dt"), pawd, ary2);
			}
		}
	}
}
