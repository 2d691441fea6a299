/*
 * Drives the Garmenix editor from xUnit. Each fact builds a real MainForm, loads a model written
 * to a temp file, and reaches the form's private fields and click handlers by reflection, just as
 * its menus would. Handlers that show a modal dialog go through HandleWithDialog, whose timer runs
 * inside the dialog's message loop and hands the visible dialog to a test delegate. Results are
 * checked where the form keeps the model in step: the XML text box, the tree of classes and enums,
 * and the drawn picture, whose boxes Boxes counts. The last facts generate a project from a
 * bundled model, compile it and import its SQL at 127.0.0.1.
 */
using System;
using System.CodeDom.Compiler;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using Garmenix;
using Garmenix.Lib;
using Xunit;

// Garmenix under Xvfb: a real MainForm, its private handlers called as its menus call them. A timer
// ticking inside each modal loop works the dialog that the handler shows.
public class GarmenixTests
{
    /// <summary>
    /// Open writes this with GB2312 so the bytes agree with the encoding the declaration names. It
    /// holds one class, User, with an ID and a Sex property whose Area attribute holds Sex, and one
    /// enum with one member valued 0. The tree indexes below rely on this order: User is node 0 and
    /// Sex is node 1 under the root.
    /// </summary>
    const string Model = "<?xml version=\"1.0\" encoding=\"gb2312\"?><Garmenix>"
        + "<Assembly AppName=\"shop\" Comment=\"商店\" /><DataBase Server=\"localhost\" DbName=\"shop\" User=\"sa\" Password=\"\" />"
        + "<Class Name=\"User\" Comment=\"用户\">"
        + "<Property Name=\"ID\" Comment=\"编号\" PropertyType=\"System.Guid\" DbType=\"uniqueidentifier\" Area=\"\" Max=\"\" />"
        + "<Property Name=\"Sex\" Comment=\"性别\" PropertyType=\"System.Enum\" DbType=\"int\" Area=\"Sex\" Max=\"\" /></Class>"
        + "<Enum Name=\"Sex\" Comment=\"性别\"><Member Name=\"men\" Comment=\"男\" Value=\"0\" /></Enum></Garmenix>";

    /// <summary>
    /// If no field has this name, GetField gives null and the call fails with a
    /// NullReferenceException.
    /// </summary>
    static object Field(MainForm f, string name)
    {
        return typeof(MainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
    }

    static void Handle(MainForm f, string handler)
    {
        // Calls a private event handler as WinForms would, with the form as sender and empty
        // arguments. Reflection wraps anything the handler throws in a TargetInvocationException.
        typeof(MainForm).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, new object[] { f, EventArgs.Empty });
    }

    // A failure inside the dialog closes it and is thrown once the handler returns.
    static void HandleWithDialog(MainForm f, string handler, Action<Form> work)
    {
        Exception failure = null;
        // This is the WinForms timer. Its Tick is raised by the UI thread's message loop, and a
        // modal dialog's own loop keeps pumping it while Handle is blocked inside the handler.
        Timer timer = new Timer();
        // Ticks that come before the dialog appears find only the main form and do nothing.
        timer.Interval = 50;
        timer.Tick += delegate
        {
            // Application.OpenForms includes the main form, so the first other visible form is
            // taken as the dialog.
            foreach (Form d in Application.OpenForms)
                if (d != f && d.Visible)
                {
                    // The timer is stopped before work runs, so a later tick cannot enter work
                    // again while work pumps messages or after the dialog has closed.
                    timer.Stop();
                    // Setting DialogResult on a modal form closes it. The handler then returns,
                    // and the exception is rethrown on the test thread rather than lost in the
                    // message loop.
                    try { work(d); }
                    catch (Exception e) { failure = e; d.DialogResult = DialogResult.Cancel; }
                    return;
                }
        };
        timer.Start();
        // Returns only once the handler finishes, which for a modal dialog means after work has
        // closed it.
        Handle(f, handler);
        timer.Dispose();
        if (failure != null)
            throw failure;
    }

