/*
 * Lists orders from OrderFormManager.GetALL in a grid bound only on the first request. Edit and
 * Add redirect to OrderFormEdit.aspx, with Edit carrying the row's ID. Delete looks the order up
 * by that ID, removes it through the same manager and rebinds so the grid shows the remaining
 * rows.
 */
using System;
using System.Web;
using System.Web.SessionState;
using Com.LanviLor.WebControls.Grid;
using Com.LanviLor.WebControls;
using Com.LanviLor.WebControls.Button;
using shop.Logic;
using shop.Entity;

namespace shop.Web
{
	/// <summary>
	/// 订单List
	/// </summary>
	public class OrderFormList : BaseForm
	{
		
		protected EditGrid EGList;
		protected AddButton AddButton1;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置初始化页面的用户代码
			if (IsPostBack) return;
			InitDataGrid();
		}
		private void InitDataGrid()
		{
			OrderFormManager logic = new OrderFormManager();
			EGList.DataSource = logic.GetALL();
			EGList.DataBind();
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
			this.AddButton1.Click += new System.EventHandler(this.AddButton1_Click);
			this.EGList.EditCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.EGList_EditCommand);
			this.EGList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.EGList_DeleteCommand);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void EGList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// The order's ID is taken from the first cell, which must contain GUID text, or new
			// Guid throws a FormatException.
			string id = e.Item.Cells[0].Text;
			OrderFormManager logic = new OrderFormManager();
			OrderForm objectInfo = logic.GetByID(new Guid(id));
			logic.Delete(objectInfo);
			// Rebinding is needed because postbacks skip InitDataGrid in Page_Load.
			InitDataGrid();
		}

		private void EGList_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			string id = e.Item.Cells[0].Text;
			Page.Response.Redirect("OrderFormEdit.aspx?Action=Edit&ID=" + id);
		}

		private void AddButton1_Click(object sender, System.EventArgs e)
		{
			Page.Response.Redirect("OrderFormEdit.aspx?Action=Add");
		}
	}
}
