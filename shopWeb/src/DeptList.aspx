<%@ Page language="c#" AutoEventWireup="false" Inherits="shop.Web.DeptList" %>
<%@ Register TagPrefix="lv" Namespace="Com.LanviLor.WebControls.Button" Assembly="Com.LanviLor.WebControls" %>
<%@ Register TagPrefix="lv" Namespace="Com.LanviLor.WebControls.Grid" Assembly="Com.LanviLor.WebControls" %>
<html>
<head><title>部门列表</title></head>
<body>
<form runat="server">
<lv:EditGrid id="EGList" runat="server" AutoGenerateColumns="False">
<Columns>
	<asp:BoundColumn DataField="ID" HeaderText="ID"></asp:BoundColumn>
	<asp:BoundColumn DataField="Name" HeaderText="名称"></asp:BoundColumn>
	<asp:TemplateColumn HeaderText="父部门">
		<ItemTemplate><a style='COLOR: #0000ff' href='DeptEdit.aspx?Action=Edit&ID=<%# DataBinder.Eval(Container, "DataItem.Parent.ID") %>'><%# DataBinder.Eval(Container, "DataItem.Parent.Name") %></a></ItemTemplate>
	</asp:TemplateColumn>
</Columns>
</lv:EditGrid>
<lv:AddButton id="AddButton1" runat="server"></lv:AddButton>
</form>
</body>
</html>
