/*
 * Checks how MainForm uses the password dialog. A first run sets the password, and data saved then
 * can only be read back with it. A wrong password ends the start without touching the data file. A
 * new password re-keys every store: month data, links, periods, the year .ln file, ranks, person
 * memos and images. Changing an entry's time moves the record and its links to the new time.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Braderen;
using Xunit;

/// <summary>The password and time dialog (InputForm) as MainForm uses it.</summary>
public class PasswordTests
{
    [Fact]
    public void FirstRunSetsThePasswordTheDataIsWrittenWith()
    {
        Ui.Reset();
        MainForm m = Ui.Start(Ui.Login(null, "pw1"));
        Ui.Ctl<TextBox>(m, "textBox1").Text = "first entry";
        Ui.Click(m, "BtnSaveClick");
        Ui.Stop(m);

        // Only one .dat file is expected after the first save, so the first one found is the one
        // written.
        string file = Directory.GetFiles(Path.Combine(Ui.Dir, "data"), "*.dat")[0];
        Assert.Contains("first entry", string.Join("|", Ui.Read("data/" + Path.GetFileName(file), "pw1").ToArray()));
        // Reading the same file with another password yields no records at all.
        Assert.Empty(Ui.Read("data/" + Path.GetFileName(file), "other"));
    }

    [Fact]
    public void WrongPasswordEndsTheStart()
    {
        Ui.Reset();
        Ui.Seed("pw1", "2026/01/02 03:04:05", "kept");
        // The file's bytes are kept so the refused login can be shown to leave it unchanged byte
        // for byte.
        byte[] before = File.ReadAllBytes(Path.Combine(Ui.Dir, "data/202601.dat"));

        // Run as Program.Main runs it, so the quit of Application.Exit ends this loop only.
        MainForm m = null;
        Ui.OnOwnThread(() => Ui.Run(() => Application.Run(m = new MainForm()), Ui.Login("bad"), Ui.Ok));

        // After the refused password the form ends up disposed and the error message was shown.
        Assert.True(m.IsDisposed);
        Assert.Contains("パスワードが違います", Ui.Messages);
        Assert.Equal(before, File.ReadAllBytes(Path.Combine(Ui.Dir, "data/202601.dat")));
    }

    [Fact]
    public void NewPasswordReKeysEveryStore()
    {
        Ui.Reset();
        Ui.Seed("pw1", "2026/01/02 03:04:05", "kept");
        // One record is written into each store under pw1 so the password change has something to
        // re-key in every one.
        clsLink l = new clsLink();
        l.read("pw1");
        l.AddData("2026/01/02 03:04:05", "2026/01/02 03:04:06", "");
        l.end();
        clsPeriod p = new clsPeriod();
        p.read("pw1");
        p.AddData("2026/01/01", "2026/01/31", "january", "msg");
        p.end();
        clsRank r = new clsRank(null);
        r.read("pw1");
        r.setRank("2026/01/02 03:04:05", 1, "best");
        r.end();
        clsMan c = new clsMan(new Form(), new ListBox(), new TextBox(), null);
        c.read("pw1");
        string taro = c.add("", "Taro", "Taro", "friends", "likes apples");
        c.save();
        string img = Path.Combine(Ui.Dir, "face.png");
        File.WriteAllBytes(img, new byte[] { 1, 2, 3 });
        clsImage ci = new clsImage(Path.Combine(Ui.Dir, "profile"));
        ci.setPass("pw1");
        ci.save(img, taro);

        // Logging in with pw1 and giving pw2 changes the password for everything written above.
        Ui.Stop(Ui.Start(Ui.Login("pw1", "pw2")));

        foreach (string f in new[] { "data/202601.dat", "data/link.ln", "data/period.ln", "data/2026.ln", "rank/rank.dt" })
        {
            string pass = null;
            // clsFile.read reports through its ref argument the password the file carries, which
            // must now be pw2.
            clsFile.read(Path.Combine(Ui.Dir, f), ref pass);
            Assert.Equal("pw2", pass);
        }
        MainForm m = Ui.Start(Ui.Login("pw2"));
        Assert.Equal("2026/01/02 03:04:05", m.listView1.Items[0].Text);
        Ui.Stop(m);

        r = new clsRank(null);
        r.read("pw2");
        // The rank list returns the entry's time as its fourteen digits without separators.
        Assert.Equal(new[] { "20260102030405" }, r.getRankList("best").ToArray());
        c = new clsMan(new Form(), new ListBox(), new TextBox(), null);
        c.read("pw2");
        Assert.Equal("likes apples", c.getMemo(taro));
        ci.setPass("pw2");
        // The image saved under the person's key comes back as the only item, with the same bytes.
        Assert.Equal(new byte[] { 1, 2, 3 }, (byte[])Assert.Single(ci.getImgList(taro)));
    }

    /// <summary>A folder list already read when the password changes is re-keyed with the rest.</summary>
    [Fact]
    public void ReadFolderListIsReKeyed()
    {
        Ui.Reset();
        clsRank r = new clsRank(null);
        r.read("pw1");
        r.setRank("2026/01/02 03:04:05", 1, "best");
        r.end();
        // Reading the list before chgpass means the already loaded folder list must be carried
        // over to the new key.
        r.getRankList("best");
        // chgpass takes the new password first and the old one second.
        r.chgpass("pw2", "pw1");
        r = new clsRank(null);
        r.read("pw2");
        Assert.Equal(new[] { "20260102030405" }, r.getRankList("best").ToArray());
    }

    [Fact]
    public void TimeChangeMovesTheEntryWithItsLinks()
    {
        Ui.Reset();
        // Two entries are seeded, and the link below joins the first to the second.
        Ui.Seed("pw1", "2026/01/02 03:04:05", "moved", "2026/01/03 10:00:00", "other");
        clsLink l = new clsLink();
        l.read("pw1");
        l.AddData("2026/01/02 03:04:05", "2026/01/03 10:00:00", "");
        l.end();

        MainForm m = Ui.Start(Ui.Login("pw1"));
        Ui.Open(m, 0);
        Action<Form> badTime = f => { Ui.Ctl<TextBox>(f, "textBox1").Text = "25:00"; Ui.Click(f, "btnOK_Click"); };
        Action<Form> newTime = f => { Ui.Ctl<TextBox>(f, "textBox1").Text = "08:30:00"; Ui.Click(f, "btnOK_Click"); };
        // The refused time keeps the dialog open for the next answer.
        Ui.Run(() => Ui.Call(m, "textHead_MouseDown", null, new MouseEventArgs(MouseButtons.Right, 1, 0, 0, 0)),
            badTime, Ui.Ok, newTime);
        // The date part is kept and only the time is replaced by the accepted answer.
        Assert.Equal("2026/01/02 08:30:00", m.Text);
        Ui.Stop(m);

        clsLink l2 = new clsLink();
        l2.read("pw1");
        // The link now hangs off the new time and still points at the second entry.
        Assert.Equal(new[] { "2026/01/03 10:00:00" }, l2.getStr("2026/01/02 08:30:00"));
        string recs = string.Join("|", Ui.Read("data/202601.dat", "pw1").ToArray());
        // The moved record is 0, the new fourteen-digit time and the text, and the old time is
        // gone from the whole file.
        Assert.Contains("020260102083000moved", recs);
        Assert.DoesNotContain("20260102030405", recs);
    }
}
