/*
 * Runs a private dovecot POP3 server for the tests. The constructor builds a temporary folder
 * holding a run directory, a Maildir, a passwd-file and a config. It gives home to uid and gid
 * 65534, starts dovecot, and waits up to five seconds for port 110. Deliver writes mail files into
 * Maildir/new, and Count adds up the files in new and cur. Dispose stops the server with doveadm
 * and waits for the port to close.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

/// <summary>
/// Debian's dovecot serving POP3 on 127.0.0.1:110 for the tests, with user u, password p and a
/// Maildir in a temporary folder. Needs root and the dovecot-pop3d package.
/// </summary>
public sealed class Pop3Server : IDisposable
{
    /// <summary>
    /// The process id in the folder name keeps parallel test runs from sharing a Maildir.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "braderen-pop3-" + Process.GetCurrentProcess().Id);
    string conf;

    public Pop3Server()
    {
        // A folder left from an earlier run is removed so its mails are not counted.
        if (Directory.Exists(dir)) Directory.Delete(dir, true);
        foreach (string d in new[] { "run", "home/u/Maildir/new", "home/u/Maildir/cur", "home/u/Maildir/tmp" })
            Directory.CreateDirectory(Path.Combine(dir, d));
        conf = Path.Combine(dir, "dovecot.conf");
        // One user u with plain password p, uid and gid 65534, and a home inside the temporary
        // folder.
        File.WriteAllText(Path.Combine(dir, "users"), "u:{PLAIN}p:65534:65534::" + dir + "/home/u\n");
        File.WriteAllText(conf, string.Join("\n", new[] {
            "protocols = pop3", "listen = 127.0.0.1", "ssl = no", "disable_plaintext_auth = no",
            "mail_location = maildir:~/Maildir", "first_valid_uid = 1",
            "default_internal_user = nobody", "default_login_user = nobody",
            "base_dir = " + dir + "/run", "state_dir = " + dir + "/run", "log_path = " + dir + "/dovecot.log",
            "passdb {", "  driver = passwd-file", "  args = " + dir + "/users", "}",
            "userdb {", "  driver = passwd-file", "  args = " + dir + "/users", "}", "" }));
        // The home tree is handed to uid 65534, the uid given to user u.
        Own(Path.Combine(dir, "home"));
        Run("dovecot", "-c " + conf);
        // Waits at most 50 times 100 ms and returns either way.
        for (int i = 0; i < 50 && !Listening(); i++) Thread.Sleep(100);
    }

    static bool Listening()
    {
        // Any exception from the connect counts as not listening.
        try { new System.Net.Sockets.TcpClient("127.0.0.1", 110).Close(); return true; }
        catch { return false; }
    }

    static void Run(string cmd, string args)
    {
        // Blocks until the started command exits.
        Process.Start(new ProcessStartInfo(cmd, args) { UseShellExecute = false }).WaitForExit();
    }

    static void Own(string path)
    {
        Run("chown", "-R 65534:65534 " + path);
    }

    /// <summary>Puts a mail in the Maildir: charset "iso-2022-jp" goes as 7bit, others as base64.</summary>
    public void Deliver(string subject, string body, string charset, string date)
    {
        bool jis = charset == "iso-2022-jp";
        // iso-2022-jp bytes are 7-bit and go in unchanged. Other charsets go as base64 of the
        // encoded bytes in one unbroken line.
        byte[] text = Encoding.GetEncoding(charset).GetBytes(body);
        Deliver("Subject: " + subject + "\r\nDate: " + date + "\r\nMIME-Version: 1.0\r\nContent-Type: text/plain; charset=\"" + charset
            + "\"\r\nContent-Transfer-Encoding: " + (jis ? "7bit" : "base64"), jis ? text : Encoding.ASCII.GetBytes(Convert.ToBase64String(text)));
    }

    /// <summary>Puts a mail of the given header lines and body in the Maildir.</summary>
    public void Deliver(string headers, byte[] b)
    {
        // Adds fixed From and To lines and a 200-character X-Note line. The blank line (CRLF CRLF)
        // ends the header.
        string head = "From: a@example.com\r\nTo: u@example.com\r\nX-Note: " + new string('x', 200) + "\r\n" + headers + "\r\n\r\n";
        MemoryStream mail = new MemoryStream();
        byte[] h = Encoding.ASCII.GetBytes(head);
        mail.Write(h, 0, h.Length);
        mail.Write(b, 0, b.Length);
        // The body always ends with CRLF.
        mail.Write(new byte[] { 13, 10 }, 0, 2);
        // A fresh GUID name makes each delivery a separate mail file. The chown after it gives the
        // file to uid 65534 like the rest of the home tree.
        string file = Path.Combine(dir, "home/u/Maildir/new", Guid.NewGuid().ToString("N") + ".test");
        File.WriteAllBytes(file, mail.ToArray());
        Own(file);
    }

    /// <summary>The number of mails the server still holds.</summary>
    public int Count()
    {
        // Mails in both new and cur count, so a mail still counts after it moves from new to cur.
        return Directory.GetFiles(Path.Combine(dir, "home/u/Maildir/new")).Length
            + Directory.GetFiles(Path.Combine(dir, "home/u/Maildir/cur")).Length;
    }

    public void Dispose()
    {
        Run("doveadm", "-c " + conf + " stop");
        // Waits up to five seconds for port 110 to stop accepting.
        for (int i = 0; i < 50 && Listening(); i++) Thread.Sleep(100);
    }
}
