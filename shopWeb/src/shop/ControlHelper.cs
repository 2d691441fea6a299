/*
 * Builds, fills and reads a form table of labelled inputs, each described only by a field name, a
 * type-name string and an Area string. AddControl gives each input the ID "gc_" plus the field
 * name. SetControlValue and GetControlValue later find that input by the same ID under a parent
 * control, so all three calls need matching name, type and Area. Enum and entity drop-downs find
 * their types by rewriting BaseManager's assembly-qualified name. Enums in shop.Enums and managers
 * in shop.Logic must therefore live in BaseManager's assembly.
 */
using System;
using System.Reflection;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using Com.LanviLor.WebControls;
using Com.LanviLor.WebControls.Button;
using Com.LanviLor.WebControls.Validator;
using shop.Entity;
using shop.Logic;
using shop.Enums;
using PersisterHelper;

namespace shop
{
    public class ControlHelper
    {
        /// <summary>
        /// Adds a two-cell row to tb: a 120-pixel label cell holding comment and a colon, and an
        /// input cell chosen by type. For text inputs, Area and Max go into the validator's
        /// CheckType; for drop-downs, Area names the enum or manager instead.
        /// </summary>
        public static void AddControl(Table tb, string Name, string comment, string type, string Area, string Max)
        {
            System.Web.UI.WebControls.TableRow r = new System.Web.UI.WebControls.TableRow();
            System.Web.UI.WebControls.TableCell c = new System.Web.UI.WebControls.TableCell();
            c.Text = comment + "：";
            c.Width = Unit.Pixel(120);
            r.Cells.Add(c);
            c = new System.Web.UI.WebControls.TableCell();
            System.Web.UI.Control ctl = new Control();
            ConfineValidator valid = null;
            switch (type)
            {
                case "System.Enum":
                    DropDownList dl = new DropDownList();
                    dl.ID = "gc_" + Name;
                    string typeName = typeof(BaseManager).AssemblyQualifiedName;
                    // Example: Area "SaleState" turns "PersisterHelper.BaseManager, <assembly>"
                    // into "shop.Enums.SaleState, <assembly>". If no such type exists,
                    // Type.GetType returns null and Enum.GetValues throws.
                    typeName = typeName.Replace("PersisterHelper.BaseManager", "shop.Enums." + Area);

                    foreach (object o in Enum.GetValues(Type.GetType(typeName)))//取得枚举类型名
                    {
                        // Item text is the member's description or name, and item value is its
                        // integer; the int cast needs an int-based enum.
                        dl.Items.Add(new ListItem(GetEnumDescription(o), ((int)(o)).ToString()));
                    }
                    c.Controls.Add(dl);
                    break;
                case "System.Class":
                    dl = new DropDownList();
                    dl.ID = "gc_" + Name;
                    typeName = typeof(BaseManager).AssemblyQualifiedName;
                    // Example: Area "Brand" resolves to shop.Logic.BrandManager, which Activator
                    // creates through a parameterless constructor.
                    typeName = typeName.Replace("PersisterHelper.BaseManager", "shop.Logic." + Area + "Manager");
                    IBaseManager bm = (IBaseManager)Activator.CreateInstance(Type.GetType(typeName));
                    dl.DataSource = bm.GetALL();
                    // Items from GetALL must expose Name and ID properties. GetControlValue later
                    // turns the ID string back into an entity.
                    dl.DataTextField = "Name";
                    dl.DataValueField = "ID";
                    dl.DataBind();
                    c.Controls.Add(dl);
                    break;
                case "System.String":
                    ctl = new TextBox();
                    ctl.ID = "gc_" + Name;
                    valid = new ConfineValidator();
                    valid.ControlToValidate = "gc_" + Name;
                    valid.Text = "*";
                    // CheckType becomes "String,Area,Max", for example "String,," when both are
                    // empty.
                    valid.CheckType = String.Format("String,{0},{1}", Area, Max);
                    valid.ErrorMessage = String.Format("{0}输入错误", comment);
                    c.Controls.Add(ctl);
                    // The validator must share the text box's naming container, which adding both
                    // to the same cell ensures.
                    c.Controls.Add(valid);
                    break;
                case "System.DateTime":
                    ctl = new DateTimeControl();
                    ctl.ID = "gc_" + Name;
                    c.Controls.Add(ctl);
                    break;
                case "System.Int32":
                    ctl = new TextBox();
                    ctl.ID = "gc_" + Name;
                    valid = new ConfineValidator();
                    valid.ControlToValidate = "gc_" + Name;
                    valid.Text = "*";
                    // Int32 and Int64 share the "Int" check, and Decimal and Double below share
                    // "Float".
                    valid.CheckType = String.Format("Int,{0},{1}", Area, Max);
                    valid.ErrorMessage = String.Format("{0}输入错误", comment);
                    c.Controls.Add(ctl);
                    c.Controls.Add(valid);
                    break;
                case "System.Int64":
                    ctl = new TextBox();
                    ctl.ID = "gc_" + Name;
                    valid = new ConfineValidator();
                    valid.ControlToValidate = "gc_" + Name;
                    valid.Text = "*";
                    valid.CheckType = String.Format("Int,{0},{1}", Area, Max);
                    valid.ErrorMessage = String.Format("{0}输入错误", comment);
                    c.Controls.Add(ctl);
                    c.Controls.Add(valid);
                    break;
                case "System.Decimal":
                    ctl = new TextBox();
                    ctl.ID = "gc_" + Name;
                    valid = new ConfineValidator();
                    valid.ControlToValidate = "gc_" + Name;
                    valid.Text = "*";
                    valid.CheckType = String.Format("Float,{0},{1}", Area, Max);
                    valid.ErrorMessage = String.Format("{0}输入错误", comment);
                    c.Controls.Add(ctl);
                    c.Controls.Add(valid);
                    break;
                case "System.Double":
                    ctl = new TextBox();
                    ctl.ID = "gc_" + Name;
                    valid = new ConfineValidator();
                    valid.ControlToValidate = "gc_" + Name;
                    valid.Text = "*";
                    valid.CheckType = String.Format("Float,{0},{1}", Area, Max);
                    valid.ErrorMessage = String.Format("{0}输入错误", comment);
                    c.Controls.Add(ctl);
                    c.Controls.Add(valid);
                    break;
                case "System.Boolean":
                    dl = new DropDownList();
                    dl.ID = "gc_" + Name;
                    // True must stay the first item and false the second. SetControlValue and
                    // GetControlValue go by index, not by these values.
                    dl.Items.Add(new ListItem("是", "1"));
                    dl.Items.Add(new ListItem("否", "0"));
                    c.Controls.Add(dl);
                    break;
                default:
                    // Other types, such as System.Guid, get a plain text box.
                    ctl = new TextBox();
                    ctl.ID = "gc_" + Name;
                    c.Controls.Add(ctl);
                    break;
            }

            r.Cells.Add(c);
            tb.Rows.Add(r);
        }
       
