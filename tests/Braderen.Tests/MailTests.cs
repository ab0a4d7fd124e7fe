/*
 * Tests mail import against the Pop3Server fixture, which every test in the class shares, and
 * against a one-off socket server. Receive opens FrmMail through the main window's import handler,
 * fills in server, user, password and subject, and receives. Settings writes the same settings to
 * Braderen.ini for MailBraderen, whose save method fetches without the main window. Records joins
 * one month's stored records. Each test compares the server's message count before and after, so a
 * fetched diary mail is removed from the server and any other mail stays.
 */
extern alias mail;
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Braderen;
using Xunit;
using MailForm = mail::MailBraderen.Form1;

/// <summary>Diary mails fetched from a real POP3 server by FrmMail and MailBraderen.</summary>
public class MailTests : IClassFixture<Pop3Server>
{
    /// <summary>
    /// Shared by every test in the class through IClassFixture, so counts are checked relative to a
    /// count taken in the same test rather than as absolute numbers.
    /// </summary>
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
        // Joined with | so a test can search for one record or compare the whole month at once; no
        // records give an empty string.
        return string.Join("|", Ui.Read("data/" + month + ".dat", "pw").ToArray());
    }

    [Fact]
    public void FrmMailStoresMailsWithTheSubjectAndLeavesOthers()
    {
        Ui.Reset();
        // An unrelated old entry is seeded with the password the month files are read with; the
        // diary mails land in another month's file.
        Ui.Seed("pw", "2001/01/02 03:04:05", "old");
        // Two diary mails in different charsets and one mail with another subject; the Date
        // headers become the record time stamps.
        server.Deliver("diary", "メールの日記", "iso-2022-jp", "Mon, 14 Dec 2026 10:20:30 +0900");
        server.Deliver("diary", "ユーティーエフ", "utf-8", "Sun, 13 Dec 2026 09:00:00 +0900");
        server.Deliver("other", "not a diary", "utf-8", "Sun, 13 Dec 2026 09:30:00 +0900");
        // The count is taken after delivery, so the expected drop is exactly the two diary mails.
        int before = server.Count();
        MainForm m = Ui.Start(Ui.Login("pw"));
        Receive(m, "p");
        Assert.Contains("受信しました", Ui.Messages);
        Ui.Stop(m);

        Assert.Equal(before - 2, server.Count());
        string recs = Records("202612");
        // The time stamp is the Date header's clock time as written, with the +0900 offset left
        // unapplied.
        Assert.Contains("020261214102030メールの日記", recs);
        Assert.Contains("020261213090000ユーティーエフ", recs);
        Assert.DoesNotContain("not a diary", recs);
        // The settings are kept for MailBraderen.
        Assert.Equal("diary", new clsIni().pop3Title);
    }

    /// <summary>
    /// Header line that marks a body as ISO-2022-JP text, used with JisBody.
    /// </summary>
    const string Jis = "Content-Type: text/plain; charset=\"iso-2022-jp\"";

    static byte[] JisBody(string text)
    {
        // Bodies are sent as raw ISO-2022-JP bytes to match the Jis header.
        return Encoding.GetEncoding("iso-2022-jp").GetBytes(text);
    }

    /// <summary>
    /// Date, subject and encoding come from the header lines alone: a quoted subject in the body,
    /// a date without a weekday and a base64 attachment neither stop nor mislead the receipt, and
    /// a mail without a subject stays on the server.
    /// </summary>
    [Fact]
    public void FrmMailReadsTheHeaderLinesOnly()
    {
        Ui.Reset();
        Ui.Seed("pw", "2001/01/02 03:04:05", "old");
        // The body quotes a Subject line; only the header's subject counts, and the body is stored
        // whole.
        server.Deliver("Subject: diary\r\nDate: Mon, 14 Dec 2026 10:20:30 +0900\r\n" + Jis, JisBody("転送します\r\nSubject: other"));
        // A Date without a weekday still gives the time stamp.
        server.Deliver("Subject: diary\r\nDate: 14 Dec 2026 11:00:00 +0900\r\n" + Jis, JisBody("曜日のない日付"));
        // Multipart mail whose text part must be stored even though a base64 image part follows.
        server.Deliver("Subject: diary\r\nDate: Mon, 14 Dec 2026 12:00:00 +0900\r\nContent-Type: multipart/mixed; boundary=\"BB\"",
            Encoding.ASCII.GetBytes("--BB\r\n" + Jis + "\r\n\r\nphoto day\r\n--BB\r\nContent-Type: image/png\r\nContent-Transfer-Encoding: base64\r\n\r\n"
            + Convert.ToBase64String(new byte[100]) + "\r\n--BB--"));
        // Without a Subject header the mail is neither stored nor removed, so three of the four
        // leave the server.
        server.Deliver("Date: Mon, 14 Dec 2026 13:00:00 +0900\r\n" + Jis, JisBody("件名のないお知らせ"));
        int before = server.Count();
        MainForm m = Ui.Start(Ui.Login("pw"));
        Receive(m, "p");
        Assert.Contains("受信しました", Ui.Messages);
        Ui.Stop(m);

        Assert.Equal(before - 3, server.Count());
        string recs = Records("202612");
        Assert.Contains("020261214102030転送します\r\nSubject: other", recs);
        Assert.Contains("020261214110000曜日のない日付", recs);
        Assert.Contains("photo day", recs);
        Assert.DoesNotContain("件名のないお知らせ", recs);
    }

    /// <summary>
    /// Runs receive against a POP3 server on 127.0.0.2:110 that closes the connection in the
    /// middle of the first mail; true when receive ends within 20 seconds.
    /// </summary>
    static bool EndsWhenTheServerCloses(Action receive)
    {
        TcpListener listener = new TcpListener(IPAddress.Parse("127.0.0.2"), 110);
        listener.Start();
        Thread pop = new Thread(() =>
        {
            try
            {
                using (TcpClient c = listener.AcceptTcpClient())
                {
                    NetworkStream s = c.GetStream();
                    StreamReader r = new StreamReader(s);
                    // After the greeting, each reply waits for one command line; the last reply
                    // sends a header and part of a body without the closing dot line, and leaving
                    // the using block then closes the socket in the middle of the mail.
                    foreach (string reply in new[] { "+OK ready", "+OK", "+OK", "+OK 1 900", "+OK\r\nSubject: diary\r\n" + new string('x', 300) })
                    {
                        if (reply != "+OK ready") r.ReadLine();
                        byte[] b = Encoding.ASCII.GetBytes(reply + "\r\n");
                        s.Write(b, 0, b.Length);
                    }
                }
            }
            catch (SocketException) { }
        });
        // Background threads do not keep the test process alive if they hang.
        pop.IsBackground = true;
        pop.Start();
        // An IOException from the client is caught, so only a hang makes the result false.
        Thread client = new Thread(() => { try { receive(); } catch (IOException) { } });
        client.IsBackground = true;
        client.Start();
        // Join with a 20-second limit; false means receive was still blocked.
        bool ended = client.Join(20000);
        // The listener is stopped so the port is free for the second call in the same test.
        listener.Stop();
        return ended;
    }

    [Fact]
    public void ReceiptEndsWhenTheServerClosesEarly()
    {
        Ui.Reset();
        Ui.Seed("pw", "2001/01/02 03:04:05", "old");
        clsIni ini = new clsIni();
        ini.pop3Server = "127.0.0.2";
        // Pop3Client is created through reflection with its non-public constructor allowed, and
        // Main2 is run with the ini and a clsData.
        object client = Activator.CreateInstance(typeof(MainForm).Assembly.GetType("Braderen.Pop3Client"), true);
        Assert.True(EndsWhenTheServerCloses(() => Ui.Call(client, "Main2", ini, new clsData(ini, new clsRank(ini)))));

        Settings("p", "127.0.0.2");
        Assert.True(EndsWhenTheServerCloses(() => new MailForm().save()));
    }

    [Fact]
    public void FrmMailTellsAWrongPassword()
    {
        Ui.Reset();
        Ui.Seed("pw", "2001/01/02 03:04:05", "old");
        MainForm m = Ui.Start(Ui.Login("pw"));
        // A wrong password to the fixture server is expected to bring the failure message.
        Receive(m, "wrong");
        Assert.Contains("受信に失敗しました", Ui.Messages);
        Ui.Stop(m);
    }

    /// <summary>Writes the POP3 settings to Braderen.ini as the main program does.</summary>
    static void Settings(string pass, string host = "127.0.0.1")
    {
        clsIni ini = new clsIni();
        ini.pop3Server = host;
        ini.pop3User = "u";
        ini.pop3Pass = pass;
        ini.pop3Title = "diary";
        // end writes the fields to Braderen.ini, where a new clsIni and MailBraderen read them.
        ini.end();
    }

    [Fact]
    public void MailBraderenStoresMailsAndEndsQuietlyOnAWrongPassword()
    {
        Ui.Reset();
        Ui.Seed("pw", "2001/01/02 03:04:05", "old");
        server.Deliver("diary", "シフトジスの日記", "shift_jis", "Sat, 12 Dec 2026 08:00:00 +0900");
        int before = server.Count();
        // With the wrong password MailBraderen stores nothing and leaves the mail on the server.
        Settings("wrong");
        new MailForm().save();
        Assert.Equal(before, server.Count());
        Assert.Equal("", Records("202612"));

        // With the right password it takes the Shift_JIS mail and removes it.
        Settings("p");
        new MailForm().save();
        Assert.Equal(before - 1, server.Count());
        Assert.Contains("020261212080000シフトジスの日記", Records("202612"));

        // Date, subject and encoding come from the header lines alone.
        server.Deliver("Subject: diary\r\nDate: 12 Dec 2026 09:00:00 +0900\r\n" + Jis, JisBody("転送します\r\nSubject: other"));
        // Two mails delivered and one taken bring the count back to before, since the mail without
        // a subject stays.
        server.Deliver("Date: Sat, 12 Dec 2026 10:00:00 +0900\r\n" + Jis, JisBody("件名のないお知らせ"));
        new MailForm().save();
        Assert.Equal(before, server.Count());
        Assert.Contains("020261212090000転送します\r\nSubject: other", Records("202612"));
        Assert.DoesNotContain("件名のないお知らせ", Records("202612"));
    }

    [Fact]
    public void MailBraderenTellsMissingSettingsAndPassword()
    {
        Ui.Reset();
        // save runs twice: first with no entry seeded, then with one seeded but no mail settings;
        // each run reports its own missing item, in that order.
        Ui.Run(() => new MailForm().save(), Ui.Ok);
        Ui.Seed("pw", "2001/01/02 03:04:05", "old");
        Ui.Run(() => new MailForm().save(), Ui.Ok);
        Assert.Equal(new[] { "パスワードが設定されていません", "メールの設定されていません" }, Ui.Messages);
    }
}
