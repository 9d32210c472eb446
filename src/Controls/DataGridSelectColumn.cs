/*
 * Extends DataGridTextBoxColumn so that a cell stores a code but shows a description, taken from
 * the assigned DataTable with codes in column 0 and descriptions in column 1. Edit records the
 * current row and source, places a small select button over the right end of the cell's TextBox
 * and listens to grid scrolling. Typing, the button or Alt+F1, and Delete then change the value
 * through the overridden SetColumnValueAtRow. Commit or leaving the button writes the pending
 * value and removes the scroll listener. SelectButton.Tag carries the pending value as its second
 * comma-separated field.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
namespace Obdabex.WinApp.Controls{
 /// <summary>
 /// 带选择按钮的DataGrid列，显示描述值并保存代码值。
 /// </summary>
 public class DataGridSelectColumn : System.Windows.Forms.DataGridTextBoxColumn
 {
  #region 用于触发编辑文本变化事件
  //用于触发编辑文本变化事件
  private EventHandler CellTextChanged;
  public event EventHandler Text_Changed
  {
   add
   {
    CellTextChanged = (EventHandler) System.Delegate.Combine (CellTextChanged, value); 
   }
   remove
   {
    CellTextChanged = (EventHandler) System.Delegate.Remove (CellTextChanged, value);
   }
  }
  #endregion

  //选择界面中的标题
  private string formText = string.Empty;
  //选择数据按钮
  public System.Windows.Forms.Button SelectButton;

  private CurrencyManager _source;
  //选定的行
  private int _rowNum;
  //是否正在编辑
  private bool _isEditing;
  public static int _RowCount ;
  //数据表
  private System.Data.DataTable table;

  #region 构造函数以及共有属性

  public DataGridSelectColumn()
  {
   _source = null;
   _isEditing = false;
   _RowCount = -1;

   //在单元格的TextBox的右侧放置一个选择按钮
  
		

   SelectButton = new System.Windows.Forms.Button();
   SelectButton.BackColor=System.Drawing.Color.Gray;
   SelectButton.Text = ".";			

   SelectButton.Leave +=new EventHandler(this.LeaveSelectButton);
   SelectButton.Click += new EventHandler(this.ClickSelectButton);

   //当数据变化以后触发事件
   TextBox.TextChanged += new EventHandler(this.StartEditing);
   TextBox.KeyDown  +=new KeyEventHandler(this.TextBox_KeyDown);
   TextBox.KeyDown  +=new KeyEventHandler(this.SetNullValue);
  }
 
  //设置相关联的数据表
  public System.Data.DataTable DataTable
  {
   set
   {
    table = value;
   }
   get
   {
    return table;
   }
  }

  //设置选择界面中的标题
  public string SelectFormText
  {
   set
   {
    formText = value;
   }
  }
  #endregion

  #region 私有事件响应

  private void ReadOnlyChanged_(object sender, EventArgs e)
  {
   
  }

  //Alt+F1触发选择按钮
  private void TextBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
  {
   if (e.Alt)
   {
    if (e.KeyCode==System.Windows.Forms.Keys.F1)
    {
     ClickSelectButton(sender,new EventArgs());
    }
   }
  }
  private void StartEditing(object sender, EventArgs e)
  {
   //若数据发生变化
   _isEditing = true;
   // Storing "," plus the typed text makes that text the second comma-separated field, which
   // LeaveSelectButton and Commit read back.
   SelectButton.Tag=","+TextBox.Text.Trim();
   base.ColumnStartedEditing((Control)sender);
   if (TextBox.Text == null) 
    TextBox.Text = string.Empty; 	
   try
   {
    // With no subscriber, raising Text_Changed throws NullReferenceException, which the filter
    // swallows only in that case; the text itself is passed as sender.
    CellTextChanged(TextBox.Text, new EventArgs());
   }
   catch(NullReferenceException) when (CellTextChanged == null)
   {
    //未订阅Text_Changed事件时忽略
   }
  }

  private void SetNullValue(object sender, KeyEventArgs e)
  {
   //Delete键触发
   if (System.Windows.Forms.Keys.Delete == e.KeyCode)
   {
    // Uses the row and source saved by Edit. DBNull becomes an empty string in the override, so
    // the cell is cleared unless some row has an empty code or description.
    SetColumnValueAtRow(_source, _rowNum,DBNull.Value);
    this.Invalidate();
   }
  }

   //隐藏选择按钮
  private void HandleScroll(object sender, System.EventArgs e)
  {
   // After a scroll the TextBox and button no longer sit over the edited cell, so both are hidden.
   if (this.SelectButton.Visible) this.SelectButton.Hide();
   if (this.TextBox.Visible) this.TextBox.Hide();
  }

   
  //离开按钮
  private void LeaveSelectButton(object sender, EventArgs e)
  {
   if (this._isEditing&&SelectButton.Tag!=null)
   {
    // Writes only when the Tag holds at least two comma-separated fields, and clears the editing
    // flag so that Commit does not write again.
    if (1<SelectButton.Tag.ToString().Split(',').Length)
    {
     SetColumnValueAtRow(this._source, this._rowNum, SelectButton.Tag.ToString().Split(',')[1]);
     this._isEditing = false;
     this.Invalidate();
    }
   }
   this.SelectButton.Hide();
   // Removing the handler here balances the subscription made in Edit.
   this.DataGridTableStyle.DataGrid.Scroll -= new EventHandler(HandleScroll);

 
  }

   #endregion

  #region 重载GetColumnValue和SetColumnValue

  //重载GetColumnValue，实现代码值转换成描述值
  protected override object GetColumnValueAtRow(CurrencyManager source, int rowNum)
  {
   // Returns the description of the first row whose code equals the stored value by Equals, so the
   // types must match; a value with no such row shows as DBNull. With rows (1, "Red") and (2,
   // "Blue"), a stored 2 displays "Blue".
   object ret= base.GetColumnValueAtRow(source, rowNum);
   //搜索相应数据表
   System.Data.DataView dv=table.DefaultView;

   int Length = dv.Count;
   int i = 0;
   for (; i < Length; ++i)
   {
    if (ret.Equals(dv[i][0])) break;
   }
   if (i < Length)
   {
    return dv[i][1];
   }
   return DBNull.Value;
  }

  //重载SetColumnValue，实现描述值转换成代码备用
  protected override void SetColumnValueAtRow(CurrencyManager source,int rowNum, object value)
  {
   try
   {
    object valueCode=value.ToString().Trim();
    object valueText = value.ToString().Trim();//检索信息
    //搜索相应数据表
    System.Data.DataView dv=table.DefaultView;
    int Length = dv.Count;

    int i = 0;
    for (; i < Length; ++i)
    {
     // Accepts either a description or a code by comparing the trimmed text with the trimmed
     // string form of both columns. "Blue " and "2" both store code 2 and show "Blue"; anything
     // else stores DBNull.
     if (valueCode.Equals(dv[i][1].ToString().Trim()) || valueCode.Equals(dv[i][0].ToString().Trim())) break;
    }
    if (i < Length)
    {

     valueCode = dv[i][0];
     valueText = dv[i][1];
    }
    else//不存在则为空
    {
     valueText = valueCode = DBNull.Value;
    } 
    base.TextBox.Text = valueText.ToString();
    // An ArgumentException from this sequence is swallowed, and the TextBox text may already have
    // been changed by then.
    base.SetColumnValueAtRow(source, rowNum, valueCode);
   }
   catch(ArgumentException)
   {
    
   }
  }
  #endregion

 // 重载函数，控件变为可编辑时，放置选择按钮，并监听滚动
  protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds, bool readOnly, string instantText, bool cellIsVisible)
  {
   base.Edit(source, rowNum, bounds, readOnly, instantText, cellIsVisible);

   _rowNum = rowNum;
   _source = source;
   SelectButton.Parent = this.TextBox.Parent;
   // The 16x16 button covers the right 16 pixels of the TextBox, and the TextBox is made at least
   // 16 pixels high to match.
   SelectButton.Location = new Point(this.TextBox.Location.X + (TextBox.Width - 16), TextBox.Location.Y);
   SelectButton.Size = new Size(16, 16);

   if (this.TextBox.Height < 16)
   {
    this.TextBox.Height = 16;
   }
   this.TextBox.Visible = true;
   // Read-only cells get the TextBox but no button.
   this.SelectButton.Visible = !readOnly;
   this.DataGridTableStyle.DataGrid.Scroll += new EventHandler(this.HandleScroll);
   SelectButton.BringToFront();
  }

  // 重载函数，编辑结束后，隐藏选择按钮
  protected override bool Commit(CurrencyManager dataSource,int rowNum)
  {
   if (this._isEditing)
   {
    this._isEditing = false;
    // A cell edited down to empty text is not committed: false is returned before the TextBox and
    // button are hidden.
    if (TextBox.Text.Trim() == string.Empty)//为空
    {
     return false;
    }

    // Stores the Tag's second comma-separated field, which StartEditing or ClickSelectButton set
    // last.
    SetColumnValueAtRow(dataSource, rowNum,SelectButton.Tag.ToString().Split(',')[1]);
   }
   this.TextBox.Hide();
   this.SelectButton.Hide();
   this.DataGridTableStyle.DataGrid.Scroll -= new EventHandler(this.HandleScroll);
   this.Invalidate();
   return true;
  }

  //单击选择按钮后弹出选择表单
  private void ClickSelectButton(object sender, EventArgs e)
  {
   // Without an explicit SelectFormText, the dialog title is built from the column header.
   if(string.Empty == formText && string.Empty != this.HeaderText)
   {
    formText = "选择" + this.HeaderText;
   }
   SelectForm tmp = new SelectForm(true, this.table, this.formText);
   tmp.ShowDialog();
   // SelectForm.idList is read as comma-separated text. Its second field is both shown and passed
   // to SetColumnValueAtRow, which resolves it as a code or a description.
   if (string.Empty != tmp.idList) 
   {
    this._isEditing = true;
    base.ColumnStartedEditing((Control)sender);
    SelectButton.Tag=tmp.idList;
    TextBox.Text=tmp.idList.Split(',')[1] ;                 
    SetColumnValueAtRow(this._source, this._rowNum,tmp.idList.Split(',')[1]);
    this._isEditing = false;
    this.Invalidate();
   }
   tmp.Close();
   tmp.Dispose();
   this.SelectButton.Hide();
   this.TextBox.Focus();
   this.DataGridTableStyle.DataGrid.Scroll -= new EventHandler(this.HandleScroll);
  }
 }

}
