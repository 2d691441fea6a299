/*
 * Builds a class library project file from scratch on each Save: a CSHARP element with build
 * settings, Debug and Release configurations, a fixed set of references and one File entry per
 * included file, written to Unity\ProjectName.csproj under the current directory. The project GUID
 * is made once per instance, so repeated saves of one instance keep it while a new instance gets a
 * new one.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;

namespace Garmenix.Lib
{
	/// <summary>
	/// 类库工程：Unity 目录下的 &lt;名称&gt;.csproj，与 WebProjectManager 写的 WEB 工程同一格式。
	/// </summary>
	public class CodeVisualStudioProject
	{
		public Guid ProjectGuid;
		public ProjectIncludeFileCollection ProjectIncludeFiles;		//工程包含文件
		private string ProjectName;

		public CodeVisualStudioProject(string projectName)
		{
			ProjectGuid = Guid.NewGuid();
			ProjectName = projectName;
			ProjectIncludeFiles = new ProjectIncludeFileCollection();
		}

		//依次添加属性，参数为名称和值交替
		private static void SetAttribs(XmlNode node, params string[] nameValues)
		{
			// Reads the arguments in pairs, so an odd-length list throws IndexOutOfRangeException
			// on the last name; appending an attribute that already exists replaces it.
			for (int i = 0; i < nameValues.Length; i += 2)
				node.Attributes.Append(XmlOperation.CreatAttribNode(node.OwnerDocument, nameValues[i], nameValues[i + 1]));
		}

		private static void AddConfig(XmlNode xmlSettings, string name, string defines, string debug)
		{
			XmlNode xmlConfig = xmlSettings.AppendChild(xmlSettings.OwnerDocument.CreateElement("Config"));
			// Optimize is the inverse of the debug flag: "true" gives Optimize false, and any
			// other value gives true.
			SetAttribs(xmlConfig, "Name", name, "AllowUnsafeBlocks", "false", "BaseAddress", "285212672",
				"CheckForOverflowUnderflow", "false", "ConfigurationOverrideFile", "", "DefineConstants", defines,
				"DocumentationFile", "", "DebugSymbols", debug, "FileAlignment", "4096", "IncrementalBuild", "false",
				"NoStdLib", "false", "NoWarn", "", "Optimize", debug == "true" ? "false" : "true", "OutputPath", "bin\\",
				"RegisterForComInterop", "false", "RemoveIntegerChecks", "false", "TreatWarningsAsErrors", "false", "WarningLevel", "4");
		}

		private static void AddReference(XmlNode xmlReferences, string name, string hintPath)
		{
			XmlNode xmlReference = xmlReferences.AppendChild(xmlReferences.OwnerDocument.CreateElement("Reference"));
			SetAttribs(xmlReference, "Name", name, "AssemblyName", name, "HintPath", hintPath);
		}

		//保存工程文件
		public bool Save()
		{
			XmlDocument doc = new XmlDocument();
			// The document starts with only the root and CSHARP, so every GetChildNodeByTagName
			// call below creates its element.
			doc.LoadXml("<VisualStudioProject><CSHARP></CSHARP></VisualStudioProject>");
			XmlNode xmlCsharp = XmlOperation.SelectNodeByTagName(doc.DocumentElement, "CSHARP");
			SetAttribs(xmlCsharp, "ProjectType", "Local", "ProductVersion", "7.10.3077", "SchemaVersion", "2.0",
				"ProjectGuid", ProjectGuid.ToString());

			XmlNode xmlBuild = XmlOperation.GetChildNodeByTagName(xmlCsharp, "Build");
			XmlNode xmlSettings = XmlOperation.GetChildNodeByTagName(xmlBuild, "Settings");
			SetAttribs(xmlSettings, "ApplicationIcon", "", "AssemblyKeyContainerName", "", "AssemblyName", ProjectName,
				"AssemblyOriginatorKeyFile", "", "DefaultClientScript", "JScript", "DefaultHTMLPageLayout", "Grid",
				"DefaultTargetSchema", "IE50", "DelaySign", "false", "OutputType", "Library", "PreBuildEvent", "",
				"PostBuildEvent", "", "RootNamespace", ProjectName, "RunPostBuildEvent", "OnBuildSuccess", "StartupObject", "");
			AddConfig(xmlSettings, "Debug", "DEBUG;TRACE", "true");
			AddConfig(xmlSettings, "Release", "TRACE", "false");

			XmlNode xmlReferences = XmlOperation.GetChildNodeByTagName(xmlBuild, "References");
			AddReference(xmlReferences, "System", @"E:\WINNT\Microsoft.NET\Framework\v1.1.4322\System.dll");
			AddReference(xmlReferences, "System.Data", @"E:\WINNT\Microsoft.NET\Framework\v1.1.4322\System.Data.dll");
			AddReference(xmlReferences, "System.XML", @"E:\WINNT\Microsoft.NET\Framework\v1.1.4322\System.XML.dll");
			AddReference(xmlReferences, "Persister", @"..\dll\FENLEDEX.Persister.dll");

			// Files and Include are created in turn, giving one Include element that holds every
			// File entry.
			XmlNode xmlInclude = XmlOperation.GetChildNodeByTagName(XmlOperation.GetChildNodeByTagName(xmlCsharp, "Files"), "Include");
			foreach (ProjectIncludeFile pif in ProjectIncludeFiles.GetCollection())
			{
				XmlNode xmlFile = xmlInclude.AppendChild(doc.CreateElement("File"));
				SetAttribs(xmlFile, "RelPath", pif.RelPath);
				// SubType and DependentUpon are written only when set, so a null SubType leaves
				// the attribute out; the attribute order is RelPath, SubType, DependentUpon,
				// BuildAction.
				if (pif.SubType != null)
					SetAttribs(xmlFile, "SubType", pif.SubType);
				if (pif.DependentUpon != null)
					SetAttribs(xmlFile, "DependentUpon", pif.DependentUpon);
				SetAttribs(xmlFile, "BuildAction", pif.BuildAction);
			}
			// The path is relative: the Unity directory must already exist under the working
			// directory, or Save throws.
			doc.Save(Path.Combine("Unity", ProjectName + ".csproj"));
			return true;
		}
	}

	/// <summary>
	/// 工程包含的文件，默认是编译的代码文件。
	/// </summary>
	public class ProjectIncludeFile
	{
		public string RelPath;
		/// <summary>
		/// The defaults make a compiled code file; set SubType to null to omit it from the project
		/// entry.
		/// </summary>
		public string BuildAction = "Compile";
		public string SubType = "Code";
		public string DependentUpon;

		public ProjectIncludeFile(string relPath)
		{
			RelPath = relPath;
		}
	}

	public class ProjectIncludeFileCollection
	{
		private ArrayList _ProjectIncludeFileCollection = new ArrayList();
		public void Add(ProjectIncludeFile file)
		{
			this._ProjectIncludeFileCollection.Add(file);
		}
		/// <summary>
		/// Returns the live list that Save iterates.
		/// </summary>
		public ArrayList GetCollection()
		{
			return this._ProjectIncludeFileCollection;
		}
	}
}
