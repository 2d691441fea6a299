<%@ Page language="c#" AutoEventWireup="false" Inherits="shop.Web.GoodsList" %>
<%@ Register TagPrefix="lv" Namespace="Com.LanviLor.WebControls.Button" Assembly="Com.LanviLor.WebControls" %>
<%@ Register TagPrefix="lv" Namespace="Com.LanviLor.WebControls.Grid" Assembly="Com.LanviLor.WebControls" %>
<html>
<head><title>货物列表</title></head>
<body>
<form runat="server">
<lv:EditGrid id="EGList" runat="server" AutoGenerateColumns="False">
<Columns>
	<asp:BoundColumn DataField="ID" HeaderText="ID"></asp:BoundColumn>
	<asp:BoundColumn DataField="Name" HeaderText="名称"></asp:BoundColumn>
	<asp:TemplateColumn HeaderText="商品类别">
		<ItemTemplate><a style='COLOR: #0000ff' href='GoodsSortEdit.aspx?Action=Edit&ID=<%# DataBinder.Eval(Container, "DataItem.GoodsSort.ID") %>'><%# DataBinder.Eval(Container, "DataItem.GoodsSort.Name") %></a></ItemTemplate>
	</asp:TemplateColumn>
	<asp:TemplateColumn HeaderText="所有者">
		<ItemTemplate><a style='COLOR: #0000ff' href='UserEdit.aspx?Action=Edit&ID=<%# DataBinder.Eval(Container, "DataItem.Owner.ID") %>'><%# DataBinder.Eval(Container, "DataItem.Owner.Name") %></a></ItemTemplate>
	</asp:TemplateColumn>
	<asp:BoundColumn DataField="Title" HeaderText="标题"></asp:BoundColumn>
	<asp:TemplateColumn HeaderText="品牌">
		<ItemTemplate><a style='COLOR: #0000ff' href='BrandEdit.aspx?Action=Edit&ID=<%# DataBinder.Eval(Container, "DataItem.Brand.ID") %>'><%# DataBinder.Eval(Container, "DataItem.Brand.Name") %></a></ItemTemplate>
	</asp:TemplateColumn>
	<asp:BoundColumn DataField="Describe" HeaderText="描述"></asp:BoundColumn>
	<asp:BoundColumn DataField="Picture" HeaderText="图片"></asp:BoundColumn>
	<asp:BoundColumn DataField="Amount" HeaderText="数量"></asp:BoundColumn>
	<asp:BoundColumn DataField="Price" HeaderText="价格"></asp:BoundColumn>
	<asp:TemplateColumn HeaderText="销售状态">
		<ItemTemplate><%# shop.ControlHelper.GetEnumDescription(DataBinder.Eval(Container, "DataItem.SaleState")) %></ItemTemplate>
	</asp:TemplateColumn>
</Columns>
</lv:EditGrid>
<lv:AddButton id="AddButton1" runat="server"></lv:AddButton>
</form>
</body>
</html>
