/*
 * Generates the web half of a code-generation output. WebProjectManager holds an XML project
 * document in the shape of a C# web project, and Save fills it through Build. Its static methods
 * write pages, a menu and a helper class from templates, set the connection string in web.config
 * and register a virtual directory. WebSolutionManager writes the solution file that ties the web
 * project to the class library by their Guids. Templates are read from a lib folder beside the
 * running executable, while generated files go to paths relative to the current directory, mostly
 * under web. DomOperation is a separate helper that loads, saves and edits XML documents.
 */
using System;
using System.Web;
using System.Drawing.Imaging;
using System.IO;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Garmenix;
using Garmenix.Lib;
using System.Diagnostics;
using Com.LanviLor.WebControls;
using System.Xml;

namespace Garmenix.Lib
{
    //WEB工程操作类
    public class WebProjectManager
    {
        /// <summary>
        /// A fresh Guid is made for each instance in the constructor. Build writes it with
        /// Guid.ToString's default format, which is lowercase with no braces.
        /// </summary>
        public Guid ProjectGuid;
        /// <summary>
        /// Owns every node that Build creates. The attribute and child nodes must come from this
        /// same document before they can be appended to its tree.
        /// </summary>
        XmlDocument doc;
        XmlElement xmlRoot;
        private string ProjectName;		//WEB工程名称
        /// <summary>
        /// Build writes this in braces as the Project attribute of the reference to the class
        /// library project.
        /// </summary>
        private Guid sid;				//类库工程Guid
        /// <summary>
        /// Read only when Build runs, so it must be filled before Save is called. Entries added
        /// after a Save appear only in a later Save.
        /// </summary>
        public ProjectIncludeFileCollection ProjectIncludeFiles;		//工程包含文件

        //构造函数，参数为工程名称和类库工程Guid
        public WebProjectManager(string projectName, Guid uid)
        {
            ProjectGuid = Guid.NewGuid();
            ProjectName = projectName;
            sid = uid;

            // The skeleton holds an empty CSHARP element under the root; Build finds it by tag
            // name and fills it in.
            doc = new XmlDocument();
            doc.LoadXml("<VisualStudioProject><CSHARP></CSHARP></VisualStudioProject>");
            xmlRoot = doc.DocumentElement;

            ProjectIncludeFiles = new ProjectIncludeFileCollection();
        }

