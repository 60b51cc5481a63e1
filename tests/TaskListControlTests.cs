/*
 * Tests tapping and selection on a 240 by 268 task list of three rows. TappedList reaches the
 * protected OnPaint and OnMouseDown and reads the private row height by reflection. ListOfThree
 * paints once before returning, and taps are then placed by that height.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using ObneZo;
using Xunit;

namespace ObneZo.Tests
{
	public class TaskListControlTests
	{
		private class TappedList : TaskListControl
		{
			public int ItemHeight
			{
				get { return (int)typeof(TaskListControl).GetField("m_itemHeight", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this); }
			}

			public void PaintOnce()
			{
				using (Bitmap bmp = new Bitmap(Width, Height))
				using (Graphics g = Graphics.FromImage(bmp))
				{
					OnPaint(new PaintEventArgs(g, ClientRectangle));
				}
			}

			public void Tap(int y)
			{
				// A single left click at x 10 and the given y.
				OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 10, y, 0));
			}
		}

		private static TappedList ListOfThree()
		{
			TappedList list = new TappedList();
			list.Size = new Size(240, 268);
			for (int i = 0; i < 3; i++)
			{
				list.AddItem(new TaskListItem("task" + i, "/bin/task" + i, null, false));
			}
			list.PaintOnce();
			return list;
		}

		[Fact]
		public void TapSelectsTheRowUnderItAndReportsThePreviousIndex()
		{
			TappedList list = ListOfThree();
			list.SelectedIndex = 0;
			int iPrev = -2;
			// The list passes TaskEventArgs, which carries the index selected before the change.
			list.SelectedIndexChanged += delegate(object sender, EventArgs e) { iPrev = ((TaskEventArgs)e).PrevSelIndex; };

			// Half a row into the third row: with rows 20 high, y is 50, which selects index 2.
			list.Tap(list.ItemHeight * 2 + list.ItemHeight / 2);

			Assert.Equal(2, list.SelectedIndex);
			Assert.Equal(0, iPrev);
		}

		[Fact]
		public void EmptySpaceAndOutOfRangeKeepTheSelectionAndClearListClearsIt()
		{
			TappedList list = ListOfThree();
			list.SelectedIndex = 1;
			bool bRaised = false;
			list.SelectedIndexChanged += delegate(object sender, EventArgs e) { bRaised = true; };

			// Half a row below the last of three rows there is no item, so the tap changes
			// nothing.
			list.Tap(list.ItemHeight * 3 + list.ItemHeight / 2);
			// Index 3 is past the end and -1 is set directly; neither is taken, and neither raises
			// the event.
			list.SelectedIndex = 3;
			list.SelectedIndex = -1;
			Assert.Equal(1, list.SelectedIndex);
			Assert.False(bRaised);

			// ClearList is the way back to no selection, with index -1 and no item.
			list.ClearList();
			Assert.Equal(-1, list.SelectedIndex);
			Assert.Null(list.SelectedItem);
		}
	}
}
