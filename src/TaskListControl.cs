/*
 * Draws a scrollable, owner-painted list of process rows, each with an icon, a bold title and a
 * small detail line. TaskListItem holds one row's content, and TaskListControl keeps the rows in
 * an ArrayList along with a selected index and a top row taken from its vertical scroll bar. Each
 * paint recomputes row height from the title font, reconfigures the scroll bar if items changed,
 * renders the visible rows into an off-screen bitmap and copies that bitmap to the screen. Mouse
 * presses map a y coordinate back to a row through HitTest and raise SelectedIndexChanged with the
 * previous index.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace ObneZo
{
  /// <summary>
  /// One row of the list. Data carries the caller's object (a ProcessMgr in MainForm), and Checked,
  /// fixed at construction, selects the gray text brush.
  /// </summary>
  public class TaskListItem
  {
    private string m_title;
    private string m_detail;
    private Icon m_icon;
    private object m_data;
    private bool m_checked;

    public string Title
    {
      get { return m_title;  }
      set { m_title = value; }
    }

    public string Detail
    {
      get { return m_detail;  }
      set { m_detail = value; }
    }

    public Icon Icon
    {
      get { return m_icon;  }
      set { m_icon = value; }
    }

    public object Data
    {
      get { return m_data;  }
      set { m_data = value; }
    }

    public bool Checked
    {
      get { return m_checked; }
    }

    public TaskListItem(string title, string detail, object data, bool bChecked)
    {
      Title         = title;
      Detail        = detail;
      m_data        = data;
      m_checked     = bChecked;
    }
  }

  /// <summary>
  /// Event data for SelectedIndexChanged, holding the index that was selected before the change, or
  /// -1 when nothing was.
  /// </summary>
  public class TaskEventArgs : System.EventArgs 
  {
    private int m_iPrevSelIndex;
 
    public TaskEventArgs(int iPrevSelIndex) 
    {
      m_iPrevSelIndex = iPrevSelIndex;
    }
 
    public int PrevSelIndex 
    { 
      get {  return m_iPrevSelIndex; }
    }
  }

  public class TaskListControl : System.Windows.Forms.Control 
  {
    /// <summary>
    /// -1 means no selection; ClearList and ResetScrollPos both restore it.
    /// </summary>
    private int m_selectedIndex = -1;

    private ArrayList m_items;
    /// <summary>
    /// Index of the first drawn row, copied from m_scrollValue on each paint.
    /// </summary>
    private int m_topItem;
    private int m_visibleCount;
    private int m_itemHeight;
    private int m_textHeight;

    /// <summary>
    /// Set whenever the item count or scroll position changes so the next paint reconfigures the
    /// scroll bar.
    /// </summary>
    private bool m_scrollDirty = true;
    private VScrollBar m_scrollBar;
    private int m_scrollValue;

    /// <summary>
    /// Off-screen buffer as wide as the control minus the scroll bar; recreated when the control's
    /// size changes.
    /// </summary>
    private Bitmap              m_memBmp;
    private ImageAttributes     m_imageAttributes;

    private Font       m_fontTitle;
    private Font       m_fontDetail;
    private Pen        m_penSeperator;
    private SolidBrush m_brushText;
    private SolidBrush m_brushCheckedText;
    private SolidBrush m_brushSelText;
    private SolidBrush m_brushSelBack;

    public event EventHandler SelectedIndexChanged;

    protected void OnSelectedIndexChanged(TaskEventArgs args) 
    {
      if (SelectedIndexChanged != null)
      {
        SelectedIndexChanged(this, args);
      }
    }

    /// <summary>
    /// The setter ignores out-of-range values, so the -1 from HitTest leaves the selection as it
    /// is. An in-range value always raises SelectedIndexChanged and repaints, even when it equals
    /// the current index.
    /// </summary>
    public int SelectedIndex
    {
      get { return this.m_selectedIndex; }
      set 
      {
        if (value >= 0 && value < m_items.Count)
        {
          TaskEventArgs args = new TaskEventArgs(m_selectedIndex);

          this.m_selectedIndex = value;

          OnSelectedIndexChanged(args);
          this.Invalidate();
        
        }
      }
    }

    /// <summary>
    /// Returns null rather than throwing when nothing is selected or the index is past the end.
    /// </summary>
    public object SelectedItem
    {
      get { 
            if (m_selectedIndex < 0 || m_selectedIndex >= m_items.Count)
            {
              return null;
            }
            else
            {
              return m_items[m_selectedIndex]; 
            }
          }
    }

    /// <summary>
    /// Exposes the live list; adding through it bypasses AddItem and so does not mark the scroll
    /// bar for recalculation.
    /// </summary>
    public ArrayList Items
    {
      get { return m_items; }
    }

    public TaskListControl() 
    {
      this.BackColor = TaskListControl.Const.BackColor;
      this.ForeColor = TaskListControl.Const.ForeColor;

      CreateGdiObjects();

      m_imageAttributes = new ImageAttributes();
      m_imageAttributes.SetColorKey(Color.Black, Color.Black);

      m_items = new ArrayList();

      m_scrollBar = new VScrollBar();
      m_scrollBar.ValueChanged += new EventHandler(scrollBar_ValueChanged);
      Controls.Add(m_scrollBar);

      this.ContextMenu = null;
    }

    /// <summary>
    /// Does not repaint; the caller's next selection change or Invalidate shows the new row.
    /// </summary>
    public void AddItem(TaskListItem item)
    {
      m_items.Add(item);

      m_scrollDirty = true;
    }

    public void ClearList()
    {
      m_items.Clear();
      m_selectedIndex = -1;

      m_scrollDirty = true;

      Invalidate();
    }

    /// <summary>
    /// Scrolls back to the top and drops the selection without raising SelectedIndexChanged.
    /// </summary>
    public void ResetScrollPos()
    {
      m_scrollValue = 0;
      m_selectedIndex = -1;
      m_scrollDirty = true;

      Invalidate();
    }

    private class Const 
    {
      public static Color ForeColor              = SystemColors.WindowText;
      public static Color BackColor              = SystemColors.Window;
      public static Color SelBackColor           = SystemColors.Highlight;
      public static Color SelForeColor           = SystemColors.HighlightText;
      public static Color CheckedForeColor       = Color.Gray;
      public static Color SepLine                = Color.DarkGray;

      public const string FontName               = "Arial";
      public const float TitleFontSize           = 12;
      public const float DetailFontSize          = 8;
      public const int   IconSize                = 24;
      public const int   TitleTextLimit          = 30;
      public const int   ScrollBarWidth          = 14;
    }

    /// <summary>
    /// Sizes the buffer, recomputes metrics with the screen Graphics, draws all rows into the
    /// buffer, then copies it to the screen in a single DrawImage call.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e) 
    {
      CreateMemoryBitmap();

      RecalcItems(e.Graphics);

      Graphics g = Graphics.FromImage(m_memBmp);
      
      DrawItems(g);

      e.Graphics.DrawImage(m_memBmp, 0, 0);    
      g.Dispose();
    }

    /// <summary>
    /// Left empty because OnPaint covers the list area from the buffer; erasing first would briefly
    /// show the bare background.
    /// </summary>
    protected override void OnPaintBackground(PaintEventArgs e)
    {
    }

    /// <summary>
    /// A press on empty space or a row edge yields -1, which the SelectedIndex setter ignores.
    /// Update forces the repaint immediately instead of waiting for the next idle.
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown (e);
        
      this.SelectedIndex = HitTest(e.X, e.Y);

      Invalidate();
      Update();
    }

    /// <summary>
    /// Works like a click but uses the current cursor position, so it can be called when a context
    /// menu opens.
    /// </summary>
    public void SelectItemUnderMouse()
    {
      Point curPos = PointToClient(System.Windows.Forms.Control.MousePosition);

      this.SelectedIndex = HitTest(curPos.X, curPos.Y);

      Invalidate();
      Update();
    }

    private void scrollBar_ValueChanged(object sender, EventArgs e)
    {
      m_scrollValue = m_scrollBar.Value;

      Invalidate();
    }

    private void RecalcItems(Graphics g)
    {
      m_textHeight = g.MeasureString("W", m_fontTitle).ToSize().Height;

      // Row height is two title-text heights plus 5 pixels.
      m_itemHeight = m_textHeight * 2 + 5;
      m_topItem = m_scrollValue;
      // Ceiling division counts a partly visible last row. Example: a height of 268 and a row
      // height of 43 give (268 + 42) / 43 = 7 rows, the seventh cut off.
      m_visibleCount = (Height + m_itemHeight - 1) / m_itemHeight;

      if (m_scrollDirty)
      {
        RecalcScrollBar();
      }
    }

    /// <summary>
    /// Maximum equals the item count, and LargeChange is one less than the visible rows, but at
    /// least 1. The bar is enabled only when rows overflow the view. Assigning Value may raise
    /// ValueChanged, which repaints.
    /// </summary>
    private void RecalcScrollBar()
    {
      m_scrollBar.Maximum       = m_items.Count;
      m_scrollBar.LargeChange   = System.Math.Max(m_visibleCount - 1, 1);
      m_scrollBar.Enabled       = (m_visibleCount < m_items.Count) ? true : false;
      m_scrollBar.Value         = m_scrollValue;

      m_scrollDirty             = false;
    }

    private void DrawItems(Graphics g)
    {
      g.Clear(BackColor);

      Rectangle drawRect = new Rectangle(0,0, Width - TaskListControl.Const.ScrollBarWidth, Height - 1);
      int y = 0;
      TaskListItem item;

      SolidBrush usingBrush;

      int realIndex = 0;
      
      // Walks at most m_visibleCount rows from m_topItem, stopping at the end of the list; y
      // advances by m_itemHeight per row.
      for (int i = 0; i < m_visibleCount; i++ )
      {
        realIndex = i + m_topItem;

        if (realIndex >= m_items.Count)
          break;

        bool bSelected = (m_selectedIndex == realIndex);

        if (bSelected)
        {
          g.FillRectangle(m_brushSelBack, 0, y, drawRect.Width, m_itemHeight);
        }

        item = m_items[realIndex] as TaskListItem;
        usingBrush = item.Checked ? m_brushCheckedText : m_brushText;

        if (item.Icon != null)
        {
          // The icon is centered in a square m_itemHeight wide at the left edge, and both text
          // lines start at x = m_itemHeight.
          g.DrawIcon(item.Icon, (m_itemHeight - item.Icon.Width)/ 2,  
                                y + (m_itemHeight  - item.Icon.Height) / 2);
        }

        // 제목 
        String strDispTitle = item.Title;
        // Titles over 30 characters are cut to 30 and given an ellipsis.
        if (strDispTitle.Length > TaskListControl.Const.TitleTextLimit)
        {
          strDispTitle = strDispTitle.Substring(0, TaskListControl.Const.TitleTextLimit) + "...";
        }
        g.DrawString(strDispTitle, m_fontTitle, 
                                   bSelected ? m_brushSelText : usingBrush,
                                   m_itemHeight, y + 2);

        // 스팩
        int     iDispY = y + m_textHeight + 3;
        g.DrawString(item.Detail, m_fontDetail, 
                                   bSelected ? m_brushSelText : usingBrush,
                                   m_itemHeight, iDispY);

        y += m_itemHeight;

        // A separator is drawn under each row that ends inside the control.
        if (y < Height)
        {
          g.DrawLine(m_penSeperator, 0, y, drawRect.Width, y);
        }
      }

      Pen penBorder = new Pen(Color.Black);
      g.DrawRectangle(penBorder, drawRect);
      penBorder.Dispose();
    }

    /// <summary>
    /// Maps a client y coordinate to a row index, or -1. The bounds are strict, so a point exactly
    /// on a row's top edge, including y = 0, matches no row. Example: row height 43, top item 2, y
    /// = 50 falls in the second visible slot (43 to 86) and returns 3.
    /// </summary>
    private int HitTest(int x, int y)
    {
      int iPos = 0;
      int realIndex = 0;

      for (int i = 0; i < m_visibleCount; i++)
      {
        realIndex = i + m_topItem;

        if (realIndex >= m_items.Count)
          return -1;

        if (y > iPos && y < iPos + m_itemHeight)
        {
          return realIndex;
        } 

        iPos += m_itemHeight;

        if (iPos > Height)
          return -1;
      }

      return -1;
    }

    /// <summary>
    /// Fonts, brushes and the pen are created once in the constructor and reused for every paint.
    /// </summary>
    private void CreateGdiObjects()
    {
      m_fontTitle        = new Font(Const.FontName, Const.TitleFontSize, FontStyle.Bold);
      m_fontDetail       = new Font(Const.FontName, Const.DetailFontSize, FontStyle.Regular);
      m_brushText        = new SolidBrush(TaskListControl.Const.ForeColor);
      m_brushCheckedText = new SolidBrush(TaskListControl.Const.CheckedForeColor);
      m_brushSelText     = new SolidBrush(TaskListControl.Const.SelForeColor);
      m_brushSelBack     = new SolidBrush(TaskListControl.Const.SelBackColor);
      m_penSeperator     = new Pen(TaskListControl.Const.SepLine);
    }

    private void CreateMemoryBitmap()
    {
      // The bitmap is replaced, and the scroll bar moved to the right edge, only when the size
      // changes, so the scroll bar's placement follows resizes at the next paint.
      if (m_memBmp == null || m_memBmp.Width != this.Width - TaskListControl.Const.ScrollBarWidth || m_memBmp.Height != this.Height )
      {
        if (m_memBmp != null)
        {
          m_memBmp.Dispose();
        }
        m_memBmp     = new Bitmap(Width - TaskListControl.Const.ScrollBarWidth, Height);

        m_scrollBar.Left = Width - TaskListControl.Const.ScrollBarWidth;
        m_scrollBar.Top = 0;
        m_scrollBar.Width = TaskListControl.Const.ScrollBarWidth;
        m_scrollBar.Height = Height;
      }
    }
  }
}
