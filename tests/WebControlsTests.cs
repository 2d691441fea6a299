/*
 * Tests the library's web controls by running each in a page that System.Web processes in-process
 * for a faked browser request, then checking the HTML written back and the control state after a
 * postback. InWeb runs each test body in a separate application domain through the serializable
 * Runner. Run builds the request, an HttpContext with a fresh in-process session, and calls the
 * page's ProcessRequest. Postback turns a rendered page's hidden inputs plus extra fields into a
 * form body, so a later Run on a new page with the same control ids is seen as that page's
 * postback.
 */
using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Com.LanviLor.WebControls;
using Com.LanviLor.WebControls.Button;
using Com.LanviLor.WebControls.Editor;
using Com.LanviLor.WebControls.Grid;
using Com.LanviLor.WebControls.Validator;
using Com.LanviLor.WebControls.VmlChart;
using Xunit;

// The web controls in a test's own page, which Mono's System.Web runs in-process for a request
// as a browser sends it.
public class WebControlsTests
{
    /// <summary>
    /// Deriving from BaseForm means every rendered test page goes through BaseForm's own handling,
    /// whose error alert and user check the last test exercises.
    /// </summary>
    internal class TestPage : BaseForm
    {
        public HtmlForm Form1 = new HtmlForm();
        public event EventHandler Loading;
        public TestPage(params Control[] controls)
        {
            // A fixed form ID keeps the ids of nested controls the same between a render and the
            // page built for its postback.
            Form1.ID = "f";
            Controls.Add(Form1);
            // Controls are added to the form in argument order, because controls that post back
            // have to sit inside a server form.
            foreach (Control c in controls) Form1.Controls.Add(c);
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Loading fires after base.OnLoad, and an exception thrown by a handler leaves OnLoad
            // like one from the page's own load code; the error test depends on that.
            if (Loading != null) Loading(this, e);
        }
    }

