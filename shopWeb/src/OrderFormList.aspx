<%@ Page language="c#" AutoEventWireup="false" Inherits="shop.Web.OrderFormList" %>
<%@ Register TagPrefix="lv" Namespace="Com.LanviLor.WebControls.Button" Assembly="Com.LanviLor.WebControls" %>
<%@ Register TagPrefix="lv" Namespace="Com.LanviLor.WebControls.Grid" Assembly="Com.LanviLor.WebControls" %>
<html>
<head><title>订单列表</title></head>
<body>
<form runat="server">
<lv:EditGrid id="EGList" runat="server" AutoGenerateColumns="False">
<Columns>
	<asp:BoundColumn DataField="ID" HeaderText="ID"></asp:BoundColumn>
	<asp:BoundColumn DataField="Name" HeaderText="名称"></asp:BoundColumn>
	<asp:TemplateColumn HeaderText="货物">
		<ItemTemplate><a style='COLOR: #0000ff' href='GoodsEdit.aspx?Action=Edit&ID=<%# DataBinder.Eval(Container, "DataItem.Goods.ID") %>'><%# DataBinder.Eval(Container, "DataItem.Goods.Name") %></a></ItemTemplate>
	</asp:TemplateColumn>
	<asp:TemplateColumn HeaderText="购买者">
		<ItemTemplate><a style='COLOR: #0000ff' href='UserEdit.aspx?Action=Edit&ID=<%# DataBinder.Eval(Container, "DataItem.Purchaser.ID") %>'><%# DataBinder.Eval(Container, "DataItem.Purchaser.Name") %></a></ItemTemplate>
	</asp:TemplateColumn>
	<asp:TemplateColumn HeaderText="交易状态">
		<ItemTemplate><%# shop.ControlHelper.GetEnumDescription(DataBinder.Eval(Container, "DataItem.BuyState")) %></ItemTemplate>
	</asp:TemplateColumn>
</Columns>
</lv:EditGrid>
<lv:AddButton id="AddButton1" runat="server"></lv:AddButton>
</form>
</body>
</html>
