/*
 * Checks that the viewer's classes, under the V alias, read what the main program's Braderen
 * classes wrote to the shared folder: entries, ranking folders, periods, profiles and images. Most
 * tests call Write first, and then read through newly made viewer objects, so every read goes
 * through the files. The last test runs the viewer example and checks its console output.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using Xunit;
using V = BraderenViewer;

/// <summary>The viewer's data classes reading what the main program's classes wrote.</summary>
public class ViewerTests
{
    const string Key = "2026/06/15 10:00:00";

    /// <summary>Entries with a folder and points, a period and a profile, written by the main program.</summary>
    static void Write()
    {
        Ui.Reset();
        Braderen.clsIni ini = new Braderen.clsIni();
        Braderen.clsRank r = new Braderen.clsRank(ini);
        r.read("pw");
        Braderen.clsData d = new Braderen.clsData(ini, r);
        d.SetPassword("pw", null);
        d.setMonth("202606", 1);
        d.setData("2026/06/14 09:00:00", "apple pie", "0", "", "", "");
        d.setData(Key, "apple juice", "0", "drinks", "1", "05");
        d.setData("2026/06/16 11:00:00", "banana", "0", "drinks", "1", "01");
        d.end();
        r.end();
        Braderen.clsPeriod p = new Braderen.clsPeriod();
        p.read("pw");
        p.AddData("2026/06/01", "2026/06/30", "june", "");
        p.end();
        Braderen.clsMan m = new Braderen.clsMan(new Form(), new ListBox(), new TextBox(), ini);
        m.read("pw");
        m.add("", "Taro", "Taro", "friends", "classmate");
        m.save();
    }

    static string[] Keys(ArrayList l)
    {
        string[] s = new string[l.Count];
        // Keeps the 14 characters after the first one of each record, so the record for Key gives
        // 20260615100000. Sorting makes the check independent of list order.
        for (int i = 0; i < s.Length; i++) s[i] = ((string)l[i]).Substring(1, 14);
        Array.Sort(s);
        return s;
    }

    [Fact]
    public void MonthIsListedWithTheFilters()
    {
        Write();
        V.clsIni ini = new V.clsIni();
        V.clsData d = new V.clsData(ini, new V.clsRank(ini));
        Assert.Equal("pw", d.getPassword());
        d.setMonth("202606", 1);
        Assert.Equal(3, d.getList("20260601", "", "", "").Count);
        Assert.Equal(new[] { "20260614090000", "20260615100000" }, Keys(d.getList("20260601", "apple", "", "")));
        // The third argument excludes matches. With apple alone, pie and juice are both kept;
        // adding pie leaves only juice.
        Assert.Equal(new[] { "20260615100000" }, Keys(d.getList("20260601", "apple", "pie", "")));
        // The fourth argument alone must select only the Key entry out of the three.
        Assert.Equal(new[] { "20260615100000" }, Keys(d.getList("20260601", "", "", "2")));
    }

    [Fact]
    public void EntryTextRankPeriodAndProfilesAreRead()
    {
        Write();
        V.clsIni ini = new V.clsIni();
        V.clsRank r = new V.clsRank(ini);
        r.setpass("pw");
        r.read("pw");
        V.clsData d = new V.clsData(ini, r);
        d.setMonth("202606", 1);
        Assert.Equal("apple juice", d.getData(Key));
        string folder = "", point = "";
        // getRank returns 2 here and fills folder and point through its ref arguments.
        Assert.Equal(2, d.getRank(Key, ref folder, ref point));
        Assert.Equal("drinks", folder);
        Assert.Equal("05", point);

        V.clsPeriod p = new V.clsPeriod();
        p.read("pw");
        Assert.Equal("june", p.getData("2026/06/15"));
        Assert.Equal("", p.getData("2026/07/01"));

        V.clsMan m = new V.clsMan(ini);
        m.read("pw");
        Assert.Equal(1, m.getInt());
        Assert.Equal("Taro", m.getname(0));
        Assert.Equal("Taro", m.getfilter(0));
        Assert.Equal("friends", m.getgroup(m.getkey(0)));
        Assert.Equal("classmate", m.getMemo(m.getkey(0)));
    }

    [Fact]
    public void WrongPasswordReadsNothing()
    {
        Write();
        V.clsIni ini = new V.clsIni();
        V.clsRank r = new V.clsRank(ini);
        r.setpass("bad");
        r.read("bad");
        // With a wrong password, every store checked here reads as empty, and clsData does not
        // report bad as its password.
        Assert.Empty(r.valueR);
        V.clsPeriod p = new V.clsPeriod();
        p.read("bad");
        Assert.Equal("", p.getData("2026/06/15"));
        V.clsMan m = new V.clsMan(ini);
        m.read("bad");
        Assert.Equal(0, m.getInt());
        Assert.NotEqual("bad", new V.clsData(ini, r).getPassword());
    }

    /// <summary>
    /// A character moved before any memo was read, and a password change after a folder list was
    /// read, keep every memo, list and image.
    /// </summary>
    [Fact]
    public void GroupMoveAndPasswordChangeKeepMemosAndLists()
    {
        Write();
        V.clsIni ini = new V.clsIni();
        V.clsMan m = new V.clsMan(ini);
        m.read("pw");
        string taro = m.getkey(0);
        string img = Path.Combine(Ui.Dir, "face.png");
        File.WriteAllBytes(img, new byte[] { 1, 2, 3 });
        V.clsImage ci = new V.clsImage(Path.Combine(Ui.Dir, "profile"));
        ci.setPass("pw");
        ci.save(img, taro);
        string hanako = m.add("", "Hanako", "Hana", "family", "sister");
        m.save();
        m = new V.clsMan(ini);
        m.read("pw");
        // Passing Hanako's key back moves the existing character to friends after a reload in
        // which no memo was read.
        hanako = m.add(hanako, "Hanako", "Hana", "friends", "sister");
        m.save();

        V.clsRank r = new V.clsRank(ini);
        r.setpass("pw");
        r.read("pw");
        // The drinks list is read before chgpass, and it must still hold both entries after the
        // password change.
        r.getRankList("drinks");
        r.chgpass("pw2", "pw");
        m.chgpass("pw2", "pw");

        r = new V.clsRank(ini);
        r.setpass("pw2");
        r.read("pw2");
        Assert.Equal(2, r.getRankList("drinks").Count);
        m = new V.clsMan(ini);
        m.read("pw2");
        Assert.Equal(new[] { "classmate", "sister" }, new[] { m.getMemo(taro), m.getMemo(hanako) });
        ci.setPass("pw2");
        // Only the rank and character stores got chgpass, yet the image saved under pw must read
        // back under pw2 as the single image.
        Assert.Equal(new byte[] { 1, 2, 3 }, (byte[])Assert.Single(ci.getImgList(taro)));
    }

    /// <summary>Every period is offered, and deletes after a restart keep the other messages.</summary>
    [Fact]
    public void PeriodsAreAllOfferedAndDeletesKeepTheOtherMessages()
    {
        Ui.Reset();
        V.clsPeriod p = new V.clsPeriod();
        p.read("pw");
        p.AddData("2026/01/01", "2026/01/31", "january", "cold");
        p.AddData("2026/02/01", "2026/02/28", "february", "snow");
        // The duplicate February period is on purpose. setClsPList lists both copies, newest added
        // first, after a leading empty item.
        p.AddData("2026/02/01", "2026/02/28", "february", "snow");
        p.AddData("2026/03/01", "2026/03/31", "march", "spring");
        p.end();
        ComboBox cmb = new ComboBox();
        p.setClsPList(cmb);
        Assert.Equal(new object[] { "", "march", "february", "february", "january" }, new ArrayList(cmb.Items).ToArray());

        p = new V.clsPeriod();
        p.read("pw");
        // After a reload, deleting index 3 and the February range together must remove march and
        // both February copies, leaving january and its message.
        p.delete(3);
        p.delete("2026/02/01", "2026/02/28");
        p.end();
        p = new V.clsPeriod();
        p.read("pw");
        Assert.Equal(new object[] { "january" }, p.strString.ToArray());
        Assert.Equal("cold", p.getMessage("2026/01/01", "2026/01/31"));
    }

    static string Example(params string[] args)
    {
        TextWriter out0 = Console.Out;
        StringWriter w = new StringWriter();
        Console.SetOut(w);
        // Console.Out is restored in finally, so a failing Main or assert leaves no later output
        // captured. Main must return 0 only for pw.
        try { Assert.Equal(args[0] == "pw" ? 0 : 1, BraderenViewerExample.Program.Main(args)); }
        finally { Console.SetOut(out0); }
        return w.ToString();
    }

    [Fact]
    public void ExampleListsTheMonthAndTheChosenEntry()
    {
        Write();
        string shown = Example("pw", "202606", Key);
        Assert.Contains(" 10:00:00  apple juice", shown);
        Assert.Contains(" 09:00:00  apple pie", shown);
        Assert.Contains("ランキング：drinks 2位  05", shown);
        Assert.Contains("期間：june", shown);
        // A wrong password must print the wrong-password message and make Main return 1.
        Assert.Contains("パスワードが違います", Example("bad", "202606"));
    }
}
