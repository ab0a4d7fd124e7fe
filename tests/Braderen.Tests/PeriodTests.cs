/*
 * Drives FrmPeriod through MainForm's head box. Edit opens it with a left click, runs the given
 * action and closes it with btnClose_Click; further actions are handed to Ui.Run after it. Add
 * fills the four text boxes and presses add, and Choose selects rows by the name in their fourth
 * column. The tests check the head box text for a day inside a period and the period filter on the
 * list. They also check that deletes and messages survive restarts.
 */
using System;
using System.Windows.Forms;
using Braderen;
using Xunit;

/// <summary>Periods edited in FrmPeriod, shown in the head box and chosen in 期間選択.</summary>
public class PeriodTests
{
    /// <summary>
    /// The two entries are a month apart so each falls inside exactly one of the periods added
    /// below.
    /// </summary>
    const string Jan = "2026/01/10 09:00:00", Feb = "2026/02/10 09:00:00";

    /// <summary>Opens FrmPeriod with a left click on the head box and hands it to edit.</summary>
    static void Edit(MainForm m, Action<Form> edit, params Action<Form>[] more)
    {
        Action<Form>[] all = new Action<Form>[more.Length + 1];
        // The caller's edit is wrapped so the dialog is always closed after it, and it runs before
        // any further actions.
        all[0] = f => { edit(f); Ui.Click(f, "btnClose_Click"); };
        more.CopyTo(all, 1);
        Ui.Run(() => Ui.Call(m, "textHead_MouseDown", null, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)), all);
    }

    static void Add(Form f, string from, string to, string name, string message)
    {
        Ui.Ctl<TextBox>(f, "textFrom").Text = from;
        Ui.Ctl<TextBox>(f, "textTo").Text = to;
        Ui.Ctl<TextBox>(f, "textName").Text = name;
        Ui.Ctl<TextBox>(f, "textMessage").Text = message;
        Ui.Click(f, "btnAdd_Click");
    }

    static void Choose(Form f, string name)
    {
        foreach (ListViewItem item in Ui.Ctl<ListView>(f, "listView1").Items)
            item.Selected = item.SubItems[3].Text == name;
    }

    [Fact]
    public void PeriodShowsForDaysInsideAndNarrowsTheList()
    {
        Ui.Reset();
        Ui.Seed("pw", Jan, "in january", Feb, "in february");
        MainForm m = Ui.Start(Ui.Login("pw"));
        Edit(m, f =>
        {
            Add(f, "2026/01/01", "2026/01/31", "january", "");
            Add(f, "2026/02/01", "2026/02/28", "february", "");
        });
        Ui.Open(m, 0);
        Assert.Equal(Jan, m.Text);
        Assert.Contains("january", Ui.Ctl<TextBox>(m, "textHead").Text);
        Assert.DoesNotContain("february", Ui.Ctl<TextBox>(m, "textHead").Text);

        ComboBox periods = Ui.Ctl<ComboBox>(m, "cmbP");
        // Entering the tab fills the combo with a blank first item and then the period names in
        // the order asserted.
        Ui.Call(m, "tabPage3_Enter", null, EventArgs.Empty);
        Assert.Equal(new object[] { "", "february", "january" }, new System.Collections.ArrayList(periods.Items).ToArray());
        // Index 2 is "january", which leaves only the January entry; index 0, the blank item,
        // brings both entries back.
        periods.SelectedIndex = 2;
        Assert.Equal(1, m.listView1.Items.Count);
        Assert.Equal(Jan, m.listView1.Items[0].Text);
        periods.SelectedIndex = 0;
        Assert.Equal(2, m.listView1.Items.Count);
        Ui.Stop(m);
    }

    /// <summary>
    /// Deleting by dates after a restart removes every match, in either order, with its message,
    /// and keeps the other messages of the year.
    /// </summary>
    [Fact]
    public void DeleteByDatesRemovesEveryMatchAndKeepsTheOtherMessages()
    {
        Ui.Reset();
        clsPeriod p = new clsPeriod();
        p.read("pw");
        p.AddData("2026/01/01", "2026/01/31", "january", "cold");
        p.AddData("2026/02/01", "2026/02/28", "february", "snow");
        // The same period is added twice so the delete must remove every match, not just the
        // first.
        p.AddData("2026/02/01", "2026/02/28", "february", "snow");
        p.end();
        p = new clsPeriod();
        p.read("pw");
        // The dates are given end first to show the order of the two arguments does not matter.
        p.delete("2026/02/28", "2026/02/01");
        p.end();

        p = new clsPeriod();
        p.read("pw");
        Assert.Equal("january", p.getData("2026/01/15"));
        // A day outside every period gives the empty string, and so does the message of a deleted
        // period.
        Assert.Equal("", p.getData("2026/02/15"));
        Assert.Equal("cold", p.getMessage("2026/01/01", "2026/01/31"));
        Assert.Equal("", p.getMessage("2026/02/01", "2026/02/28"));
    }

    [Fact]
    public void MessagesReadBackAfterARestartAndDeletedPeriodIsGone()
    {
        Ui.Reset();
        Ui.Seed("pw", Jan, "in january");
        MainForm m = Ui.Start(Ui.Login("pw"));
        Edit(m, f =>
        {
            Add(f, "2026/01/01", "2026/01/31", "january", "1 cold");
            Add(f, "2026/02/01", "2026/02/28", "february", "2 snow");
        });
        Ui.Stop(m);

        m = Ui.Start(Ui.Login("pw"));
        string message = null;
        Edit(m, f =>
        {
            Choose(f, "february");
            Ui.Click(f, "btnDelete_Click");
            // A new period is added in the same session as the delete to check both are saved
            // together.
            Add(f, "2026/03/01", "2026/03/31", "march", "3 spring");
        }, Ui.Yes);
        Ui.Stop(m);

        m = Ui.Start(Ui.Login("pw"));
        Edit(m, f =>
        {
            // Only january and march remain after the restart.
            Assert.Equal(2, Ui.Ctl<ListView>(f, "listView1").Items.Count);
            Choose(f, "january");
            message = Ui.Ctl<TextBox>(f, "textMessage").Text;
        });
        Ui.Stop(m);
        // The message is captured inside the dialog and checked once the form has been stopped.
        Assert.Equal("1 cold", message);
    }
}