        //构建WEB工程
        private void Build()
        {
            // Every value below is a fixed literal except ProjectGuid and the names built from
            // ProjectName.
            XmlNode xmlCsharp = XmlOperation.SelectNodeByTagName(xmlRoot, "CSHARP");
            xmlCsharp.Attributes.Append(XmlOperation.CreatAttribNode(doc, "ProjectType", "Web"));
            xmlCsharp.Attributes.Append(XmlOperation.CreatAttribNode(doc, "ProductVersion", "7.10.3077"));
            xmlCsharp.Attributes.Append(XmlOperation.CreatAttribNode(doc, "SchemaVersion", "2.0"));
            xmlCsharp.Attributes.Append(XmlOperation.CreatAttribNode(doc, "ProjectGuid", ProjectGuid.ToString()));

            //构建WEB工程Build节点
            XmlNode xmlBuild = XmlOperation.GetChildNodeByTagName(xmlCsharp, "Build");
            XmlNode xmlSettings = XmlOperation.GetChildNodeByTagName(xmlBuild, "Settings");
            xmlSettings.Attributes.Append(XmlOperation.CreatAttribNode(doc, "ApplicationIcon", ""));
            xmlSettings.Attributes.Append(XmlOperation.CreatAttribNode(doc, "AssemblyKeyContainerName", ""));
            // AssemblyName and RootNamespace both get ".Web" appended to the project name. For
            // example, a project named "Shop" gives "Shop.Web".
            xmlSettings.Attributes.Append(XmlOperation.CreatAttribNode(doc, "AssemblyName", ProjectName + ".Web"));
            xmlSettings.Attributes.Append(XmlOperation.CreatAttribNode(doc, "AssemblyOriginatorKeyFile", ""));
            xmlSettings.Attributes.Append(XmlOperation.CreatAttribNode(doc, "DefaultClientScript", "JScript"));
            xmlSettings.Attributes.Append(XmlOperation.CreatAttribNode(doc, "DefaultHTMLPageLayout", "Grid"));
            xmlSettings.Attributes.Append(XmlOperation.CreatAttribNode(doc, "DefaultTargetSchema", "IE50"));
            xmlSettings.Attributes.Append(XmlOperation.CreatAttribNode(doc, "DelaySign", "false"));
            xmlSettings.Attributes.Append(XmlOperation.CreatAttribNode(doc, "OutputType", "Library"));
            xmlSettings.Attributes.Append(XmlOperation.CreatAttribNode(doc, "PreBuildEvent", ""));
            xmlSettings.Attributes.Append(XmlOperation.CreatAttribNode(doc, "PostBuildEvent", ""));
            xmlSettings.Attributes.Append(XmlOperation.CreatAttribNode(doc, "RootNamespace", ProjectName + ".Web"));
            xmlSettings.Attributes.Append(XmlOperation.CreatAttribNode(doc, "RunPostBuildEvent", "OnBuildSuccess"));
            xmlSettings.Attributes.Append(XmlOperation.CreatAttribNode(doc, "StartupObject", ""));

            // This first Config is reached through the XmlOperation helper and is filled as the
            // Debug configuration.
            XmlNode xmlConfig = XmlOperation.GetChildNodeByTagName(xmlSettings, "Config");
            xmlConfig.Attributes.Append(XmlOperation.CreatAttribNode(doc, "Name", "Debug"));
            xmlConfig.Attributes.Append(XmlOperation.CreatAttribNode(doc, "AllowUnsafeBlocks", "false"));
            xmlConfig.Attributes.Append(XmlOperation.CreatAttribNode(doc, "BaseAddress", "285212672"));
            xmlConfig.Attributes.Append(XmlOperation.CreatAttribNode(doc, "CheckForOverflowUnderflow", "false"));
            xmlConfig.Attributes.Append(XmlOperation.CreatAttribNode(doc, "ConfigurationOverrideFile", ""));
            xmlConfig.Attributes.Append(XmlOperation.CreatAttribNode(doc, "DefineConstants", "DEBUG;TRACE"));
            xmlConfig.Attributes.Append(XmlOperation.CreatAttribNode(doc, "DocumentationFile", ""));
            xmlConfig.Attributes.Append(XmlOperation.CreatAttribNode(doc, "DebugSymbols", "true"));
            xmlConfig.Attributes.Append(XmlOperation.CreatAttribNode(doc, "FileAlignment", "4096"));
            xmlConfig.Attributes.Append(XmlOperation.CreatAttribNode(doc, "IncrementalBuild", "false"));
            xmlConfig.Attributes.Append(XmlOperation.CreatAttribNode(doc, "NoStdLib", "false"));
            xmlConfig.Attributes.Append(XmlOperation.CreatAttribNode(doc, "NoWarn", ""));
            xmlConfig.Attributes.Append(XmlOperation.CreatAttribNode(doc, "Optimize", "false"));
            xmlConfig.Attributes.Append(XmlOperation.CreatAttribNode(doc, "OutputPath", "bin\\"));
            xmlConfig.Attributes.Append(XmlOperation.CreatAttribNode(doc, "RegisterForComInterop", "false"));
            xmlConfig.Attributes.Append(XmlOperation.CreatAttribNode(doc, "RemoveIntegerChecks", "false"));
            xmlConfig.Attributes.Append(XmlOperation.CreatAttribNode(doc, "TreatWarningsAsErrors", "false"));
            xmlConfig.Attributes.Append(XmlOperation.CreatAttribNode(doc, "WarningLevel", "4"));

            // The Release configuration is created with CreateNode and appended to Settings as a
            // sibling of the Debug one. It differs from Debug in only three values:
            // DefineConstants is just TRACE, DebugSymbols is false and Optimize is true.
            xmlConfig = doc.CreateNode(XmlNodeType.Element, "Config", "");
            xmlSettings.AppendChild(xmlConfig);
            xmlConfig.Attributes.Append(XmlOperation.CreatAttribNode(doc, "Name", "Release"));
            xmlConfig.Attributes.Append(XmlOperation.CreatAttribNode(doc, "AllowUnsafeBlocks", "false"));
            xmlConfig.Attributes.Append(XmlOperation.CreatAttribNode(doc, "BaseAddress", "285212672"));
            xmlConfig.Attributes.Append(XmlOperation.CreatAttribNode(doc, "CheckForOverflowUnderflow", "false"));
            xmlConfig.Attributes.Append(XmlOperation.CreatAttribNode(doc, "ConfigurationOverrideFile", ""));
            xmlConfig.Attributes.Append(XmlOperation.CreatAttribNode(doc, "DefineConstants", "TRACE"));
            xmlConfig.Attributes.Append(XmlOperation.CreatAttribNode(doc, "DocumentationFile", ""));
            xmlConfig.Attributes.Append(XmlOperation.CreatAttribNode(doc, "DebugSymbols", "false"));
            xmlConfig.Attributes.Append(XmlOperation.CreatAttribNode(doc, "FileAlignment", "4096"));
            xmlConfig.Attributes.Append(XmlOperation.CreatAttribNode(doc, "IncrementalBuild", "false"));
            xmlConfig.Attributes.Append(XmlOperation.CreatAttribNode(doc, "NoStdLib", "false"));
            xmlConfig.Attributes.Append(XmlOperation.CreatAttribNode(doc, "NoWarn", ""));
            xmlConfig.Attributes.Append(XmlOperation.CreatAttribNode(doc, "Optimize", "true"));
            xmlConfig.Attributes.Append(XmlOperation.CreatAttribNode(doc, "OutputPath", "bin\\"));
            xmlConfig.Attributes.Append(XmlOperation.CreatAttribNode(doc, "RegisterForComInterop", "false"));
            xmlConfig.Attributes.Append(XmlOperation.CreatAttribNode(doc, "RemoveIntegerChecks", "false"));
            xmlConfig.Attributes.Append(XmlOperation.CreatAttribNode(doc, "TreatWarningsAsErrors", "false"));
            xmlConfig.Attributes.Append(XmlOperation.CreatAttribNode(doc, "WarningLevel", "4"));

            //构建Build节点下—>References节点
            XmlNode xmlReferences = XmlOperation.GetChildNodeByTagName(xmlBuild, "References");
            // The first Reference comes from the helper, and each later one is created and
            // appended, giving seven assembly references in this order. The last two use HintPaths
            // relative to the project folder, under ..\dll.
            XmlNode xmlReference = XmlOperation.GetChildNodeByTagName(xmlReferences, "Reference");
            xmlReference.Attributes.Append(XmlOperation.CreatAttribNode(doc, "Name", "System"));
            xmlReference.Attributes.Append(XmlOperation.CreatAttribNode(doc, "AssemblyName", "System"));
            xmlReference.Attributes.Append(XmlOperation.CreatAttribNode(doc, "HintPath", @"E:\WINNT\Microsoft.NET\Framework\v1.1.4322\System.dll"));
            xmlReference = doc.CreateNode(XmlNodeType.Element, "Reference", "");
            xmlReferences.AppendChild(xmlReference);
            xmlReference.Attributes.Append(XmlOperation.CreatAttribNode(doc, "Name", "System.Drawing"));
            xmlReference.Attributes.Append(XmlOperation.CreatAttribNode(doc, "AssemblyName", "System.Drawing"));
            xmlReference.Attributes.Append(XmlOperation.CreatAttribNode(doc, "HintPath", @"E:\WINNT\Microsoft.NET\Framework\v1.1.4322\System.Drawing.dll"));
            xmlReference = doc.CreateNode(XmlNodeType.Element, "Reference", "");
            xmlReferences.AppendChild(xmlReference);
            xmlReference.Attributes.Append(XmlOperation.CreatAttribNode(doc, "Name", "System.Data"));
            xmlReference.Attributes.Append(XmlOperation.CreatAttribNode(doc, "AssemblyName", "System.Data"));
            xmlReference.Attributes.Append(XmlOperation.CreatAttribNode(doc, "HintPath", @"E:\WINNT\Microsoft.NET\Framework\v1.1.4322\System.Data.dll"));
            xmlReference = doc.CreateNode(XmlNodeType.Element, "Reference", "");
            xmlReferences.AppendChild(xmlReference);
            xmlReference.Attributes.Append(XmlOperation.CreatAttribNode(doc, "Name", "System.Web"));
            xmlReference.Attributes.Append(XmlOperation.CreatAttribNode(doc, "AssemblyName", "System.Web"));
            xmlReference.Attributes.Append(XmlOperation.CreatAttribNode(doc, "HintPath", @"E:\WINNT\Microsoft.NET\Framework\v1.1.4322\System.Web.dll"));
            xmlReference = doc.CreateNode(XmlNodeType.Element, "Reference", "");
            xmlReferences.AppendChild(xmlReference);
            xmlReference.Attributes.Append(XmlOperation.CreatAttribNode(doc, "Name", "System.XML"));
            xmlReference.Attributes.Append(XmlOperation.CreatAttribNode(doc, "AssemblyName", "System.XML"));
            xmlReference.Attributes.Append(XmlOperation.CreatAttribNode(doc, "HintPath", @"E:\WINNT\Microsoft.NET\Framework\v1.1.4322\System.XML.dll"));
            xmlReference = doc.CreateNode(XmlNodeType.Element, "Reference", "");
            xmlReferences.AppendChild(xmlReference);
            xmlReference.Attributes.Append(XmlOperation.CreatAttribNode(doc, "Name", "Persister"));
            xmlReference.Attributes.Append(XmlOperation.CreatAttribNode(doc, "AssemblyName", "Persister"));
            xmlReference.Attributes.Append(XmlOperation.CreatAttribNode(doc, "HintPath", @"..\dll\FENLEDEX.Persister.dll"));
            xmlReference = doc.CreateNode(XmlNodeType.Element, "Reference", "");
            xmlReferences.AppendChild(xmlReference);
            xmlReference.Attributes.Append(XmlOperation.CreatAttribNode(doc, "Name", "Com.LanviLor.WebControls"));
            xmlReference.Attributes.Append(XmlOperation.CreatAttribNode(doc, "AssemblyName", "Com.LanviLor.WebControls"));
            xmlReference.Attributes.Append(XmlOperation.CreatAttribNode(doc, "HintPath", @"..\dll\Com.LanviLor.WebControls.dll"));

            //加入对类库工程的引用
            xmlReference = doc.CreateNode(XmlNodeType.Element, "Reference", "");
            // The project reference has no AssemblyName or HintPath. It names the library project
            // and points to it by its Guid, so the solution must list a project with that same
            // Guid.
            xmlReferences.AppendChild(xmlReference);
            xmlReference.Attributes.Append(XmlOperation.CreatAttribNode(doc, "Name", this.ProjectName));
            // sid.ToString() has no braces, so they are added here. For example, a Guid printed as
            // 1b2c…e9 becomes {1b2c…e9}.
            xmlReference.Attributes.Append(XmlOperation.CreatAttribNode(doc, "Project", "{" + sid.ToString() + "}"));
            xmlReference.Attributes.Append(XmlOperation.CreatAttribNode(doc, "Package", "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}"));

            //构建WEB工程Files节点
            XmlNode xmlFiles = XmlOperation.GetChildNodeByTagName(xmlCsharp, "Files");
            XmlNode xmlInclude = XmlOperation.GetChildNodeByTagName(xmlFiles, "Include");

            XmlNode xmlIncludeFile;
            // Each collected file becomes one File element, in collection order, placed before the
            // six fixed entries added after the loop.
            foreach (ProjectIncludeFile pif in ProjectIncludeFiles.GetCollection())
            {
                xmlIncludeFile = doc.CreateNode(XmlNodeType.Element, "File", "");
                xmlInclude.AppendChild(xmlIncludeFile);
                xmlIncludeFile.Attributes.Append(XmlOperation.CreatAttribNode(doc, "RelPath", pif.RelPath));
                // SubType and DependentUpon are written only when set. RelPath and BuildAction are
                // always written, even when null.
                if (pif.SubType != null)
                    xmlIncludeFile.Attributes.Append(XmlOperation.CreatAttribNode(doc, "SubType", pif.SubType));
                if (pif.DependentUpon != null)
                    xmlIncludeFile.Attributes.Append(XmlOperation.CreatAttribNode(doc, "DependentUpon", pif.DependentUpon));
                xmlIncludeFile.Attributes.Append(XmlOperation.CreatAttribNode(doc, "BuildAction", pif.BuildAction));
            }

            //添加置web.config文件
            xmlIncludeFile = doc.CreateNode(XmlNodeType.Element, "File", "");
            // The six fixed entries must match the files the static builders write.
            // ControlHelper.cs comes from CreatControlHelperFile and ManageMenu.htm from
            // BuildMenu.
            xmlInclude.AppendChild(xmlIncludeFile);
            xmlIncludeFile.Attributes.Append(XmlOperation.CreatAttribNode(doc, "RelPath", "Web.config"));
            xmlIncludeFile.Attributes.Append(XmlOperation.CreatAttribNode(doc, "BuildAction", "Content"));

            //添加AssemblyInfo.cs
            xmlIncludeFile = doc.CreateNode(XmlNodeType.Element, "File", "");
            xmlInclude.AppendChild(xmlIncludeFile);
            xmlIncludeFile.Attributes.Append(XmlOperation.CreatAttribNode(doc, "RelPath", "AssemblyInfo.cs"));
            xmlIncludeFile.Attributes.Append(XmlOperation.CreatAttribNode(doc, "BuildAction", "Compile"));

            //添加ControlHelper.cs
            xmlIncludeFile = doc.CreateNode(XmlNodeType.Element, "File", "");
            xmlInclude.AppendChild(xmlIncludeFile);
            xmlIncludeFile.Attributes.Append(XmlOperation.CreatAttribNode(doc, "RelPath", "ControlHelper.cs"));
            xmlIncludeFile.Attributes.Append(XmlOperation.CreatAttribNode(doc, "BuildAction", "Compile"));

            //添加左菜单
            xmlIncludeFile = doc.CreateNode(XmlNodeType.Element, "File", "");
            xmlInclude.AppendChild(xmlIncludeFile);
            xmlIncludeFile.Attributes.Append(XmlOperation.CreatAttribNode(doc, "RelPath", "leftMenu.htm"));
            xmlIncludeFile.Attributes.Append(XmlOperation.CreatAttribNode(doc, "BuildAction", "Content"));

            xmlIncludeFile = doc.CreateNode(XmlNodeType.Element, "File", "");
            xmlInclude.AppendChild(xmlIncludeFile);
            xmlIncludeFile.Attributes.Append(XmlOperation.CreatAttribNode(doc, "RelPath", "index.htm"));
            xmlIncludeFile.Attributes.Append(XmlOperation.CreatAttribNode(doc, "BuildAction", "Content"));

            //添加管理菜单
            xmlIncludeFile = doc.CreateNode(XmlNodeType.Element, "File", "");
            xmlInclude.AppendChild(xmlIncludeFile);
            xmlIncludeFile.Attributes.Append(XmlOperation.CreatAttribNode(doc, "RelPath", "ManageMenu.htm"));
            xmlIncludeFile.Attributes.Append(XmlOperation.CreatAttribNode(doc, "BuildAction", "Content"));
        }


