/*
 * Holds diary entries grouped by month in a shared list, and serves lookups, edits and filtered
 * listings over them. Each entry is a string: a one-character type flag, then a 14-digit
 * yyyyMMddHHmmss stamp, then the text. Flags 2 and 3 put a six-character rank field before the
 * text, and flags 1 and 3 mark image entries. Every lookup goes through getInt for the month slot
 * and entry index. setData and Delete set a changed month's states to 2, and months that setData
 * creates are also kept in newList for getNew.
 */
using System;
using System.Collections;

namespace Braderen {
  /// <summary>
  /// クラス
  /// </summary>
  public class Data {
    /// <summary>
    /// メインデータ
    /// </summary>
    private ArrayList mainList = null;
    /// <summary>
    /// 日付が変わった時のデータの修正用
    /// </summary>
    private ArrayList newList = new ArrayList();
    private clsIni clsI = null;
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="ary">メインのデータ群</param>
    /// <param name="ci">設定情報</param>
    public Data(ArrayList ary, clsIni ci) {
      clsI = ci;
      mainList = ary;
      newList.Clear();
    }
    public ArrayList getNew() {
      return newList;
    }
    /// <summary>
    /// インデックスから日記を抽出
    /// </summary>
    /// <param name="inDt">日付文字列</param>
    /// <returns>日記内容</returns>
    public string getData(string inDt, out bool isImage) {
      int idx;
      int hg = getInt(ref inDt, out idx);
      isImage = false;
      if (hg == -1) {
        return "データがありません";
      }
      monmon oMon = (monmon)mainList[idx];
      string str = (string)oMon.ary_dat[hg];
      if (str[0] == '1' || str[0] == '3') {
        isImage = true;
      }
      // Flags 0 and 1 have the text right after the stamp, at offset 15; flags 2 and 3 carry the
      // rank first, so their text starts at 21.
      if (str.StartsWith("0") || str.StartsWith("1")) {
        return str.Substring(15);
      }
      return str.Substring(21);
    }
    /// <summary>
    /// インデックスからランクを抽出
    /// </summary>
    /// <param name="inDt">日付文字列</param>
    /// <returns>ランク</returns>
    public string getRank(string inDt) {
      int idx;
      int hg = getInt(ref inDt, out idx);
      if (hg == -1) {
        return "データがありません";
      }
      monmon oMon = (monmon)mainList[idx];
      string str = (string)oMon.ary_dat[hg];
      if (str.StartsWith("0") || str.StartsWith("1")) {
        return "";
      }
      return str.Substring(15, 6);
    }
    /// <summary>
    /// With OX true, gives 1 only when every space-separated word of filter occurs in str; with OX
    /// false, gives 1 as soon as any nonempty word occurs; otherwise gives -1. For example, filter
    /// "cat dog" on "cat" gives -1 with OX true and 1 with OX false.
    /// </summary>
    public int checkStr(string str, string filter, bool OX) {
      filter = filter.Trim();
      string[] strs = filter.Split(" ".ToCharArray());
      foreach (string s in strs) {
        if (s.Length > 0 && str.Contains(s)) {
          if (!OX) return 1;
        }
        else {
          if (OX) return -1;
        }
      }
      if (OX) return 1; else return -1;
    }
    /// <summary>
    /// フィルタチェック
    /// </summary>
    public ArrayList getList(string date, string filterO, string filterX, string filterP) {
      ArrayList dataISB = new ArrayList();
      long from = 0, to = 0;
      // YearCnt 100 keeps only the Sunday-to-Saturday week of date: for a Wednesday, DayOfWeek is
      // 3, so from is three days earlier and to is three days later.
      if (clsI.YearCnt == 100) {
        DateTime dt1 = DateTime.ParseExact(date, "yyyyMMdd", null);
        string date2 = dt1.AddDays(-(int)dt1.DayOfWeek).ToString("yyyyMMdd");
        from = long.Parse(date2);
        date2 = dt1.AddDays(6 - (int)dt1.DayOfWeek).ToString("yyyyMMdd");
        to = long.Parse(date2);
      }
      for (int i = 0; i < mainList.Count; i++) {
        monmon oMon = (monmon)mainList[i];
        int iP = 0;
        try {
          // A nonnumeric filterP leaves iP at 0, which turns the rank filter off.
          iP = int.Parse(filterP);
        }
        catch { }
        for (int ii = 0; ii < oMon.ary_dat.Count; ii++) {
          string str = (string)oMon.ary_dat[ii];
          // Both filters empty keep every entry; an include filter alone matches as a whole phrase
          // or by all its words; an exclude filter alone drops entries holding the whole phrase;
          // with both, all include words must occur and no exclude word may.
          if ((filterO.Length == 0 && filterX.Length == 0) || (filterX.Length == 0 && str.IndexOf(filterO) >= 0) || (filterO.Length == 0 && str.IndexOf(filterX) < 0) || (checkStr(str, filterO, true) >= 0 && checkStr(str, filterX, false) < 0)) {
            if (iP != 0) {
              if (str.StartsWith("2") || str.StartsWith("3")) {
                // Only flags 2 and 3 pass, and only with a two-digit rank of at least iP: with iP
                // 3, rank 05 stays and rank 02 is dropped.
                if (iP > int.Parse(str.Substring(15, 2))) continue;
              }
              else continue;
            }
            if (clsI.YearCnt == 100) {
              long chk = long.Parse(str.Substring(1, 8));
              if (chk < from || to < chk)continue;
            }
            else if (clsI.YearCnt == 101) {
              if (str.Substring(1, 8) != date)continue;
            }
            if (clsI.NOSAVE_PERIOD != 0) {
              int chk = int.Parse(str.Substring(1, 8));
              if (chk < clsI.NOSAVE_FROM || clsI.NOSAVE_TO < chk) continue;
            }
            if (clsI.isDetail) {//時分秒らしい
              int iTime = int.Parse(str.Substring(9, 2));
              // If DT_From is above DT_To, the hour window wraps past midnight: From 22 and To 3
              // keep hours 23 and 1 but drop hour 10.
              if (clsI.DT_From <= clsI.DT_To) {
                if (clsI.DT_From > iTime || iTime > clsI.DT_To) continue;
              }
              else {
                if (clsI.DT_To < iTime && iTime < clsI.DT_From) continue;
              }
              string set_str = str.Substring(1, 4) + "/" + str.Substring(5, 2) + "/" + str.Substring(7, 2);
              DateTime dt = DateTime.ParseExact(set_str, "yyyy/MM/dd", null);
              if (clsI.w_0[(int)dt.DayOfWeek] != 0)continue;
            }
            dataISB.Add(str);
          }
        }
      }
      return dataISB;
    }
    /// <summary>
    /// 日記の削除
    /// </summary>
    /// <param name="inDt">日付文字列</param>

