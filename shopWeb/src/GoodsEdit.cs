/*
 * One Web Forms page adds or edits a goods record with ten fields. These are text boxes, integer
 * amount and price, drop-downs for category, owner and brand filled from their managers, and a
 * sale-state drop-down built from the SaleState enum. The field table is rebuilt through
 * ControlHelper on every request and filled from the stored record only on a first-time edit. On
 * confirm every field is copied back into a new or reloaded Goods, which is saved before returning
 * to the goods list. Each field is matched across the three steps by the same name and type
 * strings.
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
using shop.Enums;

namespace shop.Web
{
    public class GoodsEdit: BaseForm
    {
        protected ConfirmButton btnConfirm;
        protected Panel plList;
        protected CancelButton btnCancel;

        private void Page_Load(object sender, System.EventArgs e)
        {
            // 在此处放置用户代码以初始化页面
            InitControl();
            // Filling is limited to the first request so posted edits are not replaced; the table
            // itself must exist on postbacks too.
            if (this.IsPostBack) return;
            InitControlValue();
        }

        public System.Guid objectID 
        {
            // A missing ID gives Guid.Empty; non-GUID text throws a FormatException.
            get { return Request.QueryString["ID"] == null ? System.Guid.Empty : new Guid(Request.QueryString["ID"].ToString()); }
        }
        public string Action
        {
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
            // Each "System.Class" row takes its list from the manager named by Area plus
            // "Manager". These drop-downs therefore hold every category, user and brand, valued by
            // ID.
            ControlHelper.AddControl(tb, "GoodsSort", "商品类别", "System.Class", "GoodsSort", "");
            ControlHelper.AddControl(tb, "Owner", "所有者", "System.Class", "User", "");
            ControlHelper.AddControl(tb, "Title", "标题", "System.String", "", "");
            ControlHelper.AddControl(tb, "Brand", "品牌", "System.Class", "Brand", "");
            ControlHelper.AddControl(tb, "Describe", "描述", "System.String", "", "");
            ControlHelper.AddControl(tb, "Picture", "图片", "System.String", "", "");
            // Amount and Price are text boxes with an integer check; GetControlValue parses them
            // with int.Parse.
            ControlHelper.AddControl(tb, "Amount", "数量", "System.Int32", "", "");
            ControlHelper.AddControl(tb, "Price", "价格", "System.Int32", "", "");
            // Area names the enum in shop.Enums. Items show each member's Description text and
            // carry its integer value.
            ControlHelper.AddControl(tb, "SaleState", "销售状态", "System.Enum", "SaleState", "");
            this.plList.Controls.Add(tb);
        }
        private void InitControlValue()
        {
            if (this.Action != "Edit") return;
            Goods obj = new GoodsManager().GetByID(objectID);
            ControlHelper.SetControlValue(plList, "Name", obj.Name, "System.String", "");
            // GoodsSort, Owner and Brand are dereferenced for their IDs, so an edited record must
            // have all three set. Each ID must also be among the listed items for the drop-down to
            // accept it.
            ControlHelper.SetControlValue(plList, "GoodsSort", obj.GoodsSort.ID, "System.Class", "GoodsSort");
            ControlHelper.SetControlValue(plList, "Owner", obj.Owner.ID, "System.Class", "User");
            ControlHelper.SetControlValue(plList, "Title", obj.Title, "System.String", "");
            ControlHelper.SetControlValue(plList, "Brand", obj.Brand.ID, "System.Class", "Brand");
            ControlHelper.SetControlValue(plList, "Describe", obj.Describe, "System.String", "");
            ControlHelper.SetControlValue(plList, "Picture", obj.Picture, "System.String", "");
            ControlHelper.SetControlValue(plList, "Amount", obj.Amount, "System.Int32", "");
            ControlHelper.SetControlValue(plList, "Price", obj.Price, "System.Int32", "");
            // SaleState is boxed here and unboxed to int inside SetControlValue, which requires
            // int as the enum's underlying type.
            ControlHelper.SetControlValue(plList, "SaleState", obj.SaleState, "System.Enum", "SaleState");
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            this.Page.Response.Redirect("GoodsList.aspx");
        }

        private void btnConfirm_Click(object sender, System.EventArgs e)
        {
            GoodsManager bm = new GoodsManager();
            if (this.Action == "Add")
            {
                Goods obj = new Goods();
                obj.Name = (string)ControlHelper.GetControlValue(plList, "Name", "System.String", "");
                // An empty category list yields null here, because GetControlValue returns null
                // when nothing is selected.
                obj.GoodsSort = (GoodsSort)ControlHelper.GetControlValue(plList, "GoodsSort", "System.Class", "GoodsSort");
                // Entity.User is qualified because, inside a Page, the bare name User resolves to
                // the page's User property.
                obj.Owner = (Entity.User)ControlHelper.GetControlValue(plList, "Owner", "System.Class", "User");
                obj.Title = (string)ControlHelper.GetControlValue(plList, "Title", "System.String", "");
                obj.Brand = (Brand)ControlHelper.GetControlValue(plList, "Brand", "System.Class", "Brand");
                obj.Describe = (string)ControlHelper.GetControlValue(plList, "Describe", "System.String", "");
                obj.Picture = (string)ControlHelper.GetControlValue(plList, "Picture", "System.String", "");
                // The boxed int unboxes directly. Empty or non-numeric text makes int.Parse throw
                // before this cast is reached.
                obj.Amount = (int)ControlHelper.GetControlValue(plList, "Amount", "System.Int32", "");
                obj.Price = (int)ControlHelper.GetControlValue(plList, "Price", "System.Int32", "");
                // The enum drop-down yields a boxed int, which this cast unboxes straight into
                // SaleState.
                obj.SaleState = (SaleState)ControlHelper.GetControlValue(plList, "SaleState", "System.Enum", "SaleState");
                bm.Add(obj);
            }
            else
            {
                // The edit path reloads the record by objectID and overwrites all ten fields, so
                // none keeps its stored value.
                Goods obj = bm.GetByID(objectID);
                obj.Name = (string)ControlHelper.GetControlValue(plList, "Name", "System.String", "");
                obj.GoodsSort = (GoodsSort)ControlHelper.GetControlValue(plList, "GoodsSort", "System.Class", "GoodsSort");
                obj.Owner = (Entity.User)ControlHelper.GetControlValue(plList, "Owner", "System.Class", "User");
                obj.Title = (string)ControlHelper.GetControlValue(plList, "Title", "System.String", "");
                obj.Brand = (Brand)ControlHelper.GetControlValue(plList, "Brand", "System.Class", "Brand");
                obj.Describe = (string)ControlHelper.GetControlValue(plList, "Describe", "System.String", "");
                obj.Picture = (string)ControlHelper.GetControlValue(plList, "Picture", "System.String", "");
                obj.Amount = (int)ControlHelper.GetControlValue(plList, "Amount", "System.Int32", "");
                obj.Price = (int)ControlHelper.GetControlValue(plList, "Price", "System.Int32", "");
                obj.SaleState = (SaleState)ControlHelper.GetControlValue(plList, "SaleState", "System.Enum", "SaleState");
                bm.Update(obj);
            }
            this.Page.Response.Redirect("GoodsList.aspx");
        }
    }
}
