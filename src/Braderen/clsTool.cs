/*
 * Static helpers that set up and fill the Windows Forms list controls showing diary entries and
 * link lists.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Drawing;

namespace Braderen {
  /// <summary>
  /// クラス
  /// </summary>
  public class clsTool {
    /// <summary>
    /// 一覧のカラム表示を変更。
    /// ・BeginUpdate
    /// ・EndUpdate
    /// を挟み実行してください
    /// </summary>
    /// <param name="listView1">一覧</param>
    public static void initList(ListView listView1, int size1, int size2, int size3) {
      listView1.View = View.Details;
      listView1.AllowColumnReorder = true;
      listView1.GridLines = true;
      listView1.Sorting = SortOrder.Descending;
      listView1.Columns.Clear();
      // The first column is zero-width and holds the date-and-time text that the list sorts on in
      // descending order, while the visible columns show date, time and text.
      listView1.Columns.Add("Date", 0, HorizontalAlignment.Left);
      listView1.Columns.Add("日付", size1, HorizontalAlignment.Left);
      listView1.Columns.Add("時間", size2, HorizontalAlignment.Left);
      listView1.Columns.Add("日記", size3, HorizontalAlignment.Left);
    }
    /// <summary>
    /// 一覧のカラム表示を変更。
    /// </summary>
    /// <param name="listView1">一覧</param>
    public static void initList2(ListView listView1, int size1, int size2, int size3) {
      listView1.View = View.Details;
      listView1.AllowColumnReorder = true;
      listView1.GridLines = true;
      listView1.Sorting = SortOrder.Descending;
      listView1.Columns.Clear();
      // As in initList, the first column is hidden at zero width.
      listView1.Columns.Add("idx", 0, HorizontalAlignment.Left);
      listView1.Columns.Add("開始", size1, HorizontalAlignment.Left);
      listView1.Columns.Add("終了", size2, HorizontalAlignment.Left);
      listView1.Columns.Add("期間名", size3, HorizontalAlignment.Left);
    }
    /// <summary>
    /// 一覧を表示を変更
    /// </summary>
    /// <param name="listView1">一覧</param>
    /// <param name="data_list">値の配列</param>
    public static void setList2(ListView listView1, ArrayList data_list, MonthCalendar monthCalendar1, string filterO, string filterX, bool isImg) {
      listView1.BeginUpdate();
      // There is one slot per input entry; with isImg, skipped entries leave null slots, which are
      // counted in cnt and squeezed out below.
      ListViewItem[] lvi = new ListViewItem[data_list.Count];
      string set_date = "";
      int cnt = 0;
      for (int i = 0; i < data_list.Count; i++) {
        string set_str = (string)data_list[i];
        // tmp[4] serves as the entry type flag: only 1 counts as an image for isImg, 2 and 3 get
        // the rank handling, and 1 and 3 are shown in blue.
        string[] tmp = util.getDTDT(set_str);
        if (isImg) {
          if (!tmp[4].Equals("1")) {
            cnt++;
            continue;
          }
        }
        lvi[i] = new ListViewItem(tmp[0] + " " + tmp[2]);
        // The date is shown only on the first of consecutive entries with the same date, and each
        // distinct date is bolded in the calendar when one is given.
        if (set_date.Equals(tmp[0]))lvi[i].SubItems.Add("");
        else {
          DateTime dt = DateTime.ParseExact(tmp[0], "yyyy/MM/dd", null);
          if (monthCalendar1 != null) monthCalendar1.AddBoldedDate(dt);
          lvi[i].SubItems.Add(tmp[0] + tmp[1]);//00、№付
          set_date = tmp[0];
        }
        lvi[i].SubItems.Add(tmp[2]);//時刻
        if (tmp[4].Equals("2") || tmp[4].Equals("3")) {
          // For flags 2 and 3, the first six characters of tmp[3] are skipped and tmp[5] fills the
          // last column; other flags get "00" there.
          lvi[i].SubItems.Add(tmp[3].Substring(6));
          lvi[i].SubItems.Add(tmp[5]);
        }
        else {
          lvi[i].SubItems.Add(tmp[3]);
          lvi[i].SubItems.Add("00");
        }
        if (tmp[4].Equals("1") || tmp[4].Equals("3"))lvi[i].ForeColor = Color.Blue;
      }
      if (isImg) {
        // lvi.Length - cnt equals the number of filled slots, so the copy leaves no nulls.
        ListViewItem[] lvi2 = new ListViewItem[lvi.Length - cnt];
        int cnt2 = 0;
        for (int i = 0; i < lvi.Length; i++) {
          if (lvi[i] == null)continue;
          lvi2[cnt2++] = lvi[i];
        }
        lvi = lvi2;
      }
      listView1.Items.Clear();
      listView1.Items.AddRange(lvi);
      listView1.EndUpdate();
    }
    public static void clsLList(ListBox listBox1, clsLink clsL, string dateText) {
      listBox1.Items.Clear();
      // The fixed 編集 item always sits at index 0, ahead of the links for dateText.
      listBox1.Items.Add("編集");
      string[] arrLink = clsL.getStr(dateText);
      for (int i = 0; i < arrLink.Length; i++) {
        listBox1.Items.Add(arrLink[i]);
      }
    }
  }
}
