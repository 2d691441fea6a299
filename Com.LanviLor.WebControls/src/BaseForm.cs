/*
 * A Page base class that reads appSettings values, refuses the page when a config flag is on and
 * no login user is in session, and turns unhandled page errors into a browser alert that steps
 * back one page. The login user is kept in Session and the per-page SafetyFactor in ViewState, and
 * both feed the check in OnInit.
 */
using System;
using System.Text;
using System.Configuration;
using System.Web.UI;
using System.ComponentModel;

namespace Com.LanviLor.WebControls
{
	public class BaseForm : Page
	{

		#region 配置文件属性
		/// <summary>
		/// 获取当前Web.Config键值
		/// </summary>
		public static string GetConfigValue(string AppKey)
		{
			// Starting from "" means a missing key or a failed lookup both yield "", so callers
			// can call ToUpper without a null check.
			string AppValue = "";
			try
			{
				AppValue = ConfigurationSettings.AppSettings.Get(AppKey);
			}
			catch {}
			return AppValue == null ? "" : AppValue;

		}
		#endregion

		#region 事件方法

		protected override void OnInit(EventArgs e)
		{
            Response.Expires = 0;
            // All three must hold: TestLoin equals "true" in any case, no LoginUser is in session,
            // and SafetyFactor is nonzero (default 1), so setting it to 0 exempts a page.
            if (GetConfigValue("TestLoin").ToUpper() == "TRUE" && CurrentlyUser == null && SafetyFactor != 0)
            {
                this.Page.Response.Clear();
                this.Page.Response.Write("<div style='FONT-SIZE: 9pt; COLOR: red'>你的权限无法访问该页面。</div>");
                this.Page.Response.End();
            }
			base.OnInit (e);
		}

		protected override void OnError(EventArgs e)
		{

            if (GetConfigValue("ShowError").ToUpper() == "TRUE")
			{
				base.OnError (e);
			}
			else
			{

				Exception error = Server.GetLastError();
				// Clearing the error keeps the default error page from replacing the alert written
				// below.
				Server.ClearError();
				string msg = FormatString(error.Message);
				StringBuilder alertScript = new StringBuilder();
				alertScript.Append("<script language=javascript>\n");
				// {0} is filled by string.Format with the escaped message, so quotes or line
				// breaks in it cannot end the JavaScript string.
				alertScript.Append("window.alert('{0}');window.history.back(-1);");
				alertScript.Append("</script>");
				Response.Write(string.Format(alertScript.ToString(),msg));
			}

		}
		#endregion

		#region 功能函数
		/// <summary>
		/// Escapes text for a quoted JavaScript string, backslash first so the added escapes are
		/// not doubled, and &lt; &gt; as \x3c \x3e so "&lt;/script&gt;" cannot close the block;
		/// e.g. it's becomes it\'s.
		/// </summary>
		private string FormatString(string s)
		{
			s=s.Replace("\\","\\\\");
			s=s.Replace("\n","\\n").Replace("\r","\\r");
			s=s.Replace("'","\\'").Replace("\"","\\\"");
			s=s.Replace("<","\\x3c").Replace(">","\\x3e");
			return s;
		}
		public void Alert(string msg)
		{
			string alertScript="<script language=javascript>window.alert(\"{0}\");\n</script>";
			alertScript=string.Format(alertScript,FormatString(msg));
			Response.Write(alertScript);
		}

		/// <summary>
		/// 安全系统
		/// </summary>
		[Category("加强特性"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Description("安全系数")
		]
		public int SafetyFactor
		{
			get
			{
				object var = this.ViewState["SafetyFactor"];
				// Unset means 1, so pages are checked by default.
				return var==null?1:(int)var;
			}
			set
			{
				this.ViewState["SafetyFactor"] = value;
			}
		}

		/// <summary>
		/// 当然登陆信息
		/// </summary>
		public LoginUser CurrentlyUser
		{
			get
			{
				// Null when nothing was stored under Login_User for this session.
				return (LoginUser)Session["Login_User"];
			}
			set
			{
				Session["Login_User"] = value;
			}
		}


		#endregion
	}
}