        //创建控制类
        public static void CreatControlHelperFile(ApsxmlClassConfigCollection xc)
        {
            // The template is read from the executable's lib folder in GB2312 before the count
            // check. Because of that, the file must exist even when the collection is empty.
            string AppPath = System.Windows.Forms.Application.ExecutablePath;
            AppPath = System.IO.Path.GetDirectoryName(AppPath);
            StreamReader sr = new StreamReader(AppPath + "/lib/ControlHelper.cst", System.Text.Encoding.GetEncoding("GB2312"));
            string cs = sr.ReadToEnd();
            sr.Close();

            // With no configs, nothing is written. Otherwise only the first config, xc[0], feeds
            // the template; the others are ignored here.
            if (xc.Count < 1)
                return;
            TemplateParse tp = new TemplateParse(cs, xc[0]);

            string result = tp.GetParse();
            // The path is relative to the current directory, so the web folder must already exist
            // there. Passing false to StreamWriter overwrites any earlier ControlHelper.cs.
            string path = "web/ControlHelper.cs";
            StreamWriter sw = new StreamWriter(path, false, System.Text.Encoding.GetEncoding("GB2312"));
            sw.Write(result);
            sw.Close();
        }

        //构建菜单htm文件
        public static void BuildMenu(ApsxmlClassConfigCollection xc)
        {
            // Each config adds one single-cell row with a centered link. An empty collection
            // leaves an empty table, but the page is still written.
            HtmlTable t = new HtmlTable();
            t.CellPadding = 0;
            t.CellSpacing = 5;
            t.Width = "90%";
            t.Style.Add("font-size", "9pt");
            HtmlTableRow r = new HtmlTableRow();
            HtmlTableCell c = new HtmlTableCell();

            foreach (ApsxmlClassConfig xcc in xc.GetCollection())
            {
                r = new HtmlTableRow();
                c = new HtmlTableCell();
                c.Align = "center";
                HtmlAnchor a = new HtmlAnchor();
                // Links open in the frame or window named "iright", not in the menu's own frame.
                a.Target = "iright";
                // The link is built as Name + "List.aspx", the name BuildListFile writes; both
                // names have to stay in step for the links to resolve.
                a.HRef = xcc.Name + "List.aspx";
                // InnerText HTML-encodes the comment text. The head markup set through InnerHtml
                // below is written unencoded.
                a.InnerText = xcc.Comment;
                c.Controls.Add(a);
                r.Controls.Add(c);
                t.Controls.Add(r);
            }

            HtmlGenericControl h = new HtmlGenericControl("html");
            HtmlGenericControl head = new HtmlGenericControl("head");
            HtmlGenericControl body = new HtmlGenericControl("BODY");

            head.InnerHtml = "<meta  http-equiv='Content-Type' content=\"text/html; charset=gb2312\">\r\n" +
                "<link href='css/main.css' rel='stylesheet' type='text/css'>";

            body.Controls.Add(t);
            h.Controls.Add(head);
            h.Controls.Add(body);

            // The control tree is rendered into memory first, and the whole string is then written
            // in GB2312. This matches the charset declared in the meta tag.
            System.IO.StringWriter sw = new System.IO.StringWriter();
            HtmlTextWriter writer = new HtmlTextWriter(sw);

            h.RenderControl(writer);
            StreamWriter sw2 = new StreamWriter("web/ManageMenu.htm", false, System.Text.Encoding.GetEncoding("GB2312"));
            sw2.Write(sw.ToString());
            sw2.Close();
        }

