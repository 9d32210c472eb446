/*
 * Collects shared WinForms helpers: message boxes, a settings store reached only through static
 * events, input validation handlers for text boxes, Enter-as-Tab navigation, and ComboBox binding
 * to a DataTable. GetAppReg and SetAppReg store nothing themselves. They wrap the name and value
 * in RegEventArgs and call the handlers attached to LoadAppReg or SaveAppReg, which live in static
 * fields shared by the whole process. The handler methods cast sender to TextBox or ComboBox. They
 * are wired either by the caller or by ComboBoxSetting, whose overloads all lead to one method
 * that binds the data and attaches key, enter, leave and text-change handlers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
namespace Obdabex.WinApp.Common
{
    public class Ag_WinSub
    {

        public class RegEventArgs : EventArgs
        {
            public RegEventArgs(string Name,string DefaultValue)
            {
                _name = Name;
                _defaultValue = DefaultValue;
            }
            private string _name;
            private string _defaultValue;
            public string Name
            {
                get { return _name; }
                set { _name = value; }
            }

            public string DefaultValue
            {
                get { return _defaultValue; }
                set { _defaultValue = value; }
            }
        }
        public delegate string LoadAppRegEventHandler(RegEventArgs e);
        /// <summary>
        /// Static backing field for LoadAppReg; while it is null, GetAppReg falls back to the
        /// supplied default.
        /// </summary>
        private static LoadAppRegEventHandler LoadAppRegEvent;
        public delegate void SaveAppRegEventHandler(RegEventArgs e);
        private static SaveAppRegEventHandler SaveAppRegEvent;
        /// <summary>
        /// Display text of the row placed first when ComboBoxSetting is asked for a select-all
        /// entry; a change affects only later calls.
        /// </summary>
        static private string _str_SelectAll = "选择所有";
        public static string Str_SelectAll
        {
            get { return Ag_WinSub._str_SelectAll; }
            set { Ag_WinSub._str_SelectAll = value; }
        }


        /// <summary>
        /// 以黄色叹号显示错误信息
        /// </summary>
        /// <param name="strError">错误信息</param>
        public static void ShowError(string strError)
        {
            MessageBox.Show(strError, "错误", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
        /// <summary>
        /// 以红色错误图标显示系统错误信息
        /// </summary>
        /// <param name="strError"></param>
        public static void ShowSystemError(string strError)
        {
            MessageBox.Show(strError, "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
        /// <summary>
        /// 以蓝色i显示信息
        /// </summary>
        /// <param name="strInfo"></param>
        public static void ShowInfo(string strInfo)
        {
            MessageBox.Show(strInfo, "信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }
        public static string GetAppReg(string name, string strDefault)
        {
            RegEventArgs e = new RegEventArgs(name, strDefault);
            string value = strDefault;
            if (LoadAppRegEvent != null)
            {
                // With several handlers attached, the delegate call returns only the last
                // handler's result, and that result replaces the default even when it is null.
                value = LoadAppRegEvent(e);
            }
            return value;
        }
        public static object GetAppReg(string name, object oDefault)
        {
            // oDefault.ToString() runs before the lookup, so a null default throws
            // NullReferenceException, and the result is always a string even though the return
            // type is object.
            return GetAppReg(name, oDefault.ToString());
        }
        /// <summary>
        /// 保存自定义值到注册表指定项目
        /// </summary>
        /// <param name="name">子项目名称</param>
        /// <param name="strValue">保存的值</param>
        public static void SetAppReg(string name, string strValue)
        {
            // The value travels in the DefaultValue property of RegEventArgs; without a SaveAppReg
            // handler it is dropped without notice.
            RegEventArgs e = new RegEventArgs(name, strValue);
            if (SaveAppRegEvent != null)
            {
                SaveAppRegEvent(e);
            }
        }
        public static void SetAppReg(string name, object oValue)
        {
            SetAppReg(name, oValue.ToString());
        }


        public static event SaveAppRegEventHandler SaveAppReg
        {
            // The custom accessors keep the multicast list in the private static field, so
            // GetAppReg and SetAppReg can invoke it directly.
            add { SaveAppRegEvent = (SaveAppRegEventHandler)System.Delegate.Combine(SaveAppRegEvent, value); }
            remove { SaveAppRegEvent = (SaveAppRegEventHandler)System.Delegate.Remove(SaveAppRegEvent, value); }

        }

        public static event LoadAppRegEventHandler LoadAppReg
        {
            add { LoadAppRegEvent = (LoadAppRegEventHandler)System.Delegate.Combine(LoadAppRegEvent, value); }
            remove { LoadAppRegEvent = (LoadAppRegEventHandler)System.Delegate.Remove(LoadAppRegEvent, value); }
        }

        /// <summary>
        /// Parses the current text as Single using the current culture. Any parse exception,
        /// including one for empty text, shows an error, refocuses the box and selects its text.
        /// </summary>
        public static void TextBox_Changed_Numeric(object sender, EventArgs e)
        {
            TextBox o = (TextBox)sender;
            bool isError = false;
            try
            {
                System.Single.Parse(o.Text);

            }
            catch
            {
                isError = true;

            }
            if (isError)
            {
                Ag_WinSub.ShowError("输入错误！请输入数字！");
                o.Focus();
                o.SelectAll();
            }
        }
        /// <summary>
        /// The TextBox's Tag must hold the setting name. The saved value is the float's own
        /// ToString, so input "1.50" is stored as "1.5". A parse failure and a missing Tag both
        /// land in the same catch and show the numeric input error.
        /// </summary>
        public static void TextBox_Leave_Numeric_SetAppReg(object sender, EventArgs e)
        {
            float fValue = 0;
            TextBox o = (TextBox)sender;
            try
            {
                fValue = System.Single.Parse(o.Text.Trim());
                Ag_WinSub.SetAppReg(o.Tag.ToString().Trim(), fValue.ToString());
            }
            catch
            {
                Ag_WinSub.ShowError("输入错误！请输入数字！");
                o.Focus();
                o.SelectAll();
            }
        }
        /// <summary>
        /// Only checks that the trimmed text parses as Int32; nothing is stored, and on success the
        /// text is left as typed.
        /// </summary>
        public static void TextBox_Leave_Int(object sender, EventArgs e)
        {
            TextBox o = (TextBox)sender;
            try
            {
                System.Int32.Parse(o.Text.Trim());

            }
            catch
            {
                Ag_WinSub.ShowError("输入错误！请输入数字！");
                o.Focus();
                o.SelectAll();
            }
        }
        #region 可使用回车键代替"Tab"
        public static void TextBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case System.Windows.Forms.Keys.Return:
                    // SendKeys.Send injects the keystroke into the active window, so Return and
                    // PageDown move focus forward like Tab, and PageUp sends Shift+Tab to move
                    // back.
                    SendKeys.Send("{tab}");
                    break;
                case System.Windows.Forms.Keys.PageUp:
                    SendKeys.Send("+{tab}");
                    break;
                case System.Windows.Forms.Keys.PageDown:
                    SendKeys.Send("{tab}");
                    break;
                default:
                    break;
            }

        }
        #endregion
        #region ComboBox_Enter
        //选中ComboBox/TextBox文本
        public static void TextBox_Enter(object sender, EventArgs e)
        {
            // Matching on the exact runtime type name means subclasses of TextBox or ComboBox fall
            // through to default, and nothing is selected for them.
            switch (sender.GetType().ToString())
            {
                case "System.Windows.Forms.TextBox":
                    TextBox txt = (TextBox)sender;
                    txt.Focus();
                    txt.SelectAll();
                    break;
                case "System.Windows.Forms.ComboBox":
                    ComboBox cmb = (ComboBox)sender;
                    cmb.Focus();
                    cmb.SelectAll();
                    break;
                default:
                    break;
            }


        }
        
        /// <summary>
        /// Every item must be a DataRowView, as in a ComboBox bound to a DataTable, or the cast
        /// throws. The trimmed text is compared case-insensitively, first with each row's display
        /// column and then with its value column; typing "abc" selects a row whose display text is
        /// "ABC ". With no match the text is cleared.
        /// </summary>
        public static void ComboBox_leave(object sender, EventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            string strValue = cb.Text.Trim();
            for (int i = 0; i < cb.Items.Count; i++)
            {
                System.Data.DataRowView dv = (System.Data.DataRowView)cb.Items[i];
                System.Data.DataRow dr = dv.Row;
                if (strValue.ToLower() == dr[cb.DisplayMember].ToString().Trim().ToLower())
                {
                    cb.SelectedIndex = i;
                    return;
                }
            }
            for (int i = 0; i < cb.Items.Count; i++)
            {
                System.Data.DataRowView dv = (System.Data.DataRowView)cb.Items[i];
                System.Data.DataRow dr = dv.Row;
                if (strValue.ToLower() == dr[cb.ValueMember].ToString().Trim().ToLower())
                {
                    cb.SelectedIndex = i;
                    return;
                }
            }
            cb.Text = "";


        }
        /// <summary>
        /// Shows the control, looks up the text with FindString and writes the control's name to
        /// the console; the selection is not changed here.
        /// </summary>
        public static void ComboBox_TextChange(object sender, EventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            string strValue = cb.Text.Trim();
            cb.Show();
            cb.FindString(strValue);
            System.Console.WriteLine(cb.Name);
        }
        #endregion

        #region ComboBox独立设置
        /// <summary>
        /// If either member name is empty, column 0 becomes the value column and column 1 the
        /// display column, so the table needs at least two columns. The style is DropDown and no
        /// select-all row is added.
        /// </summary>
        public static void ComboBoxSetting(ComboBox comboBox, System.Data.DataTable DataSource)
        {
            if (comboBox.ValueMember == string.Empty || comboBox.DisplayMember == string.Empty)
            {
                comboBox.ValueMember = DataSource.Columns[0].ColumnName;
                comboBox.DisplayMember = DataSource.Columns[1].ColumnName;
            }
            ComboBoxSetting(comboBox, DataSource, comboBox.ValueMember, comboBox.DisplayMember, false, ComboBoxStyle.DropDown);


        }
        /// <summary>
        /// Applies the same member-name defaulting, with the select-all row optional.
        /// </summary>
        public static void ComboBoxSetting(ComboBox comboBox, System.Data.DataTable DataSource, bool haveSelectAll)
        {
            if (comboBox.ValueMember == string.Empty || comboBox.DisplayMember == string.Empty)
            {
                comboBox.ValueMember = DataSource.Columns[0].ColumnName;
                comboBox.DisplayMember = DataSource.Columns[1].ColumnName;


            }
            ComboBoxSetting(comboBox, DataSource, comboBox.ValueMember, comboBox.DisplayMember, haveSelectAll, ComboBoxStyle.DropDown);



        }
        /// <summary>
        /// Fixes the style to DropDown and passes everything else on to the full overload.
        /// </summary>
        public static void ComboBoxSetting(ComboBox comboBox, System.Data.DataTable DataSource, string valueMember, string displayMember)
        {
            ComboBoxSetting(comboBox, DataSource, valueMember, displayMember, false, ComboBoxStyle.DropDown);


        }
        public static void ComboBoxSetting(ComboBox comboBox, System.Data.DataTable DataSource, string valueMember, string displayMember, bool haveSelectAll)
        {
            ComboBoxSetting(comboBox, DataSource, valueMember, displayMember, haveSelectAll, ComboBoxStyle.DropDown);
        }
        /// <summary>
        /// Every overload ends here. Each call inserts another select-all row if one is requested
        /// and attaches the event handlers again, so a second call on the same ComboBox duplicates
        /// both.
        /// </summary>
        public static void ComboBoxSetting(ComboBox comboBox, System.Data.DataTable DataSource, string valueMember, string displayMember, bool haveSelectAll, ComboBoxStyle style)
        {
            if (haveSelectAll)
            {
                // The select-all row is inserted at index 0 of the caller's own DataTable, so the
                // table itself changes, and its value column must accept the byte 255 stored in
                // it.
                System.Data.DataRow dr = DataSource.NewRow();
                dr[valueMember] = (byte)255;
                dr[displayMember] = Str_SelectAll;
                DataSource.Rows.InsertAt(dr, 0);

            }
            comboBox.DropDownStyle = style;
            comboBox.DataSource = DataSource;
            comboBox.ValueMember = valueMember;
            comboBox.DisplayMember = displayMember;

            comboBox.KeyDown += new KeyEventHandler(Ag_WinSub.TextBox_KeyDown);//回车键代替tab 
            //如果是模糊查询模式.否则有错
            if (style == ComboBoxStyle.DropDown)
            {

                // Text-change, enter and leave handlers are attached only for DropDown style,
                // where free text can be typed and ComboBox_leave then matches it against the
                // rows.
                comboBox.TextChanged += new EventHandler(Ag_WinSub.ComboBox_TextChange);
                comboBox.Enter += new EventHandler(Ag_WinSub.TextBox_Enter);
                comboBox.Leave += new EventHandler(Ag_WinSub.ComboBox_leave);
            }
        }
        #endregion


    }


}