    // A browser's request: a GET, or a POST of the form fields when form is given.
    class Request : SimpleWorkerRequest
    {
        /// <summary>
        /// Null means a GET; otherwise it holds the UTF-8 bytes of an already URL-encoded form
        /// string such as "a=1&amp;b=2".
        /// </summary>
        byte[] body;
        /// <summary>
        /// The application's virtual root is "/" and its physical directory is the test output
        /// folder; the page is "t.aspx" with an empty query, and the response goes to output.
        /// </summary>
        public Request(string form, TextWriter output) : base("/", AppDomain.CurrentDomain.BaseDirectory, "t.aspx", "", output)
        {
            body = form == null ? null : Encoding.UTF8.GetBytes(form);
        }
        public override string GetHttpVerbName() { return body == null ? "GET" : "POST"; }
        public override byte[] GetPreloadedEntityBody() { return body; }
        /// <summary>
        /// Marking the whole body as preloaded means System.Web takes the form only from
        /// GetPreloadedEntityBody.
        /// </summary>
        public override bool IsEntireEntityBodyIsPreloaded() { return true; }
        /// <summary>
        /// Leading slashes are trimmed because Path.Combine returns its second argument unchanged
        /// when that argument is rooted, which would escape the output folder.
        /// </summary>
        public override string MapPath(string path) { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path.TrimStart('/')); }
        public override string GetKnownRequestHeader(int index)
        {
            // Every request reports the same desktop browser, so browser-dependent rendering is
            // the same in every run.
            if (index == HeaderUserAgent) return "Mozilla/5.0 (X11; Linux x86_64) Chrome/120.0";
            // Content type and length are sent only with a body; for "a=1" the length header is
            // "3", and the url-encoded type is what lets System.Web parse the body into
            // Request.Form.
            if (index == HeaderContentType && body != null) return "application/x-www-form-urlencoded";
            if (index == HeaderContentLength && body != null) return body.Length.ToString();
            return base.GetKnownRequestHeader(index);
        }
    }

    // System.Web takes over the configuration of the domain that runs a page, so the pages run in
    // a domain of their own and the other tests keep reading App.config.
    static readonly AppDomain Web = AppDomain.CreateDomain("web", null, AppDomain.CurrentDomain.SetupInformation);

    internal static void InWeb(CrossAppDomainDelegate test)
    {
        // Runner is serialized into the web domain along with the test delegate and runs there; a
        // failure comes back as an exception that carries the original exception's full text.
        Web.DoCallBack(new Runner { Test = test }.Run);
    }

    [Serializable]
    class Runner
    {
        public CrossAppDomainDelegate Test;
        // Xunit's exceptions do not cross domains; their text does.
        public void Run()
        {
            try { Test(); }
            catch (Exception e) { throw new Exception(e.ToString()); }
        }
    }

    /// <summary>
    /// Runs page for one request and returns everything it wrote; form null makes a GET, otherwise
    /// a POST of that body.
    /// </summary>
    internal static string Run(Page page, string form, LoginUser user = null)
    {
        // These domain values give System.Web the application's virtual and physical root; they
        // are set on each call, before the context is created.
        AppDomain.CurrentDomain.SetData(".appVPath", "/");
        AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
        StringWriter w = new StringWriter();
        HttpContext context = new HttpContext(new Request(form, w));
        // Each call gets a new session with id "s", a 20-minute timeout, marked new and writable,
        // so nothing carries over between runs and a postback's state comes only from the posted
        // form.
        SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("s", new SessionStateItemCollection(),
            new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
        // The user, or null for a visitor without one, is stored under the key that the last test
        // relies on to tell the two kinds of visitor apart.
        context.Session["Login_User"] = user;
        // Set for code that reads HttpContext.Current rather than the context passed to
        // ProcessRequest.
        HttpContext.Current = context;
        ((IHttpHandler)page).ProcessRequest(context);
        // Flushing pushes the buffered response into w; without it, the returned text would lack
        // the buffered output.
        context.Response.Flush();
        return w.ToString();
    }

    // The form that a postback of the page that gave html posts, with these fields.
    internal static string Postback(string html, params string[] fields)
    {
        string q = "";
        // Replays every rendered hidden input, such as view state, by name and value;
        // __EVENTTARGET comes back empty as "__EVENTTARGET=", which tests replace to name the
        // control that posts.
        foreach (Match m in Regex.Matches(html, "<input type=\"hidden\" name=\"([^\"]*)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
            q += "&" + m.Groups[1].Value + "=" + HttpUtility.UrlEncode(m.Groups[2].Value);
        // fields alternate name and value, so ("box", "12") appends "&box=12"; an odd count makes
        // fields[i + 1] run past the end.
        for (int i = 0; i < fields.Length; i += 2)
            q += "&" + HttpUtility.UrlEncode(fields[i]) + "=" + HttpUtility.UrlEncode(fields[i + 1]);
        // Drops the leading "&", so at least one hidden input or field has to be present.
        return q.Substring(1);
    }

    static int Count(string html, string s)
    {
        // The text is escaped to match literally, and the count is of non-overlapping matches.
        return Regex.Matches(html, Regex.Escape(s)).Count;
    }

    [Fact]
    public void ButtonsRenderTextAccessKeyAndImageAndRaiseClick()
    {
        InWeb(() =>
        {
            // The client folder in the source tree, three levels above the output folder, is used
            // to check that each image referenced in the HTML exists on disk.
            string client = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../Com.LanviLor.WebControls/webctrl_client/1_1/");
            BaseButton[] buttons = { new AddButton(), new CancelButton(), new CloseButton(), new ConfirmButton(), new DeleteButton(), new EditButton(),
                new FindButton(), new LoginButton(), new NextButton(), new PreviousButton(), new ResetButton(), new SaveButton() };
            // Each text ends in the button's access key, and the rest is the caption; "保存S" gives
            // caption "保存" and key "S".
            string[] texts = { "添加A", "取消C", "关闭C", "确定O", "删除D", "编辑E", "查找F", "登录L", "下一步N", "上一步P", "重写R", "保存S" };
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].ID = "b" + i;
                string html = Run(new TestPage(buttons[i]), null);
                string text = texts[i].Substring(0, texts[i].Length - 1), key = texts[i].Substring(texts[i].Length - 1);
                // The image is named after the button's class, so SaveButton expects
                // "Images/SaveButton.png".
                string image = "Images/" + buttons[i].GetType().Name + ".png";
                Assert.Contains(">" + text + "(<U>" + key + "</U>)</button>", html);
                Assert.Contains("accesskey=\"" + key + "\"", html);
                Assert.Contains("BACKGROUND-IMAGE:url(/webctrl_client/1_1/" + image + ")", html);
                Assert.True(File.Exists(client + image), image);
                Assert.Contains("onclick=\"javascript:__doPostBack(&#39;b" + i + "&#39;,&#39;&#39;)\"", html);
            }

            SaveButton save = new SaveButton();
            save.ID = "save";
            int clicks = 0;
            save.Click += delegate { clicks++; };
            // Naming the button in __EVENTTARGET is what makes it raise Click once.
            Run(new TestPage(save), "__EVENTTARGET=save&__EVENTARGUMENT=");
            Assert.Equal(1, clicks);

            TextBox box = new TextBox();
            box.ID = "box";
            ConfineValidator validator = new ConfineValidator();
            validator.ControlToValidate = "box";
            AddButton validating = new AddButton();
            validating.ID = "validating";
            CancelButton notValidating = new CancelButton();
            notValidating.ID = "notValidating";
            notValidating.CausesValidation = false;
            // Same CheckType format as the validator test; here only the type is given, with both
            // following parts empty.
            validator.CheckType = "Int,,";
            string page = Run(new TestPage(box, validator, validating, notValidating), null);
            // A button that causes validation runs the client check first when the script is
            // present, while notValidating posts straight away.
            string guard = "javascript:if(typeof(Page_ClientValidate) != &#39;function&#39; || Page_ClientValidate())__doPostBack(&#39;";
            Assert.Contains(guard + "validating&#39;", page);
            Assert.Contains("onclick=\"javascript:__doPostBack(&#39;notValidating&#39;", page);

            // A post that the client script did not check is validated on the server before Click.
            bool? valid = null;
            Action<string> post = value =>
            {
                TextBox posted = new TextBox { ID = "box" };
                AddButton button = new AddButton { ID = "validating" };
                button.Click += delegate { valid = button.Page.IsValid; };
                TestPage again = new TestPage(posted, new ConfineValidator { ControlToValidate = "box", CheckType = "Int,," }, button);
                // Fresh controls with the same ids read the posted box value, and the empty
                // __EVENTTARGET is filled with the button's id so its Click runs after server
                // validation.
                Run(again, Postback(page, "box", value).Replace("__EVENTTARGET=", "__EVENTTARGET=validating"));
            };
            post("abc");
            Assert.False(valid);
            post("12");
            Assert.True(valid);
        });
    }

    /// <summary>
    /// Twelve rows at five per page give three pages of 5, 5 and 2 rows; rows are bound only on a
    /// GET or when the pager changes page, otherwise the grid rebuilds itself from posted state.
    /// </summary>
    class GridPage : TestPage
    {
        public EditGrid Grid = new EditGrid();
        public GridPage(int pageIndex, int editIndex)
        {
            Grid.ID = "grid";
            Grid.AllowPaging = true;
            Grid.PageSize = 5;
            Grid.CurrentPageIndex = pageIndex;
            Grid.EditItemIndex = editIndex;
            Grid.PageIndexChanged += delegate (object s, DataGridPageChangedEventArgs e) { Grid.CurrentPageIndex = e.NewPageIndex; Bind(); };
            Form1.Controls.Add(Grid);
            Loading += delegate { if (!IsPostBack) Bind(); };
        }
        void Bind()
        {
            DataTable t = new DataTable();
            t.Columns.Add("Name");
            for (int i = 0; i < 12; i++) t.Rows.Add("row" + i);
            Grid.DataSource = t;
            Grid.DataBind();
        }
    }

    static string[] Rows(string html)
    {
        // The piece before the first "<tr" is index 0, so the header row is index 1 and data rows
        // follow from index 2.
        return Regex.Split(html, "<tr");
    }

    [Fact]
    public void EditGridAddsActionsAndPagerButtons()
    {
        InWeb(() =>
        {
            // Page 0 with no row in edit shows edit and delete on data rows 2 to 6, and the first
            // and previous images are the disabled variants ending in "1".
            string first = Run(new GridPage(0, -1), null);
            string[] rows = Rows(first);
            Assert.Contains("操作", rows[1]);
            for (int i = 2; i < 7; i++)
            {
                Assert.Contains("Images/DataGrid/Edit.gif", rows[i]);
                Assert.Contains("Images/DataGrid/Delete.gif", rows[i]);
                Assert.DoesNotContain("Images/DataGrid/Update.gif", rows[i]);
                Assert.DoesNotContain("Images/DataGrid/Cancel.gif", rows[i]);
            }
            Assert.Contains("class=\"aspNetDisabled\" src=\"/webctrl_client/1_1/Images/DataGrid/First1.gif\"", first);
            Assert.Contains("class=\"aspNetDisabled\" src=\"/webctrl_client/1_1/Images/DataGrid/Prev1.gif\"", first);
            Assert.Contains("Images/DataGrid/Next.gif", first);
            Assert.Contains("Images/DataGrid/Last.gif", first);

            // On page 2, which holds two rows, row index 1 is in edit mode and shows update and
            // cancel instead, and next and last are disabled.
            string last = Run(new GridPage(2, 1), null);
            rows = Rows(last);
            Assert.Contains("Images/DataGrid/Edit.gif", rows[2]);
            Assert.DoesNotContain("Images/DataGrid/Update.gif", rows[2]);
            Assert.Contains("Images/DataGrid/Update.gif", rows[3]);
            Assert.Contains("Images/DataGrid/Cancel.gif", rows[3]);
            Assert.DoesNotContain("Images/DataGrid/Edit.gif", rows[3]);
            Assert.DoesNotContain("Images/DataGrid/Delete.gif", rows[3]);
            Assert.Contains("Images/DataGrid/First.gif", last);
            Assert.Contains("class=\"aspNetDisabled\" src=\"/webctrl_client/1_1/Images/DataGrid/Next1.gif\"", last);
            Assert.Contains("class=\"aspNetDisabled\" src=\"/webctrl_client/1_1/Images/DataGrid/Last1.gif\"", last);
        });
    }

    [Fact]
    public void EditGridGoesToAPageInRangeOnly()
    {
        InWeb(() =>
        {
            string html = Run(new GridPage(1, -1), null);
            Assert.Contains("第2页&nbsp;共3页", html);
            // Both names are read from the HTML because the grid's naming container prefixes them.
            string box = Regex.Match(html, "name=\"([^\"]*txt_GoPage)\"").Groups[1].Value;
            string go = Regex.Match(html, "name=\"([^\"]*\\$Go)\"").Groups[1].Value;

            // An image button is posted as its name with ".x" and ".y", as a browser posts a click
            // on an image input; page 9 is beyond the three pages, so page 2 is kept, while 3
            // moves to the last page.
            string kept = Run(new GridPage(1, -1), Postback(html, box, "9", go + ".x", "1", go + ".y", "1"));
            Assert.Contains("第2页&nbsp;共3页", kept);
            string moved = Run(new GridPage(1, -1), Postback(html, box, "3", go + ".x", "1", go + ".y", "1"));
            Assert.Contains("第3页&nbsp;共3页", moved);
        });
    }

    [Fact]
    public void ConfineValidatorWritesItsAttributesAndRegistersItsScriptOnce()
    {
        InWeb(() =>
        {
            TextBox box = new TextBox();
            box.ID = "box";
            ConfineValidator one = new ConfineValidator(), two = new ConfineValidator();
            one.ControlToValidate = two.ControlToValidate = "box";
            one.CheckType = "Int,1,10";
            two.CheckType = "String,,5";
            two.ValidateChars = "<'";
            string html = Run(new TestPage(box, one, two), null);
            Assert.Contains("CheckType=\"Int,1,10\"", html);
            Assert.Contains("CheckType=\"String,,5\"", html);
            // The attribute value is HTML-encoded: "<" becomes "&lt;" and "'" becomes "&#39;".
            Assert.Contains("ValidateChars=\"&lt;&#39;\"", html);
            // Each validator writes its own evaluation function line, while the validator.js
            // reference appears once for both.
            Assert.Equal(2, Count(html, ".evaluationfunction = \"ConfineValidatorEvaluateIsValid\";"));
            Assert.Equal(1, Count(html, "/webctrl_client/1_1/validator.js"));
        });
    }

    [Fact]
    public void DateTimeControlReadsAPostedDateBack()
    {
        InWeb(() =>
        {
            DateTimeControl date = new DateTimeControl();
            date.ID = "date";
            // The posted field is the control ID plus "_TimeValue"; the control object outlives
            // Run, so its Value can be read afterwards.
            string html = Run(new TestPage(date), "date_TimeValue=2024-3-5");
            Assert.Equal(new DateTime(2024, 3, 5), date.Value);
            Assert.Contains("name=\"date_TimeValue\"", html);
            Assert.Contains("value=\"2024-3-5\"", html);
            Assert.Contains("/webctrl_client/1_1/images/calendar.gif", html);

            // A page that handles DateChanged gets it from the postback that picking a date makes.
            int changes = 0;
            date = new DateTimeControl();
            date.ID = "date";
            date.DateChanged += delegate { changes++; };
            html = Run(new TestPage(date), null);
            // This handler uses plain single quotes, unlike the encoded quotes the buttons render.
            Assert.Contains("onchange=\"__doPostBack('date','')\"", html);
            // The same control is placed in a second page, which reads the new date from the
            // postback and raises DateChanged once.
            Run(new TestPage(date), Postback(html, "date_TimeValue", "2024-3-6").Replace("__EVENTTARGET=", "__EVENTTARGET=date"));
            Assert.Equal(1, changes);
        });
    }

    [Fact]
    public void HtmlEditorEscapesItsValueAndUnescapesThePostedOne()
    {
        InWeb(() =>
        {
            HtmlEditor editor = new HtmlEditor();
            editor.ID = "editor";
            editor.Value = "<b>\"1'\" 100%</b>";
            string html = Run(new TestPage(editor), null);
            // Traced from the assertion: '"' becomes %22, "'" becomes %27, '%' becomes %25 and '<'
            // becomes &lt;, while '>' stays as is.
            Assert.Contains("Value=\"&lt;b>%221%27%22 100%25&lt;/b>\"", html);

            editor = new HtmlEditor();
            editor.ID = "editor";
            // The posted text is in escape() form: %3Cb%3E gives "<b>", %u4E2D gives "中", and
            // "%%2", not a valid escape, stays unchanged; UrlEncode only wraps it for the form
            // body.
            Run(new TestPage(editor), "editor_Value=" + HttpUtility.UrlEncode("%3Cb%3E%u4E2D%%2"));
            Assert.Equal("<b>中%%2", editor.Value);
        });
    }

    [Fact]
    public void ChartsDrawASliceAValueAndAColumnANonZeroValue()
    {
        InWeb(() =>
        {
            ChartPieReport pie = new ChartPieReport();
            pie.Data = "30,50,20";
            pie.DataInfor = "A,B,C";
            pie.Color = "red,green,blue";
            // Three values give three slices, one v:shape each.
            Assert.Equal(3, Count(Run(new TestPage(pie), null), "<v:shape "));

            ChartVolumeReport columns = new ChartVolumeReport();
            columns.Data = "30,0,50,20";
            columns.DataInfor = "A,B,C,D";
            columns.ColorArr = "red,green,blue,yellow";
            string html = Run(new TestPage(columns), null);
            // Four values with one zero give three columns, and no tooltip is drawn for the zero
            // value B.
            Assert.Equal(3, Count(html, "<v:polyLine onclick="));
            Assert.DoesNotContain("title='B:0'", html);
        });
    }

    [Fact]
    public void BaseFormAlertsAnErrorUnlessShowErrorAndRefusesAVisitorWithoutUser()
    {
        InWeb(() =>
        {
            // Both settings are changed at runtime in the web domain, so they are removed in
            // finally to keep them from reaching later tests in that domain.
            try
            {
                TestPage failing = new TestPage();
                failing.Loading += delegate { throw new Exception("bad 'x'"); };
                // Without ShowError, the message is written as an alert with its single quotes
                // escaped by backslashes.
                Assert.Contains("window.alert('bad \\'x\\'');", Run(failing, null));

                ConfigurationManager.AppSettings.Set("ShowError", "TRUE");
                failing = new TestPage();
                failing.Loading += delegate { throw new Exception("bad 'x'"); };
                // With ShowError set to "TRUE", the exception leaves ProcessRequest wrapped in
                // HttpUnhandledException.
                Assert.Throws<HttpUnhandledException>(() => Run(failing, null));

                ConfigurationManager.AppSettings.Set("TestLoin", "TRUE");
                // With TestLoin set to "TRUE", a page run without a user gets the refusal text,
                // and one run with a LoginUser does not.
                Assert.Contains("你的权限无法访问该页面。", Run(new TestPage(), null));
                Assert.DoesNotContain("你的权限无法访问该页面。", Run(new TestPage(), null, new LoginUser()));
            }
            finally
            {
                ConfigurationManager.AppSettings.Remove("ShowError");
                ConfigurationManager.AppSettings.Remove("TestLoin");
            }
        });
    }
}
