<%@ Page language="c#" AutoEventWireup="false" Inherits="shop.Web.BrandList" %>
<%@ Register TagPrefix="lv" Namespace="Com.LanviLor.WebControls.Button" Assembly="Com.LanviLor.WebControls" %>
<%@ Register TagPrefix="lv" Namespace="Com.LanviLor.WebControls.Grid" Assembly="Com.LanviLor.WebControls" %>
<html>
<head><title>品牌列表</title></head>
<body>
<form runat="server">
<lv:EditGrid id="EGList" runat="server" AutoGenerateColumns="False">
<Columns>
	<asp:BoundColumn DataField="ID" HeaderText="ID"></asp:BoundColumn>
	<asp:BoundColumn DataField="Name" HeaderText="名称"></asp:BoundColumn>
</Columns>
</lv:EditGrid>
<lv:AddButton id="AddButton1" runat="server"></lv:AddButton>
</form>
</body>
</html>
