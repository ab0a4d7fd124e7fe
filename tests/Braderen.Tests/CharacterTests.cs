/*
 * Exercises the characters kept by FrmCharacter and clsMan: characters are added through the
 * form's new and save handlers, then the main window's side list, filter box and fresh clsMan
 * instances read back what was stored. Characters opens the form from the main window and finds it
 * among Application.OpenForms, so the form must still be open after the click. Tests that restart
 * close the form and stop the main window first. They then start again with the same password, so
 * the second half reads only what the first half saved.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using Braderen;
using Xunit;

/// <summary>Characters kept in profile/ through FrmCharacter, listed beside the entries.</summary>
public class CharacterTests
{
    /// <summary>
    /// Keys of the two seeded entries in the main list's form; A is listed at index 0 and B at
    /// index 1, which the tests open by position.
    /// </summary>
    const string A = "2026/01/02 03:04:05", B = "2026/01/03 10:00:00";

    /// <summary>Opens FrmCharacter with 登場物, as clsMan.show does.</summary>
    static Form Characters(MainForm m)
    {
        Ui.Click(m, "button5_Click");
        foreach (Form f in Application.OpenForms)
            if (f is FrmCharacter) return f;
        return null;
    }

    /// <summary>Adds a character with 新規 and 登録.</summary>
    static void Add(Form f, string name, string filter, string group, string memo)
    {
        // A blank character is started before the fields are filled, so each call adds a character
        // instead of changing the one selected.
        Ui.Click(f, "btnNew_Click");
        Ui.Ctl<TextBox>(f, "textName").Text = name;
        Ui.Ctl<TextBox>(f, "textFilter").Text = filter;
        Ui.Ctl<ComboBox>(f, "cmbGroup").Text = group;
        Ui.Ctl<TextBox>(f, "textMemo").Text = memo;
        Ui.Click(f, "btnSave_Click");
    }

    static void Choose(Form f, string name)
    {
        // Selects only the item whose text equals name and clears every other selection, so
        // SelectedItems[0] and the form's fields refer to that one character.
        foreach (ListViewItem item in Ui.Ctl<ListView>(f, "listView1").Items)
            item.Selected = item.Text == name;
    }

    [Fact]
    public void CharacterIsListedBesideAnEntryNamingItAndFiltersTheList()
    {
        Ui.Reset();
        // Only A's text contains Taro, so only A should list the character beside it.
        Ui.Seed("pw", A, "I met Taro today", B, "nobody");
        MainForm m = Ui.Start(Ui.Login("pw"));
        Form f = Characters(m);
        // Name and filter word are both Taro; the filter word is what entry text is matched
        // against.
        Add(f, "Taro", "Taro", "friends", "classmate");
        f.Close();
        // Saving the form is expected to write profile/profile.dt under the data folder.
        Assert.True(File.Exists(Path.Combine(Ui.Dir, "profile/profile.dt")));

        ListBox beside = Ui.Ctl<ListBox>(m, "listBox1");
        // Opening B first and then A checks that the side list is rebuilt for each entry: empty
        // for B, Taro for A.
        Ui.Open(m, 1);
        Assert.Empty(beside.Items);
        Ui.Open(m, 0);
        Assert.Equal(new object[] { "Taro" }, new ArrayList(beside.Items).ToArray());
        // Selecting the character and calling clsM's listBox_Click puts its filter word into the
        // main filter box, which narrows the list to the one entry containing it.
        beside.SelectedIndex = 0;
        Ui.Call(Ui.Get(m, "clsM"), "listBox_Click", beside, EventArgs.Empty);
        Assert.Equal("Taro", m.filter.Text);
        Assert.Equal(1, m.listView1.Items.Count);
        Assert.Equal(A, m.listView1.Items[0].Text);
        Ui.Stop(m);
    }

    [Fact]
    public void MovingToAnotherGroupKeepsMemoAndImages()
    {
        Ui.Reset();
        Ui.Seed("pw", A, "alpha");
        MainForm m = Ui.Start(Ui.Login("pw"));
        Form f = Characters(m);
        // Two characters in g1, so that moving one leaves the other behind in the old group.
        Add(f, "Hanako", "Hana", "g1", "memo of hanako");
        Add(f, "Jiro", "Jiro", "g1", "memo of jiro");
        Choose(f, "Hanako");
        string img = Path.Combine(Ui.Dir, "face.png");
        // A 4x4 PNG is written only to be attached to Hanako, under the form's key while she is
        // selected.
        new System.Drawing.Bitmap(4, 4).Save(img, System.Drawing.Imaging.ImageFormat.Png);
        ((clsImage)Ui.Get(Ui.Get(m, "clsM"), "clsImg")).save(img, (string)Ui.Get(f, "key"));
        // Only the group changes before saving, so the memo and the image must survive the move.
        Ui.Ctl<ComboBox>(f, "cmbGroup").Text = "g2";
        Ui.Click(f, "btnSave_Click");
        f.Close();
        // The restart makes the second half read the characters back from the stored profile.
        Ui.Stop(m);

        m = Ui.Start(Ui.Login("pw"));
        f = Characters(m);
        Choose(f, "Hanako");
        ListViewItem item = Ui.Ctl<ListView>(f, "listView1").SelectedItems[0];
        // SubItems 2 and 3 of a row hold the group and the memo, as the asserted values show.
        Assert.Equal("g2", item.SubItems[2].Text);
        Assert.Equal("memo of hanako", item.SubItems[3].Text);
        Assert.Equal(1, Ui.Ctl<ListBox>(f, "listImg").Items.Count);
        // Jiro stays in g1 with his own memo, so moving Hanako did not overwrite the old group's
        // memos.
        Choose(f, "Jiro");
        Assert.Equal("memo of jiro", Ui.Ctl<TextBox>(f, "textMemo").Text);
        f.Close();
        Ui.Stop(m);
    }

    /// <summary>A character moved before any memo was read keeps the memos of both groups.</summary>
    [Fact]
    public void MoveBeforeTheMemosAreReadKeepsTheOthers()
    {
        Ui.Reset();
        // clsMan is built on throwaway controls, so the store is reached without a main window.
        clsMan c = new clsMan(new Form(), new ListBox(), new TextBox(), null);
        c.read("pw");
        // add with an empty first argument creates a character and returns its key, which is kept
        // to look the memo up later.
        string taro = c.add("", "Taro", "Taro", "friends", "classmate");
        string ken = c.add("", "Ken", "Ken", "family", "brother");
        string jiro = c.add("", "Jiro", "Jiro", "family", "cousin");
        // A save and a fresh clsMan make sure the move happens in an instance that has not read
        // any memo yet.
        c.save();
        c = new clsMan(new Form(), new ListBox(), new TextBox(), null);
        c.read("pw");
        // Passing Jiro's key with another group moves him from family to friends; the returned key
        // is the one used afterwards.
        jiro = c.add(jiro, "Jiro", "Jiro", "friends", "cousin");
        c.save();

        c = new clsMan(new Form(), new ListBox(), new TextBox(), null);
        c.read("pw");
        // The memos of both groups must be intact, including Ken's, who stays in family.
        Assert.Equal(new[] { "classmate", "brother", "cousin" }, new[] { c.getMemo(taro), c.getMemo(ken), c.getMemo(jiro) });
    }

    [Fact]
    public void DeletedCharacterIsGoneAfterARestart()
    {
        Ui.Reset();
        Ui.Seed("pw", A, "alpha");
        MainForm m = Ui.Start(Ui.Login("pw"));
        Form f = Characters(m);
        Add(f, "Taro", "Taro", "friends", "");
        Add(f, "Ken", "Ken", "friends", "");
        Choose(f, "Taro");
        // Deletion goes through the handler's confirmation, given Ui.Yes.
        Ui.Run(() => Ui.Click(f, "btnDelete_Click"), Ui.Yes);
        f.Close();
        Ui.Stop(m);

        m = Ui.Start(Ui.Login("pw"));
        f = Characters(m);
        ListView list = Ui.Ctl<ListView>(f, "listView1");
        // After the restart only Ken remains, so the deletion reached the stored profile.
        Assert.Equal(1, list.Items.Count);
        Assert.Equal("Ken", list.Items[0].Text);
        f.Close();
        Ui.Stop(m);
    }
}
