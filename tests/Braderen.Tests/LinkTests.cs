/*
 * Drives LinkForm from the main window's listLink box to make, follow and delete links between
 * entries and to leave a future message. Edit selects row 0, the 編集 row, hands the LinkForm that
 * opens to the given action and then runs its close handler. Links reads the rows back as strings.
 * The rows after 編集 are keys of linked entries, so selecting one opens that entry in the main
 * window.
 */
extern alias mini;
using System;
using System.IO;
using System.Windows.Forms;
using Braderen;
using Xunit;
using MiniForm = mini::MiniBraderen.Form1;

/// <summary>Links between entries and future messages, made in LinkForm.</summary>
public class LinkTests
{
    const string A = "2026/01/02 03:04:05", B = "2026/01/03 10:00:00";

    /// <summary>Opens LinkForm from the 編集 row of the open entry and hands it to edit.</summary>
    static void Edit(MainForm m, Action<Form> edit)
    {
        ListBox links = Ui.Ctl<ListBox>(m, "listLink");
        Ui.Run(() => links.SelectedIndex = 0, f => { edit(f); Ui.Click(f, "btnClose_Click"); });
    }

    static string[] Links(MainForm m)
    {
        ListBox links = Ui.Ctl<ListBox>(m, "listLink");
        string[] s = new string[links.Items.Count];
        links.Items.CopyTo(s, 0);
        return s;
    }

    [Fact]
    public void LinkIsListedForBothEntriesAndOpensTheOther()
    {
        Ui.Reset();
        Ui.Seed("pw", A, "alpha", B, "beta");
        MainForm m = Ui.Start(Ui.Login("pw"));
        Ui.Open(m, 0);
        Edit(m, f =>
        {
            ComboBox month = Ui.Ctl<ComboBox>(f, "cmbMonth");
            // The month is chosen before B is selected in listView1, and btnLink_Click then links
            // the open entry A to that selection.
            month.SelectedItem = "2026/01";
            ListView list = Ui.Ctl<ListView>(f, "listView1");
            foreach (ListViewItem item in list.Items) item.Selected = item.Text == B;
            Ui.Click(f, "btnLink_Click");
        });
        // The 編集 row stays first, followed by the linked key.
        Assert.Equal(new[] { "編集", B }, Links(m));

        // Selecting the link row opens B, and B's own list then shows A, so one link is listed
        // from both sides.
        Ui.Ctl<ListBox>(m, "listLink").SelectedIndex = 1;
        Assert.Equal(B, m.Text);
        Assert.Equal("beta", Ui.Ctl<TextBox>(m, "textBox1").Text);
        Assert.Equal(new[] { "編集", A }, Links(m));
        Ui.Stop(m);
    }

    [Fact]
    public void DueFutureMessageBecomesAnEntryAtTheNextStart()
    {
        Ui.Reset();
        Ui.Seed("pw", A, "alpha");
        MainForm m = Ui.Start(Ui.Login("pw"));
        Ui.Open(m, 0);
        // The message is due one second from now, so a short wait makes it due by the next start.
        DateTime when = DateTime.Now.AddSeconds(1);
        Edit(m, f =>
        {
            // textWhen takes the due time in the yyyy/MM/dd HH:mm:ss form that entry keys use.
            Ui.Ctl<TextBox>(f, "textWhen").Text = when.ToString("yyyy/MM/dd HH:mm:ss");
            Ui.Ctl<TextBox>(f, "textMessage").Text = "see you";
            Ui.Click(f, "btnMessage_Click");
        });
        // A link with a message is only shown in the editor.
        Ui.Run(() => Ui.Ctl<ListBox>(m, "listLink").SelectedIndex = 1, Ui.Ok);
        Assert.Contains("未来メッセージは編集画面で表示できます", Ui.Messages);
        Ui.Stop(m);
        while (DateTime.Now <= when.AddSeconds(1)) System.Threading.Thread.Sleep(100);

        // The mini form is expected to show label1 once a message is due.
        MiniForm mini = new MiniForm();
        mini.Show();
        Assert.True(Ui.Ctl<Label>(mini, "label1").Visible);
        mini.Close();

        // At the next start the message becomes a new entry, and m.Text holds its key; its text
        // quotes the message, an empty quoted line and the key of the entry it was linked from.
        m = Ui.Start(Ui.Login("pw"), Ui.Yes);
        Assert.Contains("メッセージが届いています。取り込みますか？", Ui.Messages);
        string key = m.Text;
        Assert.Equal("> see you\r\n> \r\n> " + A, Ui.Ctl<TextBox>(m, "textBox1").Text);
        Ui.Stop(m);

        m = Ui.Start(Ui.Login("pw"));
        // The new entry is still listed after another restart, so it was saved.
        Assert.NotNull(m.listView1.FindItemWithText(key));
        Ui.Stop(m);
    }

    [Fact]
    public void DeletedLinkIsGoneAfterARestart()
    {
        Ui.Reset();
        Ui.Seed("pw", A, "alpha", B, "beta");
        clsLink l = new clsLink();
        l.read("pw");
        // Linked from both entries, so the pair is stored in both directions.
        l.AddData(A, B, "");
        l.AddData(B, A, "");
        // end writes the links, so the main window started next reads them.
        l.end();
        MainForm m = Ui.Start(Ui.Login("pw"));
        Ui.Open(m, 0);
        // Both stored directions show B in A's list, so B appears twice.
        Assert.Equal(new[] { "編集", B, B }, Links(m));
        Edit(m, f =>
        {
            // B is deleted from LinkForm's own list of links.
            Ui.Ctl<ListBox>(f, "listLink").SelectedItem = B;
            Ui.Click(f, "btnDelete_Click");
        });
        Ui.Stop(m);

        m = Ui.Start(Ui.Login("pw"));
        Ui.Open(m, 0);
        // After the restart only 編集 remains, so both stored rows are gone.
        Assert.Equal(new[] { "編集" }, Links(m));
        Ui.Stop(m);
    }
}
