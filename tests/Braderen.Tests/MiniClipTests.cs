/*
 * Covers the two small forms and how they save to the current month's data file. The mini form
 * saves a memo with a point value. Its point label is bounded at both ends, and its message label
 * depends on whether a clsLink entry is due. The clip form saves clipboard text, and an empty
 * clipboard is a failure. With no password, both forms start the main program and end. Each test
 * calls Ui.Reset and Ui.Seed before building a form, then checks what was written through Records.
 * The extern aliases let both assemblies be referenced in one file under separate names.
 */
extern alias mini;
extern alias clip;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Braderen;
using Xunit;
using MiniForm = mini::MiniBraderen.Form1;
using ClipForm = clip::Braderen.ClipBraderen;

/// <summary>MiniBraderen and ClipBraderen as their Main creates them.</summary>
public class MiniClipTests
{
    /// <summary>
    /// Joins with "|" every record read with password "pw" from the data file named after the
    /// current year and month. When nothing is read the result is the empty string, which the
    /// failure test relies on.
    /// </summary>
    static string Records()
    {
        return string.Join("|", Ui.Read("data/" + DateTime.Now.ToString("yyyyMM") + ".dat", "pw").ToArray());
    }

    [Fact]
    public void MemoIsSavedWithItsPoint()
    {
        Ui.Reset();
        Ui.Seed("pw", "2001/01/02 03:04:05", "old");
        MiniForm f = new MiniForm();
        Ui.Ctl<TextBox>(f, "textBox1").Text = "memo text";
        Label point = Ui.Ctl<Label>(f, "lblPoint");
        // Expected trace is 01, 02, 03 after the left clicks, then back to 02 after the right
        // click, always written with two digits.
        foreach (MouseButtons b in new[] { MouseButtons.Left, MouseButtons.Left, MouseButtons.Left, MouseButtons.Right })
            Ui.Call(f, "lblPoint_MouseDown", point, new MouseEventArgs(b, 1, 0, 0, 0));
        Assert.Equal("02", point.Text);
        Ui.Click(f, "button1_Click");

        Assert.True(f.IsDisposed);
        // The record is the character 2, fourteen digits, the two-digit point, four spaces and the
        // memo. button1_Click also disposes the form.
        Assert.Matches(@"^2\d{14}02    memo text$", Records());
    }

    [Fact]
    public void PointStaysWithinOneToNinetyNine()
    {
        Ui.Reset();
        Ui.Seed("pw", "2001/01/02 03:04:05", "old");
        MiniForm f = new MiniForm();
        Label point = Ui.Ctl<Label>(f, "lblPoint");
        // A right click on a label that still reads "Point" leaves it unchanged, so the value
        // cannot drop below the start.
        Ui.Call(f, "lblPoint_MouseDown", point, new MouseEventArgs(MouseButtons.Right, 1, 0, 0, 0));
        Assert.Equal("Point", point.Text);
        point.Text = "99";
        // At 99 a left click changes nothing, so the upper bound is 99.
        Ui.Call(f, "lblPoint_MouseDown", point, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
        Assert.Equal("99", point.Text);
        f.Dispose();
    }

    [Fact]
    public void MessageLabelShowsOnlyWhileAMessageIsDue()
    {
        Ui.Reset();
        Ui.Seed("pw", "2001/01/02 03:04:05", "old");
        // One pass puts the message time an hour ahead (not due) and one an hour behind (due).
        // link.ln is deleted after each pass so the second pass sees only its own entry.
        foreach (bool due in new[] { false, true })
        {
            clsLink l = new clsLink();
            l.read("pw");
            l.AddData("2026/01/02 03:04:05", DateTime.Now.AddHours(due ? -1 : 1).ToString("yyyy/MM/dd HH:mm:ss"), "hello");
            l.end();
            MiniForm f = new MiniForm();
            // The form is shown because a child control's Visible reads false while its form is
            // hidden, which would let the false case pass regardless.
            f.Show();
            Assert.Equal(due, Ui.Ctl<Label>(f, "label1").Visible);
            f.Close();
            File.Delete(Path.Combine(Ui.Dir, "data/link.ln"));
        }
    }

    [Fact]
    public void ClipboardTextIsSavedAsAnEntry()
    {
        Ui.Reset();
        Ui.Seed("pw", "2001/01/02 03:04:05", "old");
        Clipboard.SetText("clip text");
        ClipForm f = new ClipForm();
        Assert.Equal("clip text", Ui.Ctl<Label>(f, "label1").Text);
        f.Dispose();
        // Clipboard entries start with 0 and carry no point field before the text.
        Assert.Matches(@"^0\d{14}clip text$", Records());
    }

    [Fact]
    public void NoClipboardTextIsAFailureAndNothingIsSaved()
    {
        Ui.Reset();
        Ui.Seed("pw", "2001/01/02 03:04:05", "old");
        Clipboard.Clear();
        ClipForm f = new ClipForm();
        Assert.Equal("失敗しました", Ui.Ctl<Label>(f, "label1").Text);
        // The failure is also marked by the yellow background. The empty Records result below
        // proves no record was written.
        Assert.Equal(System.Drawing.Color.Yellow, f.BackColor);
        f.Dispose();
        Assert.Equal("", Records());
    }

    /// <summary>Without data both tell the user, start Braderen.exe and end without running.</summary>
    [Theory]
    [InlineData("mini")]
    [InlineData("clip")]
    public void NoPasswordStartsTheMainProgram(string part)
    {
        Ui.Reset();
        Clipboard.SetText("clip text");
        Form f = null;
        Ui.Run(() => f = part == "mini" ? (Form)new MiniForm() : new ClipForm(), Ui.Ok);
        // The form is already disposed once construction returns.
        Assert.True(f.IsDisposed);
        Assert.Contains("パスワードが設定されていません。本体を起動して下さい。", Ui.Messages);
        string exe = Path.Combine(Ui.Dir, "Braderen.exe");
        Process started = null;
        // Polls up to 50 times at 100 ms (about five seconds) for a process whose /proc cmdline
        // holds the full Braderen.exe path. This only works where /proc exists.
        for (int i = 0; i < 50 && started == null; i++)
        {
            System.Threading.Thread.Sleep(100);
            started = Array.Find(Process.GetProcesses(), p => File.Exists("/proc/" + p.Id + "/cmdline")
                && File.ReadAllText("/proc/" + p.Id + "/cmdline").Contains(exe));
        }
        Assert.NotNull(started);
        // The started process is killed so it does not outlive the test.
        started.Kill();
        Assert.Empty(Directory.GetFiles(Path.Combine(Ui.Dir, "data")));
    }
}