        /// <summary>
        /// Each template pair is read once and applied to every config, producing two files per
        /// config. For example, Name "User" yields web/UserList.aspx and web/UserList.aspx.cs,
        /// overwriting earlier copies.
        /// </summary>
        public static void BuildListFile(ApsxmlClassConfigCollection xc)
        {
            string AppPath = System.Windows.Forms.Application.ExecutablePath;
            AppPath = System.IO.Path.GetDirectoryName(AppPath);
            StreamReader sr = new StreamReader(AppPath + "/lib/List.aspxt", System.Text.Encoding.GetEncoding("GB2312"));
            string aspx = sr.ReadToEnd();
            sr.Close();

            sr = new StreamReader(AppPath + "/lib/List.aspx.cst", System.Text.Encoding.GetEncoding("GB2312"));
            string aspxcs = sr.ReadToEnd();
            sr.Close();

            TemplateParse tp;
            string result, path;
            StreamWriter sw;
            foreach (ApsxmlClassConfig xcc in xc.GetCollection())
            {
                // A new TemplateParse is made for each template and config pair, so no parse state
                // carries over between files.
                tp = new TemplateParse(aspx, xcc);
                result = tp.GetParse();
                path = string.Format(@"web/{0}List.aspx", xcc.Name);
                sw = new StreamWriter(path, false, System.Text.Encoding.GetEncoding("GB2312"));
                sw.Write(result);
                sw.Close();

                tp = new TemplateParse(aspxcs, xcc);
                result = tp.GetParse();
                path = string.Format(@"web/{0}List.aspx.cs", xcc.Name);
                sw = new StreamWriter(path, false, System.Text.Encoding.GetEncoding("GB2312"));
                sw.Write(result);
                sw.Close();
            }
        }

