using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
namespace Obdabex.WinApp.Controls
{
 /// <summary>
 /// 选择表单：按描述值（第1列）列出数据表，选中后返回代码值（第0列）。
 /// </summary>
 public class SelectForm : System.Windows.Forms.Form
 {
  //选中的代码值，格式为",代码1,代码2"；未确认时为空
  public string idList = string.Empty;
  private ListBox list;

  public SelectForm(bool isSingle, DataTable table, string formText)
  {
   this.Text = formText;
   this.StartPosition = FormStartPosition.CenterParent;
   this.ClientSize = new Size(260, 300);

   list = new ListBox();
   list.SetBounds(10, 10, 240, 240);
   list.SelectionMode = isSingle ? SelectionMode.One : SelectionMode.MultiExtended;
   list.DataSource = table;
   list.DisplayMember = table.Columns[1].ColumnName;
   list.DoubleClick += new EventHandler(this.ClickOk);
   this.Controls.Add(list);

   Button ok = new Button();
   ok.Text = "确定";
   ok.SetBounds(90, 262, 75, 26);
   ok.Click += new EventHandler(this.ClickOk);
   this.Controls.Add(ok);
   Button cancel = new Button();
   cancel.Text = "取消";
   cancel.DialogResult = DialogResult.Cancel;
   cancel.SetBounds(175, 262, 75, 26);
   this.Controls.Add(cancel);
   this.AcceptButton = ok;
   this.CancelButton = cancel;
  }

  //确认选择：记录选中行的代码值
  private void ClickOk(object sender, EventArgs e)
  {
   idList = string.Empty;
   foreach (DataRowView row in list.SelectedItems)
   {
    idList += "," + row[0].ToString();
   }
   this.DialogResult = DialogResult.OK;
  }
 }
}
