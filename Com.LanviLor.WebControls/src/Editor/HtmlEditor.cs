/*
 * Holds HTML content for a client-side editor and renders it as attributes on a single element
 * whose CSS behavior loads HtmlEditor.htc from ResourceDirectory. Content is stored escaped: the
 * Value setter percent-encodes percent signs and both kinds of quote, and the getter decodes them.
 * Content posted in ClientID_Value is stored exactly as received, without escaping.
 */
using System;
using System.Web;
using System.Web.UI;
using System.ComponentModel;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Com.LanviLor.WebControls.Editor
{
	/// <summary>
	/// HtmlEditor
	/// </summary>
	public class HtmlEditor : WebControl
	{
		[Category(""),Browsable(true),Description("资源文件位置"),DefaultValue("")]
		public string ResourceDirectory
		{   
			get {return resourceDirectory;}
			set {resourceDirectory=value;}
		}
		private string resourceDirectory="/webctrl_client/1_1/HtmlEditor/";

		[Category(""),Browsable(true),Description("内容"),DefaultValue("")]
		public string Value
		{
			get{return UnEscape(_Value);}
			set{_Value=Escape(value);}
		}
		private string _Value="";

		[Category(""),Browsable(true),Description("文件保存路径"),DefaultValue("")]
		public string SavePath
		{
			get{return _spath;}
			set{_spath=value;}
		}
		private string _spath="";

		public string Escape(string str)
		{
			string t=str;
			// The % is replaced first so that the %22 and %27 added next are not encoded again;
			// turning every literal % into %25 lets UnEscape restore the text exactly.
			t=t.Replace("%","%25");
			t=t.Replace("\"","%22");
			t=t.Replace("'","%27");
			return t;
		}
		public string UnEscape(string str)
		{
			string ret="";
			for(int i=0;i<str.Length;i++)
			{
				if(str[i]=='%')
				{
					// Example: a%22b%u0041 yields a"b followed by A. %uXXXX is tried before %XX;
					// i+=5 plus the loop's increment skips all six characters, and i+=2 skips
					// three. A % with no valid hex run after it is kept as is.
					if(i+1<str.Length && str[i+1]=='u' && IsHexRun(str,i+2,4))
					{
						string next=str.Substring(i+2,4);
						uint d=UInt32.Parse(next,System.Globalization.NumberStyles.HexNumber);
						char c=(char)d;
						ret=ret+c;
						i+=5;
					}
					else if(IsHexRun(str,i+1,2))
					{
						string next=str.Substring(i+1,2);
						ushort h=UInt16.Parse(next,System.Globalization.NumberStyles.HexNumber);
						char c=(char)h;
						ret=ret+c;
						i+=2;
					}
					else ret=ret+str[i];
				}
				else ret=ret+str[i];
			}
			return ret;
		}

		private static bool IsHexRun(string s,int start,int len)
		{
			// A run that would go past the end of the string is rejected, so a trailing %4 stays
			// literal.
			if(start<0 || start+len>s.Length) return false;
			for(int k=0;k<len;k++)
			{
				if(!Uri.IsHexDigit(s[start+k])) return false;
			}
			return true;
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit (e);
			if(Page.Request[ClientID+"_Value"]!=null)  
				_Value=Page.Request[ClientID+"_Value"].ToString();

		}

		protected override void Render(HtmlTextWriter writer)
		{
			Style.Add("behavior",String.Format("url({0}HtmlEditor.htc)",ResourceDirectory));

			Attributes.Add("Value",_Value);
			Attributes.Add("spath",_spath);

			base.Render(writer);
		}
	}
}