        /// <summary>
        /// Finds the public field named like the value and returns its DescriptionAttribute text,
        /// or else ToString. A value with no single named member, such as an undefined number,
        /// matches no field and comes back as ToString.
        /// </summary>
        public static string GetEnumDescription(object e)
        {
            FieldInfo[] fields = e.GetType().GetFields();
            foreach (FieldInfo field in fields)
            {
                if (field.Name != e.ToString())
                    continue;
                object[] attrs = field.GetCustomAttributes(true);
                foreach (Attribute attr in attrs)
                {
                    DescriptionAttribute desc = attr as DescriptionAttribute;
                    if (desc != null)
                        return desc.Description;
                }
                // Only one field can match the name, so the search stops here even without a
                // description.
                break;
            }
            return e.ToString();
        }

        public static void SetControlValue(System.Web.UI.Control ParentControl, string Name, object values, string type, string Area)
        {
            // A null value leaves the control at its default, such as the first drop-down item.
            if (values == null) return;
            switch (type)
            {
                case "System.Enum":
                    DropDownList drpDown = (DropDownList)ParentControl.FindControl("gc_" + Name);
                    // Unboxing a boxed enum to int works only if its underlying type is int.
                    drpDown.SelectedValue = ((int)values).ToString();
                    break;
                case "System.Class":
                    drpDown = (DropDownList)ParentControl.FindControl("gc_" + Name);
                    // The ID string must equal an item value; otherwise DropDownList throws
                    // ArgumentOutOfRangeException.
                    drpDown.SelectedValue = values.ToString();
                    break;
                case "System.DateTime":
                    DateTimeControl dtc = (DateTimeControl)ParentControl.FindControl("gc_" + Name);
                    dtc.Value = (DateTime)values;
                    break;
                case"System.Boolean":
                    DropDownList chk = (DropDownList)ParentControl.FindControl("gc_" + Name);
                    chk.SelectedIndex = ((bool)values ? 0 : 1);
                    break;
                default:
                    TextBox tb = (TextBox)ParentControl.FindControl("gc_" + Name);
                    tb.Text = values.ToString();
                    break;
            }
        }

