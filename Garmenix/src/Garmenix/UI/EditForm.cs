/*
 * Base for the modal edit dialogs, where the layout depends on call order. A derived constructor
 * calls AddTextBox, AddComboBox and AddList in display order; each puts a label at the left and
 * its control at the current offset, then moves the offset down. AddButtons must come last,
 * because it places OK and Cancel below the rows and sizes the window from that offset. OK runs
 * the overridable Save and closes with DialogResult.OK. EditList keeps list box items and model
 * objects side by side so callers can compare them with the model.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace Garmenix.UI
{
	/// <summary>
	/// 编辑对话框：标签和输入框自上而下排列，可带有添加、删除按钮的列表，底部是确定和取消。
	/// 只有确定调用 Save 修改模型，取消什么也不改。
	/// </summary>
	public class EditForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Vertical offset for the next row: each text box or combo box row adds 28 pixels, and a
		/// list adds 86 plus 32 for its add/remove row.
		/// </summary>
		private int top = 12;
		protected Button btnOK = new Button();
		protected Button btnCancel = new Button();

		private void AddLabel(string text)
		{
			Label label = new Label();
			label.Text = text;
			label.SetBounds(12, top + 3, 85, 20);
			Controls.Add(label);
		}

		protected TextBox AddTextBox(string name, string label, string text)
		{
			AddLabel(label);
			TextBox box = new TextBox();
			box.Name = name;
			box.Text = text;
			box.SetBounds(100, top, 230, 20);
			Controls.Add(box);
			top += 28;
			return box;
		}

		protected ComboBox AddComboBox(string name, string label, string[] items, string text)
		{
			AddLabel(label);
			ComboBox box = new ComboBox();
			box.Name = name;
			box.DropDownStyle = ComboBoxStyle.DropDownList;
			box.Items.AddRange(items);
			// With DropDownList, text that is not among the items, or null, leaves nothing
			// selected, so a derived Save has to check SelectedItem.
			box.SelectedItem = text;
			box.SetBounds(100, top, 230, 20);
			Controls.Add(box);
			top += 28;
			return box;
		}

		//列表，名称为 lst<name>；txtNew<name> 中的名称由 btnAdd<name> 加入，btnRemove<name> 删除选中项
		protected EditList AddList(string name, string label)
		{
			AddLabel(label);
			EditList list = new EditList();
			list.List.Name = "lst" + name;
			list.List.SetBounds(100, top, 230, 80);
			top += 86;
			TextBox txtNew = new TextBox();
			txtNew.Name = "txtNew" + name;
			txtNew.SetBounds(100, top, 110, 20);
			Button btnAdd = new Button();
			btnAdd.Name = "btnAdd" + name;
			btnAdd.Text = "添加";
			btnAdd.SetBounds(215, top, 55, 22);
			btnAdd.Click += delegate
			{
				// Empty input adds nothing; a new name goes in with a null object, which is how
				// Added tells it apart from existing entries.
				if (txtNew.Text.Length > 0)
					list.Add(null, txtNew.Text);
				txtNew.Text = "";
			};
			Button btnRemove = new Button();
			btnRemove.Name = "btnRemove" + name;
			btnRemove.Text = "删除";
			btnRemove.SetBounds(275, top, 55, 22);
			btnRemove.Click += delegate { list.RemoveSelected(); };
			Controls.AddRange(new Control[] { list.List, txtNew, btnAdd, btnRemove });
			top += 32;
			return list;
		}

		//加上确定、取消并定下窗体大小
		protected void AddButtons(string title)
		{
			Text = title;
			btnOK.Name = "btnOK";
			btnOK.Text = "确定";
			btnOK.SetBounds(170, top + 6, 75, 24);
			btnOK.Click += delegate
			{
				// Save runs before DialogResult is set, so the model has been written by the time
				// a modal ShowDialog returns OK.
				Save();
				DialogResult = DialogResult.OK;
			};
			btnCancel.Name = "btnCancel";
			btnCancel.Text = "取消";
			btnCancel.SetBounds(255, top + 6, 75, 24);
			btnCancel.DialogResult = DialogResult.Cancel;
			Controls.Add(btnOK);
			Controls.Add(btnCancel);
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			// Worked example: after two text boxes, top is 12 + 56 = 68, so the buttons sit at 74
			// and the client area is 345 by 110.
			ClientSize = new System.Drawing.Size(345, top + 42);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
		}

		//确定时把输入写入模型
		protected virtual void Save()
		{
		}

		/// <summary>
		/// 对话框中的列表：Objects 与 List.Items 一一对应，已有的模型对象显示其名称，新添加的名称对应 null。
		/// </summary>
		public class EditList
		{
			public ListBox List = new ListBox();
			public ArrayList Objects = new ArrayList();

			public void Add(object o, string name)
			{
				Objects.Add(o);
				List.Items.Add(name);
			}

			public void RemoveSelected()
			{
				int i = List.SelectedIndex;
				// SelectedIndex is -1 when nothing is selected; removing at the same index in both
				// collections keeps them aligned.
				if (i < 0)
					return;
				Objects.RemoveAt(i);
				List.Items.RemoveAt(i);
			}

			//current 中已从列表删除的对象
			public ArrayList Removed(ICollection current)
			{
				ArrayList removed = new ArrayList();
				foreach (object o in current)
					if (!Objects.Contains(o))
						removed.Add(o);
				return removed;
			}

			//新添加的名称
			public ArrayList Added()
			{
				ArrayList added = new ArrayList();
				for (int i = 0; i < Objects.Count; i++)
					if (Objects[i] == null)
						added.Add(List.Items[i]);
				return added;
			}
		}
	}
}
