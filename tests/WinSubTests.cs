using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Obdabex.WinApp.Common;
using Xunit;

public class WinSubTests
{
    //下一个消息框出现时记下标题与内容并关闭它
    static void ReadBox(List<string> seen)
    {
        Dialogs.Steps(f => { seen.Add(Dialogs.Message(f)); f.Close(); });
    }

    [Fact]
    public void MessageBoxes_ShowTextAndTitle()
    {
        List<string> seen = new List<string>();
        ReadBox(seen);
        Ag_WinSub.ShowError("出错了");
        ReadBox(seen);
        Ag_WinSub.ShowSystemError("系统出错");
        ReadBox(seen);
        Ag_WinSub.ShowInfo("完成");
        Assert.Equal(new[] { "错误:出错了", "错误:系统出错", "信息:完成" }, seen);
    }

    //调用程序交给库的设置读写处理
    static List<string> saved = new List<string>();
    static string Load(Ag_WinSub.RegEventArgs e) { return e.Name + "=" + e.DefaultValue; }
    static void Save(Ag_WinSub.RegEventArgs e) { saved.Add(e.Name + "=" + e.DefaultValue); }

    static void WithSettings(Action test)
    {
        saved.Clear();
        Ag_WinSub.LoadAppReg += Load;
        Ag_WinSub.SaveAppReg += Save;
        try { test(); }
        finally
        {
            Ag_WinSub.LoadAppReg -= Load;
            Ag_WinSub.SaveAppReg -= Save;
        }
    }

    [Fact]
    public void AppSettings_GoThroughHandlers()
    {
        WithSettings(() =>
        {
            Assert.Equal("a=1", Ag_WinSub.GetAppReg("a", "1"));
            Assert.Equal("b=7", Ag_WinSub.GetAppReg("b", (object)7));
            Ag_WinSub.SetAppReg("c", "x");
            Ag_WinSub.SetAppReg("d", (object)8);
            Assert.Equal(new[] { "c=x", "d=8" }, saved);
        });
    }

    static Form Show(params Control[] controls)
    {
        Form form = Build(controls);
        form.Show();
        Application.DoEvents();
        return form;
    }

    static Form Build(params Control[] controls)
    {
        Form form = new Form();
        for (int i = 0; i < controls.Length; i++)
        {
            controls[i].SetBounds(10, 10 + 30 * i, 150, 25);
            form.Controls.Add(controls[i]);
        }
        return form;
    }

    [Fact]
    public void NumericTextBox_SavesValidNumber_RefusesOthers()
    {
        TextBox rate = new TextBox();
        rate.Tag = "Rate";
        using (Show(rate))
        {
            WithSettings(() =>
            {
                rate.Text = " 3.5 ";
                Ag_WinSub.TextBox_Leave_Numeric_SetAppReg(rate, EventArgs.Empty);
                rate.Text = "abc";
                List<string> seen = new List<string>();
                ReadBox(seen);
                Ag_WinSub.TextBox_Leave_Numeric_SetAppReg(rate, EventArgs.Empty);
                Assert.Equal(3, rate.SelectionLength);
                rate.Text = "1.5";
                ReadBox(seen);
                Ag_WinSub.TextBox_Leave_Int(rate, EventArgs.Empty);
                Assert.Equal(new[] { "Rate=3.5" }, saved);
                Assert.Equal(new[] { "错误:输入错误！请输入数字！", "错误:输入错误！请输入数字！" }, seen);
            });
        }
    }

    [Fact]
    public void TextBoxKeys_EnterMovesOn_EnteringSelectsAll()
    {
        TextBox first = new TextBox(), second = new TextBox();
        second.Text = "12.5";
        //SendKeys 的 Tab 只在模态消息循环中移动焦点
        using (Form form = Build(first, second))
        {
            bool moved = false;
            Dialogs.Steps(f =>
            {
                first.Focus();
                Ag_WinSub.TextBox_KeyDown(first, new KeyEventArgs(Keys.Return));
                Timer later = new Timer();
                later.Interval = 500;
                later.Tick += delegate { later.Dispose(); moved = second.Focused; f.Close(); };
                later.Start();
            });
            form.ShowDialog();
            Assert.True(moved);
            Ag_WinSub.TextBox_Enter(second, EventArgs.Empty);
            Assert.Equal(4, second.SelectionLength);
        }
    }

    [Fact]
    public void ComboBox_SelectAllRow_AndLookupOnLeave()
    {
        DataTable fruits = new DataTable();
        fruits.Columns.Add("id", typeof(int));
        fruits.Columns.Add("name", typeof(string));
        fruits.Rows.Add(1, "Apple");
        fruits.Rows.Add(2, "Banana");
        ComboBox combo = new ComboBox();
        using (Show(combo))
        {
            Ag_WinSub.ComboBoxSetting(combo, fruits, true);
            Assert.Equal("id", combo.ValueMember);
            Assert.Equal("name", combo.DisplayMember);
            Assert.Equal(255, fruits.Rows[0]["id"]);
            Assert.Equal("选择所有", fruits.Rows[0]["name"]);
            combo.Text = " banana ";
            Ag_WinSub.ComboBox_leave(combo, EventArgs.Empty);
            Assert.Equal(2, combo.SelectedValue);
            combo.Text = "1";
            Ag_WinSub.ComboBox_leave(combo, EventArgs.Empty);
            Assert.Equal(1, combo.SelectedValue);
            combo.Text = "Pear";
            Ag_WinSub.ComboBox_leave(combo, EventArgs.Empty);
            Assert.Equal("", combo.Text);
        }
    }
}
