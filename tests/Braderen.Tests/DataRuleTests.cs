/*
 * Checks the rules beneath the entry list directly, without the main window. Month wraps raw
 * records in a one-month Data, Listed reduces getList results to their 14-digit time stamps, and
 * Ini resets before creating a clsIni whose fields the tests change between calls. A record is a
 * type digit, the time stamp, then text; types 2 and 3 carry six more characters before the text.
 * The extern aliases let one test compare the calendar of the mini and mail builds with the main
 * one and BraderenViewer.
 */
extern alias mini;
extern alias mail;
using System;
using System.Collections;
using System.IO;
using Braderen;
using Xunit;

/// <summary>The rules the main list and the stores rest on: Data.getList, checkStr, the record layout, clsFile.</summary>
public class DataRuleTests
{
    /// <summary>A Data over one month whose records are type "0" entries at the given times.</summary>
    static Data Month(clsIni ini, params string[] records)
    {
        // The month key is characters 1 to 6 of the first record, its yyyyMM part after the type
        // digit, so every record given should lie in that month.
        monmon mm = new monmon(records[0].Substring(1, 6));
        mm.ary_dat = new ArrayList(records);
        // Data keeps the clsIni and reads its settings at each getList call, as the tests change
        // ini after construction and get different results.
        return new Data(new ArrayList { mm }, ini);
    }

    static string[] Listed(Data d, string date, string o = "", string x = "", string p = "")
    {
        // getList takes the chosen day as yyyyMMdd and the include, exclude and point filters;
        // each result keeps only characters 1 to 14, dropping the type digit and the text.
        ArrayList l = d.getList(date, o, x, p);
        string[] s = new string[l.Count];
        for (int i = 0; i < s.Length; i++) s[i] = ((string)l[i]).Substring(1, 14);
        return s;
    }

    static clsIni Ini()
    {
        Ui.Reset();
        return new clsIni();
    }

    [Fact]
    public void WeekAndDayRangesHoldTheChosenDay()
    {
        clsIni ini = Ini();
        // 2026/06/14 is a Sunday and 2026/06/20 a Saturday.
        Data d = Month(ini, "020260613235959a", "020260614000000b", "020260617120000c", "020260620235959d", "020260621000000e");
        // YearCnt 100 lists the Sunday-to-Saturday week around the chosen Wednesday; the records
        // one second before that Sunday and at midnight after that Saturday fall outside.
        ini.YearCnt = 100;
        Assert.Equal(new[] { "20260614000000", "20260617120000", "20260620235959" }, Listed(d, "20260617"));
        // YearCnt 101 keeps only the chosen day.
        ini.YearCnt = 101;
        Assert.Equal(new[] { "20260617120000" }, Listed(d, "20260617"));
        // YearCnt 1 lists every record here.
        ini.YearCnt = 1;
        Assert.Equal(5, Listed(d, "20260617").Length);
    }

    [Fact]
    public void HoursAndWeekdaysFilterOnlyWhenDetailIsOn()
    {
        clsIni ini = Ini();
        // 2026/06/14 is a Sunday, 2026/06/15 a Monday.
        Data d = Month(ini, "020260615210000a", "020260615220000b", "020260615020000c", "020260615030000d", "020260615040000e", "020260614230000f");
        // A 22-to-3 hour window changes nothing while isDetail is off, so all six records are
        // listed.
        ini.DT_From = 22;
        ini.DT_To = 3;
        Assert.Equal(6, Listed(d, "20260615").Length);
        // With isDetail on, From 22 and To 3 wrap past midnight: 22, 23, 2 and 3 o'clock pass,
        // while 21 and 4 do not, so To is inclusive.
        ini.isDetail = true;
        Assert.Equal(new[] { "20260615220000", "20260615020000", "20260615030000", "20260614230000" }, Listed(d, "20260615"));
        // Without a wrap, From 3 and To 21 keep 21, 3 and 4 and drop 22, 2 and 23; both ends are
        // inclusive here too.
        ini.DT_From = 3;
        ini.DT_To = 21;
        Assert.Equal(new[] { "20260615210000", "20260615030000", "20260615040000" }, Listed(d, "20260615"));
        // With every hour allowed, w_0[0] set to 1 drops only the Sunday record, so index 0 is
        // Sunday.
        ini.DT_From = 0;
        ini.DT_To = 23;
        ini.w_0[0] = 1;
        Assert.Equal(5, Listed(d, "20260615").Length);
        Assert.DoesNotContain("20260614230000", Listed(d, "20260615"));
    }

    [Fact]
    public void PointAndPeriodFilters()
    {
        clsIni ini = Ini();
        // For types 2 and 3 the first two of the six extra characters are the point, here 05, 10
        // and 01; the first record has none.
        Data d = Month(ini, "020260601100000plain", "220260602100000" + "05    five", "320260603100000" + "100001ten in a folder", "220260620100000" + "01    one");
        // p "5" keeps points of at least 5: the 05 and 10 records, but not 01 or the record
        // without a point.
        Assert.Equal(new[] { "20260602100000", "20260603100000" }, Listed(d, "20260601", p: "5"));
        // "Point" applies no point filter.
        Assert.Equal(4, Listed(d, "20260601", p: "Point").Length);
        // With NOSAVE_PERIOD 1, only records whose day lies between NOSAVE_FROM and NOSAVE_TO,
        // both inclusive, are listed.
        ini.NOSAVE_PERIOD = 1;
        ini.NOSAVE_FROM = 20260602;
        ini.NOSAVE_TO = 20260603;
        Assert.Equal(new[] { "20260602100000", "20260603100000" }, Listed(d, "20260601"));
    }

