/*
 * Keeps virtual directories as .webapp files, one per name, in the directory named by the
 * AppConfigDir setting. Connect must run first: it resolves that directory and reloads VirtualDirs
 * from the files, and Create writes into the directory it sets. Create writes a file and records
 * the entry in VirtualDirs, so Exists sees it at once.
 */
using System;
using System.Configuration;
using System.IO;
using System.Xml;

namespace CreateWebDir {
	/// <summary>
	/// 虚拟目录管理。这里没有 IIS：运行 ASP.NET 的是 Mono 的 FastCGI 服务器(fastcgi-mono-server4)，
	/// 它从 --appconfigdir 目录的 .webapp 文件中读取应用，每个文件一个。所以虚拟目录就是应用设置
	/// AppConfigDir 所指目录(相对路径从程序目录算起)中的 &lt;名称&gt;.webapp 文件。
	/// </summary>
	public class IISManager {
		public string Server;
		public string AnonymousUserName;
		public string AnonymousUserPass;
		public VirtualDirectories VirtualDirs = new VirtualDirectories();
		/// <summary>
		/// Set by Connect; until then it is null and Create has no target directory.
		/// </summary>
		private string appConfigDir;

		public IISManager(string strServer) {
			Server = strServer;
		}

		//打开 .webapp 目录，读入已有的虚拟目录。设置从程序自己的配置文件读：生成时 BuildMenu 用过 System.Web，
		//在程序域不是默认域时(如测试宿主)，System.Web 接管的 AppSettings 就只是 web 配置了
		public void Connect() {
			string dir = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["AppConfigDir"].Value;
			// Path.Combine keeps an absolute setting as it is; a relative one lands under the
			// program directory.
			appConfigDir = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dir);
			Directory.CreateDirectory(appConfigDir);
			// Cleared first so entries for deleted files do not survive a second Connect.
			VirtualDirs.Clear();
			foreach (string file in Directory.GetFiles(appConfigDir, "*.webapp")) {
				XmlDocument doc = new XmlDocument();
				doc.Load(file);
				XmlNode path = doc.SelectSingleNode("/apps/web-application/path");
				string name = System.IO.Path.GetFileNameWithoutExtension(file);
				// A file without a path element gives an entry whose Path is null; the name comes
				// from the file name, not from the XML.
				VirtualDirs[name] = new VirtualDirectory(name, path == null ? null : path.InnerText, null);
			}
		}

		public bool Exists(string strName) {
			return VirtualDirs.Find(strName) != null;
		}

		//匿名用户是运行本程序的用户，密码为空
		public void get_AnonymousUser() {
			AnonymousUserName = Environment.UserName;
			AnonymousUserPass = "";
		}

		//写 <名称>.webapp：虚拟路径 /<名称>，物理路径为目录的路径
		public bool Create(VirtualDirectory vdir) {
			// Backslashes become the platform separator, so a path written as web\Unity comes out
			// as web/Unity on Linux.
			string path = vdir.Path.Replace('\\', System.IO.Path.DirectorySeparatorChar);
			XmlDocument doc = new XmlDocument();
			doc.LoadXml("<apps><web-application><name/><vpath/><path/></web-application></apps>");
			doc.SelectSingleNode("/apps/web-application/name").InnerText = vdir.Name;
			doc.SelectSingleNode("/apps/web-application/vpath").InnerText = "/" + vdir.Name;
			doc.SelectSingleNode("/apps/web-application/path").InnerText = path;
			doc.Save(System.IO.Path.Combine(appConfigDir, vdir.Name + ".webapp"));
			VirtualDirs[vdir.Name] = vdir;
			return true;
		}
	}
}
