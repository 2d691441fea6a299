/*
 * Builds C# source with CodeDom from the model and writes it as UTF-8: one entity class and one
 * manager class per model class, and one file holding every enum. Each generator fills a compile
 * unit with one namespace under the app name, gets the text from TemplateConstructor.GenerateCode
 * and passes it to WriteFile, which runs ReplaceTitle with the user name, current time and a
 * title. Paths are relative, so the Unity, Entity and Logic directories must exist under the
 * working directory.
 */
using System;
using System.CodeDom;
using System.IO;

namespace Garmenix.Lib
{
	/// <summary>
	/// 生成类库的代码文件：Unity\Entity\&lt;类名&gt;.cs、Unity\Logic\&lt;类名&gt;Manager.cs 和 Unity\Enums.cs，
	/// 名称空间为 &lt;AppName&gt;.Entity、.Logic、.Enums。
	/// </summary>
	public class GarmenixTemplate
	{
		/// <summary>
		/// Final makes the generated members non-virtual.
		/// </summary>
		private const MemberAttributes PublicMember = MemberAttributes.Public | MemberAttributes.Final;
		private const MemberAttributes PrivateMember = MemberAttributes.Private | MemberAttributes.Final;

		/// <summary>
		/// Gives this.name, used to reach the backing fields inside generated getters and setters.
		/// </summary>
		private static CodeFieldReferenceExpression Field(string name)
		{
			return new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), name);
		}

		private static void AddSummary(CodeTypeMember member, string text)
		{
			// Marked as doc comments, so the three lines come out as a summary block.
			member.Comments.Add(new CodeCommentStatement("<summary>", true));
			member.Comments.Add(new CodeCommentStatement(text, true));
			member.Comments.Add(new CodeCommentStatement("</summary>", true));
		}

		private static void WriteFile(string path, string code, string title)
		{
			code = TemplateConstructor.ReplaceTitle(code, Environment.UserName, DateTime.Now.ToString(), title);
			// Overwrites any existing file rather than appending to it.
			StreamWriter sw = new StreamWriter(path, false, System.Text.Encoding.UTF8);
			sw.Write(code);
			sw.Close();
		}

		//实体类：每个属性一个字段；枚举存为 int 列，类存为 <名称>ID 列，公开属性转换为枚举或引用的对象
		public static void CreatEntityClassFile(ApsxmlClassConfig axcc)
		{
			string app = axcc.AppConfig.AppName;
			CodeCompileUnit unit = new CodeCompileUnit();
			CodeNamespace nspace = TemplateConstructor.BuildNamespace(app + ".Entity");
			unit.Namespaces.Add(nspace);
			CodeTypeDeclaration entity = TemplateConstructor.BuildClass(axcc.Name);
			AddSummary(entity, string.Format("{0} Data object mapping table[{0}] {1}", axcc.Name, axcc.Comment));
			entity.CustomAttributes.Add(new CodeAttributeDeclaration("Serializable"));
			entity.CustomAttributes.Add(TemplateConstructor.BuildAttributeDeclaration("FENLEDEX.Persister.Attributes.Class", axcc.Name));
			nspace.Types.Add(entity);

			foreach (GarmenixXmlPropertyConfig apc in axcc.GarmenixXmlPropertyConfigs.GetCollection())
			{
				// The backing field name is the model name with a leading underscore; the class
				// case changes it.
				string field = "_" + apc.Name;
				CodeMemberProperty property;
				switch (apc.PropertyType)
				{
					// An enum is stored as an int field behind a private E_ property that carries
					// the persisted name, while the public property casts to and from the enum
					// type. For property Status with Area OrderState in app Shop, this gives field
					// _Status, private E_Status and public Status of type Shop.Enums.OrderState.
					case "System.Enum":
						string enumType = app + ".Enums." + apc.Area;
						entity.Members.Add(TemplateConstructor.BuildField(field, "System.Int32", MemberAttributes.Private));
						property = TemplateConstructor.BuildProperty("E_" + apc.Name, "System.Int32", PrivateMember, field, field);
						property.CustomAttributes.Add(TemplateConstructor.BuildAttributeDeclaration("FENLEDEX.Persister.Attributes.Property", apc.Name));
						// The private property is added here; the public one is added after the
						// switch.
						entity.Members.Add(property);
						property = TemplateConstructor.BuildProperty(apc.Name, enumType, PublicMember);
						property.GetStatements.Add(new CodeMethodReturnStatement(new CodeCastExpression(enumType, Field(field))));
						property.SetStatements.Add(new CodeAssignStatement(Field(field),
							new CodeCastExpression("System.Int32", new CodePropertySetValueReferenceExpression())));
						break;
					// A reference is stored as a Guid field named after the property plus ID. The
					// public getter looks the object up through its manager on each read, and the
					// setter keeps only the object's ID. For property Customer with Area Client in
					// app Shop, this gives field _CustomerID, private CustomerID, and Customer
					// returning new Shop.Logic.ClientManager().GetByID(this._CustomerID).
					case "System.Class":
						string classType = app + ".Entity." + apc.Area;
						string managerType = app + ".Logic." + apc.Area + "Manager";
						field = "_" + apc.Name + "ID";
						entity.Members.Add(TemplateConstructor.BuildField(field, "System.Guid", MemberAttributes.Private));
						property = TemplateConstructor.BuildProperty(apc.Name + "ID", "System.Guid", PrivateMember, field, field);
						property.CustomAttributes.Add(new CodeAttributeDeclaration("FENLEDEX.Persister.Attributes.Property"));
						entity.Members.Add(property);
						property = TemplateConstructor.BuildProperty(apc.Name, classType, PublicMember);
						property.GetStatements.Add(new CodeVariableDeclarationStatement(managerType, "m", new CodeObjectCreateExpression(managerType)));
						property.GetStatements.Add(new CodeMethodReturnStatement(new CodeMethodInvokeExpression(
							new CodeVariableReferenceExpression("m"), "GetByID", Field(field))));
						property.SetStatements.Add(new CodeAssignStatement(Field(field),
							new CodePropertyReferenceExpression(new CodePropertySetValueReferenceExpression(), "ID")));
						break;
					default:
						entity.Members.Add(TemplateConstructor.BuildField(field, apc.PropertyType, MemberAttributes.Private));
						property = TemplateConstructor.BuildProperty(apc.Name, apc.PropertyType, PublicMember, field, field);
						// The property named ID gets the key attribute with its own type; every
						// other plain property gets the property attribute.
						if (apc.Name == "ID")
							property.CustomAttributes.Add(new CodeAttributeDeclaration("FENLEDEX.Persister.Attributes.Key",
								new CodeAttributeArgument(new CodeTypeOfExpression(apc.PropertyType))));
						else
							property.CustomAttributes.Add(new CodeAttributeDeclaration("FENLEDEX.Persister.Attributes.Property"));
						break;
				}
				// Adds the last property built in the case: the public one for enums and
				// references, the only one otherwise.
				entity.Members.Add(property);
			}
			WriteFile(Path.Combine("Unity", "Entity", axcc.Name + ".cs"), TemplateConstructor.GenerateCode(unit), axcc.Comment);
		}

		//业务类 <类名>Manager：经 PersisterHelper.BaseManager 读写实体
		public static void CreatLogicFile(ApsxmlClassConfig axcc)
		{
			string app = axcc.AppConfig.AppName;
			string entityType = app + ".Entity." + axcc.Name;
			CodeCompileUnit unit = new CodeCompileUnit();
			CodeNamespace nspace = TemplateConstructor.BuildNamespace(app + ".Logic");
			nspace.Imports.Add(new CodeNamespaceImport("PersisterHelper"));
			unit.Namespaces.Add(nspace);
			CodeTypeDeclaration manager = TemplateConstructor.BuildClass(axcc.Name + "Manager");
			manager.BaseTypes.Add("IBaseManager");
			nspace.Types.Add(manager);

			CodeTypeReferenceExpression baseManager = new CodeTypeReferenceExpression("BaseManager");
			// One expression object is shared by GetByID and GetobjectbyID; it works in both
			// because each has a parameter named ID.
			CodeExpression load = new CodeMethodInvokeExpression(baseManager, "Load",
				new CodeTypeOfExpression(entityType), new CodeArgumentReferenceExpression("ID"));
			CodeMemberMethod method = TemplateConstructor.BuildMethod("GetByID", entityType, PublicMember);
			method.Parameters.Add(new CodeParameterDeclarationExpression("System.Guid", "ID"));
			// GetByID casts the loaded object to the entity type; GetobjectbyID returns it uncast.
			method.Statements.Add(new CodeMethodReturnStatement(new CodeCastExpression(entityType, load)));
			manager.Members.Add(method);

			method = TemplateConstructor.BuildMethod("GetobjectbyID", "System.Object", PublicMember);
			method.Parameters.Add(new CodeParameterDeclarationExpression("System.Guid", "ID"));
			method.Statements.Add(new CodeMethodReturnStatement(load));
			manager.Members.Add(method);

			method = TemplateConstructor.BuildMethod("GetALL", "System.Collections.ArrayList", PublicMember);
			// At run time the format puts the entity's assembly-qualified name into the text,
			// giving select [$type name$] from [class name].
			method.Statements.Add(new CodeMethodReturnStatement(new CodeMethodInvokeExpression(baseManager, "Find",
				new CodeMethodInvokeExpression(new CodeTypeReferenceExpression("System.String"), "Format",
					new CodePrimitiveExpression("select [${0}$] from [" + axcc.Name + "]"),
					new CodePropertyReferenceExpression(new CodeTypeOfExpression(entityType), "AssemblyQualifiedName")))));
			manager.Members.Add(method);

			method = TemplateConstructor.BuildMethod("Find", "System.Collections.ArrayList", PublicMember);
			method.Parameters.Add(new CodeParameterDeclarationExpression("System.String", "sql"));
			method.Statements.Add(new CodeMethodReturnStatement(new CodeMethodInvokeExpression(baseManager, "Find",
				new CodeArgumentReferenceExpression("sql"))));
			manager.Members.Add(method);

			//Add、Delete、Update 分别调用 BaseManager 的 Insert、Delete、Update
			string[,] writes = { { "Add", "Insert" }, { "Delete", "Delete" }, { "Update", "Update" } };
			// Each row makes one method: the generated name and the BaseManager method it calls.
			for (int i = 0; i < writes.GetLength(0); i++)
			{
				method = TemplateConstructor.BuildMethod(writes[i, 0], "System.Void", PublicMember);
				method.Parameters.Add(new CodeParameterDeclarationExpression(entityType, "o"));
				method.Statements.Add(new CodeMethodInvokeExpression(baseManager, writes[i, 1], new CodeArgumentReferenceExpression("o")));
				manager.Members.Add(method);
			}
			WriteFile(Path.Combine("Unity", "Logic", axcc.Name + "Manager.cs"), TemplateConstructor.GenerateCode(unit), axcc.Comment);
		}

		//枚举文件：每个成员带 Description(说明)
		public static void CreatEnumFile(GarmenixXmlDocManager doc)
		{
			CodeCompileUnit unit = new CodeCompileUnit();
			CodeNamespace nspace = TemplateConstructor.BuildNamespace(doc.AppConfig.AppName + ".Enums");
			unit.Namespaces.Add(nspace);
			foreach (ApsxmlEnumConfig axec in doc.GarmenixEnumConfigs.GetCollection())
			{
				CodeTypeDeclaration e = TemplateConstructor.BuildEnum(axec.Name);
				// Int32 becomes the enum's underlying type.
				e.BaseTypes.Add("System.Int32");
				AddSummary(e, axec.Name + " " + axec.Comment);
				foreach (GarmenixXmlEnumMemberConfig axemc in axec.GarmenixXmlEnumMemberConfigs.GetCollection())
				{
					CodeMemberField member = TemplateConstructor.BuildField(axemc.Name, axec.Name, MemberAttributes.Public);
					// The Value text goes into the code as written, so it must be a valid constant
					// expression.
					member.InitExpression = new CodeSnippetExpression(axemc.Value);
					member.CustomAttributes.Add(TemplateConstructor.BuildAttributeDeclaration("System.ComponentModel.Description", axemc.Comment));
					e.Members.Add(member);
				}
				nspace.Types.Add(e);
			}
			// All enums go into this one file, titled with the app comment.
			WriteFile(Path.Combine("Unity", "Enums.cs"), TemplateConstructor.GenerateCode(unit), doc.AppConfig.Comment);
		}
	}
}
