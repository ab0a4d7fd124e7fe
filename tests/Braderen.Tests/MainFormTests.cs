/*
 * Tests the main window end to end by calling its event handlers and setting its controls, then
 * checking the list, the text box and the month files. MainFormTests covers writing and deleting
 * entries, save prompts, ranges, calendar moves, sorting, filters, points, the show and text
 * views, and dropped images. MainFormToolTests covers the paint tool, stock phrases, import
 * folders, window settings kept across a restart, the single-start check and help. Most tests seed
 * entries, start the window with a password, act, stop it and then read a month file with the same
 * password.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Braderen;
using Xunit;

/// <summary>What the main window does, run through its handlers as a user's clicks run them.</summary>
public class MainFormTests
{
    static TextBox Text(MainForm m) { return Ui.Ctl<TextBox>(m, "textBox1"); }

    static string Records(string month)
    {
        // Joins one month's records with |, so a test can compare the whole month or search inside
        // it.
        return string.Join("|", Ui.Read("data/" + month + ".dat", "pw").ToArray());
    }

    static ArrayList Keys(MainForm m)
    {
        ArrayList keys = new ArrayList();
        // Item texts are entry keys, in the order the list shows them.
        foreach (ListViewItem item in m.listView1.Items) keys.Add(item.Text);
        return keys;
    }

    static void Pick(MainForm m, DateTime day)
    {
        // SetDate moves the calendar's selection, and the window follows it, as the later checks
        // on m.Text show.
        Ui.Ctl<MonthCalendar>(m, "monthCalendar1").SetDate(day);
    }

    [Fact]
    public void EntryIsWrittenUpdatedAndDeletedByBlankText()
    {
        Ui.Reset();
        // An old entry is seeded in another month; the new entry goes into the current month's
        // file.
        Ui.Seed("pw", "2001/01/02 03:04:05", "old");
        string month = DateTime.Now.ToString("yyyyMM");
        MainForm m = Ui.Start(Ui.Login("pw"));
        Text(m).Text = "today's entry";
        // Saving with no entry open creates an entry keyed by the current time, and m.Text holds
        // that key.
        Ui.Click(m, "BtnSaveClick");
        string key = m.Text;
        Assert.StartsWith(DateTime.Now.ToString("yyyy/MM/dd"), key);
        Assert.NotNull(m.listView1.FindItemWithText(key));
        // The second save updates the same key, so the month file holds exactly one type 0 record,
        // with the changed text.
        Text(m).Text = "changed entry";
        Ui.Click(m, "BtnSaveClick");
        Ui.Stop(m);
        Assert.Matches(@"^0\d{14}changed entry$", Records(month));

        m = Ui.Start(Ui.Login("pw"));
        Ui.Open(m, m.listView1.FindItemWithText(key).Index);
        // Saving blank text deletes the entry from the list and leaves the month file empty.
        Text(m).Text = "";
        Ui.Click(m, "BtnSaveClick");
        Assert.Null(m.listView1.FindItemWithText(key));
        Ui.Stop(m);
        Assert.Equal("", Records(month));
    }

    [Fact]
    public void NewEntryOnAnotherCalendarDayAsksWhichDay()
    {
        Ui.Reset();
        Ui.Seed("pw", "2001/01/02 03:04:05", "old");
        MainForm m = Ui.Start(Ui.Login("pw"));
        Pick(m, new DateTime(2026, 6, 17));
        Text(m).Text = "for that day";
        // With another day picked, saving asks whether to file the entry under that day; yes keys
        // it on that day.
        Ui.Run(() => Ui.Click(m, "BtnSaveClick"), Ui.Yes);
        Assert.Contains("2026/06/17日分の日記として登録しますか？", Ui.Messages[0]);
        Assert.StartsWith("2026/06/17 ", m.Text);

        // btnAdd_Click starts a new entry for the second case.
        Ui.Click(m, "btnAdd_Click");
        Pick(m, new DateTime(2026, 6, 18));
        Text(m).Text = "for today";
        // Answering no keys the entry on today instead, and the typed text is kept.
        Ui.Run(() => Ui.Click(m, "BtnSaveClick"), Ui.No);
        Assert.StartsWith(DateTime.Now.ToString("yyyy/MM/dd "), m.Text);
        Assert.Equal("for today", Text(m).Text);
        Ui.Stop(m);
        Assert.Contains("for that day", Records("202606"));
        Assert.Contains("for today", Records(DateTime.Now.ToString("yyyyMM")));
    }

    [Fact]
    public void LeavingAChangedEntryAsksToSave()
    {
        Ui.Reset();
        Ui.Seed("pw", "2026/01/02 03:04:05", "alpha", "2026/01/03 10:00:00", "beta");
        MainForm m = Ui.Start(Ui.Login("pw"));
        Ui.Open(m, 0);
        Text(m).Text = "alpha changed";
        // Opening another entry after an edit asks to save; no drops the change and opens beta.
        Ui.Run(() => Ui.Open(m, 1), Ui.No);
        Assert.Equal("beta", Text(m).Text);
        Text(m).Text = "beta changed";
        // Adding after editing beta asks again; yes saves beta and clears the box for a new entry.
        Ui.Run(() => Ui.Click(m, "btnAdd_Click"), Ui.Yes);
        Assert.Equal(new[] { "保存しますか？", "保存しますか？" }, Ui.Messages);
        Assert.Equal("", Text(m).Text);
        Assert.Equal("追加", Ui.Ctl<Button>(m, "btnAdd").Text);
        Ui.Stop(m);
        // alpha is unchanged and beta is changed, and both records are in key order.
        Assert.Equal("020260102030405alpha|020260103100000beta changed", Records("202601"));
    }

    [Fact]
    public void RangeButtonsChooseTheListedEntries()
    {
        Ui.Reset();
        Ui.Seed("pw", "2026/06/17 10:00:00", "day", "2026/06/15 10:00:00", "week", "2026/06/01 10:00:00", "month",
            "2026/04/10 10:00:00", "three months", "2025/12/10 10:00:00", "one year", "2024/01/01 10:00:00", "older");
        MainForm m = Ui.Start(Ui.Login("pw"));
        Pick(m, new DateTime(2026, 6, 17));
        // Picking a day that has an entry opens it.
        Assert.Equal("2026/06/17 10:00:00", m.Text);
        // Expected counts for radioButton1 to radioButton7 over the six entries, from all six down
        // to the chosen day alone.
        int[] counts = { 6, 5, 4, 4, 3, 2, 1 };
        for (int i = 0; i < 7; i++)
        {
            Ui.Ctl<RadioButton>(m, "radioButton" + (i + 1)).Checked = true;
            Assert.Equal(counts[i], m.listView1.Items.Count);
        }
        Ui.Stop(m);
        // The last button checked, radioButton7, is stored as YearCnt 101, the single-day range in
        // DataRuleTests.
        Assert.Equal(101, new clsIni().YearCnt);
    }

    [Fact]
    public void CalendarMovesByTheRangeYearAndMonth()
    {
        Ui.Reset();
        Ui.Seed("pw", "2026/06/17 10:00:00", "june", "2026/03/05 10:00:00", "march", "2025/03/05 10:00:00", "last year");
        MainForm m = Ui.Start(Ui.Login("pw"));
        MonthCalendar cal = Ui.Ctl<MonthCalendar>(m, "monthCalendar1");
        // Days with entries are bolded.
        Assert.Contains(new DateTime(2026, 6, 17), cal.BoldedDates);
        // With radioButton4 checked, brightleft_Click steps the calendar back three months.
        Ui.Ctl<RadioButton>(m, "radioButton4").Checked = true;
        Pick(m, new DateTime(2026, 6, 17));
        Ui.Call(m, "brightleft_Click", Ui.Get(m, "bleft"), EventArgs.Empty);
        Assert.Equal(new DateTime(2026, 3, 17), cal.SelectionStart);
        // button3_Click steps back one year, and the list then starts with that year's entry.
        Ui.Click(m, "button3_Click");
        Assert.Equal(new DateTime(2025, 3, 17), cal.SelectionStart);
        Assert.Equal("2025/03/05 10:00:00", Keys(m)[0]);
        // button4_Click steps forward one year.
        Ui.Click(m, "button4_Click");
        Assert.Equal(new DateTime(2026, 3, 17), cal.SelectionStart);
        ComboBox months = Ui.Ctl<ComboBox>(m, "comboBox1");
        // comboBox1 lists the months that have entries, newest first; choosing one moves the
        // calendar to that month's first day.
        Assert.Equal(new object[] { "2026/06", "2026/03", "2025/03" }, new ArrayList(months.Items).ToArray());
        months.SelectedItem = "2026/06";
        Assert.Equal(new DateTime(2026, 6, 1), cal.SelectionStart);
        Ui.Stop(m);
    }

    [Fact]
    public void SortButtonReversesTheList()
    {
        Ui.Reset();
        Ui.Seed("pw", "2026/01/02 03:04:05", "alpha", "2026/01/03 10:00:00", "beta");
        MainForm m = Ui.Start(Ui.Login("pw"));
        Assert.Equal(new[] { "2026/01/02 03:04:05", "2026/01/03 10:00:00" }, Keys(m).ToArray());
        // btnJUN_Click reverses the order and sets its text to ▽.
        Ui.Click(m, "btnJUN_Click");
        Assert.Equal("▽", Ui.Ctl<Button>(m, "btnJUN").Text);
        Assert.Equal(new[] { "2026/01/03 10:00:00", "2026/01/02 03:04:05" }, Keys(m).ToArray());
        Ui.Stop(m);
    }

    [Fact]
    public void FilterBoxesNarrowTheList()
    {
        Ui.Reset();
        // 2026/01/04 is a Sunday.
        Ui.Seed("pw", "2026/01/04 23:00:00", "apple pie", "2026/01/05 08:00:00", "apple juice", "2026/01/06 12:00:00", "banana");
        MainForm m = Ui.Start(Ui.Login("pw"));
        Assert.Equal(3, m.listView1.Items.Count);
        // FilterEnter is called before typing, as focusing the box would.
        Ui.Call(m, "FilterEnter", m.filter, EventArgs.Empty);
        m.filter.Text = "apple";
        Assert.Equal(2, m.listView1.Items.Count);
        // Adding juice to filterX leaves only the apple entry without juice.
        Ui.Ctl<TextBox>(m, "filterX").Text = "juice";
        Assert.Equal(new[] { "2026/01/04 23:00:00" }, Keys(m).ToArray());
        m.filter.Text = "";
        Ui.Ctl<TextBox>(m, "filterX").Text = "";

        // Hours 22 to 9 with ChkFilter on wrap past midnight and keep the 23:00 and 08:00 entries.
        Ui.Ctl<TextBox>(m, "textBox3").Text = "22";
        Ui.Ctl<TextBox>(m, "textBox2").Text = "9";
        Ui.Ctl<CheckBox>(m, "ChkFilter").Checked = true;
        Assert.Equal(2, m.listView1.Items.Count);
        // Unchecking item 0 of checkedListBox2 and calling Detail_Changed drops the Sunday entry.
        Ui.Ctl<CheckedListBox>(m, "checkedListBox2").SetItemChecked(0, false);
        Ui.Call(m, "Detail_Changed", null, EventArgs.Empty);
        Assert.Equal(new[] { "2026/01/05 08:00:00" }, Keys(m).ToArray());
        // A refused hour keeps the settings in force.
        Ui.Run(() => Ui.Ctl<TextBox>(m, "textBox3").Text = "30", Ui.Ok);
        Assert.Equal(22, ((clsIni)Ui.Get(m, "clsI")).DT_From);
        // A value that is not a number gives a second message; both messages are expected in
        // order.
        Ui.Run(() => Ui.Ctl<TextBox>(m, "textBox3").Text = "x", Ui.Ok);
        Assert.Equal(new[] { "時間フィルターには0～23を入力して下さい", "時間フィルターには数字を入力して下さい" }, Ui.Messages);
        Ui.Ctl<TextBox>(m, "textBox3").Text = "0";
        Ui.Ctl<CheckBox>(m, "ChkFilter").Checked = false;
        Ui.Stop(m);
    }

    [Fact]
    public void PointIsSavedAndFilters()
    {
        Ui.Reset();
        Ui.Seed("pw", "2026/01/02 03:04:05", "alpha", "2026/01/03 10:00:00", "beta");
        MainForm m = Ui.Start(Ui.Login("pw"));
        Ui.Open(m, 1);
        Label point = Ui.Ctl<Label>(m, "lblPoint");
        // Two left clicks on lblPoint leave the point at 02.
        Ui.Call(m, "lblPoint_MouseDown", point, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
        Ui.Call(m, "lblPoint_MouseDown", point, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
        Assert.Equal("02", point.Text);
        Ui.Click(m, "BtnSaveClick");
        // filterP 2 lists beta and 3 lists nothing, so the filter keeps points at or above its
        // value.
        Ui.Ctl<ComboBox>(m, "filterP").Text = "2";
        Assert.Equal(new[] { "2026/01/03 10:00:00" }, Keys(m).ToArray());
        Ui.Ctl<ComboBox>(m, "filterP").Text = "3";
        Assert.Empty(m.listView1.Items);
        // "Point" clears the filter, and reopening beta shows the stored point.
        Ui.Ctl<ComboBox>(m, "filterP").Text = "Point";
        Ui.Open(m, 1);
        Assert.Equal("02", point.Text);
        Ui.Stop(m);
        // The saved record is type 2 with point 02 and four spaces before the text.
        Assert.Contains("220260103100000" + "02    beta", Records("202601"));
    }

    [Fact]
    public void ShowWindowListsTheEntriesAndTurnsTheirOrder()
    {
        Ui.Reset();
        Ui.Seed("pw", "2026/01/02 03:04:05", "alpha", "2026/01/03 10:00:00", "beta", "2025/12/03 10:00:00", "december");
        MainForm m = Ui.Start(Ui.Login("pw"));
        // radioButton5 is checked before the show window opens; the checks show that it covers
        // both entries of the chosen month but not the month before.
        Ui.Ctl<RadioButton>(m, "radioButton5").Checked = true;
        Pick(m, new DateTime(2026, 1, 2));
        string first = null, turned = null, left = null;
        // Show and import share showBtn_import_Click, and the sender passed selects the show
        // window.
        Ui.Run(() => Ui.Call(m, "showBtn_import_Click", Ui.Get(m, "showBtn"), null), f =>
        {
            RichTextBox rt = Ui.Ctl<RichTextBox>(f, "richTextBox1");
            first = rt.Text;
            // button2_Click turns the order, and bleft_Click moves to the previous range, which
            // holds only december.
            Ui.Click(f, "button2_Click");
            turned = rt.Text;
            Ui.Click(f, "bleft_Click");
            left = rt.Text;
            Ui.Click(f, "button1_Click");
        });
        // Newest first when opened, oldest first after turning.
        Assert.True(first.IndexOf("beta") < first.IndexOf("alpha"));
        Assert.True(turned.IndexOf("alpha") < turned.IndexOf("beta"));
        Assert.Contains("december", left);
        Assert.DoesNotContain("alpha", left);
        Ui.Stop(m);
    }

    /// <summary>The list and text views mark their key word and offer no button that needs the main window.</summary>
    [Fact]
    public void ListAndTextViewsMarkTheirKey()
    {
        Ui.Reset();
        // The list view is built from formatted entries and a key word; the text view is built
        // from a single text and a key word.
        message list = new message(new ArrayList { "2026/01/02(金)  03:04:05\r\n\r\nan apple a day" }, "apple", new clsIni());
        foreach (message f in new[] { list, new message("an apple a day", "apple") })
        {
            f.Show();
            // Mono keeps text colours only once the box is shown, so the view is drawn again.
            if (f == list) Ui.Call(f, "show");
            else Ui.Call(f, "show", "an apple a day", "apple");
            RichTextBox rt = Ui.Ctl<RichTextBox>(f, "richTextBox1");
            // The index is taken with carriage returns removed so that it matches the box's
            // selection positions.
            rt.Select(rt.Text.Replace("\r", "").IndexOf("apple"), 5);
            Assert.Equal(Color.Red, rt.SelectionColor);
            // Neither view shows bleft or bright, and only the list view shows button2.
            Assert.False(Ui.Ctl<Button>(f, "bleft").Visible || Ui.Ctl<Button>(f, "bright").Visible);
            Assert.Equal(f == list, Ui.Ctl<Button>(f, "button2").Visible);
            f.Close();
        }
    }

    static string Png(string name, Color c)
    {
        string file = Path.Combine(Ui.Dir, name);
        using (Bitmap b = new Bitmap(30, 20))
        {
            // Every pixel has the one colour, so any pixel identifies the image later.
            using (Graphics g = Graphics.FromImage(b)) g.Clear(c);
            b.Save(file, System.Drawing.Imaging.ImageFormat.Png);
        }
        return file;
    }

    [Fact]
    public void DroppedImagesAreShownViewedAndDeleted()
    {
        Ui.Reset();
        Ui.Seed("pw", "2026/01/02 03:04:05", "alpha");
        MainForm m = Ui.Start(Ui.Login("pw"));
        Ui.Open(m, 0);
        // Dropping two PNG files adds both to imgary.
        DataObject drop = new DataObject(DataFormats.FileDrop, new[] { Png("a.png", Color.Red), Png("b.png", Color.Blue) });
        Ui.Call(m, "Image_DragDrop", m, new DragEventArgs(drop, 0, 0, 0, DragDropEffects.All, DragDropEffects.All));
        Assert.Equal(2, ((ArrayList)Ui.Get(m, "imgary")).Count);

        Panel panel = Ui.Ctl<Panel>(m, "panel4");
        // The panel is painted before the click at 3,3, which shows the first, red image.
        panel.Refresh();
        Image shown = null;
        Ui.Run(() => Ui.Call(m, "panel4_MouseClick", panel, new MouseEventArgs(MouseButtons.Left, 1, 3, 3, 0)),
            f => { shown = Ui.Ctl<PictureBox>(f, "pictureBox1").Image; f.Close(); });
        Assert.Equal(Color.Red.ToArgb(), ((Bitmap)shown).GetPixel(1, 1).ToArgb());

        // A right click opens a menu whose first item is 保存; the second item, confirmed, deletes
        // the clicked image.
        Ui.Call(m, "panel4_MouseClick", panel, new MouseEventArgs(MouseButtons.Right, 1, 3, 3, 0));
        ContextMenuStrip menu = Ui.Menu();
        Assert.Equal("保存", menu.Items[0].Text);
        Ui.Run(() => menu.Items[1].PerformClick(), Ui.Yes);
        menu.Close();
        // Only the blue image remains stored with the entry.
        ArrayList left = ((clsData)Ui.Get(m, "clsD")).getImgList("2026/01/02 03:04:05");
        Assert.Equal(1, left.Count);
        Assert.Equal(Color.Blue.ToArgb(), ((Bitmap)Image.FromStream(new MemoryStream((byte[])left[0]))).GetPixel(1, 1).ToArgb());
        Ui.Stop(m);
        // The record is type 1 while the entry still holds an image.
        Assert.StartsWith("120260102030405", Records("202601"));
    }
}

/// <summary>Outside programs, imports and settings of the main window.</summary>
public class MainFormToolTests
{
    static TextBox Text(MainForm m) { return Ui.Ctl<TextBox>(m, "textBox1"); }

    /// <summary>A paint tool for Braderen.ini: it notes its argument and draws into a PNG.</summary>
    static string Tool()
    {
        // The script appends each argument to tool.log, and for a PNG path it waits a second and
        // draws a red 10x10 square at the top left with ImageMagick's convert.
        string tool = Path.Combine(Ui.Dir, "draw.sh");
        File.WriteAllText(tool, "#!/bin/sh\necho \"$1\" >> \"" + Ui.Dir + "/tool.log\"\ncase \"$1\" in *.png) sleep 1; convert \"$1\" -fill red -draw 'rectangle 0,0 9,9' \"$1\";; esac\n");
        System.Diagnostics.Process.Start("chmod", "+x " + tool).WaitForExit();
        // The old log is removed so the waits see only this test's calls.
        File.Delete(Path.Combine(Ui.Dir, "tool.log"));
        clsIni ini = new clsIni();
        // strTool names the program the window hands files to, and end stores it in Braderen.ini.
        ini.strTool = tool;
        ini.end();
        return Path.Combine(Ui.Dir, "tool.log");
    }

    static string Wait(string file, string text)
    {
        // Polls up to 100 times at 100 ms, about ten seconds, and returns the file's text even
        // when text was never found, or an empty string when the file never appeared.
        for (int i = 0; i < 100; i++)
        {
            if (File.Exists(file) && File.ReadAllText(file).Contains(text)) break;
            System.Threading.Thread.Sleep(100);
        }
        return File.Exists(file) ? File.ReadAllText(file) : "";
    }

    [Fact]
    public void DrawingIsStoredWithTheEntryAndBadgesOpenInTheTool()
    {
        Ui.Reset();
        Ui.Seed("pw", "2026/01/02 03:04:05", "alpha", "2026/02/02 14:00:00", "beta");
        string log = Tool();
        MainForm m = Ui.Start(Ui.Login("pw"));
        Ui.Open(m, 0);
        // btnImage_Click writes work.png in the folder and hands it to the tool.
        Ui.Click(m, "btnImage_Click");
        string work = Path.Combine(Ui.Dir, "work.png");
        Assert.True(File.Exists(work));
        // Waits for the log line and then for the write time to change, so the tool has drawn
        // before saving; the extra half second gives the write more time.
        DateTime made = File.GetLastWriteTime(work);
        Wait(log, "work.png");
        for (int i = 0; i < 100 && File.GetLastWriteTime(work) == made; i++) System.Threading.Thread.Sleep(100);
        System.Threading.Thread.Sleep(500);
        // Saving stores the drawing with the entry: red at the top left and white at 100,100, so
        // the canvas is white and at least 101 pixels each way.
        Ui.Click(m, "BtnSaveClick");
        ArrayList imgs = ((clsData)Ui.Get(m, "clsD")).getImgList("2026/01/02 03:04:05");
        Assert.Equal(1, imgs.Count);
        Bitmap b = (Bitmap)Image.FromStream(new MemoryStream((byte[])imgs[0]));
        Assert.Equal(Color.Red.ToArgb(), b.GetPixel(1, 1).ToArgb());
        Assert.Equal(Color.White.ToArgb(), b.GetPixel(100, 100).ToArgb());

        // The badges clicked are those of the entry shown, after another month's were shown.
        Ui.Open(m, 1);
        Ui.Open(m, 0);
        // pictureM_Click and pictureT_Click hand badge files to the tool; both paths must appear
        // in the log.
        Ui.Click(m, "pictureM_Click");
        Ui.Click(m, "pictureT_Click");
        // Waits for the second badge path, which is logged last.
        string tools = Wait(log, Path.Combine("t", "03.bmp"));
        Assert.Contains(Path.Combine(Ui.Dir, "img", "m", "01.bmp"), tools);
        Assert.Contains(Path.Combine(Ui.Dir, "img", "t", "03.bmp"), tools);
        Ui.Stop(m);
        // work.png is removed when the window stops.
        Assert.False(File.Exists(work));
    }

    [Fact]
    public void StockPhrasesAreAddedInsertedAndRemoved()
    {
        Ui.Reset();
        Ui.Seed("pw", "2026/01/02 03:04:05", "alpha");
        MainForm m = Ui.Start(Ui.Login("pw"));
        Ui.Open(m, 0);
        TextBox t = Text(m);
        // Ctrl+T is the key the text box handler reacts to for phrases.
        KeyEventArgs ctrlT = new KeyEventArgs(Keys.Control | Keys.T);
        t.Text = "よろしく alpha";
        // With four characters selected, Ctrl+T stores them as a phrase.
        t.Select(0, 4);
        Ui.Call(m, "textBox1_KeyDown", t, ctrlT);
        Ui.Stop(m, Ui.No);
        // A new clsIni reads the phrase from Braderen.ini.
        Assert.Equal(new object[] { "よろしく" }, new clsIni().aryHanko.ToArray());

        m = Ui.Start(Ui.Login("pw"));
        Ui.Open(m, 0);
        t = Text(m);
        // With nothing selected, Ctrl+T shows a menu of phrases, and its first item adds the
        // phrase; the text is alpha again because the edit before the restart was not kept.
        t.Select(0, 0);
        Ui.Call(m, "textBox1_KeyDown", t, ctrlT);
        ContextMenuStrip menu = Ui.Menu();
        menu.Items[0].PerformClick();
        menu.Close();
        Assert.Equal("alphaよろしく", t.Text);
        // Selecting the stored phrase and pressing Ctrl+T again removes it from the list.
        t.Select(5, 4);
        Ui.Call(m, "textBox1_KeyDown", t, ctrlT);
        Ui.Stop(m, Ui.No);
        Assert.Empty(new clsIni().aryHanko);
    }

    [Fact]
    public void ImportFoldersAreTakenInAtStart()
    {
        Ui.Reset();
        // The password is PW here, because the text files in import2 must begin with it.
        Ui.Seed("PW", "2026/01/02 03:04:05", "alpha");
        string import = Path.Combine(Ui.Dir, "import"), import2 = Path.Combine(Ui.Dir, "import2");
        Directory.CreateDirectory(import);
        Directory.CreateDirectory(import2);
        // A Shift_JIS text file in the import folder; its text becomes an entry of the current
        // month, followed by a line break.
        File.WriteAllText(Path.Combine(import, "memo.txt"), "テキストの取り込み\r\n二行目", Encoding.GetEncoding("Shift_JIS"));
        // A .dat written with PW is merged, and one with another password is refused and left in
        // place.
        clsFile.Write(Path.Combine(import, "202001.dat"), "PW", new ArrayList { "020200101120000from a dat" }, true);
        clsFile.Write(Path.Combine(import, "202002.dat"), "other", new ArrayList { "020200201120000wrong password" }, true);
        // A text file named by its time stamp starts with the password, which is stripped, and %21
        // in the rest becomes ! in the stored text.
        File.WriteAllText(Path.Combine(import2, "20200305101112.txt"), "PWNAME DATE IMPORT%21");
        // A text file without the password at the start is refused and kept.
        File.WriteAllText(Path.Combine(import2, "20200306101112.txt"), "XXNOT MINE");
        clsFile.Write(Path.Combine(import2, "202004.dat"), "PW", new ArrayList { "020200401120000second folder dat" }, true);
        clsIni ini = new clsIni();
        // Only import2 is named in the settings; the import folder is read as well.
        ini.txtImpFileName = import2;
        ini.end();

        MainForm m = null;
        // Constructing MainForm runs the imports, which show the two asserted messages.
        Ui.Run(() => m = new MainForm(), Ui.Ok, Ui.Ok);
        Assert.Equal(new[] { "202002.datのパスワードが不正です。", "20200306101112.txtのパスワードは異なります。" }, Ui.Messages);
        // Taken files are removed, and only the refused ones remain.
        Assert.Equal(new[] { "202002.dat" }, Array.ConvertAll(Directory.GetFiles(import), Path.GetFileName));
        Assert.Equal(new[] { "20200306101112.txt" }, Array.ConvertAll(Directory.GetFiles(import2), Path.GetFileName));
        m.Dispose();

        string now = DateTime.Now.ToString("yyyyMM");
        string all = "";
        // The records are read from the months they went to, with the memo.txt entry in the
        // current month.
        foreach (string month in new[] { "202001", "202003", "202004", now })
            all += string.Join("|", Ui.Read("data/" + month + ".dat", "PW").ToArray()) + "|";
        Assert.Contains("020200101120000from a dat", all);
        Assert.Contains("020200305101112NAME DATE IMPORT!", all);
        Assert.Contains("020200401120000second folder dat", all);
        Assert.Contains("テキストの取り込み\r\n二行目\r\n", all);
    }

    [Fact]
    public void WindowSettingsAreKeptAcrossARestart()
    {
        Ui.Reset();
        Ui.Seed("pw", "2026/01/02 03:04:05", "alpha");
        MainForm m = Ui.Start(Ui.Login("pw"));
        // Bounds, splitter positions, a column width and the range button are changed and then
        // checked after a restart.
        m.SetBounds(10, 20, 900, 650);
        Ui.Ctl<Splitter>(m, "splitter1").SplitPosition = 250;
        Ui.Ctl<Splitter>(m, "splitter2").SplitPosition = 120;
        m.listView1.Columns[1].Width = 90;
        Ui.Ctl<RadioButton>(m, "radioButton4").Checked = true;
        Ui.Stop(m);

        m = Ui.Start(Ui.Login("pw"));
        Assert.Equal(new Rectangle(10, 20, 900, 650), m.Bounds);
        Assert.Equal(250, Ui.Ctl<Splitter>(m, "splitter1").SplitPosition);
        Assert.Equal(120, Ui.Ctl<Splitter>(m, "splitter2").SplitPosition);
        Assert.Equal(90, m.listView1.Columns[1].Width);
        Assert.True(Ui.Ctl<RadioButton>(m, "radioButton4").Checked);
        Ui.Stop(m);
    }

    [Fact]
    public void SecondStartIsRefused()
    {
        Ui.Reset();
        // A separate process runs the program under mono first.
        System.Diagnostics.Process first = System.Diagnostics.Process.Start(
            new System.Diagnostics.ProcessStartInfo("mono", Path.Combine(Ui.Dir, "Braderen.exe")) { UseShellExecute = false });
        try
        {
            // A second of waiting lets the first process start before Main is called in this
            // process.
            System.Threading.Thread.Sleep(1000);
            // Program.Main, found by reflection, refuses to start and shows only the one message.
            System.Reflection.MethodInfo main = typeof(MainForm).Assembly.GetType("Braderen.Program").GetMethod("Main");
            Ui.Run(() => main.Invoke(null, new object[] { new string[0] }), Ui.Ok);
            Assert.Equal(new[] { "多重起動はできません。" }, Ui.Messages);
        }
        finally { first.Kill(); }
    }

    [Fact]
    public void HelpButtonOpensTheHelpPage()
    {
        Ui.Reset();
        Ui.Seed("pw", "2026/01/02 03:04:05", "alpha");
        // The browser opener is replaced by one that notes the page it is given.
        string opener = Path.Combine(Ui.Dir, "opener");
        Directory.CreateDirectory(opener);
        // The script copies the page it is given to opened.html.
        File.WriteAllText(Path.Combine(opener, "xdg-open"), "#!/bin/sh\ncat \"$1\" > \"" + Ui.Dir + "/opened.html\"\n");
        System.Diagnostics.Process.Start("chmod", "+x " + opener + "/xdg-open").WaitForExit();
        File.Delete(Path.Combine(Ui.Dir, "opened.html"));
        string path = Environment.GetEnvironmentVariable("PATH");
        // The opener folder goes first on PATH, so it is found before any other xdg-open.
        Environment.SetEnvironmentVariable("PATH", opener + ":" + path);
        Environment.CurrentDirectory = Ui.Dir;
        MainForm m = Ui.Start(Ui.Login("pw"));
        // PATH is restored even if the click throws.
        try { Ui.Click(m, "BtnHatena_Click"); }
        finally { Environment.SetEnvironmentVariable("PATH", path); }
        // Waits until the copied page ends with </html>, then checks its title.
        Assert.Contains("<title>Braderen ヘルプ</title>", Wait(Path.Combine(Ui.Dir, "opened.html"), "</html>"));
        Ui.Stop(m);
    }
}
