/*
 * Loads application settings from Braderen.ini under util.GetAppPath(), read as Shift_JIS into
 * aryData, into public fields; end writes them back. Values are positional. The constructor walks
 * index i through aryData and falls back to a default for each position the file lacks. end
 * appends the values in the same order, so a new setting must take the same position in both.
 * pop3Pass and strHanko pass through reversible split-and-sum encodings on the way in and out.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Windows.Forms;
namespace Braderen
{
	/// <summary>
	/// clsIni の概要の説明です。
	/// </summary>
	public class clsIni
	{
		/// <summary>
		/// Holds the raw setting values by position; util.read fills it, and end rebuilds it.
		/// </summary>
		private ArrayList aryData=new ArrayList();
		private string file=Path.Combine(util.GetAppPath(),"Braderen.ini");
		public int Day;
		public int Time;
		public int Nikki;
		public int Data;
		public Boolean isDetail=false;
		public int Width;
		public int Height;
		public int FHeight;
		public int FWidth;
		public int FHeight2;
		public int FWidth2;
		public int spWidth3;
		public int imgX2;
		public int imgY2;
		public int YearCnt;
		public int DT_From;
		public int DT_To;
		public int[] w_0=new int[7];
		public string pop3Server;
		public string pop3User;
		public string pop3Pass;
		public string pop3Title;
		public string htmlTitle;
		public string htmlBack;
		public int sortMessage;
		public int NOSAVE_FROM;
		public int NOSAVE_PERIOD=0;
		public int NOSAVE_TO;
		public int FX;
		public int FY;
		public int spWidth;
		public int spWidth2;
		public string strHanko;
		public ArrayList aryHanko=new ArrayList();
		public string strHanko2;
		public string strHanko3;
		public string strTool;
		public string strColor;
		public int imgX;
		public int imgY;
		public string strImport;
		public string nowdt;
		
		public int RHeight;
		public int RWidth;
		public int RX;
		public int RY;

		public string datapath;
		public string anotherPath;

		public string txtImpFileName;

		public clsIni(){
			// getInt and getStr return the given default for any index past the data's end, so a
			// short or missing file still loads.
			util.read(aryData,file,System.Text.Encoding.GetEncoding("Shift_JIS"));
			int i=0;
			Day=getInt(i++,72);
			Time=getInt(i++,55);
			Data=getInt(i++,85);
			Height=getInt(i++,80);
			Width=getInt(i++,80);
			FHeight=getInt(i++,0);
			FWidth=getInt(i++,0);
			YearCnt=getInt(i++,0);
			DT_From=getInt(i++,0);
			DT_To=getInt(i++,23);
			w_0[0]=getInt(i++,0);
			w_0[1]=getInt(i++,0);
			w_0[2]=getInt(i++,0);
			w_0[3]=getInt(i++,0);
			w_0[4]=getInt(i++,0);
			w_0[5]=getInt(i++,0);
			w_0[6]=getInt(i++,0);
			pop3Server=getStr(i++,"");
			pop3User=getStr(i++,"");
			pop3Pass=loadPass(getStr(i++,""));
			pop3Title=getStr(i++,"");
			FX=getInt(i++,800);
			FY=getInt(i++,600);
			spWidth = getInt(i++,232);
			sortMessage = getInt(i++,0);
			htmlTitle = getStr(i++,"");
			htmlBack = getStr(i++,"");
			strHanko = loadPass2(getStr(i++,""));
			// strHanko holds tab-separated entries. Blank entries are skipped, and kept entries
			// are stored untrimmed.
			string[] s=strHanko.Split("\t".ToCharArray());
			for(int ii=0;ii<s.Length;ii++){
				if(s[ii].Trim().Length > 0){
					aryHanko.Add(s[ii]);
				}
			}
			// These two are loaded here, but end saves empty strings at their positions.
			strHanko2 = loadPass2(getStr(i++,""));
			strHanko3 = loadPass2(getStr(i++,""));
			strTool=getStr(i++,"mspaint");
			strColor=getStr(i++,"White");
			imgX=getInt(i++,600);
			imgY=getInt(i++,400);
			spWidth2 = getInt(i++,97);
			strImport = getStr(i++,util.GetAppPath("import"));
			FWidth2=getInt(i++,0);
			FHeight2=getInt(i++,0);
			spWidth3 = getInt(i++,0);
			imgX2 = getInt(i++,300);
			imgY2 = getInt(i++,400);
			nowdt = getStr(i++,"");
			Nikki = getInt(i++,200);
			RHeight=getInt(i++,0);
			RWidth=getInt(i++,0);
			RX=getInt(i++,0);
			RY=getInt(i++,0);
			anotherPath = getStr(i++,"");
			txtImpFileName = getStr(i++,"");

		}
		public void end(){
			aryData.Clear();
			aryData.Add(Day.ToString());
			aryData.Add(Time.ToString());
			aryData.Add(Data.ToString());
			aryData.Add(Height.ToString());
			aryData.Add(Width.ToString());
			aryData.Add(FHeight.ToString());
			aryData.Add(FWidth.ToString());
			aryData.Add(YearCnt.ToString());
			aryData.Add(DT_From.ToString());
			aryData.Add(DT_To.ToString());
			
			aryData.Add(w_0[0].ToString());
			aryData.Add(w_0[1].ToString());
			aryData.Add(w_0[2].ToString());
			aryData.Add(w_0[3].ToString());
			aryData.Add(w_0[4].ToString());
			aryData.Add(w_0[5].ToString());
			aryData.Add(w_0[6].ToString());
			aryData.Add(pop3Server);
			aryData.Add(pop3User);
			aryData.Add(savePass(pop3Pass));
			aryData.Add(pop3Title);
			aryData.Add(FX.ToString());
			aryData.Add(FY.ToString());
			aryData.Add(spWidth.ToString());
			aryData.Add(sortMessage.ToString());
			aryData.Add(htmlTitle);
			aryData.Add(htmlBack);
			// Rebuilds strHanko from aryHanko with a tab after every entry, including the last. On
			// the next load, the constructor's split yields a trailing empty piece, which it
			// skips.
			strHanko="";
			for(int i=0;i<aryHanko.Count;i++){
				strHanko = strHanko + aryHanko[i].ToString() + "\t";
			}
			aryData.Add(savePass2(strHanko));
			// These hold the positions of strHanko2 and strHanko3 so that later indexes stay
			// aligned.
			aryData.Add("");
			aryData.Add("");
			aryData.Add(strTool);
			aryData.Add(strColor);
			aryData.Add(imgX.ToString());
			aryData.Add(imgY.ToString());
			aryData.Add(spWidth2.ToString());
			aryData.Add(strImport);
			aryData.Add(FWidth2.ToString());
			aryData.Add(FHeight2.ToString());
			aryData.Add(spWidth3.ToString());
			aryData.Add(imgX2.ToString());
			aryData.Add(imgY2.ToString());
			// The saved value is always the current day as yyyyMMdd, whatever nowdt held.
			if(!DateTime.Now.ToString("yyyyMMdd").Equals(nowdt)){
				nowdt=DateTime.Now.ToString("yyyyMMdd");
			}
			aryData.Add(nowdt);
			aryData.Add(Nikki.ToString());
			aryData.Add(RHeight.ToString());
			aryData.Add(RWidth.ToString());
			aryData.Add(RX.ToString());
			aryData.Add(RY.ToString());
			aryData.Add(anotherPath);
			aryData.Add(txtImpFileName);
			util.write(file,aryData);
		}
		/// <summary>
		/// A stored value that is not an integer makes Int32.Parse throw, and the constructor
		/// fails.
		/// </summary>
		private int getInt(int cnt,int ret){
			if(cnt < aryData.Count){
				return Int32.Parse((string)aryData[cnt]);
			}else{
				return ret;
			}
		}
		/// <summary>
		/// Splits each character code c into k = c / 2 and c - k, giving two characters per input:
		/// 'A' (65) becomes 32 and 33. loadPass sums each pair back: 32 + 33 = 65.
		/// </summary>
		private string savePass(string str){
			char[] ch = str.ToCharArray();
			char[] ch1 = new char[ch.Length * 2];
			int[] i=new int[ch.Length];
			for(int j=0;j<ch.Length;j++){
				int k=(ch[j] / 2);
				int l=ch[j] - k;
				ch1[j*2]=(char)k;
				ch1[j*2 + 1] = (char)l;
			}
			return new String(ch1);
		}
		/// <summary>
		/// Integer division drops a final unpaired character, and an empty string gives an empty
		/// result.
		/// </summary>
		private string loadPass(string str){
			char[] ch = str.ToCharArray();
			char[] ch1 = new char[ch.Length / 2];
			int[] i=new int[ch.Length];
			for(int j=0;j<ch1.Length;j++){
				ch1[j] = (char) ( ch[j*2] + ch[j*2 + 1]);
			}
			return new String(ch1);
		}
		/// <summary>
		/// Applies the same halving as savePass to the UTF-8 bytes of str: 'h' (104) becomes 52 and
		/// 52. The resulting bytes are decoded as UTF-8 again so they can be stored as text.
		/// </summary>
		private string savePass2(string str){
			byte[] ch = Encoding.UTF8.GetBytes (str);
			byte[] ch1 = new byte[ch.Length * 2];
			int[] i=new int[ch.Length];
			for(int j=0;j<ch.Length;j++){
				int k=(ch[j] / 2);
				int l=ch[j] - k;
				ch1[j*2]=(byte)k;
				ch1[j*2 + 1] = (byte)l;
			}
			return Encoding.UTF8.GetString (ch1);
		}
		/// <summary>
		/// Sums byte pairs of the UTF-8 form back into single bytes before decoding them.
		/// </summary>
		private string loadPass2(string str){
			byte[] ch = Encoding.UTF8.GetBytes (str);
			byte[] ch1 = new byte[ch.Length / 2];
			int[] i=new int[ch.Length];
			for(int j=0;j<ch1.Length;j++){
				ch1[j] = (byte) ( ch[j*2] + ch[j*2 + 1]);
			}
			return Encoding.UTF8.GetString (ch1);
		}


		
		/// <summary>
		/// Returns the stored text at position cnt, or ret when the file had fewer entries.
		/// </summary>
		private string getStr(int cnt,string ret){
			if(cnt  < aryData.Count){
				return (string)aryData[cnt];
			}else{
				return ret;				
			}
		}
	}
}
