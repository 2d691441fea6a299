/*
 * Creates or edits one user through a form built in code with six fields, among them an enum for
 * sex and a department chosen from Dept records. The Action and ID query values pick the branch:
 * Confirm builds a new User on Add, and otherwise loads objectID from UserManager and overwrites
 * all six fields. The fields are rebuilt on each request and filled from the stored user only on
 * the first GET of an edit. Both Confirm and Cancel end at UserList.aspx.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Com.LanviLor.WebControls;
using Com.LanviLor.WebControls.Button;
using Com.LanviLor.WebControls.Validator;
using shop.Logic;
using shop.Entity;
using shop.Enums;


namespace shop.Web
{
	/// <summary>
	/// 用户编辑
	/// </summary>
	public class UserEdit : BaseForm
	{
		protected ConfirmButton btnConfirm;
		protected System.Web.UI.WebControls.Panel plList;
		protected CancelButton btnCancel;
		
		#region 页面属性定义

		/// <summary>
		/// Returns Guid.Empty without an ID parameter, and a value that is not a GUID throws a
		/// FormatException.
		/// </summary>
		public Guid objectID
		{
			get
			{
				if (Request.QueryString["ID"]==null) return Guid.Empty;
				return new Guid(Request.QueryString["ID"].ToString());
			}
		}

		public string Action
		{
			get
			{
				if (Request.QueryString["Action"]==null) return "Add";
				return Request.QueryString["Action"].ToString();
			}
		}

		#endregion

		private void Page_Load(object sender, System.EventArgs e)
		{
			// This comes before the postback check because the generated fields must exist on
			// every request before btnConfirm_Click can read them.
			InitControl();
			// 在此处放置初始化页面的用户代码
			if (IsPostBack) return;
			InitControlValue();
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.btnConfirm.Click += new System.EventHandler(this.btnConfirm_Click);
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		#region 页面控件生成
		private void InitControl()
		{
			Table tbl = new Table();
			// Name is the only field given non-empty strings after its type. Its first one, "1",
			// is repeated in every Set and Get call for Name, and those calls must keep matching
			// this registration.
			ControlHelper.AddControl(tbl, "Name", "姓名", "System.String", "1","10");
			ControlHelper.AddControl(tbl, "Sex", "性别", "System.Enum", "Sex", "");
			ControlHelper.AddControl(tbl, "Address", "住址", "System.String", "", "");
			ControlHelper.AddControl(tbl, "Mobile", "移动电话", "System.String", "", "");
			ControlHelper.AddControl(tbl, "Tel", "联系电话", "System.String", "", "");
			ControlHelper.AddControl(tbl, "Dept", "所在部门", "System.Class", "Dept", "");
			plList.Controls.Add(tbl);
		}
		private void InitControlValue()
		{
			// Add, the default, leaves the fields empty, and only the exact string "Edit" fills
			// them.
			if (Action!="Edit") return;
			UserManager logic = new UserManager();
			User objectInfo = logic.GetByID(objectID);
			ControlHelper.SetControlValue(plList, "Name", objectInfo.Name, "System.String", "1");
			ControlHelper.SetControlValue(plList, "Sex", objectInfo.Sex, "System.Enum", "Sex");
			ControlHelper.SetControlValue(plList, "Address", objectInfo.Address, "System.String", "");
			ControlHelper.SetControlValue(plList, "Mobile", objectInfo.Mobile, "System.String", "");
			ControlHelper.SetControlValue(plList, "Tel", objectInfo.Tel, "System.String", "");
			// Requires the stored user to have a Dept, since its ID is read with no null check.
			ControlHelper.SetControlValue(plList, "Dept", objectInfo.Dept.ID, "System.Class", "Dept");
		}

		#endregion

		#region 页面控件事件处理
	
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			Page.Response.Redirect("UserList.aspx");
		}

		private void btnConfirm_Click(object sender, System.EventArgs e)
		{
			UserManager logic = new UserManager();
			if (Action=="Add")
			{
				// 从控件获取值，创建一个对象
				User objectInfo = new User();
				objectInfo.Name = (string)ControlHelper.GetControlValue(plList, "Name", "System.String", "1");
				objectInfo.Sex = (Sex)ControlHelper.GetControlValue(plList, "Sex", "System.Enum", "Sex");
				objectInfo.Address = (string)ControlHelper.GetControlValue(plList, "Address", "System.String", "");
				objectInfo.Mobile = (string)ControlHelper.GetControlValue(plList, "Mobile", "System.String", "");
				objectInfo.Tel = (string)ControlHelper.GetControlValue(plList, "Tel", "System.String", "");
				objectInfo.Dept = (Dept)ControlHelper.GetControlValue(plList, "Dept", "System.Class", "Dept");
				logic.Add(objectInfo);
			}
			else
			{
				// 从数据库读取对象，修改属性
				User objectInfo = logic.GetByID(objectID);
				objectInfo.Name = (string)ControlHelper.GetControlValue(plList, "Name", "System.String", "1");
				objectInfo.Sex = (Sex)ControlHelper.GetControlValue(plList, "Sex", "System.Enum", "Sex");
				objectInfo.Address = (string)ControlHelper.GetControlValue(plList, "Address", "System.String", "");
				objectInfo.Mobile = (string)ControlHelper.GetControlValue(plList, "Mobile", "System.String", "");
				objectInfo.Tel = (string)ControlHelper.GetControlValue(plList, "Tel", "System.String", "");
				objectInfo.Dept = (Dept)ControlHelper.GetControlValue(plList, "Dept", "System.Class", "Dept");
				logic.Update(objectInfo);
			}
			
			// Response.Redirect ends the response, so nothing after it runs on this request.
			Page.Response.Redirect("UserList.aspx");
		}
		#endregion
	}
}
