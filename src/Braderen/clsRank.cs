/*
 * Keeps named folders of diary dates, where a date's position in its folder's list is its rank;
 * files are read and written through clsFile with the password held in pawd. rank.dt holds one
 * line per folder: a six-digit key, four more characters, then the name from character 10. valueR
 * mirrors the names at the same indexes, and each key's dates sit in <key>.dt, loaded on demand
 * into hsdata. Edits only mark state, hssave for changed folder lists and saveR for rank.dt, and
 * nothing is written until end.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Collections;
using Microsoft.VisualBasic;

namespace Braderen {
  /// <summary>
  /// クラス
  /// </summary>
  public class clsRank {
    clsIni clsI = null;
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public clsRank(clsIni c) {
      clsI = c;
    }
    /// <summary>
    /// rank.dt 
    /// </summary>
    public ArrayList valueR = new ArrayList();
    /// <summary>
    /// rank.dt 
    /// </summary>
    private ArrayList fileR = new ArrayList();
    /// <summary>
    /// rank.dt のセーブ
    /// </summary>
    private bool saveR = false;
    /// <summary>
    /// パスワード
    /// </summary>
    private string pawd = null;
    private int max = 0;
    /// <summary>
    /// Key of the folder where getRank last found the date; setRank and delete(dt) act on it, so
    /// they belong after a getRank for the same diary.
    /// </summary>
    private string beforeXX = null;
    private string beforeList = null;
    public void setpass(string pass) {
      pawd = pass;
    }
    public void chgpass(string newpass, string oldpass) {
      // All folder lists are loaded while pawd still holds the old password; only after that is
      // pawd switched, so end rewrites every file with the new one.
      read(oldpass);
      for (int i = 0; i < fileR.Count; i++) {
        string key = fileR[i].ToString().Substring(0, 6);
        if (!hsdata.Contains(key))
          hsdata.Add(key, readfile(key));
        hssave[key] = 1;
      }
      pawd = newpass;
      saveR = true;
      end();
      fileR.Clear();
      valueR.Clear();
      hsdata.Clear();
    }
    private Hashtable hsdata = new Hashtable();
    /// <summary>
    /// 日記のランクの取得
    /// </summary>
    /// <param name="dt">日付</param>
    /// <param name="newstr">フォルダ番号</param>
    /// <param name="ret">フォルダ名</param>
    /// <returns>順位</returns>
    public int getRank(string dt, string newstr, ref string ret) {
      if (newstr.Length == 0) {
        ret = "";
        return 1;
      }
      util.delSlash(ref dt);
      if (!hsdata.Contains(newstr)) {
        hsdata.Add(newstr, readfile(newstr));
      }
      for (int i = 0; i < fileR.Count; i++) {
        if (fileR[i].ToString().StartsWith(newstr)) {
          ret = fileR[i].ToString().Substring(10);
          break;
        }
      }
      ArrayList al = (ArrayList)hsdata[newstr];
      // The rank is the 1-based position: in [a, b, c], b gives 2, and a missing date gives 4 with
      // beforeXX cleared.
      if (al.Contains(dt)) {
        beforeXX = newstr;
        return al.IndexOf(dt) + 1;
      }
      beforeXX = null;
      return al.Count + 1;
    }
    public ArrayList getRankList(string text) {
      if (valueR.Contains(text)) {
        string key = fileR[valueR.IndexOf(text)].ToString().Substring(0, 6);
        if (!hsdata.Contains(key)) {
          hsdata.Add(key, readfile(key));
        }
        ArrayList[] temp = new ArrayList[2];
        temp[0] = new ArrayList();
        temp[1] = (ArrayList)hsdata[key];
        // Copies the list without repeats, keeping first occurrences, so ranks keep their order
        // and chgRank moves a unique element.
        for (int i = 0; i < temp[1].Count; i++) {
          if (!temp[0].Contains(temp[1][i]))
            temp[0].Add(temp[1][i]);
        }
        hsdata[key] = temp[0];
        beforeList = key;
        return temp[0];
      }
      return null;
    }
    public int chgRank(int crnt, int pls) {
      // Moves the entry at crnt by pls places in the folder that getRankList last returned: crnt 2
      // with pls -1 moves it to 1 and returns 1; a target outside the list changes nothing and
      // gives -1.
      int x = crnt + pls;
      ArrayList al = (ArrayList)hsdata[beforeList];
      if (0 <= x && x < al.Count) {
        object o = al[crnt];
        al.Remove(o);
        al.Insert(x, o);
        hsdata[beforeList] = al;
        hssave[beforeList] = 1;
        return x;
      }
      return -1;
    }
    public void delete(string dt) {
      if (beforeXX != null && hsdata.ContainsKey(beforeXX)) {
        util.delSlash(ref dt);
        ArrayList al = (ArrayList)hsdata[beforeXX];
        if (al.Contains(dt)) {
          al.Remove(dt);
          hssave[beforeXX] = 1;
        }
      }
    }
    public void delete(string text, string dt) {
      if (valueR.Contains(text)) {
        string key = fileR[valueR.IndexOf(text)].ToString().Substring(0, 6);
        if (key != null && hsdata.ContainsKey(key)) {
          util.delSlash(ref dt);
          ArrayList al = (ArrayList)hsdata[key];
          if (al.Contains(dt)) {
            al.Remove(dt);
            hssave[key] = 1;
          }
        }
      }
    }
    /// <summary>
    /// フォルダの削除
    /// </summary>
    /// <param name="text">フォルダ</param>
    public void deleteFile(string text) {
      if (valueR.Contains(text)) {
        int i = valueR.IndexOf(text);
        // fileR and valueR share indexes, so both drop the same position; the folder's .dt file is
        // left in place.
        fileR.RemoveAt(i);
        valueR.RemoveAt(i);
        saveR = true;
      }
    }
    private Hashtable hssave = new Hashtable();
    /// <summary>
    /// 日記のランクの変更
    /// </summary>
    /// <param name="dt">日記</param>
    /// <param name="newint">順番</param>
    /// <param name="text">フォルダ名</param>
    /// <returns>フォルダ</returns>
    public string setRank(string dt, int newint, string text) {
      util.delSlash(ref dt);
      // newint arrives 1-based; 0 or below lands at the top, and a position past the end appends.
      newint--;
      if (newint < 0)newint = 0;
      if (beforeXX != null && hsdata.ContainsKey(beforeXX)) {
        ArrayList al = (ArrayList)hsdata[beforeXX];
        if (al.Contains(dt)) {
          al.Remove(dt);
        }
        hssave[beforeXX] = 1;
      }
      // An empty folder name only takes the diary out of its old folder.
      if (text == null || text.Trim().Length == 0) {
        return "";
      }
      if (valueR.Contains(text)) {
        string key = fileR[valueR.IndexOf(text)].ToString().Substring(0, 6);
        hssave[key] = 1;
        if (!hsdata.Contains(key)) hsdata.Add(key, readfile(key));
        ArrayList al1 = (ArrayList)hsdata[key];
        if (al1.Count > newint)al1.Insert(newint, dt);
        else al1.Add(dt);
        return key;
      }

      // An unknown name makes a new folder: with max 6, the key is 000007 and its index line is
      // 0000070000 followed by the name.
      max++;
      fileR.Add(max.ToString("000000") + "0000" + text);
      valueR.Add(text);
      ArrayList al2 = new ArrayList();
      al2.Add(dt);
      hsdata[max.ToString("000000")] = al2;
      hssave[max.ToString("000000")] = 1;
      saveR = true;
      return max.ToString("000000");
    }
    public ArrayList readfile(string str) {
      ArrayList data_list = clsFile.read(Path.Combine(util.GetAppPath("rank"), str + ".dt"), ref pawd);
      if (data_list == null) return new ArrayList();
      return data_list;
    }
    /// <summary>
    /// データ保管
    /// </summary>
    public void end() {
      if (saveR) {
        clsFile.Write(Path.Combine(util.GetAppPath("rank"), "rank.dt"), pawd, fileR, false);
        saveR = false;
      }
      foreach (string key in hsdata.Keys) {
        if (hssave.ContainsKey(key)) {
          clsFile.Write(Path.Combine(util.GetAppPath("rank"), key + ".dt"), pawd, (ArrayList)hsdata[key], false);
        }
      }
    }
    public void read(string inp) {//ランク情報
      if (fileR != null)fileR.Clear();
      fileR = clsFile.read(Path.Combine(util.GetAppPath("rank"), "rank.dt"), ref pawd);
      if (fileR == null) {
        fileR = new ArrayList();
        pawd = inp;
      }
      else if (!pawd.Equals(inp)) {
        fileR.Clear();
        pawd = inp;
      }
      else {
        for (int i = 0; i < fileR.Count; i++) {
          valueR.Add(fileR[i].ToString().Substring(10));
          int j = int.Parse(fileR[i].ToString().Substring(0, 6));
          if (max < j)max = j;
        }
      }
    }
  }
}
