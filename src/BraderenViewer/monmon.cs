using System;
using System.Collections;
using System.IO;

namespace BraderenViewer
{
	/// <summary>
	/// メモのクラス
	/// </summary>
	public class monmon
	{
		public ArrayList ary_dat;
		public ArrayList ary_dt_calendar;
		public string name;
		/// <summary>
		/// status
		///   0:未読込
		///   1:読込済
		///   2:書込可能
		/// </summary>
		public int states;

		public monmon(string str)
		{
			// The first six chars (yyyyMM) name the monthly .dat and .dt files, so str must hold
			// at least six.
			name = str.Substring(0,6);
			states = 0;
			ary_dat = null;
			ary_dt_calendar = null;
		}

		/// <summary>
		/// 暗号を取り出す
		/// </summary>
		/// <param name="str">メモファイル</param>
		/// <returns>暗号</returns>
		public string getPassword(string str){
			string pass = null;
			// Also replaces ary_dat with whatever this read returns, without touching states.
			ary_dat = clsFile.read(Path.Combine(str, name + ".dat"),ref pass);
			return pass;
		}

		/// <summary>
		/// ファイルの読込
		/// </summary>
		/// <param name="str">メモファイル</param>
		/// <param name="pawd">暗号</param>
		public void read(string str,string pawd){
			// Loads only once; later calls keep the cached lines even if a different password is
			// passed.
			if(states == 0){
				states =1;
				ary_dat = clsFile.read(Path.Combine(str, name + ".dat"), ref pawd);
			}
		}

		/// <summary>
		/// 暗号の変更
		/// </summary>
		/// <param name="str">メモファイル</param>
		/// <param name="newpass">新規暗号</param>
		/// <param name="oldpass">旧暗号</param>
		public void chgpass(string str,string newpass,string oldpass){
			string pass = null;
			ary_dat = clsFile.read(Path.Combine(str,name + ".dat"),ref pass);
			// Throws if the file yields no password. States is raised to 2 only for the rewrite,
			// since write does nothing otherwise, and is reset to 0 so the next read reloads.
			if(pass.Equals(oldpass)){
				states =2;
				write(str,newpass);
				states = 0;
			}
		}


		/// <summary>
		/// .dtの読込
		/// </summary>
		/// <param name="str">ファイルの格納ディレクトリ</param>
		/// <param name="pawd">パスワード</param>
		public void read_dt(string str,string pawd){
			if(ary_dt_calendar is null){
				ary_dt_calendar = clsFile.read(Path.Combine(str,name + ".dt"),ref pawd);
			}
		}

		/// <summary>
		/// 書込
		/// </summary>
		/// <param name="str">保存先ディレクトリ</param>
		/// <param name="pawd">暗号</param>
		public void write(string str,string pawd){
			// The .dt index is rebuilt from the .dat lines: chars 1..8 of each line (the yyyyMMdd
			// after the kind prefix) are kept once each, in first-seen order.
			if(states == 2){
				clsFile.Write(Path.Combine(str,name +".dat"),pawd,ary_dat,true);
				ArrayList ary = new ArrayList();
				for(int i=0;i<ary_dat.Count;i++){
					string dt = ((string)ary_dat[i]).Substring(1,8);
					if(!ary.Contains(dt)){
						ary.Add(dt);
					}
				}
				clsFile.Write(Path.Combine(str,name +".dt"),pawd,ary,true);
			}
		}
	}
}
