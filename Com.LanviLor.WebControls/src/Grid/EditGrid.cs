/*
 * Extends DataGrid so that each data row gets an action cell of Edit, Delete, Update and Cancel
 * image buttons, and the pager row is rebuilt as first, previous, next and last buttons plus a
 * page-number box with a Go button. OnItemCreated builds these controls as rows are made.
 * OnPreRender then shows Edit and Delete on ordinary rows, or Update and Cancel on the row at
 * EditItemIndex. OnItemCommand turns the paging buttons into OnPageIndexChanged calls, and nothing
 * here sets CurrentPageIndex, so the page's handler must assign it and rebind. All images come
 * from ResourceDirectory.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.ComponentModel;

namespace Com.LanviLor.WebControls.Grid
{
	/// <summary>
	/// EditGrid 的摘要说明。
	/// </summary>
	[ToolboxData("<{0}:EditGrid runat=server></{0}:EditGrid>")]
	public class EditGrid : DataGrid
	{
		#region 定义变量
		/// <summary>
		/// Prefix for every image URL built below; the formats append "Images/DataGrid/..."
		/// directly, so the value needs a trailing slash.
		/// </summary>
		private string resourceDirectory = "/webctrl_client/1_1/";      // 资源文件位置    
		#endregion

		#region 初始化方法
		public EditGrid()
		{
		}
		#endregion

		#region 定义属性
		/// <summary>
		/// 资源文件位置
		/// </summary>
		[Category(""),
		DefaultValue(""),
		Browsable(true),
		Description("资源文件位置")]
		public string ResourceDirectory
		{
			get
			{
				return resourceDirectory;
			}
			set
			{
				resourceDirectory = value;
			}
		}
		/// <summary>
		/// 是否显示动态分页栏
		/// </summary>
		[Category(""),
		DefaultValue(""),
		Browsable(true),
		Description("是否显示动态分页栏")]
		public bool ShowPageCount
		{
			get
			{
				// A missing entry is written back as true, so the rebuilt pager is on by default.
				if (ViewState["ShowPageCount"] == null)
					ViewState["ShowPageCount"] = true;
				return (bool)ViewState["ShowPageCount"];
			}
			set
			{
				ViewState["ShowPageCount"] = value;
			}
		}
		/// <summary>
		/// 是否显示动态操作列
		/// </summary>
		[Category(""),
		DefaultValue(""),
		Browsable(true),
		Description("是否显示动态操作列")]
		public bool ShowActionCell
		{
			get
			{
				// Defaults to true in the same way, so the action column appears unless it is
				// turned off.
				if (ViewState["ShowActionCell"] == null)
					ViewState["ShowActionCell"] = true;
				return (bool)ViewState["ShowActionCell"];
			}
			set
			{
				ViewState["ShowActionCell"] = value;
			}
		}
		#endregion

		#region 定义方法
		protected override void OnItemCreated(DataGridItemEventArgs e)
		{
			base.OnItemCreated(e);
			// 创建操作列
			TableCell operateCell = new TableCell();
			if (e.Item.ItemType == ListItemType.Footer)
				return;
			// With ShowPageCount on, the built-in pager content is discarded and replaced by one
			// right-aligned cell.
			if (e.Item.ItemType == ListItemType.Pager && ShowPageCount)
			{
				e.Item.Cells[0].Controls.Clear();

				ImageButton imgbtnFirstPage = new ImageButton();
				imgbtnFirstPage.ID = "First";
				imgbtnFirstPage.CommandName = "First";
				imgbtnFirstPage.ImageUrl = string.Format("{0}Images/DataGrid/First.gif", this.ResourceDirectory);
				// On the first page (index 0), First and Prev are disabled and use the greyed
				// images whose names end in 1.
				if (this.CurrentPageIndex > 0)
					imgbtnFirstPage.Enabled = true;
				else
				{
					imgbtnFirstPage.ImageUrl = string.Format("{0}Images/DataGrid/First1.gif", this.ResourceDirectory);
					imgbtnFirstPage.Enabled = false;
				}
				ImageButton imgbtnPrevPage = new ImageButton();

				imgbtnPrevPage.ID = "Prev";
				imgbtnPrevPage.CommandName = "Prev";
				imgbtnPrevPage.ImageUrl = string.Format("{0}Images/DataGrid/Prev.gif", this.ResourceDirectory);
				if (this.CurrentPageIndex > 0)
					imgbtnPrevPage.Enabled = true;
				else
				{
					imgbtnPrevPage.ImageUrl = string.Format("{0}Images/DataGrid/Prev1.gif", this.ResourceDirectory);
					imgbtnPrevPage.Enabled = false;
				}
				// Next
				ImageButton imgbtnNextPage = new ImageButton();
				imgbtnNextPage.ID = "Next";
				imgbtnNextPage.CommandName = "Next";
				imgbtnNextPage.ImageUrl = string.Format("{0}Images/DataGrid/Next.gif", this.ResourceDirectory);
				// Next and Last stay enabled while pages remain after this one: with PageCount 5
				// they are enabled up to index 3 and disabled on index 4.
				if (this.PageCount - 1 > this.CurrentPageIndex)
					imgbtnNextPage.Enabled = true;
				else
				{
					imgbtnNextPage.ImageUrl = string.Format("{0}Images/DataGrid/Next1.gif", this.ResourceDirectory);
					imgbtnNextPage.Enabled = false;
				}

				// Last
				ImageButton imgbtnLastPage = new ImageButton();
				imgbtnLastPage.ID = "Last";
				imgbtnLastPage.CommandName = "Last";
				imgbtnLastPage.ImageUrl = string.Format("{0}Images/DataGrid/Last.gif", this.ResourceDirectory);
				if (this.PageCount - 1 > this.CurrentPageIndex)
					imgbtnLastPage.Enabled = true;
				else
				{
					imgbtnLastPage.ImageUrl = string.Format("{0}Images/DataGrid/Last1.gif", this.ResourceDirectory);
					imgbtnLastPage.Enabled = false;
				}

				// Page
				Label label = new Label();
				label.Text = "第" + (this.CurrentPageIndex + 1) + "页&nbsp;共" + this.PageCount + "页&nbsp;转到第：";
				TextBox txt_GoPage = new TextBox();
				// OnItemCommand finds this box's posted value by searching the form keys for this
				// ID together with the grid's ClientID.
				txt_GoPage.ID = "txt_GoPage";
				txt_GoPage.Style.Add("width", "20px");
				txt_GoPage.Style.Add("height", "20px");
				txt_GoPage.Style.Add("border-style", "Groove");

				Label label1 = new Label();
				label1.Text = " 页";
				ImageButton imgbtnGo = new ImageButton();
				imgbtnGo.ID = "Go";
				imgbtnGo.CommandName = "Go";
				imgbtnGo.ImageUrl = string.Format("{0}Images/DataGrid/go.gif", this.ResourceDirectory);
				TableCell cellPages = new TableCell();
				cellPages.Controls.Add(imgbtnFirstPage);
				cellPages.Controls.Add(imgbtnPrevPage);
				cellPages.Controls.Add(imgbtnNextPage);
				cellPages.Controls.Add(imgbtnLastPage);
				cellPages.Controls.Add(label);
				cellPages.Controls.Add(txt_GoPage);
				cellPages.Controls.Add(label1);
				cellPages.Controls.Add(imgbtnGo);
				cellPages.VerticalAlign = VerticalAlign.Middle;
				cellPages.HorizontalAlign = HorizontalAlign.Right;
				// The new cell spans as many columns as the first data row has cells, including
				// its action cell when one was added. With no data rows the pager row is left with
				// no cells.
				if (this.Items.Count > 0)
				{
					cellPages.ColumnSpan = this.Items[0].Cells.Count;
					e.Item.Cells.Clear();
					e.Item.Cells.Add(cellPages);

				}
				else e.Item.Cells.Clear();

			}
			else if (e.Item.ItemType == ListItemType.Pager && !ShowPageCount)
			{
				e.Item.Controls.Clear();

			}
			else if (e.Item.ItemType == ListItemType.Header && ShowActionCell)
			{
				// The header gets a 40-pixel "操作" cell so it lines up with the action cell added
				// to the other rows.
				operateCell = new TableCell();
				operateCell.Width = Unit.Pixel(40);
				operateCell.Text = "操作";
				operateCell.HorizontalAlign = HorizontalAlign.Center;
				e.Item.Cells.Add(operateCell);
			}
			else
			{
				// Every other row type lands here, including EditItem, SelectedItem and, when
				// ShowActionCell is off, the header. The buttons are built each time, but the cell
				// is attached only when ShowActionCell is true.
				ImageButton Edit = new ImageButton();
				Edit.ID = "Edit";
				// Edit, Delete, Update and Cancel are the command names DataGrid maps to its
				// EditCommand, DeleteCommand, UpdateCommand and CancelCommand events, so handlers
				// for those events receive these clicks.
				Edit.CommandName = "Edit";
				Edit.AlternateText = "编辑";
				Edit.ImageUrl = string.Format("{0}Images/DataGrid/Edit.gif", this.ResourceDirectory);

				ImageButton Delete = new ImageButton();
				Delete.ID = "Delete";
				Delete.CommandName = "Delete";
				Delete.AlternateText = "删除";
				// Returning the result of confirm from onclick stops the postback when the user
				// declines.
				Delete.Attributes.Add("onclick", "return confirm(\"是否删除该记录？\");");
				Delete.ImageUrl = string.Format("{0}Images/DataGrid/Delete.gif", this.ResourceDirectory);

				ImageButton Update = new ImageButton();
				Update.ID = "Update";
				Update.CommandName = "Update";
				Update.AlternateText = "确认";
				Update.ImageUrl = string.Format("{0}Images/DataGrid/Update.gif", this.ResourceDirectory);

				ImageButton Cancel = new ImageButton();
				Cancel.ID = "Cancel";
				Cancel.CommandName = "Cancel";
				Cancel.AlternateText = "取消";
				// Cancel skips validation so that a row in edit mode can be abandoned even when
				// its inputs fail their validators.
				Cancel.CausesValidation = false;
				Cancel.ImageUrl = string.Format("{0}Images/DataGrid/Cancel.gif", this.ResourceDirectory);
				operateCell = new TableCell();
				operateCell.Width = Unit.Pixel(40);
				operateCell.Controls.Add(Edit);
				operateCell.Controls.Add(Delete);
				operateCell.Controls.Add(Update);
				operateCell.Controls.Add(Cancel);
				if (ShowActionCell)
					e.Item.Cells.Add(operateCell);
			}
		}
		protected override void OnPreRender(System.EventArgs e)
		{
			base.OnPreRender(e);

			// Without the action cell there are no buttons to find, so the loop is skipped.
			if (!ShowActionCell)
				return;

			for (int i = 0; i < this.Items.Count; i++)
			{
				ImageButton Edit = (ImageButton)this.Items[i].FindControl("Edit");
				ImageButton Delete = (ImageButton)this.Items[i].FindControl("Delete");
				ImageButton Update = (ImageButton)this.Items[i].FindControl("Update");
				ImageButton Cancel = (ImageButton)this.Items[i].FindControl("Cancel");

				Label lbl_space = new Label();
				lbl_space.Text = "&nbsp;&nbsp;";

				// Each normal or selected row that is not being edited shows Edit and Delete. The
				// spacer goes at position 1, between Edit and Delete.
				if (this.EditItemIndex != i)
					if (this.Items[i].ItemType == ListItemType.Item ||
						this.Items[i].ItemType == ListItemType.AlternatingItem ||
						this.Items[i].ItemType == ListItemType.SelectedItem)
					{
						Edit.Parent.Controls.AddAt(1, lbl_space);
						Edit.Visible = true;
						Delete.Visible = true;
						Update.Visible = false;
						Cancel.Visible = false;
					}
				// The row being edited shows only Update and Cancel. With the cell order Edit,
				// Delete, Update, Cancel, inserting at 3 puts the spacer between Update and
				// Cancel.
				if (this.EditItemIndex == i)
				{
					Edit.Parent.Controls.AddAt(3, lbl_space);
					Update.Visible = true;
					Cancel.Visible = true;
					Edit.Visible = false;
					Delete.Visible = false;
				}
			}

		}
		protected override void OnItemCommand(DataGridCommandEventArgs e)
		{
			if (e.CommandName == "First")
			{
				// Every paging command clears edit mode first, so a row open for editing is
				// dropped when the page changes.
				this.EditItemIndex = -1;
				DataGridPageChangedEventArgs arg = new DataGridPageChangedEventArgs(this, 0);
				this.OnPageIndexChanged(arg);
			}
			if (e.CommandName == "Prev")
			{
				this.EditItemIndex = -1;
				DataGridPageChangedEventArgs arg = new DataGridPageChangedEventArgs(this, this.CurrentPageIndex - 1);
				this.OnPageIndexChanged(arg);
			}
			if (e.CommandName == "Next")
			{
				this.EditItemIndex = -1;
				DataGridPageChangedEventArgs arg = new DataGridPageChangedEventArgs(this, this.CurrentPageIndex + 1);
				this.OnPageIndexChanged(arg);
			}
			if (e.CommandName == "Last")
			{
				this.EditItemIndex = -1;
				// Last targets PageCount - 1, for example index 4 when there are 5 pages.
				DataGridPageChangedEventArgs arg = new DataGridPageChangedEventArgs(this, this.PageCount - 1);
				this.OnPageIndexChanged(arg);
			}
			if (e.CommandName == "Go")
			{
				EditItemIndex = -1;
				try
				{
					for (int i = 0; i < Page.Request.Params.AllKeys.Length; i++)
					{
						string id = Page.Request.Params.AllKeys[i];
						// The key must contain txt_GoPage after some prefix (position above 0) and
						// must also contain this grid's ClientID, which keeps boxes from other
						// grids out. A top pager and a bottom pager can both match, and each valid
						// match raises its own call.
						if (id.IndexOf("txt_GoPage") > 0 && id.IndexOf(ClientID) > -1)
						{
							string gotopage = Page.Request.Form[id].ToString();
							// Entered numbers are 1-based: typing 3 gives index 2. The index is
							// used only if it lies between 0 and PageCount - 1; any other number
							// is ignored and raises nothing.
							int index = int.Parse(gotopage) - 1;
							if (index < PageCount && index > -1)
							{
								DataGridPageChangedEventArgs arg = new DataGridPageChangedEventArgs(this, index);
								OnPageIndexChanged(arg);
							}
						}
					}
				}
				catch
				{
					// Text that int.Parse cannot read, such as an empty box or letters, ends up
					// here. It raises a page change to the current index, which reloads the same
					// page.
					EditItemIndex = -1;
					DataGridPageChangedEventArgs arg = new DataGridPageChangedEventArgs(this, this.CurrentPageIndex);
					this.OnPageIndexChanged(arg);
				}
			}
			// The base call runs for every command, so ItemCommand handlers also see the paging
			// commands.
			base.OnItemCommand(e);
		}
		#endregion
	}
}