    public void Delete(string inDt) {
      int idx;
      int hg = getInt(ref inDt, out idx);
      if (hg != -1) {
        monmon oMon = (monmon)mainList[idx];
        oMon.ary_dat.Remove(oMon.ary_dat[hg]);
        oMon.states = 2;
      }
    }
    /// <summary>
    /// 日記の設定
    /// </summary>
    /// <param name="inDt">日付文字列</param>
    /// <param name="data">日記</param>
    /// <param name="ch">状態</param>

    public void setData(string inDt, string data, string ch) {
      int idx;
      int hg = getInt(ref inDt, out idx);
      monmon oMon = null;
      if (idx == -1) {//新規日
        oMon = new monmon(inDt);
        oMon.ary_dat = new ArrayList();
        oMon.states = 2;
        mainList.Add(oMon);
        newList.Add(oMon);
      }
      else {
        oMon = (monmon)mainList[idx];
        oMon.states = 2;
      }
      if (hg == -1) {
        oMon.ary_dat.Insert(0, ch + inDt + data);
      }
      else {
        oMon.ary_dat[hg] = ch + inDt + data;
      }
    }
    private int getInt(ref string inDt, out int retJ) {
      retJ = -1;
      // A 19-character "yyyy/MM/dd HH:mm:ss" value is cut to "yyyyMMddHHmmss"; because inDt is
      // ref, callers such as setData store that cut form.
      if (inDt.Length == 19) {
        inDt = inDt.Substring(0, 4) + inDt.Substring(5, 2) + inDt.Substring(8, 2) + inDt.Substring(11, 2) + inDt.Substring(14, 2) + inDt.Substring(17, 2);
      }
      for (int i = 0; i < mainList.Count; i++) {
        monmon oMon = (monmon)mainList[i];
        // retJ is set as soon as the yyyyMM month matches, even when no entry matches, so setData
        // can tell a missing entry (-1 with retJ set) from a missing month (both -1).
        if (oMon.name == inDt.Substring(0, 6)) {
          retJ = i;
          for (int ii = 0; ii < oMon.ary_dat.Count; ii++) {
            string str = (string)oMon.ary_dat[ii];
            if (str.IndexOf(inDt) == 1) {
              return ii;
            }
          }
          break;
        }
      }
      return -1;
    }
  }
}