        /// <summary>
        /// Works the same way as BuildListFile, with the Edit templates. For example, Name "User"
        /// yields web/UserEdit.aspx and web/UserEdit.aspx.cs.
        /// </summary>
        public static void BuildEditFile(ApsxmlClassConfigCollection xc)
        {
            string AppPath = System.Windows.Forms.Application.ExecutablePath;
            AppPath = System.IO.Path.GetDirectoryName(AppPath);
            StreamReader sr = new StreamReader(AppPath + "/lib/Edit.aspxt", System.Text.Encoding.GetEncoding("GB2312"));
            string aspx = sr.ReadToEnd();
            sr.Close();

            sr = new StreamReader(AppPath + "/lib/Edit.aspx.cst", System.Text.Encoding.GetEncoding("GB2312"));
            string aspxcs = sr.ReadToEnd();
            sr.Close();

            TemplateParse tp;
            string result, path;
            StreamWriter sw;
            foreach (ApsxmlClassConfig xcc in xc.GetCollection())
            {
                tp = new TemplateParse(aspx, xcc);
                result = tp.GetParse();
                path = string.Format(@"web/{0}Edit.aspx", xcc.Name);
                sw = new StreamWriter(path, false, System.Text.Encoding.GetEncoding("GB2312"));
                sw.Write(result);
                sw.Close();

                tp = new TemplateParse(aspxcs, xcc);
                result = tp.GetParse();
                path = string.Format(@"web/{0}Edit.aspx.cs", xcc.Name);
                sw = new StreamWriter(path, false, System.Text.Encoding.GetEncoding("GB2312"));
                sw.Write(result);
                sw.Close();
            }
        }

