/*
 * Keeps a separate vertical scroll bar in step with a ListView shown in Details view, and can size
 * and place that bar along the list's edge. Construction stores the pair, hooks list events and
 * the bar's Scroll, and then runs a first sync. Each list resize, move, wheel turn or child
 * add/remove reruns UpdateScrollBar, which reparents the bar, lays it out and copies range and
 * position from the list. Moving the bar makes the row at the new index the list's TopItem.
 * Dispose unhooks everything once.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Guna.UI2.WinForms;

internal class ListViewScrollHelper : IDisposable, IScrollHelper
{
	/// <summary>
	/// Set once in Initialize, and both shown constructors pass VerticalScroll.
	/// </summary>
	private ScrollOrientation _orientation;

	/// <summary>
	/// When true, both layout methods return before touching the bar's size, location or
	/// visibility, so the caller places the bar. Both constructors default it to true.
	/// </summary>
	private bool _skipLayout;

	private Control _scrollBar;

	private ListView _listView;

	/// <summary>
	/// These four fields cache the values read from the list in UpdateScrollBar, so each bar type
	/// is compared against the same numbers.
	/// </summary>
	private int _maximum;

	private int _minimum;

	private int _smallChange;

	private int _largeChange;

	private bool _disposed;

	public ScrollOrientation Orientation
	{
		get
		{
			return _orientation;
		}
		private set
		{
			_orientation = value;
		}
	}

	private int Maximum
	{
		get
		{
			return _maximum;
		}
		set
		{
			_maximum = value;
		}
	}

	private int Minimum
	{
		get
		{
			return _minimum;
		}
		set
		{
			_minimum = value;
		}
	}

	private int SmallChange
	{
		get
		{
			return _smallChange;
		}
		set
		{
			_smallChange = value;
		}
	}

	private int LargeChange
	{
		get
		{
			return _largeChange;
		}
		set
		{
			_largeChange = value;
		}
	}

	/// <summary>
	/// The getter asks the list for its native position on every read. The setter treats the value
	/// as an item index and makes that item the top row, only in Details view. An index outside
	/// Items throws inside the try and is swallowed, which leaves the list where it was.
	/// </summary>
	private int ScrollValue
	{
		get
		{
			return ScrollBarHelper.GetScrollPosition(_listView, Orientation);
		}
		set
		{
			try
			{
				if (_listView.View != View.Details)
				{
					return;
				}
				_listView.TopItem = _listView.Items[value];
			}
			catch
			{
			}
		}
	}

	/// <summary>
	/// Starts true, so visibility stays untouched until Initialize finds the list outside the
	/// designer.
	/// </summary>
	private bool _designMode = true;

	public ListViewScrollHelper(ListView listView, VScrollBar scrollBar, bool skipLayout = true)
	{
		Initialize(listView, scrollBar, ScrollOrientation.VerticalScroll, skipLayout);
	}

	public ListViewScrollHelper(ListView listView, Guna2VScrollBar scrollBar, bool skipLayout = true)
	{
		Initialize(listView, scrollBar, ScrollOrientation.VerticalScroll, skipLayout);
	}

	/// <summary>
	/// If either argument is null, nothing is stored or hooked.
	/// </summary>
	private void Initialize(ListView listView, Control scrollBar, ScrollOrientation orientation, bool skipLayout = true)
	{
		if (listView != null && scrollBar != null)
		{
			Orientation = orientation;
			_listView = listView;
			_scrollBar = scrollBar;
			_designMode = Guna.UI2.Licensing.DesignModeExtensions.IsInDesignMode(_listView);
			_skipLayout = skipLayout;
			HookEvents(hook: true);
			UpdateScrollBar();
		}
	}

	/// <summary>
	/// For example, with a vertical orientation, Both or Vertical gives true and Horizontal gives
	/// false.
	/// </summary>
	private bool HasScrollBar(ScrollBars scrollBars)
	{
		if (Orientation == ScrollOrientation.VerticalScroll)
		{
			return scrollBars == ScrollBars.Vertical || scrollBars == ScrollBars.Both;
		}
		return scrollBars == ScrollBars.Horizontal || scrollBars == ScrollBars.Both;
	}

	/// <summary>
	/// Every handler is removed first, so a repeated hook: true never subscribes twice, and hook:
	/// false only unhooks. Removing a handler that was never added has no effect.
	/// </summary>
	private void HookEvents(bool hook)
	{
		if (_listView == null)
		{
			return;
		}
		ListView listView = _listView;
		listView.LocationChanged -= new EventHandler(ListView_LocationChanged);
		listView.MouseWheel -= new MouseEventHandler(ListView_MouseWheel);
		listView.ControlAdded -= new ControlEventHandler(ListView_ControlAdded);
		listView.ControlRemoved -= new ControlEventHandler(ListView_ControlRemoved);
		listView.Resize -= new EventHandler(ListView_Resize);
		if (_scrollBar is VScrollBar)
		{
			(_scrollBar as VScrollBar).Scroll -= new ScrollEventHandler(ScrollBar_Scroll);
		}
		if (_scrollBar is HScrollBar hScrollBar)
		{
			hScrollBar.Scroll -= new ScrollEventHandler(ScrollBar_Scroll);
		}
		if (_scrollBar is Guna2VScrollBar)
		{
			(_scrollBar as Guna2VScrollBar).Scroll -= new ScrollEventHandler(ScrollBar_Scroll);
		}
		if (_scrollBar is Guna2HScrollBar)
		{
			(_scrollBar as Guna2HScrollBar).Scroll -= new ScrollEventHandler(ScrollBar_Scroll);
		}
		if (hook)
		{
			listView.LocationChanged += new EventHandler(ListView_LocationChanged);
			listView.MouseWheel += new MouseEventHandler(ListView_MouseWheel);
			listView.ControlAdded += new ControlEventHandler(ListView_ControlAdded);
			listView.ControlRemoved += new ControlEventHandler(ListView_ControlRemoved);
			listView.Resize += new EventHandler(ListView_Resize);
			if (_scrollBar is VScrollBar)
			{
				(_scrollBar as VScrollBar).Scroll += new ScrollEventHandler(ScrollBar_Scroll);
			}
			if (_scrollBar is HScrollBar hScrollBar2)
			{
				hScrollBar2.Scroll += new ScrollEventHandler(ScrollBar_Scroll);
			}
			if (_scrollBar is Guna2VScrollBar)
			{
				(_scrollBar as Guna2VScrollBar).Scroll += new ScrollEventHandler(ScrollBar_Scroll);
			}
			if (_scrollBar is Guna2HScrollBar)
			{
				(_scrollBar as Guna2HScrollBar).Scroll += new ScrollEventHandler(ScrollBar_Scroll);
			}
		}
	}

	private void LayoutHorizontal(bool visible)
	{
		int widthAdjust = 0;
		int offset = 0;
		if (_skipLayout)
		{
			return;
		}
		// A bar that is a child of the list is not sized or moved.
		if (_listView == _scrollBar.Parent)
		{
			return;
		}
		if (_listView.BorderStyle != BorderStyle.None)
		{
			// With a border, the bar is narrowed by 2 and shifted 1 pixel so it sits inside the
			// frame.
			widthAdjust = 2;
			offset = 1;
		}
		if (ScrollBarHelper.GetVisibleScrollBars(_listView) == ScrollBars.Both)
		{
			// Example: a bordered list 200 wide with both bars and a 17-pixel system width gives
			// Max(18,17) = 18, so the width is 200 - 18 - 2 = 180.
			_scrollBar.Width = _listView.Width - Math.Max(18, SystemInformation.VerticalScrollBarWidth) - widthAdjust;
		}
		else
		{
			_scrollBar.Width = _listView.Width - widthAdjust;
		}
		_scrollBar.Height = Math.Max(18, SystemInformation.HorizontalScrollBarHeight);
		_scrollBar.Location = new Point(_listView.Location.X + offset, _listView.Location.Y + _listView.Height - _scrollBar.Height - offset);
		_scrollBar.BringToFront();
		if (!_designMode)
		{
			_scrollBar.Visible = visible;
		}
	}

	private void LayoutVertical(bool visible)
	{
		// Checked arithmetic makes any overflow in the size and position sums throw instead of
		// wrapping.
		checked
		{
			int offset = 0;
			int heightAdjust = 0;
			if (_skipLayout)
			{
				return;
			}
			// This runs before the parent check with offset still 0, so a bar that is a child of
			// the list is positioned here and nothing else changes.
			_scrollBar.Location = new Point(_listView.Location.X + (_listView.Width - _scrollBar.Width) - offset, _listView.Location.Y + offset);
			if (_listView == _scrollBar.Parent)
			{
				return;
			}
			if (_listView.BorderStyle != BorderStyle.None)
			{
				heightAdjust = 2;
				offset = 1;
			}
			// Example: a bordered list at (10,20), 200x100, with a 17-pixel system bar width gets
			// a bar 18 wide and 98 high at (10 + 182 - 1, 21) = (191, 21).
			_scrollBar.Height = _listView.Height - heightAdjust;
			_scrollBar.Width = Math.Max(18, SystemInformation.VerticalScrollBarWidth);
			Control scrollBar = _scrollBar;
			Point location = _listView.Location;
			int x = location.X + (_listView.Width - _scrollBar.Width) - offset;
			location = _listView.Location;
			scrollBar.Location = new Point(x, location.Y + offset);
			_scrollBar.BringToFront();
			if (!_designMode)
			{
				_scrollBar.Visible = visible;
			}
		}
	}

	private void UpdateLayout(ScrollBars scrollBars, bool visible)
	{
		if (_scrollBar == null || _listView == null)
		{
			return;
		}
		if (Orientation != ScrollOrientation.VerticalScroll)
		{
			LayoutHorizontal(visible);
		}
		else
		{
			LayoutVertical(visible);
		}
	}

	/// <summary>
	/// The bar is moved into the list's parent so that both Location values use the same coordinate
	/// space. A bar with no parent is only added; while the list has no parent the add throws, is
	/// swallowed, and a later call retries.
	/// </summary>
	private void EnsureParent()
	{
		try
		{
			if (_scrollBar.Parent != _listView.Parent)
			{
				_scrollBar.Parent?.Controls.Remove(_scrollBar);
				_listView.Parent.Controls.Add(_scrollBar);
			}
		}
		catch
		{
		}
	}

	private void UpdateScrollBar()
	{
		// This runs before the view check, so the bar is reparented in every view, while
		// non-Details views skip layout and value sync.
		EnsureParent();
		if (_listView.View != View.Details)
		{
			return;
		}
		ScrollBarHelper.ScrollBarState scrollInfo = ScrollBarHelper.GetScrollInfo(_listView, Orientation);
		ScrollBars scrollBars = ScrollBarHelper.GetVisibleScrollBars(_listView);
		bool visible = HasScrollBar(scrollBars);
		UpdateLayout(scrollBars, visible);
		// One row per arrow click matches the item-index meaning of ScrollValue.
		SmallChange = 1;
		LargeChange = scrollInfo.LargeChange;
		Minimum = scrollInfo.Minimum;
		Maximum = scrollInfo.Maximum;
		// For each bar type, a property is written only when it differs. Value goes last because a
		// scroll bar rejects a Value outside Minimum..Maximum, so the new range must already be
		// set.
		if (_scrollBar is VScrollBar)
		{
			VScrollBar vScrollBar = _scrollBar as VScrollBar;
			if (vScrollBar.LargeChange != LargeChange)
			{
				vScrollBar.LargeChange = LargeChange;
			}
			if (vScrollBar.Minimum != Minimum)
			{
				vScrollBar.Minimum = Minimum;
			}
			if (vScrollBar.Maximum != Maximum)
			{
				vScrollBar.Maximum = Maximum;
			}
			if (vScrollBar.SmallChange != SmallChange)
			{
				vScrollBar.SmallChange = SmallChange;
			}
			if (ScrollValue != vScrollBar.Value)
			{
				vScrollBar.Value = ScrollValue;
			}
		}
		if (_scrollBar is HScrollBar)
		{
			HScrollBar hScrollBar = _scrollBar as HScrollBar;
			if (hScrollBar.LargeChange != LargeChange)
			{
				hScrollBar.LargeChange = LargeChange;
			}
			if (hScrollBar.Minimum != Minimum)
			{
				hScrollBar.Minimum = Minimum;
			}
			if (hScrollBar.Maximum != Maximum)
			{
				hScrollBar.Maximum = Maximum;
			}
			if (hScrollBar.SmallChange != SmallChange)
			{
				hScrollBar.SmallChange = SmallChange;
			}
			if (ScrollValue != hScrollBar.Value)
			{
				hScrollBar.Value = ScrollValue;
			}
		}
		if (_scrollBar is Guna2VScrollBar)
		{
			Guna2VScrollBar guna2VScrollBar = _scrollBar as Guna2VScrollBar;
			if (guna2VScrollBar.LargeChange != LargeChange)
			{
				guna2VScrollBar.LargeChange = LargeChange;
			}
			if (guna2VScrollBar.Minimum != Minimum)
			{
				guna2VScrollBar.Minimum = Minimum;
			}
			if (guna2VScrollBar.Maximum != Maximum)
			{
				guna2VScrollBar.Maximum = Maximum;
			}
			if (guna2VScrollBar.SmallChange != SmallChange)
			{
				guna2VScrollBar.SmallChange = SmallChange;
			}
			if (ScrollValue != guna2VScrollBar.Value)
			{
				guna2VScrollBar.Value = ScrollValue;
			}
		}
		if (_scrollBar is Guna2HScrollBar)
		{
			Guna2HScrollBar guna2HScrollBar = _scrollBar as Guna2HScrollBar;
			if (guna2HScrollBar.LargeChange != LargeChange)
			{
				guna2HScrollBar.LargeChange = LargeChange;
			}
			if (guna2HScrollBar.Minimum != Minimum)
			{
				guna2HScrollBar.Minimum = Minimum;
			}
			if (guna2HScrollBar.Maximum != Maximum)
			{
				guna2HScrollBar.Maximum = Maximum;
			}
			if (guna2HScrollBar.SmallChange != SmallChange)
			{
				guna2HScrollBar.SmallChange = SmallChange;
			}
			if (ScrollValue != guna2HScrollBar.Value)
			{
				guna2HScrollBar.Value = ScrollValue;
			}
		}
	}

	/// <summary>
	/// Each hooked list event triggers a full resync of layout and values.
	/// </summary>
	private void ListView_Resize(object sender, EventArgs e)
	{
		UpdateScrollBar();
	}

	private void ListView_LocationChanged(object sender, EventArgs e)
	{
		UpdateScrollBar();
	}

	private void ListView_ControlAdded(object sender, ControlEventArgs e)
	{
		UpdateScrollBar();
	}

	private void ListView_ControlRemoved(object sender, ControlEventArgs e)
	{
		UpdateScrollBar();
	}

	private void ListView_MouseWheel(object sender, MouseEventArgs e)
	{
		UpdateScrollBar();
	}

	/// <summary>
	/// NewValue becomes the index of the row shown at the top.
	/// </summary>
	private void ScrollBar_Scroll(object sender, ScrollEventArgs e)
	{
		ScrollValue = e.NewValue;
	}

	/// <summary>
	/// Lets a caller resync on demand when the list changes in ways the hooked events do not
	/// report.
	/// </summary>
	public void Refresh()
	{
		UpdateScrollBar();
	}

	/// <summary>
	/// Runs only if Dispose was never called. It passes false, so no event unhooking happens here.
	/// </summary>
	~ListViewScrollHelper()
	{
		Dispose(disposing: false);
	}

	public void Dispose()
	{
		Dispose(disposing: true);
		// Handlers are already removed, so the finalizer is not needed.
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Both explicit interface Dispose members route to the public Dispose.
	/// </summary>
	void IDisposable.Dispose()
	{
		Dispose();
	}

	void IScrollHelper.Dispose()
	{
		Dispose();
	}

	protected virtual void Dispose(bool disposing)
	{
		// The flag makes second and later calls do nothing, so handlers are unhooked at most once.
		if (_disposed)
		{
			return;
		}
		if (disposing)
		{
			HookEvents(hook: false);
		}
		_disposed = true;
	}
}
