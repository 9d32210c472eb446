using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Obdabex.WinApp.Common;
using Xunit;

public class AgMathTests
{
    const string CpuId = "BFEBFBFF000906EA";

    [Fact]
    public void Rounding_HalvesGoUp()
    {
        Assert.Equal(3, AgMath.ToInt32(2.5f));
        Assert.Equal(4, AgMath.ToInt32(3.5f));
        Assert.Equal(2, AgMath.ToInt32(2.4f));
        Assert.Equal(3, AgMath.ToInt32(2.6f));
        Assert.Equal(2.35m, AgMath.Round(2.345m, 2));
        Assert.Equal(2.35, AgMath.Round(2.345, 2));
        Assert.Equal(1.01, AgMath.Round(1.005f, 2));
        Assert.Equal(3.0, AgMath.Round(2.5));
    }

    [Fact]
    public void MachineCode_IsFourGroupsOfDigitsAndCapitals()
    {
        string code = AgMath.ToString(CpuId, false);
        Assert.Matches("^[0-9A-Z]{4}-[0-9A-Z]{4}-[0-9A-Z]{4}-[0-9A-Z]{4}$", code);
        Assert.Equal(code, AgMath.ToString(CpuId, false));
        Assert.NotEqual(code, AgMath.ToString("AFEBFBFF000906EA", false));
        //短于16位的ID补足后同样成码
        Assert.Matches("^[0-9A-Z]{4}(-[0-9A-Z]{4}){3}$", AgMath.ToString("", false));
    }

    [Theory]
    [InlineData("ABCD-1234-EFGH")]
    [InlineData("ABCD-1234-EFGH-123")]
    public void MalformedCode_GivesEmpty(string code)
    {
        Assert.Equal(string.Empty, AgMath.ToString(code, true));
    }

    //在 StartupPath 下建立 <programName>.exe（安装时间为现在），结束后删除它与注册文件
    static void WithProgram(Action<string> test)
    {
        string name = "ObdabexTest" + Guid.NewGuid().ToString("N");
        string exe = Path.Combine(Application.StartupPath, name + ".exe");
        File.WriteAllText(exe, "");
        try { test(name); }
        finally
        {
            File.Delete(exe);
            File.Delete(Path.Combine(Application.StartupPath, name + ".AgReg"));
        }
    }

    //RegForm 出现时记录其机器码与试用状态，然后点“试用”
    static List<string> CancelRegForm()
    {
        List<string> seen = new List<string>();
        Dialogs.Steps(f =>
        {
            seen.Add(f.GetType().Name);
            seen.Add(f.Controls["txtMachineCode"].Text);
            foreach (Control c in f.Controls) if (c.Text.StartsWith("试用期")) seen.Add(c.Text);
            ((Button)f.CancelButton).PerformClick();
        });
        return seen;
    }

    [Fact]
    public void IsRegedByFile_WithoutFile_ShowsRegFormAndRunsOnTrial()
    {
        WithProgram(name =>
        {
            List<string> seen = CancelRegForm();
            Assert.True(AgMath.IsReged(name, CpuId, "", "测试软件"));
            Assert.Equal(new[] { "RegForm", AgMath.ToString(CpuId, false), "试用期剩余15天" }, seen);
        });
    }

    [Fact]
    public void IsRegedByFile_WrongCodeSaved_ShowsRegFormAndCancelFails()
    {
        WithProgram(name =>
        {
            AgMath.InsertReg("WRONG-CODE", name);
            Assert.Equal("WRONG-CODE", File.ReadAllText(Path.Combine(Application.StartupPath, name + ".AgReg")));
            List<string> seen = CancelRegForm();
            Assert.False(AgMath.IsReged(name, CpuId, "", "测试软件"));
            Assert.Equal("RegForm", seen[0]);
        });
    }

    [Fact]
    public void IsRegedByCode_WrongCode_ShowsRegFormAndCancelFails()
    {
        WithProgram(name =>
        {
            bool succeeded = false;
            List<string> seen = CancelRegForm();
            Assert.False(AgMath.IsReged(name, "WRONG-CODE", CpuId, "", "测试软件", delegate { succeeded = true; }));
            Assert.Equal("RegForm", seen[0]);
            Assert.False(succeeded);
        });
    }

    [Fact]
    public void RegForm_EmptyOrWrongCode_ShowsErrorAndStaysOpen()
    {
        WithProgram(name =>
        {
            List<string> seen = new List<string>();
            Action<Form> register = f =>
            {
                seen.Add(f.GetType().Name);
                ((Button)f.AcceptButton).PerformClick();
            };
            Action<Form> readBox = f => { seen.Add(Dialogs.Message(f)); f.Close(); };
            using (RegForm form = new RegForm(name, 3, CpuId, "", "测试软件"))
            {
                Dialogs.Steps(register, readBox,
                    f => { f.Controls["txtRegCode"].Text = "abcd-efgh-ijkl-mnop"; register(f); }, readBox,
                    f => ((Button)f.CancelButton).PerformClick());
                Assert.Equal(DialogResult.Cancel, form.ShowDialog());
            }
            Assert.Equal(new[] { "RegForm", "错误:注册码错误，请重新输入！", "RegForm", "错误:注册码错误，请重新输入！" }, seen);
            Assert.False(File.Exists(Path.Combine(Application.StartupPath, name + ".AgReg")));
        });
    }
}
