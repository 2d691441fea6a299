/*
 * Drives the shop's WebForms pages over plain HTTP at Site. Each page is fetched with a GET and
 * then posted back with its hidden fields, a chosen __EVENTTARGET and gc_ fields, as a browser
 * would. Add reads the new row's Guid from the list page that comes back after confirm. Edit and
 * Delete post the same way, and Row picks one row's HTML out of a list by its first cell. One test
 * empties five tables and restores them from saved copies. The last test runs ControlHelper on a
 * page built in-process through WebControlsTests.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI.WebControls;
using FENLEDEX.Persister.Data;
using PersisterHelper;
using shop;
using Xunit;

// The shop's pages over HTTP on the site that ./test.sh starts (start-shop.sh), posted as a browser
// posts them: the page's hidden fields, the control's __EVENTTARGET and the form's fields.
[Collection("shop database")]
public class ShopWebTests
{
    const string Site = "http://127.0.0.1:8080/";
    static readonly string Run = Guid.NewGuid().ToString("n").Substring(0, 8);

    static string Send(string page, string form)
    {
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Site + page);
        // Allows each request 300000 ms, which is five minutes.
        request.Timeout = 300000;
        if (form != null)
        {
            byte[] body = Encoding.UTF8.GetBytes(form);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            using (Stream s = request.GetRequestStream()) s.Write(body, 0, body.Length);
        }
        using (WebResponse response = request.GetResponse())
        using (StreamReader r = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            return r.ReadToEnd();
    }

    // Posts the page back: its hidden fields, then the given name and value pairs. HttpUtility is not used here: on
    // Mono, System.Web's configuration then takes over this domain's, and App.config's settings read as null.
    static string Post(string page, string html, params string[] fields)
    {
        StringBuilder form = new StringBuilder();
        // The pattern needs the attributes in the order type, name, id, value. __EVENTTARGET is
        // skipped because each caller supplies its own.
        foreach (Match m in Regex.Matches(html, "<input type=\"hidden\" name=\"([^\"]*)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
            if (m.Groups[1].Value != "__EVENTTARGET")
                form.Append("&" + m.Groups[1].Value + "=" + Uri.EscapeDataString(m.Groups[2].Value));
        for (int i = 0; i < fields.Length; i += 2)
            form.Append("&" + Uri.EscapeDataString(fields[i]) + "=" + Uri.EscapeDataString(fields[i + 1]));
        // Drops the "&" that starts the first pair.
        return Send(page, form.ToString(1, form.Length - 1));
    }

    // Add through the Edit page's ConfirmButton; gives the new row's ID from the list it returns to.
    static string Add(string entity, string name, params string[] fields)
    {
        string page = entity + "Edit.aspx?Action=Add";
        // Posting with btnConfirm as __EVENTTARGET confirms the edit, and the list page comes
        // back. HttpWebRequest follows a redirect by default.
        string list = Post(page, Send(page, null), Fields("__EVENTTARGET", "btnConfirm", "gc_Name", name, fields));
        // Looks for a 36-character cell of hex digits and hyphens directly followed by the name's
        // cell. The list is passed as the failure message, so a failed run shows the page.
        Match row = Regex.Match(list, "<td>([0-9a-f-]{36})</td><td>" + Regex.Escape(name) + "</td>");
        Assert.True(row.Success, list);
        return row.Groups[1].Value;
    }

    static string Edit(string entity, string id, params string[] fields)
    {
        string page = entity + "Edit.aspx?Action=Edit&ID=" + id;
        return Post(page, Send(page, null), Fields("__EVENTTARGET", "btnConfirm", fields));
    }

    // Delete through the grid's Delete command: the image button of the row whose first cell is id.
    static string Delete(string entity, string id)
    {
        string list = Send(entity + "List.aspx", null);
        // The Delete image button's name ends in "$Delete". A click on an image button is posted
        // as name.x and name.y coordinates, here 5 and 5.
        string button = Regex.Match(Row(list, id), "name=\"([^\"]*\\$Delete)\"").Groups[1].Value;
        string answer = Post(entity + "List.aspx", list, button + ".x", "5", button + ".y", "5");
        // EGList is present only when the list page came back after the delete.
        Assert.Contains("id=\"EGList\"", answer);
        return answer;
    }

    static string Row(string list, string id)
    {
        // Splitting on "<tr" gives the text of each row. Row returns null when no row has that
        // first cell, and the delete tests rely on this.
        foreach (string row in Regex.Split(list, "<tr"))
            if (row.Contains("<td>" + id + "</td>")) return row;
        return null;
    }

    static string[] Fields(params object[] parts)
    {
        System.Collections.Generic.List<string> all = new System.Collections.Generic.List<string>();
        foreach (object p in parts)
            if (p is string[]) all.AddRange((string[])p); else all.Add((string)p);
        return all.ToArray();
    }

    /// <summary>
    /// Fixed keys that the tests pass as parent, department or sort. Rows with these IDs have to
    /// exist in the database before the tests run.
    /// </summary>
    const string RootDept = "00000000-0000-0000-0000-000000000001";
    const string RootSort = "00000000-0000-0000-0000-000000000002";

    [Fact]
    public void BrandListAddEditDelete()
    {
        Assert.Contains("AddButton1", Send("BrandList.aspx", null));
        string id = Add("Brand", "brand-" + Run);
        Assert.Contains("brand-" + Run, Row(Send("BrandList.aspx", null), id));
        Assert.Contains("<td>brand2-" + Run + "</td>", Row(Edit("Brand", id, "gc_Name", "brand2-" + Run), id));
        Assert.Null(Row(Delete("Brand", id), id));
    }

    [Fact]
    public void DeptListAddEditDelete()
    {
        string parent = Add("Dept", "dept-" + Run, "gc_Parent", RootDept);
        string id = Add("Dept", "child-" + Run, "gc_Parent", parent);
        // The list shows a row's parent as a link whose text is the parent's name.
        Assert.Contains(">dept-" + Run + "</a>", Row(Send("DeptList.aspx", null), id));
        Assert.Contains(">总部</a>", Row(Edit("Dept", id, "gc_Name", "child-" + Run, "gc_Parent", RootDept), id));
        Assert.Null(Row(Delete("Dept", id), id));
    }

    [Fact]
    public void GoodsSortListAddEditDelete()
    {
        string id = Add("GoodsSort", "sort-" + Run, "gc_Parent", RootSort);
        Assert.Contains(">全部商品</a>", Row(Send("GoodsSortList.aspx", null), id));
        Assert.Contains("<td>sort2-" + Run + "</td>", Row(Edit("GoodsSort", id, "gc_Name", "sort2-" + Run, "gc_Parent", RootSort), id));
        Assert.Null(Row(Delete("GoodsSort", id), id));
    }

    // The first department and goods sort, added while none is there, are their own parent, as the schema's roots are;
    // one whose parent is null opens for Edit. The tables that refer to them are emptied too, and all is put back.
    [Fact]
    public void FirstDeptAndGoodsSortAreTheirOwnParentAndOneWithoutParentOpens()
    {
        // Tables that refer to others come first. Emptying runs in this order, and restoring runs
        // in reverse, so referenced rows are back before the rows that point to them.
        string[] tables = { "OrderForm", "Goods", "User", "GoodsSort", "Dept" };
        // Copies every row before anything is deleted. The finally block puts them back.
        DataTable[] saved = Array.ConvertAll(tables, t => BaseManager.ExecuteSelectSQL("select * from [" + t + "]").Tables[0]);
        DbOperate db = DbOperate.Instance;
        Action empty = () =>
        {
            foreach (string t in tables)
            {
                // Clears ParentID first, so that no row's reference to its own table stops the
                // delete.
                if (t == "GoodsSort" || t == "Dept") BaseManager.ExecSql("update [" + t + "] set ParentID = null");
                BaseManager.ExecSql("delete [" + t + "]");
            }
        };
        empty();
        try
        {
            foreach (string entity in new[] { "Dept", "GoodsSort" })
            {
                // Adds a row with no gc_Parent while the table is empty. The list then shows the
                // row as a link to its own name.
                string id = Add(entity, "first-" + Run);
                Assert.Contains(">first-" + Run + "</a>", Row(Send(entity + "List.aspx", null), id));
                Guid top = Guid.NewGuid();
                // Inserts a row without ParentID, so it is stored with a null parent. The Edit
                // page has to open it and show its name in the input.
                db.ExecuteNonQuery(db.StrCon, CommandType.Text, "insert into [" + entity + "](ID, Name) values(@ID, @Name)",
                    db.FormatParameter("ID", top), db.FormatParameter("Name", "top-" + Run));
                Assert.Contains("value=\"top-" + Run + "\"", Send(entity + "Edit.aspx?Action=Edit&ID=" + top, null));
            }
        }
        finally
        {
            empty();
            for (int i = tables.Length - 1; i >= 0; i--)
                foreach (DataRow row in saved[i].Rows)
                {
                    string[] columns = Array.ConvertAll(row.Table.Columns.Cast<DataColumn>().ToArray(), c => c.ColumnName);
                    // Rebuilds each row with an insert that lists every column, and passes every
                    // value through FormatParameter.
                    db.ExecuteNonQuery(db.StrCon, CommandType.Text, "insert into [" + tables[i] + "](" + string.Join(",", columns) + ") values(@" + string.Join(",@", columns) + ")",
                        Array.ConvertAll(columns, c => db.FormatParameter(c, row[c])));
                }
        }
    }

    static string[] User(string name, string sex)
    {
        // Gives the User form's fields apart from gc_Name. Sex is given as the dropdown value "0"
        // or "1".
        return new[] { "gc_Sex", sex, "gc_Address", "addr-" + name, "gc_Mobile", "139", "gc_Tel", "010", "gc_Dept", RootDept };
    }

    [Fact]
    public void UserListAddEditDelete()
    {
        string id = Add("User", "user-" + Run, User("user", "1"));
        string row = Row(Send("UserList.aspx", null), id);
        // The row shows Sex "1" as 女, then the address, then the department RootDept as a link.
        Assert.Contains("<td>女</td><td>addr-user</td>", row);
        Assert.Contains(">总部</a>", row);
        Assert.Contains("<td>男</td>", Row(Edit("User", id, Fields("gc_Name", "user-" + Run, User("user", "0"))), id));
        Assert.Null(Row(Delete("User", id), id));
    }

    static string[] Goods(string owner, string brand, string amount)
    {
        return new[] { "gc_GoodsSort", RootSort, "gc_Owner", owner, "gc_Title", "t", "gc_Brand", brand, "gc_Describe", "d",
            "gc_Picture", "p.png", "gc_Amount", amount, "gc_Price", "12", "gc_SaleState", "1" };
    }

    [Fact]
    public void GoodsListAddEditDeleteAndAmountThatIsNoNumber()
    {
        string owner = Add("User", "owner-" + Run, User("owner", "0"));
        string brand = Add("Brand", "maker-" + Run);
        string id = Add("Goods", "goods-" + Run, Goods(owner, brand, "3"));
        string row = Row(Send("GoodsList.aspx", null), id);
        Assert.Contains(">owner-" + Run + "</a>", row);
        Assert.Contains(">maker-" + Run + "</a>", row);
        // The cells for amount, price and sale state follow each other in this order; sale state
        // "1" is shown as 出售中.
        Assert.Contains("<td>3</td><td>12</td><td>出售中</td>", row);
        Assert.Contains("<td>7</td>", Row(Edit("Goods", id, Fields("gc_Name", "goods-" + Run, Goods(owner, brand, "7"))), id));

        string page = "GoodsEdit.aspx?Action=Add";
        // "many" in gc_Amount makes the page answer with a window.alert, and no goods with that
        // name reaches the list.
        string answer = Post(page, Send(page, null), Fields("__EVENTTARGET", "btnConfirm", "gc_Name", "bad-" + Run, Goods(owner, brand, "many")));
        Assert.Contains("window.alert(", answer);
        Assert.DoesNotContain("bad-" + Run, Send("GoodsList.aspx", null));

        Assert.Null(Row(Delete("Goods", id), id));
    }

    [Fact]
    public void OrderFormListAddEditDelete()
    {
        string buyer = Add("User", "buyer-" + Run, User("buyer", "1"));
        string goods = Add("Goods", "sold-" + Run, Goods(buyer, Add("Brand", "brand3-" + Run), "1"));
        string id = Add("OrderForm", "order-" + Run, "gc_Goods", goods, "gc_Purchaser", buyer, "gc_BuyState", "1");
        string row = Row(Send("OrderFormList.aspx", null), id);
        Assert.Contains(">sold-" + Run + "</a>", row);
        // BuyState "1" shows as 发货 right after the purchaser cell, and "2" shows as 付款 after the
        // edit.
        Assert.Contains(">buyer-" + Run + "</a></td><td>发货</td>", row);
        Assert.Contains("<td>付款</td>", Row(Edit("OrderForm", id, "gc_Name", "order-" + Run, "gc_Goods", goods, "gc_Purchaser", buyer, "gc_BuyState", "2"), id));
        Assert.Null(Row(Delete("OrderForm", id), id));
    }

    // A test's own page whose fields ControlHelper builds, then sets on the first request and reads
    // back from the posted form.
    static WebControlsTests.TestPage HelperPage(string[] types, object[] values, object[] read)
    {
        Panel panel = new Panel();
        WebControlsTests.TestPage page = new WebControlsTests.TestPage(panel);
        // Each time the page loads, it adds controls F0…Fn to a table. On the first request it
        // sets values[i] into them. On postback it reads them into read[i]. Each array is used on
        // only one of the two requests, so the other may be null.
        page.Loading += delegate
        {
            Table table = new Table();
            for (int i = 0; i < types.Length; i++) ControlHelper.AddControl(table, "F" + i, "f", types[i], "", "");
            panel.Controls.Add(table);
            for (int i = 0; i < types.Length; i++)
                if (page.IsPostBack) read[i] = ControlHelper.GetControlValue(panel, "F" + i, types[i], "");
                else ControlHelper.SetControlValue(panel, "F" + i, values[i], types[i], "");
        };
        return page;
    }

    [Fact]
    public void ControlHelperBuildsSetsAndReadsBackTheTypesTheShopDoesNotUse()
    {
        WebControlsTests.InWeb(() =>
        {
            string[] types = { "System.DateTime", "System.Int64", "System.Decimal", "System.Double", "System.Boolean", "System.Guid" };
            object[] values = { new DateTime(2026, 12, 14), 12345678901L, 1.5m, 2.25, false, Guid.NewGuid() };
            // A null form makes this the first request. Two of the six types render with CheckType
            // "Float,,".
            string html = WebControlsTests.Run(HelperPage(types, values, null), null);
            Assert.Equal(2, Regex.Matches(html, "CheckType=\"Float,,\"").Count);

            StringBuilder form = new StringBuilder(WebControlsTests.Postback(html));
            // Rebuilds what a browser would post: each gc_ input's rendered value, and the
            // selected option of each gc_ select.
            foreach (Match m in Regex.Matches(html, "<input [^>]*name=\"(gc_[^\"]*)\"[^>]*>"))
                form.Append("&" + m.Groups[1].Value + "=" + HttpUtility.UrlEncode(Regex.Match(m.Value, "value=\"([^\"]*)\"").Groups[1].Value));
            foreach (Match m in Regex.Matches(html, "<select name=\"(gc_[^\"]*)\"[\\s\\S]*?selected=\"selected\" value=\"([^\"]*)\""))
                form.Append("&" + m.Groups[1].Value + "=" + m.Groups[2].Value);
            object[] read = new object[types.Length];
            WebControlsTests.Run(HelperPage(types, null, read), form.ToString());
            // Every value reads back equal to the one set, including the DateTime, the Int64 and
            // the Guid.
            Assert.Equal(values, read);
        });
    }
}