        /// <summary>
        /// Returns a boxed value matching type, or null when no control with that ID exists under
        /// ParentControl. Casts at the call site must match: Enum gives an int, Class an entity,
        /// Boolean a bool, and unlisted types the raw text.
        /// </summary>
        public static object GetControlValue(System.Web.UI.Control ParentControl, string Name, string type, string Area)
        {
            switch (type)
            {
                case"System.Enum":
                    DropDownList drpDown = (DropDownList)ParentControl.FindControl("gc_" + Name);
                    if (drpDown == null) return null;
                    return int.Parse(drpDown.SelectedItem.Value);
                case "System.Class":
                    drpDown = (DropDownList)ParentControl.FindControl("gc_" + Name);
                    // An empty list has no selected item, and so no value.
                    if (drpDown == null || drpDown.SelectedItem == null) return null;
                    string typeName = typeof(BaseManager).AssemblyQualifiedName;
                    typeName = typeName.Replace("PersisterHelper.BaseManager", "shop.Logic." + Area + "Manager");
                    IBaseManager bm = (IBaseManager)Activator.CreateInstance(Type.GetType(typeName));
                    // A fresh manager is created on each call, resolved as in AddControl, and the
                    // entity is looked up by the selected GUID.
                    return bm.GetobjectbyID(new Guid(drpDown.SelectedItem.Value));
                case "System.Guid":
                    TextBox tb = (TextBox)ParentControl.FindControl("gc_" + Name);
                    if (tb == null) return null;
                    return new Guid(tb.Text);
                case "System.Int32":
                    tb = (TextBox)ParentControl.FindControl("gc_" + Name);
                    if (tb == null) return null;
                    // int.Parse throws a FormatException on empty or non-numeric text.
                    return int.Parse(tb.Text);
                case "System.DateTime":
                    DateTimeControl dtc = (DateTimeControl)ParentControl.FindControl("gc_" + Name);
                    if (dtc == null) return null;
                    return dtc.Value;
                case "System.Int64":
                    tb = (TextBox)ParentControl.FindControl("gc_" + Name);
                    if (tb == null) return null;
                    return long.Parse(tb.Text);
                case "System.Decimal":
                    tb = (TextBox)ParentControl.FindControl("gc_" + Name);
                    if (tb == null) return null;
                    return decimal.Parse(tb.Text);
                case "System.Double":
                    tb = (TextBox)ParentControl.FindControl("gc_" + Name);
                    if (tb == null) return null;
                    return double.Parse(tb.Text);
                case "System.Boolean":
                    DropDownList chk = (DropDownList)ParentControl.FindControl("gc_" + Name);
                    if (chk == null) return null;
                    return chk.SelectedIndex == 0;
                default:
                    tb = (TextBox)ParentControl.FindControl("gc_" + Name);
                    if (tb == null) return null;
                    // String fields use this branch and get the text unchanged, which is an empty
                    // string when nothing was typed.
                    return tb.Text;
            }
        }
           
    }
}
