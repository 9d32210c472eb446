using System;
using System.Reflection;
using System.Windows.Forms;

//WinForms 测试逐个运行
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// 处理被测代码弹出的模态窗口：每出现一个新的模态窗口，执行下一步操作。
/// </summary>
static class Dialogs
{
    //上一个测试未用完的步骤不能带到下一个测试
    static Timer pending;

    public static void Steps(params Action<Form>[] steps)
    {
        int next = 0;
        Form last = null;
        if (pending != null) pending.Dispose();
        Timer timer = pending = new Timer();
        timer.Interval = 50;
        timer.Tick += delegate
        {
            if (Application.OpenForms.Count == 0) return;
            Form top = Application.OpenForms[Application.OpenForms.Count - 1];
            if (top == last || !top.Modal || !top.Visible) return;
            last = top;
            if (next == steps.Length - 1) timer.Dispose();
            top.BeginInvoke(steps[next++], top);
        };
        timer.Start();
    }

    //Mono 的消息框（MessageBoxForm）：标题与内容
    public static string Message(Form box)
    {
        return box.Text + ":" + box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
    }
}
