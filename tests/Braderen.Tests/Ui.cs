using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Braderen;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Test helpers: a clean shared folder, modal dialogs answered in turn, and the private
/// members of the forms reached by reflection.
/// </summary>
static class Ui
{
    /// <summary>The folder of the test assemblies, which every part takes as its own.</summary>
    public static readonly string Dir = Path.GetDirectoryName(typeof(Ui).Assembly.Location);

    /// <summary>Texts of the message boxes answered by Run.</summary>
    public static List<string> Messages = new List<string>();

    public static void Reset()
    {
        foreach (string d in new[] { "data", "rank", "profile", "img", "import", "import2" })
            if (Directory.Exists(Path.Combine(Dir, d))) Directory.Delete(Path.Combine(Dir, d), true);
        foreach (string f in new[] { "Braderen.ini", "BraderenView.ini", "work.png" })
            File.Delete(Path.Combine(Dir, f));
        Messages.Clear();
    }

    /// <summary>
    /// Runs act; each modal window that opens meanwhile is handed to the next answer, which
    /// closes it. A window left without an answer is cancelled and noted in Messages.
    /// </summary>
    public static void Run(Action act, params Action<Form>[] answers)
    {
        Queue<Action<Form>> q = new Queue<Action<Form>>(answers);
        List<Form> busy = new List<Form>();
        Timer t = new Timer();
        t.Interval = 30;
        t.Tick += delegate
        {
            List<Form> open = new List<Form>();
            foreach (Form f in Application.OpenForms) open.Add(f);
            foreach (Form f in open)
            {
                if (!f.Modal || !f.Visible || f.DialogResult != DialogResult.None || busy.Contains(f)) continue;
                string text = Get(f, "msgbox_text") as string;
                if (text != null) Messages.Add(text);
                if (q.Count == 0) { Messages.Add("unanswered: " + f.Text); f.DialogResult = DialogResult.Cancel; return; }
                // Answered from the window's own queue, so a dialog the answer opens is seen too;
                // a window still open after its answer goes to the next one.
                Action<Form> a = q.Dequeue();
                busy.Add(f);
                f.BeginInvoke((Action)(() =>
                {
                    try { a(f); }
                    catch (Exception e) { Messages.Add("error: " + e); f.DialogResult = DialogResult.Cancel; }
                    busy.Remove(f);
                }));
                return;
            }
        };
        t.Start();
        try { act(); }
        finally { t.Stop(); t.Dispose(); }
        Xunit.Assert.Empty(q);
        Xunit.Assert.DoesNotContain(Messages, s => s.StartsWith("error:") || s.StartsWith("unanswered:"));
    }

    public static readonly Action<Form> Yes = f => f.DialogResult = DialogResult.Yes;
    public static readonly Action<Form> No = f => f.DialogResult = DialogResult.No;
    public static readonly Action<Form> Ok = f => f.DialogResult = DialogResult.OK;

    /// <summary>Answers InputForm: the stored password (null on the first run) and a new one.</summary>
    public static Action<Form> Login(string pass, string newPass = null)
    {
        return f =>
        {
            Ctl<TextBox>(f, "textBox1").Text = pass ?? "";
            Ctl<TextBox>(f, "textBox2").Text = newPass ?? "";
            Ctl<TextBox>(f, "textBox3").Text = newPass ?? "";
            Call(f, "btnOK_Click", null, EventArgs.Empty);
        };
    }

    /// <summary>Starts the main window as Program.Main does, logging in first.</summary>
    public static MainForm Start(Action<Form> login, params Action<Form>[] more)
    {
        MainForm m = new MainForm();
        List<Action<Form>> all = new List<Action<Form>>();
        all.Add(login);
        all.AddRange(more);
        Run(() => m.Show(), all.ToArray());
        return m;
    }

    /// <summary>Opens the entry of a row of the main list, as a click on it does.</summary>
    public static void Open(MainForm m, int row)
    {
        m.listView1.SelectedItems.Clear();
        m.listView1.Items[row].Selected = true;
    }

    /// <summary>Closes the main window; its stores are written as on a normal exit.</summary>
    public static void Stop(Form m, params Action<Form>[] answers)
    {
        Run(() => m.Close(), answers);
        m.Dispose();
    }

    /// <summary>Runs act on a thread of its own, as a program's main thread.</summary>
    public static void OnOwnThread(Action act)
    {
        Exception error = null;
        System.Threading.Thread t = new System.Threading.Thread(() =>
        {
            try { act(); }
            catch (Exception e) { error = e; }
        });
        t.SetApartmentState(System.Threading.ApartmentState.STA);
        t.Start();
        t.Join();
        if (error != null) throw new Exception(error.Message, error);
    }

    /// <summary>Writes entries with the program's own classes: key "yyyy/MM/dd HH:mm:ss" and text.</summary>
    public static void Seed(string pass, params string[] keyText)
    {
        clsIni ini = new clsIni();
        clsData d = new clsData(ini, new clsRank(ini));
        d.SetPassword(pass, d.getPassword());
        for (int i = 0; i < keyText.Length; i += 2)
            d.setData_date(DateTime.ParseExact(keyText[i], "yyyy/MM/dd HH:mm:ss", null), keyText[i + 1], "0");
        d.end();
    }

    /// <summary>The records of a data file read with pass; empty when pass is not its password.</summary>
    public static ArrayList Read(string file, string pass)
    {
        return clsFile.read(Path.Combine(Dir, file), ref pass) ?? new ArrayList();
    }

    /// <summary>The context menu now shown, found in Mono's list of tool strips.</summary>
    public static ContextMenuStrip Menu()
    {
        FieldInfo fi = typeof(ToolStripManager).GetField("toolstrips", BindingFlags.Static | BindingFlags.NonPublic);
        foreach (WeakReference w in (List<WeakReference>)fi.GetValue(null))
        {
            ContextMenuStrip c = w.Target as ContextMenuStrip;
            if (c != null && c.Visible) return c;
        }
        return null;
    }

    public static T Ctl<T>(object o, string name) { return (T)Get(o, name); }

    public static object Get(object o, string name)
    {
        for (Type t = o.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo fi = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (fi != null) return fi.GetValue(o);
        }
        return null;
    }

    public static object Call(object o, string name, params object[] args)
    {
        for (Type t = o.GetType(); t != null; t = t.BaseType)
            foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (mi.Name == name && mi.GetParameters().Length == args.Length)
                {
                    try { return mi.Invoke(o, args); }
                    catch (TargetInvocationException e) { throw e.InnerException; }
                }
        throw new MissingMethodException(o.GetType().Name, name);
    }

    /// <summary>Raises a click handler as the button does.</summary>
    public static void Click(object o, string handler)
    {
        Call(o, handler, o, EventArgs.Empty);
    }
}
