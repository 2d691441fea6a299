/*
 * Two Web Forms pages manage departments, each with a name and a reference to a parent department.
 * The list page binds every department to a grid and redirects to the edit page with Action and
 * the row ID in the query string. The edit page builds a name text box and a parent drop-down,
 * filled from DeptManager, on every request. It preselects both on a first-time edit, and on
 * confirm adds or updates a department before returning to the list.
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
    public class DeptEdit: BaseForm
    {
        protected ConfirmButton btnConfirm;
        protected Panel plList;
        protected CancelButton btnCancel;

        private void Page_Load(object sender, System.EventArgs e)
        {
            // 在此处放置用户代码以初始化页面
            InitControl();
            // Controls are rebuilt on every request so posted values can be read back. Stored
            // values are loaded only on the first request, so user edits survive the postback.
            if (this.IsPostBack) return;
            InitControlValue();
        }

        public System.Guid objectID 
        {
            // A missing ID gives Guid.Empty, and non-GUID text makes the Guid constructor throw a
            // FormatException.
            get { return Request.QueryString["ID"] == null ? System.Guid.Empty : new Guid(Request.QueryString["ID"].ToString()); }
        }
        public string Action
        {
            // A missing Action means "Add"; the confirm handler treats any other value as an edit.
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
            // Area "Dept" makes ControlHelper create DeptManager and list every department by
            // Name, with its ID as the item value. This includes the department being edited.
            ControlHelper.AddControl(tb, "Parent", "父部门", "System.Class", "Dept", "");
            this.plList.Controls.Add(tb);
        }
        private void InitControlValue()
        {
            if (this.Action != "Edit") return;
            Dept obj = new DeptManager().GetByID(objectID);
            ControlHelper.SetControlValue(plList, "Name", obj.Name, "System.String", "");
            // A department without a parent leaves the drop-down at its first item.
            Dept parent = obj.Parent;
            if (parent != null)
                ControlHelper.SetControlValue(plList, "Parent", parent.ID, "System.Class", "Dept");
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            this.Page.Response.Redirect("DeptList.aspx");
        }

        /// <summary>
        /// The parent is taken from the drop-down's selected item. An empty department list leaves
        /// no selected item, and the first department is its own parent, as the root one is.
        /// </summary>
        private void btnConfirm_Click(object sender, System.EventArgs e)
        {
            DeptManager bm = new DeptManager();
            if (this.Action == "Add")
            {
                Dept obj = new Dept();
                obj.Name = (string)ControlHelper.GetControlValue(plList, "Name", "System.String", "");
                Dept parent = (Dept)ControlHelper.GetControlValue(plList, "Parent", "System.Class", "Dept");
                if (parent == null)
                {
                    // The ID is given before the self-reference, so the parent reference already
                    // carries this department's ID when it is added.
                    obj.ID = Guid.NewGuid();
                    parent = obj;
                }
                obj.Parent = parent;
                bm.Add(obj);
            }
            else
            {
                Dept obj = bm.GetByID(objectID);
                obj.Name = (string)ControlHelper.GetControlValue(plList, "Name", "System.String", "");
                // On edit the parent is whatever is selected, so a department can pick itself. An
                // empty list leaves Parent null here, unlike the add path.
                obj.Parent = (Dept)ControlHelper.GetControlValue(plList, "Parent", "System.Class", "Dept");
                bm.Update(obj);
            }
            this.Page.Response.Redirect("DeptList.aspx");
        }
    }

    public class DeptList: BaseForm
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
            DeptManager bm = new DeptManager();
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
            // The first grid cell must hold the department ID as GUID text.
            Guid id = new Guid(e.Item.Cells[0].Text);
            DeptManager PM = new DeptManager();
            PM.Delete(PM.GetByID(id));
            // Rebinding is needed because Page_Load skips the grid on postbacks.
            InitDataGrid();
        }

        private void EGList_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            string ID = e.Item.Cells[0].Text;
            // DeptEdit reads this ID back through its objectID property.
            this.Page.Response.Redirect("DeptEdit.aspx?Action=Edit&ID=" + ID);
        }

        private void AddButton1_Click(object sender, System.EventArgs e)
        {
            // Without an ID, DeptEdit's objectID is Guid.Empty, which its add path never reads.
            this.Page.Response.Redirect("DeptEdit.aspx?Action=Add");
        }
    }
}
