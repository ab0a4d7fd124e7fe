/*
 * Drives the main window and its ranking dialog through Ui. Entries are filed into a folder at a
 * place with Rank. Ranking opens FrmRanking, and Order reads its list. Each test restarts the main
 * window, so the asserts after the restart check what was written to disk.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Braderen;
using Xunit;

/// <summary>Ranking folders: cmdRank and txtRank on save, and FrmRanking.</summary>
public class RankingTests
{
    /// <summary>
    /// These are entry keys in the format Seed parses, and Order reads the same strings back from
    /// the dialog's list.
    /// </summary>
    const string A = "2026/01/02 03:04:05", B = "2026/01/03 10:00:00", C = "2026/01/04 11:00:00";

    /// <summary>Saves the entry of a row into a folder at a place.</summary>
    static void Rank(MainForm m, int row, string folder, string place)
    {
        Ui.Open(m, row);
        Ui.Ctl<ComboBox>(m, "cmdRank").Text = folder;
        Ui.Ctl<TextBox>(m, "txtRank").Text = place;
        Ui.Click(m, "BtnSaveClick");
    }

    /// <summary>Opens FrmRanking from ランキング： and hands it to use.</summary>
    static void Ranking(MainForm m, Action<Form> use, params Action<Form>[] more)
    {
        // The first answer handles FrmRanking itself. Later answers go, in order, to any dialog it
        // opens and then back to it while it stays open.
        List<Action<Form>> all = new List<Action<Form>>();
        all.Add(use);
        all.AddRange(more);
        Ui.Run(() => Ui.Call(m, "linkLabel1_LinkClicked", null, null), all.ToArray());
    }

    static List<string> Order(Form f)
    {
        List<string> keys = new List<string>();
        // Column 1 of each row holds the entry key, so the result compares directly with A, B and
        // C.
        foreach (ListViewItem item in Ui.Ctl<ListView>(f, "listView1").Items) keys.Add(item.SubItems[1].Text);
        return keys;
    }

    [Fact]
    public void FolderListsEntriesInPlaceOrderAndKeepsAMove()
    {
        Ui.Reset();
        Ui.Seed("pw", A, "alpha", B, "beta", C, "gamma");
        MainForm m = Ui.Start(Ui.Login("pw"));
        Rank(m, 0, "best", "1");
        Rank(m, 1, "best", "1");
        Rank(m, 2, "best", "3");
        List<string> order = null;
        Ranking(m, f =>
        {
            order = Order(f);
            Ui.Ctl<ListView>(f, "listView1").Items[2].Selected = true;
            Ui.Click(f, "btnUp_Click");
            Ui.Click(f, "btnClose_Click");
        });
        // Before the move the dialog lists B, A, C. Moving the third row up must give B, C, A
        // after the restart.
        Assert.Equal(new[] { B, A, C }, order);
        Ui.Stop(m);

        m = Ui.Start(Ui.Login("pw"));
        Assert.Contains("best", Ui.Ctl<ComboBox>(m, "cmdRank").Items.Cast());
        Ranking(m, f =>
        {
            order = Order(f);
            Ui.Ctl<ListView>(f, "listView1").Items[2].Selected = true;
            Ui.Click(f, "btnOpen_Click");
        });
        Assert.Equal(new[] { B, C, A }, order);
        // Opening the third row, A, loads its key as the title, its text and place 3 into the main
        // window.
        Assert.Equal(A, m.Text);
        Assert.Equal("alpha", Ui.Ctl<TextBox>(m, "textBox1").Text);
        Assert.Equal("3", Ui.Ctl<TextBox>(m, "txtRank").Text);
        Ui.Stop(m);
    }

    [Fact]
    public void DeletedFolderIsGoneAfterARestart()
    {
        Ui.Reset();
        Ui.Seed("pw", A, "alpha");
        MainForm m = Ui.Start(Ui.Login("pw"));
        Rank(m, 0, "old", "1");
        // Ui.Yes answers the confirmation the delete opens. The close then goes to FrmRanking,
        // which is still open.
        Ranking(m, f => Ui.Click(f, "btnDeleteFolder_Click"), Ui.Yes, f => Ui.Click(f, "btnClose_Click"));
        Ui.Stop(m);

        m = Ui.Start(Ui.Login("pw"));
        Assert.Empty(Ui.Ctl<ComboBox>(m, "cmdRank").Items);
        Ui.Stop(m);
    }
}

static class ItemsExtension
{
    public static List<string> Cast(this System.Collections.IList items)
    {
        List<string> s = new List<string>();
        foreach (object o in items) s.Add(o.ToString());
        return s;
    }
}
