using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Obdabex.WinApp.Common;
using Obdabex.WinApp.Controls;
namespace Obdabex.WinApp.Example
{
    /// <summary>
    /// 示例程序：像调用程序一样使用本库。
    /// </summary>
    static class Program
    {
        const string ProductName = "Obdabex.WinApp 示例";
        //设置保存在注册表 HKEY_CURRENT_USER\Software\Obdabex.WinApp.Example
        const string KeyName = @"Software\Obdabex.WinApp.Example";

        [STAThread]
        static void Main()
        {
            Ag_WinSub.LoadAppReg += LoadSetting;
            Ag_WinSub.SaveAppReg += SaveSetting;
            string cpuId;
            Security.HaveRight(out cpuId);
            string programName = Path.GetFileNameWithoutExtension(Application.ExecutablePath);
            //试用期已过时 IsReged 已调用 Application.Exit()，下面的 Run 立即返回
            bool registered = AgMath.IsReged(programName, Ag_WinSub.GetAppReg(Security.REG_LicenceNO, ""), cpuId, "", ProductName,
                delegate(object sender, EventArgs e) { Ag_WinSub.SetAppReg(Security.REG_LicenceNO, sender); });
            Application.Run(CreateMainForm(registered));
        }

        static string LoadSetting(Ag_WinSub.RegEventArgs e)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KeyName))
            {
                object value = key == null ? null : key.GetValue(e.Name);
                return value == null ? e.DefaultValue : value.ToString();
            }
        }

        static void SaveSetting(Ag_WinSub.RegEventArgs e)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyName))
            {
                key.SetValue(e.Name, e.DefaultValue);
            }
        }

        static DataTable CreateKinds()
        {
            DataTable kinds = new DataTable("kinds");
            kinds.Columns.Add("id", typeof(int));
            kinds.Columns.Add("name", typeof(string));
            kinds.Rows.Add(1, "苹果");
            kinds.Rows.Add(2, "香蕉");
            kinds.Rows.Add(3, "橙子");
            return kinds;
        }

        static Form CreateMainForm(bool registered)
        {
            Form form = new Form();
            form.Text = ProductName + (registered ? "" : "（未注册）");
            form.ClientSize = new Size(420, 330);

            //DataGrid：种类列保存代码、显示描述，“.”按钮或 Alt+F1 打开选择表单
            DataTable goods = new DataTable("goods");
            goods.Columns.Add("kind", typeof(int));
            goods.Columns.Add("note", typeof(string));
            goods.Rows.Add(1, "早上进货");
            goods.Rows.Add(3, "");
            DataGridSelectColumn kindColumn = new DataGridSelectColumn();
            kindColumn.MappingName = "kind";
            kindColumn.HeaderText = "种类";
            kindColumn.Width = 150;
            kindColumn.DataTable = CreateKinds();
            DataGridTextBoxColumn noteColumn = new DataGridTextBoxColumn();
            noteColumn.MappingName = "note";
            noteColumn.HeaderText = "备注";
            noteColumn.Width = 180;
            DataGridTableStyle style = new DataGridTableStyle();
            style.MappingName = "goods";
            style.GridColumnStyles.Add(kindColumn);
            style.GridColumnStyles.Add(noteColumn);
            DataGrid grid = new DataGrid();
            grid.SetBounds(10, 10, 400, 170);
            grid.TableStyles.Add(style);
            grid.DataSource = goods;
            form.Controls.Add(grid);

            AddLabel(form, "种类:", 195);
            ComboBox combo = new ComboBox();
            combo.SetBounds(100, 192, 150, 21);
            form.Controls.Add(combo);
            Ag_WinSub.ComboBoxSetting(combo, CreateKinds(), true);

            //TextBox：Tag 为设置名称，离开时保存合法的数字
            AddLabel(form, "单价:", 230);
            TextBox price = new TextBox();
            price.Tag = "Price";
            price.Text = Ag_WinSub.GetAppReg("Price", "0");
            price.SetBounds(100, 227, 150, 21);
            price.Leave += new EventHandler(Ag_WinSub.TextBox_Leave_Numeric_SetAppReg);
            price.KeyDown += new KeyEventHandler(Ag_WinSub.TextBox_KeyDown);
            price.Enter += new EventHandler(Ag_WinSub.TextBox_Enter);
            form.Controls.Add(price);
            AddLabel(form, "备注:", 265);
            TextBox note = new TextBox();
            note.SetBounds(100, 262, 300, 21);
            form.Controls.Add(note);
            return form;
        }

        static void AddLabel(Form form, string text, int top)
        {
            Label label = new Label();
            label.Text = text;
            label.SetBounds(10, top, 85, 20);
            form.Controls.Add(label);
        }
    }
}