    // The file dialog shows path, and its Open or Save button takes it.
    static void HandleWithFile(MainForm f, string handler, string dialog, string path)
    {
        ((FileDialog)Field(f, dialog)).FileName = path;
        // The AcceptButton is taken to be the Open or Save button. Clicking it confirms the
        // FileName already set on the dialog field, so the handler gets that path back.
        HandleWithDialog(f, handler, d => ((Button)d.AcceptButton).PerformClick());
    }

    static MainForm Start()
    {
        MainForm f = new MainForm();
        f.Show();
        // Lets the shown form process its pending messages before the tests read its controls.
        Application.DoEvents();
        return f;
    }

    static MainForm Open()
    {
        // A new GUID name on each call keeps tests from sharing a model file.
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".fenledex");
        File.WriteAllText(path, Model, Encoding.GetEncoding("GB2312"));
        MainForm f = Start();
        // The same handler the Open menu item uses, fed through openFileDialog1.
        HandleWithFile(f, "menuItem2_Click", "openFileDialog1", path);
        return f;
    }

    static string XmlView(MainForm f)
    {
        // The view shows the model's text; CancelInAnyDialogChangesNothing compares it with
        // doc.ToString().
        return ((TextBox)Field(f, "txtViewCode")).Text;
    }

    static TreeNode Root(MainForm f)
    {
        // Node 0 is the application. Its children are classes, then enums, and each of those has
        // its properties or members as children.
        return ((TreeView)Field(f, "treeList")).Nodes[0];
    }

    static void Set(Form d, string name, string text)
    {
        // Find searches nested containers too; if no control has the name, index 0 throws and the
        // test fails.
        d.Controls.Find(name, true)[0].Text = text;
    }

    static void Click(Form d, string name)
    {
        ((Button)d.Controls.Find(name, true)[0]).PerformClick();
    }

    // Double-clicks a tree node; the dialog it opens gets work, then OK.
    static void Edit(MainForm f, TreeNode node, Action<Form> work)
    {
        ((TreeView)Field(f, "treeList")).SelectedNode = node;
        // btnOK is pressed after work, so edits made in work are committed through OK; the Cancel
        // test depends on the reverse.
        HandleWithDialog(f, "treeList_DoubleClick", d => { work(d); Click(d, "btnOK"); });
    }

    // Boxes are 220 pixels wide: a top-left corner starts a dark line 220 right, both sides go 14 down,
    // and they do not both go on above it (a connector ends at one of its top corners).
    static int Boxes(Bitmap bm)
    {
        // A pixel is dark when its red channel is below 128, so black outlines count and a white
        // background does not.
        Func<int, int, bool> dark = (x, y) => bm.GetPixel(x, y).R < 128;
        int n = 0;
        // y starts at 1 so that row y - 1 can be read, and stops 14 rows short of the bottom so
        // the side checks stay inside the bitmap. x stops 220 short of the right edge for the same
        // reason.
        for (int y = 1; y < bm.Height - 14; y++)
            for (int x = 0; x < bm.Width - 220; x++)
            {
                int i = 0;
                // i walks along the top edge. While i is at most 14, the left and right sides must
                // also be dark i rows down, so a 221-pixel line counts only when both verticals
                // hang from its ends. Example: a plain horizontal line stops at i = 1 because the
                // pixel below its left end is light.
                while (i <= 220 && dark(x + i, y) && (i > 14 || dark(x, y + i) && dark(x + 220, y + i)))
                    i++;
                // If both corner pixels in the row above are dark, this row is a lower row of a
                // thicker top edge, so each box is counted once. One dark corner above is allowed,
                // since a connector may end there.
                if (i > 220 && !(dark(x, y - 1) && dark(x + 220, y - 1)))
                    n++;
            }
        return n;
    }

    [Fact]
    public void StartShowsTheEmptyModel()
    {
        using (MainForm f = Start())
        {
            // A new form has a default model named NewApp with no classes or enums, so the picture
            // shows no boxes.
            Assert.Contains("<Assembly AppName=\"NewApp\"", XmlView(f));
            Assert.Equal("NewApp", Root(f).Text);
            Assert.Empty(Root(f).Nodes);
            Assert.Equal(0, Boxes((Bitmap)((PictureBox)Field(f, "pbox")).Image));
        }
    }

    [Fact]
    public void OpenFillsTheXmlViewTreeAndPicture()
    {
        using (MainForm f = Open())
        {
            Assert.Contains("<Class Name=\"User\" Comment=\"用户\">", XmlView(f));
            Assert.Equal("shop", Root(f).Text);
            // Classes come before enums at the root.
            Assert.Equal(new[] { "User", "Sex" }, new[] { Root(f).Nodes[0].Text, Root(f).Nodes[1].Text });
            // The class's second child is the Sex property, while root node 1 is the Sex enum.
            Assert.Equal("Sex", Root(f).Nodes[0].Nodes[1].Text);
            Assert.Equal("men", Root(f).Nodes[1].Nodes[0].Text);
            // User and Sex each draw one box, giving 2.
            Assert.Equal(2, Boxes((Bitmap)((PictureBox)Field(f, "pbox")).Image));
        }
    }

    [Fact]
    public void AppConfigFormEditsTheModelAndAddsAndRemovesClassesAndEnums()
    {
        using (MainForm f = Open())
        {
            // The root node opens the application dialog, which edits the names, adds Brand and
            // removes the enum selected at index 0.
            Edit(f, Root(f), d =>
            {
                Set(d, "txtAppName", "mall");
                Set(d, "txtDbName", "malldb");
                Set(d, "txtNewClass", "Brand");
                Click(d, "btnAddClass");
                ((ListBox)d.Controls.Find("lstEnum", true)[0]).SelectedIndex = 0;
                Click(d, "btnRemoveEnum");
            });
            // The model object is checked directly, as well as the view, because the dialog writes
            // both the application and the database settings.
            GarmenixXmlDocManager doc = (GarmenixXmlDocManager)Field(f, "doc");
            Assert.Equal("mall", doc.AppConfig.AppName);
            Assert.Equal("malldb", doc.DbConfig.DbName);
            Assert.Contains("<Assembly AppName=\"mall\"", XmlView(f));
            Assert.Contains("<Class Name=\"Brand\"", XmlView(f));
            Assert.DoesNotContain("<Enum", XmlView(f));
            Assert.Equal(new[] { "User", "Brand" }, new[] { Root(f).Nodes[0].Text, Root(f).Nodes[1].Text });
            // Brand takes the removed enum's place as the second root node, and no other node
            // remains.
            Assert.Equal(2, Root(f).Nodes.Count);
        }
    }

    [Fact]
    public void AppClassFormRenamesAndAddsAndRemovesProperties()
    {
        using (MainForm f = Open())
        {
            // The class node opens the class dialog; index 1 of its property list is Sex, after
            // ID.
            Edit(f, Root(f).Nodes[0], d =>
            {
                Set(d, "txtName", "Customer");
                Set(d, "txtNewProperty", "Tel");
                Click(d, "btnAddProperty");
                ((ListBox)d.Controls.Find("lstProperty", true)[0]).SelectedIndex = 1;
                Click(d, "btnRemoveProperty");
            });
            Assert.Contains("<Class Name=\"Customer\" Comment=\"用户\">", XmlView(f));
            // A property added by name gets an empty comment, System.String and nvarchar(50), as
            // the view shows.
            Assert.Contains("<Property Name=\"Tel\" Comment=\"\" PropertyType=\"System.String\" DbType=\"nvarchar(50)\"", XmlView(f));
            Assert.DoesNotContain("<Property Name=\"Sex\"", XmlView(f));
            Assert.Equal("Customer", Root(f).Nodes[0].Text);
            Assert.Equal(new[] { "ID", "Tel" }, new[] { Root(f).Nodes[0].Nodes[0].Text, Root(f).Nodes[0].Nodes[1].Text });
        }
    }

    [Fact]
    public void ClassPropertyFormEditsEveryField()
    {
        using (MainForm f = Open())
        {
            // Node 0.1 is the Sex property. Every field is replaced, and the type is set through
            // the combo box's SelectedItem.
            Edit(f, Root(f).Nodes[0].Nodes[1], d =>
            {
                Set(d, "txtName", "Age");
                Set(d, "txtComment", "年龄");
                ((ComboBox)d.Controls.Find("cmbPropertyType", true)[0]).SelectedItem = "System.Int32";
                Set(d, "txtDbType", "int");
                Set(d, "txtArea", "0");
                Set(d, "txtMax", "150");
            });
            Assert.Contains("<Property Name=\"Age\" Comment=\"年龄\" PropertyType=\"System.Int32\" DbType=\"int\" Area=\"0\" Max=\"150\" />", XmlView(f));
            Assert.Equal("Age", Root(f).Nodes[0].Nodes[1].Text);
        }
    }

    [Fact]
    public void AppEnumFormRenamesAndAddsMembers()
    {
        using (MainForm f = Open())
        {
            Edit(f, Root(f).Nodes[1], d =>
            {
                Set(d, "txtName", "Gender");
                Set(d, "txtNewMember", "women");
                Click(d, "btnAddMember");
            });
            Assert.Contains("<Enum Name=\"Gender\" Comment=\"性别\">", XmlView(f));
            // With men at 0, the added member appears with Value 1.
            Assert.Contains("<Member Name=\"women\" Comment=\"\" Value=\"1\" />", XmlView(f));
            Assert.Equal("women", Root(f).Nodes[1].Nodes[1].Text);
        }
    }

    [Fact]
    public void EnumMemberFormEditsNameCommentAndValue()
    {
        using (MainForm f = Open())
        {
            // The enum's only member, men, opens the member dialog.
            Edit(f, Root(f).Nodes[1].Nodes[0], d =>
            {
                Set(d, "txtName", "male");
                Set(d, "txtComment", "男性");
                Set(d, "txtValue", "5");
            });
            Assert.Contains("<Member Name=\"male\" Comment=\"男性\" Value=\"5\" />", XmlView(f));
            Assert.Equal("male", Root(f).Nodes[1].Nodes[0].Text);
        }
    }

    [Fact]
    public void CancelInAnyDialogChangesNothing()
    {
        using (MainForm f = Open())
        {
            // The model's text before any dialog is opened; at the end both the view and the model
            // must still equal it.
            string before = Field(f, "doc").ToString();
            // One node of each kind (application, class, property, enum and member), so every
            // dialog is opened.
            TreeNode[] nodes = { Root(f), Root(f).Nodes[0], Root(f).Nodes[0].Nodes[1], Root(f).Nodes[1], Root(f).Nodes[1].Nodes[0] };
            foreach (TreeNode node in nodes)
            {
                ((TreeView)Field(f, "treeList")).SelectedNode = node;
                HandleWithDialog(f, "treeList_DoubleClick", d =>
                {
                    // Only the dialog's direct child controls are changed, unlike Set, which
                    // searches nested containers.
                    foreach (Control c in d.Controls)
                    {
                        if (c is TextBox)
                            c.Text = "changed";
                        if (c is ListBox)
                            ((ListBox)c).SelectedIndex = 0;
                    }
                    // Every add and remove button is pressed after the edits, so Cancel has to
                    // drop list changes as well as field changes.
                    foreach (Control c in d.Controls)
                        if (c.Name.StartsWith("btnAdd") || c.Name.StartsWith("btnRemove"))
                            ((Button)c).PerformClick();
                    Click(d, "btnCancel");
                });
            }
            Assert.Equal(before, XmlView(f));
            Assert.Equal(before, Field(f, "doc").ToString());
        }
    }

    [Fact]
    public void SaveAndOpenAgainGiveTheSameModel()
    {
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".fenledex");
        string saved;
        using (MainForm f = Open())
        {
            // Changes the class comment, so the round trip carries an edit and not just the loaded
            // file.
            Edit(f, Root(f).Nodes[0], d => Set(d, "txtComment", "顾客"));
            // Open, then Cancel, keeps the model being edited.
            HandleWithDialog(f, "menuItem2_Click", d => d.DialogResult = DialogResult.Cancel);
            Assert.Contains("顾客", XmlView(f));
            // The model's text after the edit and the cancelled Open; it must survive saving and
            // loading.
            saved = Field(f, "doc").ToString();
            // menuItem10_Click saves through saveFileDialog1 to the new path.
            HandleWithFile(f, "menuItem10_Click", "saveFileDialog1", path);
        }
        // A fresh form opens the saved file, so equal text shows that saving kept every part of
        // the model, the edited comment included.
        using (MainForm f = Start())
        {
            HandleWithFile(f, "menuItem2_Click", "openFileDialog1", path);
            Assert.Equal(saved, Field(f, "doc").ToString());
            Assert.Contains("顾客", XmlView(f));
        }
    }

    [Fact]
    public void RedrawDrawsABoxPerClassAndEnum()
    {
        using (MainForm f = Open())
        {
            Edit(f, Root(f), d =>
            {
                Set(d, "txtNewClass", "Brand");
                Click(d, "btnAddClass");
            });
            // Double-clicking the picture redraws it from the model; adding Brand gives three
            // boxes.
            Handle(f, "pbox_DoubleClick");
            Assert.Equal(3, Boxes((Bitmap)((PictureBox)Field(f, "pbox")).Image));
            // A window too small for a box still redraws.
            f.Size = new Size(300, 200);
            Handle(f, "pbox_DoubleClick");
        }
    }

    [Fact]
    public void InThisRectIsTrueOnlyForOverlappingRectangles()
    {
        // r spans x 10 to 110 and y 10 to 60. (111, 10, 50, 50) starts one past the right edge and
        // (10, 0, 100, 9) ends at y 9 above the top, so both are false; (100, 50, 100, 100)
        // overlaps the bottom-right corner.
        ClassRect r = new ClassRect();
        r.x = 10; r.y = 10; r.width = 100; r.height = 50;
        Assert.True(r.InThisRect(100, 50, 100, 100));
        Assert.True(r.InThisRect(0, 0, 200, 200));
        Assert.True(r.InThisRect(20, 20, 5, 5));
        Assert.False(r.InThisRect(111, 10, 50, 50));
        Assert.False(r.InThisRect(10, 0, 100, 9));
    }

    [Fact]
    public void SelectNodeByTagNameGivesNullWhereGetChildNodeByTagNameCreates()
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml("<a><b /></a>");
        // SelectNodeByTagName only looks. GetChildNodeByTagName returns the existing child, or
        // appends an empty new one, as OuterXml then shows.
        Assert.Null(XmlOperation.SelectNodeByTagName(doc.DocumentElement, "c"));
        Assert.Same(doc.DocumentElement.FirstChild, XmlOperation.GetChildNodeByTagName(doc.DocumentElement, "b"));
        XmlNode c = XmlOperation.GetChildNodeByTagName(doc.DocumentElement, "c");
        Assert.Same(c, XmlOperation.SelectNodeByTagName(doc.DocumentElement, "c"));
        Assert.Equal("<a><b /><c /></a>", doc.OuterXml);
    }

    [Fact]
    public void RemoveChildNodeRemovesEveryMatchingChild()
    {
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
        File.WriteAllText(path, "<r><a><b /><b /><c /><b /></a></r>");
        // Of the three b children and one c, every b goes; the method returns the resulting XML of
        // the document.
        Assert.Equal("<r><a><c /></a></r>", new DomOperation(path).RemoveChildNode("a", "b"));
    }

    [Fact]
    public void TemplateParseReplacesKnownKeysAndEmptiesOthers()
    {
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".fenledex");
        File.WriteAllText(path, Model, Encoding.GetEncoding("GB2312"));
        ApsxmlClassConfig user = new GarmenixXmlDocManager(path).ApsxmlClassConfigs[0];
        // Keys inside [% %] may have spaces around them. Traced through User: ClassName gives
        // User, EntityClass gives shop.Entity.User, AppName gives shop, and Version is empty
        // because the model has none. The unknown Nothing key is empty, and DbName gives shop.
        TemplateParse tp = new TemplateParse("[%ClassName%]:[% EntityClass %]|[%App.Assembly.AppName%]|[%App.Assembly.Version%]|[%Nothing%]|[%App.DataBase.DbName%]", user);
        Assert.Equal("User:shop.Entity.User|shop|||shop", tp.GetParse());
    }

    /// <summary>
    /// The classes of the bundled shop model, which name both the expected files and the database
    /// tables.
    /// </summary>
    static readonly string[] ShopClasses = { "Brand", "Dept", "Goods", "GoodsSort", "OrderForm", "User" };

    // Garmenix reads lib\ and web\ beside Garmenix.exe (Application.ExecutablePath, which is argv[0]). The test host
    // is another program, so argv[0] is set to the Garmenix.exe beside the tests, as `mono Garmenix.exe` starts it.
    [DllImport("__Internal")]
    static extern int mono_runtime_set_main_args(int argc, string[] argv);

    // The shop model (tests/data) opened from a new folder, named appName (its application and its database), then
    // Generate (F5), which makes the virtual directory anew.
    static MainForm Generate(string appName, out string folder)
    {
        // Removes a .webapp file left by an earlier run, so the check on it sees the one this
        // Generate writes.
        File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "webapps", appName + ".webapp"));
        folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(folder);
        File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "shop.fenledex"), Path.Combine(folder, "shop.fenledex"));
        // Set before the form is created, so the paths Garmenix builds from its executable point
        // beside the tests.
        mono_runtime_set_main_args(1, new[] { Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Garmenix.exe") });
        MainForm f = Start();
        HandleWithFile(f, "menuItem2_Click", "openFileDialog1", Path.Combine(folder, "shop.fenledex"));
        GarmenixXmlDocManager doc = (GarmenixXmlDocManager)Field(f, "doc");
        // Both names are set on the model directly, so the generated database follows appName and
        // Import can create a separate database.
        doc.AppConfig.AppName = doc.DbConfig.DbName = appName;
        // menuItem11_Click is Generate, which writes the project into the model's folder.
        Handle(f, "menuItem11_Click");
        return f;
    }

    static void Compile(string output, string options, string[] files, params string[] references)
    {
        // Compiles the files into output against the given references; any compiler error fails
        // the assertion, with every message joined.
        CompilerParameters parameters = new CompilerParameters(references, output);
        parameters.CompilerOptions = options;
        CompilerResults results = CodeDomProvider.CreateProvider("CSharp").CompileAssemblyFromFile(parameters, files);
        Assert.False(results.Errors.HasErrors, string.Join("\n", results.Errors.Cast<CompilerError>().Select(e => e.ToString())));
    }

    // Generate renders System.Web's controls, and System.Web takes over the configuration of its domain: Generate runs
    // where the web controls' pages run, and the other tests keep reading App.config.
    [Fact]
    public void GenerateWritesTheProjectBesideTheModelAndItsCodeCompiles()
    {
        WebControlsTests.InWeb(GenerateAndCompile);
    }

    static void GenerateAndCompile()
    {
        string dir;
        // The form is disposed at once; only the files it wrote are checked.
        using (Generate("shop", out dir)) { }
        string[] files = { "Unity/Enums.cs", "Unity/PersisterHelper.cs", "Unity/AssemblyInfo.cs", "Unity/shop.csproj", "Data/shop.sql",
            "web/ControlHelper.cs", "web/ManageMenu.htm", "web/index.htm", "web/leftMenu.htm", "web/css/main.css", "web/AssemblyInfo.cs",
            "web/shop.web.csproj", "web/shop.web.csproj.webinfo", "shop.sln", "项目文档/类图.jpg", "项目文档/数据库表结构.doc" };
        // Each class adds an entity, a manager, and list and edit pages with their code-behind
        // files.
        foreach (string name in ShopClasses)
            files = files.Concat(new[] { "Unity/Entity/" + name + ".cs", "Unity/Logic/" + name + "Manager.cs",
                "web/" + name + "List.aspx", "web/" + name + "List.aspx.cs", "web/" + name + "Edit.aspx", "web/" + name + "Edit.aspx.cs" }).ToArray();
        foreach (string file in files)
            Assert.True(File.Exists(Path.Combine(dir, file)), file);
        // The table structure's primary key, foreign key and allow-null columns: the key allows no null, the others do.
        string tables = File.ReadAllText(Path.Combine(dir, "项目文档/数据库表结构.doc"), Encoding.GetEncoding("GB2312"));
        // ID shows Y as the key and N for nulls; Name, an ordinary column, shows the reverse.
        Assert.Contains("<td>ID</td>\n<td>uniqueidentifier</td>\n<td></td>\n<td></td>\n<td>Y</td>\n<td></td>\n<td>N</td>", tables);
        Assert.Contains("<td>Name</td>\n<td>nvarchar(50)</td>\n<td></td>\n<td></td>\n<td>N</td>\n<td></td>\n<td>Y</td>", tables);
        // Every link in the management menu must point to a generated file under web.
        foreach (Match link in Regex.Matches(File.ReadAllText(Path.Combine(dir, "web/ManageMenu.htm")), "href=\"([^\"]+)\""))
            Assert.True(File.Exists(Path.Combine(dir, "web", link.Groups[1].Value)), link.Value);
        Assert.Contains("server=127.0.0.1;database=shop;user id=sa;password=", File.ReadAllText(Path.Combine(dir, "web/web.config")));
        // The .webapp file in the test directory maps the virtual directory to the generated web
        // folder.
        Assert.Contains("<path>" + Path.Combine(dir, "web") + "</path>", File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "webapps", "shop.webapp")));

        // The class library against FENLEDEX.Persister, then the web code with it against Com.LanviLor.WebControls, as the
        // projects' references name them (the web files are GB2312, Garmenix's encoding).
        string dll = Path.Combine(dir, "dll") + "/";
        // bin is created first, so both assemblies land where the web project loads them.
        Directory.CreateDirectory(Path.Combine(dir, "web", "bin"));
        // Compiles every .cs file under Unity, recursively, so the Entity and Logic folders are
        // included.
        Compile(Path.Combine(dir, "web", "bin", "shop.dll"), "", Directory.GetFiles(Path.Combine(dir, "Unity"), "*.cs", SearchOption.AllDirectories),
            "System.dll", "System.Data.dll", "System.Xml.dll", dll + "FENLEDEX.Persister.dll");
        // Codepage 936 reads the GB2312 sources. Only the top-level web files are compiled,
        // against the shop.dll built just before, so the two calls must keep this order.
        Compile(Path.Combine(dir, "web", "bin", "shop.web.dll"), "/codepage:936", Directory.GetFiles(Path.Combine(dir, "web"), "*.cs"),
            "System.dll", "System.Data.dll", "System.Drawing.dll", "System.Web.dll", dll + "FENLEDEX.Persister.dll",
            dll + "Com.LanviLor.WebControls.dll", Path.Combine(dir, "web", "bin", "shop.dll"));
    }

    // Import runs the SQL view's script, which Generate fills, at 127.0.0.1: the tests' stand-in (test.sh), where a new
    // name keeps the database apart from the shop's.
    [Fact]
    public void ImportMakesTheModelsDatabaseWithItsTablesAndForeignKeys()
    {
        WebControlsTests.InWeb(GenerateAndImport);
    }

    static void GenerateAndImport()
    {
        // An eight-digit hex suffix gives each run its own database name.
        string name = "shop" + Guid.NewGuid().ToString("n").Substring(0, 8), dir;
        using (MainForm f = Generate(name, out dir))
            HandleWithDialog(f, "menuItem19_Click", d => { throw new Exception("Import showed a message"); });
        using (SqlConnection connection = new SqlConnection("server=127.0.0.1;database=" + name + ";user id=sa;password="))
        {
            connection.Open();
            // Each class must have an empty table.
            foreach (string table in ShopClasses)
                Assert.Equal(0, new SqlCommand("select count(*) from [" + table + "]", connection).ExecuteScalar());
            // A Goods row whose BrandID names no Brand must be refused, and the error carries the
            // foreign key's name.
            SqlCommand insert = new SqlCommand("insert into [Goods]([ID], [BrandID]) values(@ID, @BrandID)", connection);
            insert.Parameters.AddWithValue("@ID", Guid.NewGuid());
            insert.Parameters.AddWithValue("@BrandID", Guid.NewGuid());
            Assert.Contains("FK_Goods_BrandID_Brand", Assert.Throws<SqlException>(() => insert.ExecuteNonQuery()).Message);
        }
    }
}
