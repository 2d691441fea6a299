/*
 * Shows goods categories from GoodsSortManager.GetALL in a grid. Add and Edit send the user to
 * GoodsSortEdit.aspx with an Action, and Edit also passes the row's ID. Delete loads the category
 * by the ID in the row's first cell, removes it and binds the grid again. Binding happens only on
 * the first request and after a delete.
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
	/// 货物类别List
	/// </summary>
	public class GoodsSortList : BaseForm
	{
		
		protected EditGrid EGList;
		protected AddButton AddButton1;
		
		private void Page_Load(object sender, EventArgs e)
		{
			// 在此处放置初始化页面的用户代码
			if (IsPostBack) return;
			InitDataGrid();
		}
		private void InitDataGrid()
		{
			GoodsSortManager logic = new GoodsSortManager();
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
			// This cell's text must be a GUID, since new Guid throws a FormatException on any
			// other format.
			string id = e.Item.Cells[0].Text;
			GoodsSortManager logic = new GoodsSortManager();
			GoodsSort objectInfo = logic.GetByID(new Guid(id));
			logic.Delete(objectInfo);
			// A rebind is required here because Page_Load returns early on postbacks.
			InitDataGrid();
		}

		private void EGList_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			string id = e.Item.Cells[0].Text;
			Page.Response.Redirect("GoodsSortEdit.aspx?Action=Edit&ID=" + id);
		}

		private void AddButton1_Click(object sender, System.EventArgs e)
		{
			Page.Response.Redirect("GoodsSortEdit.aspx?Action=Add");
		}
	}
}