        //保存该Web项目工程文件
        public bool Save()
        {
            // Build runs on every call, so ProjectIncludeFiles must be complete first. The result
            // is always true; a failed write surfaces as an exception rather than false. Example:
            // ProjectName "Shop" saves to web\Shop.web.csproj under the current directory.
            Build();
            doc.Save(string.Format(@"web\{0}.web.csproj", ProjectName));
            return true;
        }

        //设置Web项目配置文件
        public static void SetWebConfig(GarmenixXmlDataBaseConfig xdf)
        {
            // Values are inserted as given, with no escaping. For example, Server "db1" and DbName
            // "shop" give "server=db1;database=shop;user id=…;password=…".
            string str = "server={0};database={1};user id={2};password={3}";
            str = string.Format(str, xdf.Server, xdf.DbName, xdf.User, xdf.Password);
            // The path is built from the current directory, not the executable's folder. A
            // web.config must already exist there.
            string path = System.IO.Directory.GetCurrentDirectory() + "\\web\\web.config";
            XmlDocument doc = new XmlDocument();
            // With no resolver, loading never fetches external DTDs or entities named in the file.
            doc.XmlResolver = null;
            doc.Load(path);

            // Only the value attribute of the appSettings entry keyed ConnStrBase changes. The
            // rest of the file is saved back as it was loaded.
            XmlNode xmlApp = XmlOperation.SelectNodeByTagName(doc.DocumentElement, "appSettings");
            XmlNode xmlNodeConnect = XmlOperation.SelectNodeByKey(xmlApp, "ConnStrBase");
            xmlNodeConnect.Attributes["value"].InnerText = str;
            doc.Save(path);
        }

        //创建虚拟目录
        public static bool CreatVirtualDir(string Server, string VirtualDir, string PathDir, string ProjectName)
        {
            string strRedirect = @"<VisualStudioUNCWeb><Web URLPath = ""http://{0}/{1}/{2}"" /></VisualStudioUNCWeb>";
            strRedirect = string.Format(strRedirect, Server, VirtualDir, ProjectName);
            StreamWriter sw = new StreamWriter(PathDir + "\\" + ProjectName + ".webinfo");
            sw.Write(strRedirect);
            sw.Close();

            // Connect and the file write above sit outside the try block, so their exceptions
            // reach the caller instead of becoming false.
            CreateWebDir.IISManager p_oIISManager = new CreateWebDir.IISManager(Server);
            p_oIISManager.Connect();

            // An existing directory with that name is left alone and reported as false, the same
            // result as a failed create.
            if (p_oIISManager.Exists(VirtualDir))
                return false;

            else
            {
                try
                {
                    // get_AnonymousUser is called first so the two properties read next hold the
                    // account name and password. The new directory is created with these
                    // credentials.
                    p_oIISManager.get_AnonymousUser();
                    string[] userinfo = new string[2];
                    userinfo[0] = p_oIISManager.AnonymousUserName;
                    userinfo[1] = p_oIISManager.AnonymousUserPass;
                    CreateWebDir.VirtualDirectory p_oVirtualDirectoryInfo = new CreateWebDir.VirtualDirectory(VirtualDir, PathDir, userinfo);
                    if (p_oIISManager.Create(p_oVirtualDirectoryInfo))
                    {
                        return true;
                    }

                    else
                    {
                        return false;
                    }
                }

                catch
                {
                    // Any exception while reading the account or creating the directory becomes
                    // false, so the caller cannot tell an error from a refused create.
                    return false;
                }
            }

        }
    }

