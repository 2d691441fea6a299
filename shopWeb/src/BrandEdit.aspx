<%@ Page language="c#" AutoEventWireup="false" Inherits="shop.Web.BrandEdit" %>
<%@ Register TagPrefix="lv" Namespace="Com.LanviLor.WebControls.Button" Assembly="Com.LanviLor.WebControls" %>
<html>
<head><title>品牌</title></head>
<body>
<form runat="server">
<asp:Panel id="plList" runat="server"></asp:Panel>
<lv:ConfirmButton id="btnConfirm" runat="server"></lv:ConfirmButton>
<lv:CancelButton id="btnCancel" runat="server"></lv:CancelButton>
</form>
</body>
</html>