    [Fact]
    public void IncludeNeedsEveryWordAndExcludeAnyWord()
    {
        clsIni ini = Ini();
        Data d = Month(ini, "020260601100000red apple pie", "020260602100000green apple", "020260603100000red wine");
        // Include words are split on spaces, and all of them must appear, in any order.
        Assert.Equal(new[] { "20260601100000" }, Listed(d, "20260601", o: "apple red"));
        // A single exclude word removes every record containing it.
        Assert.Equal(new[] { "20260602100000" }, Listed(d, "20260601", x: "red"));
        Assert.Equal(new[] { "20260602100000" }, Listed(d, "20260601", o: "apple", x: "wine pie"));
        // checkStr returns 1 or -1; with true every word must occur and an empty word list gives
        // -1, with false one word is enough.
        Assert.Equal(1, d.checkStr("a b c", "c a", true));
        Assert.Equal(-1, d.checkStr("a b c", "a z", true));
        Assert.Equal(-1, d.checkStr("a b c", "", true));
        Assert.Equal(1, d.checkStr("a b c", "z b", false));
        Assert.Equal(-1, d.checkStr("a b c", "y z", false));
    }

    [Fact]
    public void SetDataWritesTheRankAndPointLayout()
    {
        clsIni ini = Ini();
        // clsData gets a clsRank read with the same password, and setMonth chooses the month the
        // following setData calls fill.
        clsRank r = new clsRank(ini);
        r.read("pw");
        clsData d = new clsData(ini, r);
        d.SetPassword("pw", null);
        d.setMonth("202601", 1);
        // "Point" as the last argument means no point, and gives a plain type 0 record.
        d.setData("2026/01/02 03:04:05", "plain", "0", "", "", "Point");
        d.setData("2026/01/02 04:00:00", "pointed", "0", "", "", "07");
        d.setData("2026/01/02 05:00:00", "ranked", "1", "best", "1", "");
        d.setData("2026/01/02 06:00:00", "both", "0", "best", "1", "12");
        ArrayList l = d.getList("20260101", "", "", "");
        // Listed newest first. A point alone gives type 2 with the point and four spaces; a folder
        // without a point gives type 3 starting with 00; folder and point give type 2 starting
        // with the point.
        Assert.Equal(new object[] {
            "220260102060000" + "120001both", "320260102050000" + "000001ranked",
            "220260102040000" + "07    pointed", "020260102030405plain" }, l.ToArray());

        string folder = "", point = "";
        // getRank returns 2 for the record with a folder only and 1 for the one with a point,
        // filling folder and point by ref; a record without a point yields "Point".
        Assert.Equal(2, d.getRank("2026/01/02 05:00:00", ref folder, ref point));
        Assert.Equal("best", folder);
        Assert.Equal("Point", point);
        Assert.Equal(1, d.getRank("2026/01/02 06:00:00", ref folder, ref point));
        Assert.Equal("12", point);
        // getData returns only the text, without the type digit, time stamp or extra fields.
        Assert.Equal("ranked", d.getData("2026/01/02 05:00:00"));
    }

    static string[] Sorted(ArrayList l)
    {
        // Sorting makes the comparison independent of the order in which each build returns the
        // days.
        string[] s = (string[])l.ToArray(typeof(string));
        Array.Sort(s);
        return s;
    }

    /// <summary>
    /// Around a December every part's calendar takes November and the next January, and
    /// MiniBraderen's two months from a January are that January and the December before.
    /// </summary>
    [Fact]
    public void MonthsStepOverTheTurnOfTheYear()
    {
        Ui.Reset();
        // Entries in the month before, the chosen month and the month after; getList2 on the
        // chosen day is expected to give only the days of the two neighbouring months, in all four
        // builds.
        Ui.Seed("pw", "2026/11/05 10:00:00", "november", "2026/12/24 10:00:00", "december", "2027/01/02 10:00:00", "january");
        string[] days = { "20261105", "20270102" };
        Assert.Equal(days, Sorted(new clsData(new clsIni(), null).getList2("20261224")));
        Assert.Equal(days, Sorted(new mini::Braderen.clsData().getList2("20261224")));
        Assert.Equal(days, Sorted(new BraderenViewer.clsData(new BraderenViewer.clsIni(), null).getList2("20261224")));
        Assert.Equal(days, Sorted(new mail::Braderen.clsData(new mail::Braderen.clsIni()).getList2("20261224")));

        // setMonth with 2 in the mini build loads the given month and the one before, across the
        // year; its records carry no type digit, as the expected strings show.
        mini::Braderen.clsData mini = new mini::Braderen.clsData();
        mini.setMonth("202701", 2);
        Assert.Equal(new[] { "20261224100000december", "20270102100000january" }, Sorted(mini.getList("")));
    }

    [Fact]
    public void FilesRoundTripOnlyWithTheirPassword()
    {
        Ui.Reset();
        string file = Path.Combine(Ui.Dir, "round.dt");
        // Records are written out of order and include a CRLF and non-ASCII text; read returns
        // them sorted and unchanged.
        clsFile.Write(file, "pw", new ArrayList { "020260103000000second", "020260102000000日本語\r\nfirst" }, true);
        string pass = "pw";
        Assert.Equal(new object[] { "020260102000000日本語\r\nfirst", "020260103000000second" }, clsFile.read(file, ref pass).ToArray());
        // A wrong password yields an empty list rather than an exception.
        pass = "wrong";
        Assert.Empty(clsFile.read(file, ref pass));
        // A null password is filled in through the ref parameter with the one the file was written
        // with.
        pass = null;
        clsFile.read(file, ref pass);
        Assert.Equal("pw", pass);
        File.Delete(file);
    }
}
