<%@ Page Language="C#" %>
<%@ Import Namespace="System.Data" %>
<%@ Register TagPrefix="wc" Namespace="Com.LanviLor.WebControls" Assembly="Com.LanviLor.WebControls" %>
<%@ Register TagPrefix="wc" Namespace="Com.LanviLor.WebControls.Button" Assembly="Com.LanviLor.WebControls" %>
<%@ Register TagPrefix="wc" Namespace="Com.LanviLor.WebControls.Editor" Assembly="Com.LanviLor.WebControls" %>
<%@ Register TagPrefix="wc" Namespace="Com.LanviLor.WebControls.Grid" Assembly="Com.LanviLor.WebControls" %>
<%@ Register TagPrefix="wc" Namespace="Com.LanviLor.WebControls.VmlChart" Assembly="Com.LanviLor.WebControls" %>
<script runat="server">
// Example page of the web controls that the shop's pages do not use.
void Page_Load(object sender, EventArgs e)
{
	if (!IsPostBack) Bind();
}

void Bind()
{
	DataTable t = new DataTable();
	t.Columns.Add("ID");
	t.Columns.Add("Name");
	for (int i = 1; i <= 12; i++) t.Rows.Add(i, "Row " + i);
	Grid.DataSource = t;
	Grid.DataBind();
}

void Grid_PageIndexChanged(object sender, DataGridPageChangedEventArgs e)
{
	Grid.CurrentPageIndex = e.NewPageIndex;
	Bind();
}

void Button_Click(object sender, EventArgs e)
{
	Result.Text = ((Control)sender).ID + ": " + Date.Value.ToString("yyyy-M-d") + ", " + Server.HtmlEncode(Editor.Value);
}
</script>
<html xmlns:v="urn:schemas-microsoft-com:vml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>Web controls</title>
<style>v\:* { behavior: url(#default#VML); }</style>
</head>
<body>
<form runat="server">
<p>DateTimeControl: <wc:DateTimeControl id="Date" runat="server" OnDateChanged="Button_Click" /></p>
<p>HtmlEditor: <wc:HtmlEditor id="Editor" runat="server" Value="<b>Hello</b>" Width="300px" Height="60px" BorderWidth="1px" /></p>
<p>
<wc:CloseButton id="Close" runat="server" OnClick="Button_Click" />
<wc:DeleteButton id="Delete" runat="server" OnClick="Button_Click" />
<wc:EditButton id="Edit" runat="server" OnClick="Button_Click" />
<wc:FindButton id="Find" runat="server" OnClick="Button_Click" />
<wc:LoginButton id="Login" runat="server" OnClick="Button_Click" />
<wc:NextButton id="Next" runat="server" OnClick="Button_Click" />
<wc:PreviousButton id="Previous" runat="server" OnClick="Button_Click" />
<wc:ResetButton id="Reset" runat="server" OnClick="Button_Click" />
<wc:SaveButton id="Save" runat="server" OnClick="Button_Click" />
<asp:Label id="Result" runat="server" />
</p>
<wc:EditGrid id="Grid" runat="server" AllowPaging="true" PageSize="5" OnPageIndexChanged="Grid_PageIndexChanged" />
<wc:ChartPieReport runat="server" Data="30,50,20" DataInfor="Spring,Summer,Autumn" Color="#f00,#0c0,#00f" />
<wc:ChartVolumeReport runat="server" Data="30,0,50,20" DataInfor="North,East,South,West" ColorArr="#f00,#0c0,#00f,#fc0" />
</form>
</body>
</html>
