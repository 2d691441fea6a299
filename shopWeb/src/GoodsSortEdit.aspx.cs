/*
 * Adds or edits one goods category through a form built in code. The query string drives it:
 * Action chooses between creating and updating, and ID names the category to load. Every request
 * rebuilds the Name and Parent fields in plList. On the first GET of an edit they are filled from
 * the stored category. Confirm reads them back, saves through GoodsSortManager and returns to
 * GoodsSortList.aspx.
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
	/// 货物类别编辑
	/// </summary>
	public class GoodsSortEdit : BaseForm
	{
		protected ConfirmButton btnConfirm;
		protected System.Web.UI.WebControls.Panel plList;
		protected CancelButton btnCancel;
		
		#region 页面属性定义

		/// <summary>
		/// This is Guid.Empty when no ID is given, and an ID that is not a GUID makes new Guid
		/// throw a FormatException.
		/// </summary>
		public Guid objectID
		{
			get
			{
				if (Request.QueryString["ID"]==null) return Guid.Empty;
				return new Guid(Request.QueryString["ID"].ToString());
			}
		}

		/// <summary>
		/// Defaults to "Add". Only the exact, case-sensitive "Edit" loads stored values, while
		/// btnConfirm_Click treats any value other than "Add" as an update.
		/// </summary>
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
			// This runs on every request, postbacks included, because controls added in code are
			// not kept between requests and must exist again before their posted values can be
			// read.
			InitControl();
			// 在此处放置初始化页面的用户代码
			if (IsPostBack) return;
			// This runs only on the first GET, so values the user posts back are not overwritten.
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
			ControlHelper.AddControl(tbl, "Name", "名称", "System.String", "","");
			ControlHelper.AddControl(tbl, "Parent", "父类别", "System.Class", "GoodsSort", "");
			plList.Controls.Add(tbl);
		}
		private void InitControlValue()
		{
			if (Action!="Edit") return;
			GoodsSortManager logic = new GoodsSortManager();
			GoodsSort objectInfo = logic.GetByID(objectID);
			ControlHelper.SetControlValue(plList, "Name", objectInfo.Name, "System.String", "");
			// A category without a parent leaves the drop-down at its first item.
			GoodsSort parent = objectInfo.Parent;
			if (parent != null)
				ControlHelper.SetControlValue(plList, "Parent", parent.ID, "System.Class", "GoodsSort");
		}

		#endregion

		#region 页面控件事件处理
	
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			Page.Response.Redirect("GoodsSortList.aspx");
		}

		private void btnConfirm_Click(object sender, System.EventArgs e)
		{
			GoodsSortManager logic = new GoodsSortManager();
			if (Action=="Add")
			{
				// 从控件获取值，创建一个对象
				GoodsSort objectInfo = new GoodsSort();
				objectInfo.Name = (string)ControlHelper.GetControlValue(plList, "Name", "System.String", "");
				// An empty category list leaves no selected item: the first category is its own
				// parent, as the root one is.
				GoodsSort parent = (GoodsSort)ControlHelper.GetControlValue(plList, "Parent", "System.Class", "GoodsSort");
				// With no parent chosen, the new category gets a fresh ID here so it can be stored
				// as its own parent.
				if (parent == null)
				{
					objectInfo.ID = Guid.NewGuid();
					parent = objectInfo;
				}
				objectInfo.Parent = parent;
				logic.Add(objectInfo);
			}
			else
			{
				// 从数据库读取对象，修改属性
				GoodsSort objectInfo = logic.GetByID(objectID);
				objectInfo.Name = (string)ControlHelper.GetControlValue(plList, "Name", "System.String", "");
				objectInfo.Parent = (GoodsSort)ControlHelper.GetControlValue(plList, "Parent", "System.Class", "GoodsSort");
				logic.Update(objectInfo);
			}
			
			// Redirecting after the save leaves the browser on a GET of the list, so refreshing
			// that page does not post the form again.
			Page.Response.Redirect("GoodsSortList.aspx");
		}
		#endregion
	}
}
