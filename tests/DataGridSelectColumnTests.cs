using System;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using Obdabex.WinApp.Controls;
using Xunit;

public class DataGridSelectColumnTests
{
    //单元格中按键
    static void KeyDown(TextBox box, Keys keys)
    {
        typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(box, new object[] { new KeyEventArgs(keys) });
    }

    [Fact]
    public void Column_ShowsDescription_StoresPickedOrTypedCode_DeleteClears()
    {
        DataTable kinds = new DataTable();
        kinds.Columns.Add("id", typeof(int));
        kinds.Columns.Add("name", typeof(string));
        kinds.Rows.Add(1, "苹果");
        kinds.Rows.Add(2, "香蕉");
        kinds.Rows.Add(3, "橙子");
        DataTable goods = new DataTable("goods");
        goods.Columns.Add("kind", typeof(int));
        goods.Rows.Add(1);

        DataGridSelectColumn column = new DataGridSelectColumn();
        column.MappingName = "kind";
        column.HeaderText = "种类";
        column.DataTable = kinds;
        DataGridTableStyle style = new DataGridTableStyle();
        style.MappingName = "goods";
        style.GridColumnStyles.Add(column);
        DataGrid grid = new DataGrid();
        grid.Dock = DockStyle.Fill;
        grid.TableStyles.Add(style);
        grid.DataSource = goods;
        using (Form form = new Form())
        {
            form.Controls.Add(grid);
            form.Show();
            Application.DoEvents();
            Assert.Equal("苹果", grid[0, 0]);

            //“.”按钮打开选择表单，选中第二行
            string title = null;
            grid.CurrentCell = new DataGridCell(0, 0);
            Dialogs.Steps(f =>
            {
                title = f.Text;
                ((ListBox)f.Controls[0]).SelectedIndex = 1;
                ((Button)f.AcceptButton).PerformClick();
            });
            column.SelectButton.PerformClick();
            Assert.Equal("选择种类", title);
            Assert.Equal(2, goods.Rows[0]["kind"]);

            //Alt+F1 同样打开选择表单，取消则不变
            bool cancelled = false;
            Dialogs.Steps(f => { cancelled = true; ((Button)f.CancelButton).PerformClick(); });
            KeyDown(column.TextBox, Keys.F1 | Keys.Alt);
            Assert.True(cancelled);
            Assert.Equal(2, goods.Rows[0]["kind"]);

            //输入描述值保存代码值
            grid.CurrentCell = new DataGridCell(0, 0);
            column.TextBox.Text = "橙子";
            grid.EndEdit(column, 0, false);
            Assert.Equal(3, goods.Rows[0]["kind"]);

            //Delete 键清空
            grid.CurrentCell = new DataGridCell(0, 0);
            KeyDown(column.TextBox, Keys.Delete);
            Assert.Equal(DBNull.Value, goods.Rows[0]["kind"]);
        }
    }
}
