/*
 * Adds or edits one order through a form built in code with four fields: a name, the goods, the
 * purchaser and a trade state. Action and ID in the query string decide whether Confirm creates a
 * new OrderForm or loads and updates the stored one through OrderFormManager. The fields are
 * rebuilt on every request and filled from the stored order only on the first GET of an edit.
 * After saving, the user is sent to OrderFormList.aspx.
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
	/// 订单编辑
	/// </summary>
	public class OrderFormEdit : BaseForm
	{
		protected ConfirmButton btnConfirm;
		protected System.Web.UI.WebControls.Panel plList;
		protected CancelButton btnCancel;
		
		#region 页面属性定义

		/// <summary>
		/// Returns an empty GUID when the ID parameter is absent, and an ID that is not a GUID
		/// throws a FormatException.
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
		/// A missing Action means "Add". Any value other than "Add" is saved as an update of
		/// objectID.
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
		/// <summary>
		/// Each key and type string registered here must match the ones that InitControlValue and
		/// btnConfirm_Click use to find the same field. The argument after the type is repeated in
		/// those calls.
		/// </summary>
		private void InitControl()
		{
			Table tbl = new Table();
			ControlHelper.AddControl(tbl, "Name", "名称", "System.String", "","");
			ControlHelper.AddControl(tbl, "Goods", "货物", "System.Class", "Goods", "");
			ControlHelper.AddControl(tbl, "Purchaser", "购买者", "System.Class", "User", "");
			ControlHelper.AddControl(tbl, "BuyState", "交易状态", "System.Enum", "BuyState", "");
			plList.Controls.Add(tbl);
		}
		private void InitControlValue()
		{
			if (Action!="Edit") return;
			OrderFormManager logic = new OrderFormManager();
			OrderForm objectInfo = logic.GetByID(objectID);
			ControlHelper.SetControlValue(plList, "Name", objectInfo.Name, "System.String", "");
			// Expects the stored order to have both Goods and Purchaser set, since their IDs are
			// read without a null check.
			ControlHelper.SetControlValue(plList, "Goods", objectInfo.Goods.ID, "System.Class", "Goods");
			ControlHelper.SetControlValue(plList, "Purchaser", objectInfo.Purchaser.ID, "System.Class", "User");
			ControlHelper.SetControlValue(plList, "BuyState", objectInfo.BuyState, "System.Enum", "BuyState");
		}

		#endregion

		#region 页面控件事件处理
	
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			Page.Response.Redirect("OrderFormList.aspx");
		}

		private void btnConfirm_Click(object sender, System.EventArgs e)
		{
			OrderFormManager logic = new OrderFormManager();
			if (Action=="Add")
			{
				// 从控件获取值，创建一个对象
				OrderForm objectInfo = new OrderForm();
				objectInfo.Name = (string)ControlHelper.GetControlValue(plList, "Name", "System.String", "");
				objectInfo.Goods = (Goods)ControlHelper.GetControlValue(plList, "Goods", "System.Class", "Goods");
				objectInfo.Purchaser = (User)ControlHelper.GetControlValue(plList, "Purchaser", "System.Class", "User");
				objectInfo.BuyState = (BuyState)ControlHelper.GetControlValue(plList, "BuyState", "System.Enum", "BuyState");
				logic.Add(objectInfo);
			}
			else
			{
				// 从数据库读取对象，修改属性
				OrderForm objectInfo = logic.GetByID(objectID);
				objectInfo.Name = (string)ControlHelper.GetControlValue(plList, "Name", "System.String", "");
				objectInfo.Goods = (Goods)ControlHelper.GetControlValue(plList, "Goods", "System.Class", "Goods");
				objectInfo.Purchaser = (User)ControlHelper.GetControlValue(plList, "Purchaser", "System.Class", "User");
				objectInfo.BuyState = (BuyState)ControlHelper.GetControlValue(plList, "BuyState", "System.Enum", "BuyState");
				logic.Update(objectInfo);
			}
			
			// Response.Redirect ends the response after either branch, and the browser lands on a
			// GET of the list.
			Page.Response.Redirect("OrderFormList.aspx");
		}
		#endregion
	}
}
