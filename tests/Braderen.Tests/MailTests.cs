extern alias mail;
using System;
using System.IO;
using System.Windows.Forms;
using Braderen;
using Xunit;
using MailForm = mail::MailBraderen.Form1;

/// <summary>Diary mails fetched from a real POP3 server by FrmMail (003) and MailBraderen (005).</summary>
public class MailTests : IClassFixture<Pop3Server>
{
    readonly Pop3Server server;

    public MailTests(Pop3Server s)
    {
        server = s;
    }

    /// <summary>Opens FrmMail with the import button, fills the settings and receives.</summary>
    static void Receive(MainForm m, string pass)
    {
        Ui.Run(() => Ui.Call(m, "showBtn_import_Click", Ui.Get(m, "import_button"), null), f =>
        {
            Ui.Ctl<TextBox>(f, "textServer").Text = "127.0.0.1";
            Ui.Ctl<TextBox>(f, "textUser").Text = "u";
            Ui.Ctl<TextBox>(f, "textPass").Text = pass;
            Ui.Ctl<TextBox>(f, "textTitle").Text = "diary";
            Ui.Click(f, "btnReceive_Click");
            Ui.Click(f, "btnClose_Click");
        }, Ui.Ok);
    }

    static string Records(string month)
    {
        return string.Join("|", Ui.Read("data/" + month + ".dat", "pw").ToArray());
    }

    [Fact]
    public void FrmMailStoresMailsWithTheSubjectAndLeavesOthers()
    {
        Ui.Reset();
        Ui.Seed("pw", "2001/01/02 03:04:05", "old");
        server.Deliver("diary", "メールの日記", "iso-2022-jp", "Mon, 14 Dec 2026 10:20:30 +0900");
        server.Deliver("diary", "ユーティーエフ", "utf-8", "Sun, 13 Dec 2026 09:00:00 +0900");
        server.Deliver("other", "not a diary", "utf-8", "Sun, 13 Dec 2026 09:30:00 +0900");
        int before = server.Count();
        MainForm m = Ui.Start(Ui.Login("pw"));
        Receive(m, "p");
        Assert.Contains("受信しました", Ui.Messages);
        Ui.Stop(m);

        Assert.Equal(before - 2, server.Count());
        string recs = Records("202612");
        Assert.Contains("020261214102030メールの日記", recs);
        Assert.Contains("020261213090000ユーティーエフ", recs);
        Assert.DoesNotContain("not a diary", recs);
        // The settings are kept for MailBraderen.
        Assert.Equal("diary", new clsIni().pop3Title);
    }

    [Fact]
    public void FrmMailTellsAWrongPassword()
    {
        Ui.Reset();
        Ui.Seed("pw", "2001/01/02 03:04:05", "old");
        MainForm m = Ui.Start(Ui.Login("pw"));
        Receive(m, "wrong");
        Assert.Contains("受信に失敗しました", Ui.Messages);
        Ui.Stop(m);
    }

    /// <summary>Writes the POP3 settings to Braderen.ini as the main program does.</summary>
    static void Settings(string pass)
    {
        clsIni ini = new clsIni();
        ini.pop3Server = "127.0.0.1";
        ini.pop3User = "u";
        ini.pop3Pass = pass;
        ini.pop3Title = "diary";
        ini.end();
    }

    [Fact]
    public void MailBraderenStoresMailsAndEndsQuietlyOnAWrongPassword()
    {
        Ui.Reset();
        Ui.Seed("pw", "2001/01/02 03:04:05", "old");
        server.Deliver("diary", "シフトジスの日記", "shift_jis", "Sat, 12 Dec 2026 08:00:00 +0900");
        int before = server.Count();
        Settings("wrong");
        new MailForm().save();
        Assert.Equal(before, server.Count());
        Assert.Equal("", Records("202612"));

        Settings("p");
        new MailForm().save();
        Assert.Equal(before - 1, server.Count());
        Assert.Contains("020261212080000シフトジスの日記", Records("202612"));
    }

    [Fact]
    public void MailBraderenTellsMissingSettingsAndPassword()
    {
        Ui.Reset();
        Ui.Run(() => new MailForm().save(), Ui.Ok);
        Ui.Seed("pw", "2001/01/02 03:04:05", "old");
        Ui.Run(() => new MailForm().save(), Ui.Ok);
        Assert.Equal(new[] { "パスワードが設定されていません", "メールの設定されていません" }, Ui.Messages);
    }
}