    //Web项目解决方法操作类
    public class WebSolutionManager
    {
        /// <summary>
        /// Put into the solution template in place of [%pID%]. Because of this, it must equal the
        /// Guid given to WebProjectManager as the library Guid.
        /// </summary>
        private Guid pID;				//真实类库工程Guid
        /// <summary>
        /// Put in place of [%wID%], so it must match the ProjectGuid of the saved web project.
        /// </summary>
        private Guid wID;				//WEB工作Guid
        private string appName;			//项目名称（程序集名）

        public WebSolutionManager(Guid projectID, Guid webProjectID, string AppName)
        {
            pID = projectID;
            wID = webProjectID;
            appName = AppName;

        }
        //保存解决方案文件
        public void Save()
        {
            // The template comes from the executable's lib folder, but the solution is written to
            // the current directory as appName plus ".sln".
            string AppPath = System.Windows.Forms.Application.ExecutablePath;
            AppPath = System.IO.Path.GetDirectoryName(AppPath);
            StreamReader sr = new StreamReader(AppPath + "/lib/s.slnt", System.Text.Encoding.GetEncoding("GB2312"));
            string SlnContent = sr.ReadToEnd();
            sr.Close();

            //替换Guid
            SlnContent = SlnContent.Replace("[%wID%]", this.wID.ToString());
            SlnContent = SlnContent.Replace("[%pID%]", this.pID.ToString());

            //替换appname
            SlnContent = SlnContent.Replace("[%App.Assembly.AppName%]", this.appName);
            StreamWriter sw = new StreamWriter(@appName + ".sln", false, System.Text.Encoding.GetEncoding("GB2312"));
            sw.Write(SlnContent);
            sw.Close();
        }
    }

    //Dom方式的xml文档操作类
    public class DomOperation : System.IDisposable
    {
        //成员变量
        string _xmlPath;
        /// <summary>
        /// Replaced by each load or save method and by AddChildNode and ReplaceChildNode, so it
        /// always holds the document from the latest call.
        /// </summary>
        XmlDocument xmlDoc;

        public DomOperation()
        {
            _xmlPath = string.Empty;
            xmlDoc = null;
        }
        public DomOperation(string xmlPath)
        {
            _xmlPath = xmlPath;
            xmlDoc = null;
        }

