/*
 * Two Web Forms pages manage brands, whose only field is a name. The list page binds every brand
 * from BrandManager to a grid. Its add and edit commands redirect to the edit page, with Action
 * and, for edits, the row's ID in the query string. The edit page builds its input table through
 * ControlHelper on every request and fills it from the stored brand on a first-time edit. On
 * confirm it adds a new brand or updates the loaded one, then returns to the list.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Com.LanviLor.WebControls;
using Com.LanviLor.WebControls.Validator;
using Com.LanviLor.WebControls.Button;
using shop.Entity;
using shop.Logic;

namespace shop.Web
{
    public class BrandEdit: BaseForm
    {
        protected ConfirmButton btnConfirm;
        protected Panel plList;
        protected CancelButton btnCancel;

        private void Page_Load(object sender, System.EventArgs e)
        {
            // 在此处放置用户代码以初始化页面
            InitControl();
            // The input table is rebuilt on every request, postbacks included, so posted values
            // have controls to land in. Filling from the store happens only on the first request,
            // so it does not replace what the user typed.
            if (this.IsPostBack) return;
            InitControlValue();
        }

        public System.Guid objectID 
        {
            // A missing ID gives Guid.Empty; text that is not a GUID makes the Guid constructor
            // throw a FormatException.
            get { return Request.QueryString["ID"] == null ? System.Guid.Empty : new Guid(Request.QueryString["ID"].ToString()); }
        }
        public string Action
        {
            // A missing Action means "Add". Comparisons are case-sensitive, and the confirm
            // handler sends any value other than "Add" down the update path.
            get { return Request.QueryString["Action"] == null ? "Add" : Request.QueryString["Action"].ToString(); }
        }

        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            base.OnInit(e);
        }
        
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器
        /// 修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.btnConfirm.Click += new System.EventHandler(this.btnConfirm_Click);
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }

        private void InitControl()
        {
            Table tb = new Table();
            ControlHelper.AddControl(tb, "Name", "名称", "System.String", "", "");
            this.plList.Controls.Add(tb);
        }
        private void InitControlValue()
        {
            // Only the exact value "Edit" loads a brand into the text box that InitControl
            // created.
            if (this.Action != "Edit") return;
            Brand obj = new BrandManager().GetByID(objectID);
            ControlHelper.SetControlValue(plList, "Name", obj.Name, "System.String", "");
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            this.Page.Response.Redirect("BrandList.aspx");
        }

        private void btnConfirm_Click(object sender, System.EventArgs e)
        {
            BrandManager bm = new BrandManager();
            if (this.Action == "Add")
            {
                Brand obj = new Brand();
                obj.Name = (string)ControlHelper.GetControlValue(plList, "Name", "System.String", "");
                bm.Add(obj);
            }
            else
            {
                // The brand is reloaded by the query-string ID on this postback, and only its name
                // is replaced before Update.
                Brand obj = bm.GetByID(objectID);
                obj.Name = (string)ControlHelper.GetControlValue(plList, "Name", "System.String", "");
                bm.Update(obj);
            }
            this.Page.Response.Redirect("BrandList.aspx");
        }
    }

    public class BrandList: BaseForm
    {
        protected Com.LanviLor.WebControls.Grid.EditGrid EGList;
        protected AddButton AddButton1;

        private void Page_Load(object sender, System.EventArgs e)
        {            
            if (this.IsPostBack) return;
           
            InitDataGrid();
        }

        private void InitDataGrid()
        {
            BrandManager bm = new BrandManager();
            EGList.DataSource = bm.GetALL();
            EGList.DataBind();
        }

        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            base.OnInit(e);

        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器
        /// 修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.AddButton1.Click += new System.EventHandler(this.AddButton1_Click);
            this.EGList.EditCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.EGList_EditCommand);
            this.EGList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.EGList_DeleteCommand);
            this.Load += new System.EventHandler(this.Page_Load);
        }

        private void EGList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            // The first cell of each grid row must hold the brand ID as GUID text.
            Guid id = new Guid(e.Item.Cells[0].Text);
            BrandManager PM = new BrandManager();
            PM.Delete(PM.GetByID(id));
            // Page_Load skips binding on postbacks, so the grid is rebound here to drop the
            // deleted row.
            InitDataGrid();
        }

        private void EGList_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            string ID = e.Item.Cells[0].Text;
            // BrandEdit parses this ID back through its objectID property.
            this.Page.Response.Redirect("BrandEdit.aspx?Action=Edit&ID=" + ID);
        }

        private void AddButton1_Click(object sender, System.EventArgs e)
        {
            this.Page.Response.Redirect("BrandEdit.aspx?Action=Add");
        }
    }
}
