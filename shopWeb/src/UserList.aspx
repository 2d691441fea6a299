<%@ Page language="c#" AutoEventWireup="false" Inherits="shop.Web.UserList" %>
<%@ Register TagPrefix="lv" Namespace="Com.LanviLor.WebControls.Button" Assembly="Com.LanviLor.WebControls" %>
<%@ Register TagPrefix="lv" Namespace="Com.LanviLor.WebControls.Grid" Assembly="Com.LanviLor.WebControls" %>
<html>
<head><title>用户列表</title></head>
<body>
<form runat="server">
<lv:EditGrid id="EGList" runat="server" AutoGenerateColumns="False">
<Columns>
	<asp:BoundColumn DataField="ID" HeaderText="ID"></asp:BoundColumn>
	<asp:BoundColumn DataField="Name" HeaderText="姓名"></asp:BoundColumn>
	<asp:TemplateColumn HeaderText="性别">
		<ItemTemplate><%# shop.ControlHelper.GetEnumDescription(DataBinder.Eval(Container, "DataItem.Sex")) %></ItemTemplate>
	</asp:TemplateColumn>
	<asp:BoundColumn DataField="Address" HeaderText="住址"></asp:BoundColumn>
	<asp:BoundColumn DataField="Mobile" HeaderText="移动电话"></asp:BoundColumn>
	<asp:BoundColumn DataField="Tel" HeaderText="联系电话"></asp:BoundColumn>
	<asp:TemplateColumn HeaderText="所在部门">
		<ItemTemplate><a style='COLOR: #0000ff' href='DeptEdit.aspx?Action=Edit&ID=<%# DataBinder.Eval(Container, "DataItem.Dept.ID") %>'><%# DataBinder.Eval(Container, "DataItem.Dept.Name") %></a></ItemTemplate>
	</asp:TemplateColumn>
</Columns>
</lv:EditGrid>
<lv:AddButton id="AddButton1" runat="server"></lv:AddButton>
</form>
</body>
</html>