        //成员函数
        public void Dispose()
        {
            // Disposing only drops the path and document references. The class holds no open file,
            // since each reader and writer is closed inside the method that opened it.
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_xmlPath != null)
                    _xmlPath = null;
                if (xmlDoc != null)
                    xmlDoc = null;
            }
        }

        public string xmlPath
        {
            get
            {
                return _xmlPath;
            }
            set
            {
                _xmlPath = value;
            }
        }

        //Load方式
        public string Load()
        {
            // Each call starts a new document. A failed load therefore leaves xmlDoc as an empty
            // document, not the previous one.
            xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            try
            {
                xmlDoc.Load(_xmlPath);
            }
            catch (XmlException e)
            {
                // The new XmlException carries the original's full ToString text as its message.
                // Other exceptions, such as a missing file, are not caught and pass through
                // unchanged.
                throw new XmlException(e.ToString());
            }
            return xmlDoc.OuterXml;
        }

        //XmlReader方式
        public string LoadByXmlReader(XmlNodeType nodeType, string localName)
        {
            string info = string.Empty;
            XmlTextReader xmlReader = new XmlTextReader(_xmlPath);
            xmlReader.XmlResolver = null;
            xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            try
            {
                // Reads forward until the first node that matches both nodeType and localName. The
                // document is then loaded from that position onward.
                while (xmlReader.Read())
                    if (xmlReader.NodeType == nodeType && xmlReader.LocalName == localName)
                    {
                        break;
                    }

                xmlDoc.Load(xmlReader);
                xmlReader.Close();

                info += "===== OuterXml =====";
                info += Environment.NewLine;
                info += xmlDoc.FirstChild.OuterXml;
                info += Environment.NewLine;
                info += Environment.NewLine;

                info += "===== InnerXml =====";
                info += Environment.NewLine;
                info += xmlDoc.FirstChild.InnerXml;
                info += Environment.NewLine;
                info += Environment.NewLine;

                info += "===== InnerText =====";
                info += Environment.NewLine;
                info += xmlDoc.FirstChild.InnerText;
                info += Environment.NewLine;
                info += Environment.NewLine;

                info += "===== Value =====";
                info += Environment.NewLine;
                // This needs the loaded first node to have at least three children, each with its
                // own child. Otherwise a null child is dereferenced and the resulting exception is
                // not an XmlException, so the catch does not wrap it.
                info += xmlDoc.FirstChild.ChildNodes[0].ChildNodes[0].Value + " "
                + xmlDoc.FirstChild.ChildNodes[1].ChildNodes[0].Value + " "
                + xmlDoc.FirstChild.ChildNodes[2].ChildNodes[0].Value;
                info += Environment.NewLine;
                info += Environment.NewLine;
            }
            catch (XmlException e)
            {
                throw new XmlException(e.ToString());
            }
            finally
            {
                // The reader is closed on the success path. This check closes it only when an
                // exception left it open.
                if (xmlReader != null && xmlReader.ReadState != ReadState.Closed)
                    xmlReader.Close();
            }
            return info;
        }

        //最终的Save方式
        public string Save(string xmlText, string savePath)
        {
            // The text is parsed, saved and then loaded back from disk. The returned string
            // therefore reflects the saved file rather than the input text.
            xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            try
            {
                xmlDoc.LoadXml(xmlText);
                xmlDoc.Save(savePath);
                xmlDoc.Load(savePath);
            }
            catch (XmlException e)
            {
                throw new XmlException(e.ToString());
            }
            return xmlDoc.OuterXml;
        }

        //XmlWriter方式
        public string SaveByXmlWriter(string xmlText, string savePath)
        {
            // The writer opens savePath for UTF-16 output before any parsing. A parse failure can
            // therefore leave an empty or partial file there.
            XmlTextWriter xmlWriter = new XmlTextWriter(savePath, System.Text.Encoding.Unicode);
            xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            try
            {
                xmlDoc.LoadXml(xmlText);
                xmlDoc.Save(xmlWriter);
                // The writer must be closed before the reload, so the file is fully flushed and no
                // longer held open.
                xmlWriter.Close();
                xmlDoc.Load(savePath);
            }
            catch (XmlException e)
            {
                throw new XmlException(e.ToString());
            }
            finally
            {
                if (xmlWriter != null && xmlWriter.WriteState != WriteState.Closed)
                    xmlWriter.Close();
            }
            return xmlDoc.OuterXml;
        }

        //以下为我们要增加的方法XmlNode对象的增加 替换和删除操作方法
        public string AddChildNode(XmlDocument xmlDoc, XmlDocumentFragment xmlDocFrag, string parentNodePath)
        {
            // The caller's document replaces the instance's own. The fragment must come from the
            // same document, and appending moves its first node out of the fragment.
            this.xmlDoc = xmlDoc;
            // parentNodePath is an XPath expression, and its first match must be an element for
            // the cast to succeed.
            XmlElement xmlElem = (XmlElement)xmlDoc.SelectSingleNode(parentNodePath);
            xmlElem.AppendChild(xmlDocFrag.FirstChild);
            return this.xmlDoc.OuterXml;
        }
        public string ReplaceChildNode(XmlDocument xmlDoc, XmlDocumentFragment xmlDocFrag, string parentNodePath, int i)
        {
            this.xmlDoc = xmlDoc;
            XmlElement xmlParentElem = (XmlElement)xmlDoc.SelectSingleNode(parentNodePath);
            // The index i counts every child node, including text and comments. The node at i must
            // be an element for the cast to hold.
            XmlElement xmlOldContentElem = (XmlElement)xmlParentElem.ChildNodes[i];
            xmlParentElem.ReplaceChild(xmlDocFrag.FirstChild, xmlOldContentElem);
            return this.xmlDoc.OuterXml;
        }
        public string RemoveChildNode(string parentNodeName, string childNodeName)
        {
            // The document is loaded fresh from xmlPath and is never saved. The file stays
            // unchanged, and only the returned string shows the removal.
            xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(_xmlPath);
            // Every element named parentNodeName is visited. childNodeName is an XPath expression
            // evaluated relative to each of those parents.
            XmlNodeList parentNodeNameList = xmlDoc.GetElementsByTagName(parentNodeName);
            foreach (XmlNode CatalogueParentNode in parentNodeNameList)
            {
                // SelectNodes' list is read as it is walked, so removing a node while walking it
                // ends the walk; the list is walked from its end, by index, once its Count has
                // read it whole.
                XmlNodeList xmlNodeList = CatalogueParentNode.SelectNodes(childNodeName);
                for (int k = xmlNodeList.Count - 1; k >= 0; k--)
                    CatalogueParentNode.RemoveChild(xmlNodeList[k]);
            }
            return xmlDoc.OuterXml;
        }
    }
}
