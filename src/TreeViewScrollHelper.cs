/*
 * Keeps a separate scroll bar control lined up with a TreeView and in step with the tree's own
 * scroll state, so the bar can stand in for the tree's native one. Construction stores the pair,
 * subscribes to the tree's size, position, child-control, expand/collapse and wheel events and to
 * the bar's Scroll event, then runs a first sync. Each tree event funnels into UpdateScrollBar,
 * which moves the bar beside the tree, places it along the tree's edge and copies the range and
 * position into it. Dragging the bar flows the other way, through the Value setter into the tree.
 * Dispose detaches the handlers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Guna.UI2.WinForms;

internal class TreeViewScrollHelper : IDisposable, IScrollHelper
{
	private ScrollOrientation _orientation;

	private bool _autoLayout;

	/// <summary>
	/// Held as Control because it can be any of four bar types; HookEvents and UpdateScrollBar
	/// type-test it before touching Scroll, Minimum or Value.
	/// </summary>
	private Control _scrollBar;

	private TreeView _treeView;

	/// <summary>
	/// These cached range fields are filled from the tree by UpdateScrollBar and are only compared
	/// with and copied into the bar.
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
	/// The getter reads the tree's live position through ScrollBarHelper on every access rather
	/// than a cached field.
	/// </summary>
	private int Value
	{
		get
		{
			return ScrollBarHelper.GetScrollPosition(_treeView, Orientation);
		}
		set
		{
			if (Orientation == ScrollOrientation.VerticalScroll)
			{
				// An empty tree makes Nodes[0] throw, and the empty catch then leaves the view
				// where it was.
				try
				{
					// The value counts visible rows from the first root node, expanded children
					// included.
					TreeNode top = _treeView.Nodes[0];
					// Example: root A expanded with children A1 and A2, then root B; a value of 3
					// steps A to A1 to A2 to B, so B becomes TopNode. A value past the last
					// visible node stops at that node.
					for (int i = 0; i < value && top.NextVisibleNode != null; i++) top = top.NextVisibleNode;
					_treeView.TopNode = top;
				}
				catch
				{
				}
			}
			else
			{
				ScrollBarHelper.ScrollTreeViewTo(_treeView, value, Orientation);
			}
		}
	}

	/// <summary>
	/// Starts true and is replaced in Initialize; while true, the layout methods leave Visible
	/// alone, so the bar stays shown in the designer.
	/// </summary>
	private bool _designMode = true;

	/// <summary>
	/// The four constructors differ only in bar type, which fixes Orientation.
	/// </summary>
	public TreeViewScrollHelper(TreeView treeView, HScrollBar scrollBar, bool autoLayout = true)
	{
		Initialize(treeView, scrollBar, ScrollOrientation.HorizontalScroll, autoLayout);
	}

	public TreeViewScrollHelper(TreeView treeView, VScrollBar scrollBar, bool autoLayout = true)
	{
		Initialize(treeView, scrollBar, ScrollOrientation.VerticalScroll, autoLayout);
	}

	public TreeViewScrollHelper(TreeView treeView, Guna2HScrollBar scrollBar, bool autoLayout = true)
	{
		Initialize(treeView, scrollBar, ScrollOrientation.HorizontalScroll, autoLayout);
	}

	public TreeViewScrollHelper(TreeView treeView, Guna2VScrollBar scrollBar, bool autoLayout = true)
	{
		Initialize(treeView, scrollBar, ScrollOrientation.VerticalScroll, autoLayout);
	}

	/// <summary>
	/// If either argument is null nothing is stored or hooked. Fields are set before HookEvents and
	/// UpdateScrollBar because both read them.
	/// </summary>
	private void Initialize(TreeView treeView, Control scrollBar, ScrollOrientation orientation, bool autoLayout = true)
	{
		if (treeView != null && scrollBar != null)
		{
			_treeView = treeView;
			_scrollBar = scrollBar;
			Orientation = orientation;
			_designMode = Guna.UI2.Licensing.DesignModeExtensions.IsInDesignMode(_treeView);
			_autoLayout = autoLayout;
			HookEvents(attach: true);
			UpdateScrollBar();
		}
	}

	/// <summary>
	/// The bar mirrors the tree's native bar of the same orientation: it is visible only when that
	/// bar is.
	/// </summary>
	private bool IsScrollBarShown(ScrollBars scrollBars)
	{
		if (Orientation == ScrollOrientation.VerticalScroll)
		{
			return scrollBars == ScrollBars.Vertical || scrollBars == ScrollBars.Both;
		}
		return scrollBars == ScrollBars.Horizontal || scrollBars == ScrollBars.Both;
	}

	/// <summary>
	/// Removing with a new delegate works because delegates compare equal by target and method.
	/// </summary>
	private void HookEvents(bool attach)
	{
		if (_treeView == null || _scrollBar == null)
		{
			return;
		}
		Guna2VScrollBar guna2VScrollBar;
		HScrollBar hScrollBar;
		VScrollBar vScrollBar;
		Guna2HScrollBar guna2HScrollBar;
		if (attach)
		{
			_treeView.Resize += new EventHandler(TreeView_Resize);
			_treeView.LocationChanged += new EventHandler(TreeView_LocationChanged);
			_treeView.MouseWheel += new MouseEventHandler(TreeView_MouseWheel);
			_treeView.ControlAdded += new ControlEventHandler(TreeView_ControlAdded);
			_treeView.ControlRemoved += new ControlEventHandler(TreeView_ControlRemoved);
			_treeView.AfterCollapse += new TreeViewEventHandler(TreeView_AfterCollapse);
			_treeView.AfterExpand += new TreeViewEventHandler(TreeView_AfterExpand);
			// The first type that matches gets the Scroll handler and the method returns, so only
			// one subscription is made.
			guna2VScrollBar = _scrollBar as Guna2VScrollBar;
			if (guna2VScrollBar != null)
			{
				guna2VScrollBar.Scroll += new ScrollEventHandler(ScrollBar_Scroll);
				return;
			}
			hScrollBar = _scrollBar as HScrollBar;
			if (hScrollBar != null)
			{
				hScrollBar.Scroll += new ScrollEventHandler(ScrollBar_Scroll);
				return;
			}
			vScrollBar = _scrollBar as VScrollBar;
			if (vScrollBar != null)
			{
				vScrollBar.Scroll += new ScrollEventHandler(ScrollBar_Scroll);
				return;
			}
			guna2HScrollBar = _scrollBar as Guna2HScrollBar;
			if (guna2HScrollBar != null)
			{
				guna2HScrollBar.Scroll += new ScrollEventHandler(ScrollBar_Scroll);
			}
		}
		else
		{
			_treeView.Resize -= new EventHandler(TreeView_Resize);
			_treeView.LocationChanged -= new EventHandler(TreeView_LocationChanged);
			_treeView.MouseWheel -= new MouseEventHandler(TreeView_MouseWheel);
			_treeView.ControlAdded -= new ControlEventHandler(TreeView_ControlAdded);
			_treeView.ControlRemoved -= new ControlEventHandler(TreeView_ControlRemoved);
			_treeView.AfterCollapse -= new TreeViewEventHandler(TreeView_AfterCollapse);
			_treeView.AfterExpand -= new TreeViewEventHandler(TreeView_AfterExpand);
			guna2VScrollBar = _scrollBar as Guna2VScrollBar;
			if (guna2VScrollBar != null)
			{
				guna2VScrollBar.Scroll -= new ScrollEventHandler(ScrollBar_Scroll);
				return;
			}
			hScrollBar = _scrollBar as HScrollBar;
			if (hScrollBar != null)
			{
				hScrollBar.Scroll -= new ScrollEventHandler(ScrollBar_Scroll);
				return;
			}
			vScrollBar = _scrollBar as VScrollBar;
			if (vScrollBar != null)
			{
				vScrollBar.Scroll -= new ScrollEventHandler(ScrollBar_Scroll);
				return;
			}
			guna2HScrollBar = _scrollBar as Guna2HScrollBar;
			if (guna2HScrollBar != null)
			{
				guna2HScrollBar.Scroll -= new ScrollEventHandler(ScrollBar_Scroll);
			}
		}
	}

	private void LayoutHorizontal(bool visible)
	{
		int offset = 0;
		int border = 0;
		if (!_autoLayout)
		{
			return;
		}
		// Layout runs only when the tree and the bar are siblings in the same parent, since both
		// Locations are then in the same coordinates.
		if (_treeView.Parent != _scrollBar.Parent)
		{
			return;
		}
		if (_treeView == _scrollBar.Parent)
		{
			return;
		}
		// A border takes one pixel on each side, so the bar is shrunk by 2 and inset by 1.
		if (_treeView.BorderStyle != BorderStyle.None)
		{
			border = 2;
			offset = 1;
		}
		// With both bars showing, the width leaves room for the vertical one. Example: width 200,
		// bordered, system width at most 18 gives 200 - 18 - 2 = 180.
		if (ScrollBarHelper.GetVisibleScrollBars(_treeView) == ScrollBars.Both)
		{
			_scrollBar.Width = _treeView.Width - Math.Max(18, SystemInformation.VerticalScrollBarWidth) - border;
		}
		else
		{
			_scrollBar.Width = _treeView.Width - border;
		}
		_scrollBar.Height = Math.Max(18, SystemInformation.HorizontalScrollBarHeight);
		// Pins the bar to the tree's bottom edge; at Y = 20 and height 150 with a border and an
		// 18-pixel bar, Y becomes 20 + 150 - 18 - 1 = 151.
		_scrollBar.Location = new Point(_treeView.Location.X + offset, _treeView.Location.Y + _treeView.Height - _scrollBar.Height - offset);
		// Raises the bar above the tree in z-order so it is drawn over the tree's edge.
		_scrollBar.BringToFront();
		if (!_designMode)
		{
			_scrollBar.Visible = visible;
		}
	}

	private void LayoutVertical(bool visible)
	{
		int offset = 0;
		int border = 0;
		if (!_autoLayout)
		{
			return;
		}
		if (_treeView.Parent != _scrollBar.Parent)
		{
			return;
		}
		if (_treeView == _scrollBar.Parent)
		{
			return;
		}
		if (_treeView.BorderStyle != BorderStyle.None)
		{
			border = 2;
			offset = 1;
		}
		_scrollBar.Height = _treeView.Height - border;
		_scrollBar.Width = Math.Max(18, SystemInformation.VerticalScrollBarWidth);
		// Pins the bar to the right edge. Example: X = 10, width 200, bar 18, bordered gives 10 +
		// 182 - 1 = 191, so the bar ends one pixel inside the tree's right edge.
		_scrollBar.Location = new Point(checked(_treeView.Location.X + (_treeView.Width - _scrollBar.Width)) - offset, _treeView.Location.Y + offset);
		_scrollBar.BringToFront();
		if (!_designMode)
		{
			_scrollBar.Visible = visible;
		}
	}

	private void UpdateLayout(ScrollBars scrollBars, bool visible)
	{
		if (_scrollBar == null || _treeView == null)
		{
			return;
		}
		if (Orientation == ScrollOrientation.VerticalScroll)
		{
			LayoutVertical(visible);
		}
		else
		{
			LayoutHorizontal(visible);
		}
	}

	/// <summary>
	/// Layout bails out unless the two are siblings, so the bar is first moved into the tree's
	/// parent. If either parent is null the exception is swallowed and layout is skipped.
	/// </summary>
	private void EnsureSameParent()
	{
		try
		{
			if (_scrollBar.Parent != _treeView.Parent)
			{
				_scrollBar.Parent.Controls.Remove(_scrollBar);
				_treeView.Parent.Controls.Add(_scrollBar);
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Parent, then layout, then range, then position: the range is set on the bar before Value, so
	/// the new position is checked against the new range.
	/// </summary>
	private void UpdateScrollBar()
	{
		EnsureSameParent();
		ScrollBarHelper.ScrollBarState scrollInfo = ScrollBarHelper.GetScrollInfo(_treeView, Orientation);
		ScrollBars scrollBars = ScrollBarHelper.GetVisibleScrollBars(_treeView);
		bool visible = IsScrollBarShown(scrollBars);
		UpdateLayout(scrollBars, visible);
		// Fixed at 1, so each arrow click moves one unit. The other three values come from the
		// tree.
		SmallChange = 1;
		LargeChange = scrollInfo.LargeChange;
		Minimum = scrollInfo.Minimum;
		Maximum = scrollInfo.Maximum;
		Guna2VScrollBar guna2VScrollBar = _scrollBar as Guna2VScrollBar;
		if (guna2VScrollBar != null)
		{
			// Each property is written only when it differs, which avoids needless updates of the
			// bar.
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
			if (guna2VScrollBar.LargeChange != LargeChange)
			{
				guna2VScrollBar.LargeChange = LargeChange;
			}
			// Value is read from the tree twice, once to compare and once to assign.
			if (Value != guna2VScrollBar.Value)
			{
				guna2VScrollBar.Value = Value;
			}
			return;
		}
		VScrollBar vScrollBar = _scrollBar as VScrollBar;
		if (vScrollBar != null)
		{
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
			if (vScrollBar.LargeChange != LargeChange)
			{
				vScrollBar.LargeChange = LargeChange;
			}
			if (Value != vScrollBar.Value)
			{
				vScrollBar.Value = Value;
			}
			return;
		}
		Guna2HScrollBar guna2HScrollBar = _scrollBar as Guna2HScrollBar;
		if (guna2HScrollBar != null)
		{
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
			if (guna2HScrollBar.LargeChange != LargeChange)
			{
				guna2HScrollBar.LargeChange = LargeChange;
			}
			if (Value != guna2HScrollBar.Value)
			{
				guna2HScrollBar.Value = Value;
			}
			return;
		}
		HScrollBar hScrollBar = _scrollBar as HScrollBar;
		if (hScrollBar != null)
		{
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
			if (hScrollBar.LargeChange != LargeChange)
			{
				hScrollBar.LargeChange = LargeChange;
			}
			if (Value != hScrollBar.Value)
			{
				hScrollBar.Value = Value;
			}
		}
	}

	private void TreeView_Resize(object sender, EventArgs e)
	{
		UpdateScrollBar();
	}

	private void TreeView_AfterExpand(object sender, TreeViewEventArgs e)
	{
		UpdateScrollBar();
	}

	private void TreeView_AfterCollapse(object sender, TreeViewEventArgs e)
	{
		UpdateScrollBar();
	}

	private void TreeView_LocationChanged(object sender, EventArgs e)
	{
		UpdateScrollBar();
	}

	private void TreeView_ControlAdded(object sender, ControlEventArgs e)
	{
		UpdateScrollBar();
	}

	private void TreeView_ControlRemoved(object sender, ControlEventArgs e)
	{
		UpdateScrollBar();
	}

	private void TreeView_MouseWheel(object sender, MouseEventArgs e)
	{
		// A horizontal helper refreshes on the wheel only when the tree shows no vertical bar. A
		// vertical helper always refreshes, so its thumb follows wheel scrolling.
		ScrollBars scrollBars = ScrollBarHelper.GetVisibleScrollBars(_treeView);
		if (Orientation == ScrollOrientation.HorizontalScroll)
		{
			if (scrollBars != ScrollBars.Vertical && scrollBars != ScrollBars.Both)
			{
				UpdateScrollBar();
			}
		}
		else
		{
			UpdateScrollBar();
		}
	}

	private void ScrollBar_Scroll(object sender, ScrollEventArgs e)
	{
		// The bar's new position goes through the Value setter into the tree. The tree's change is
		// not read back here.
		Value = e.NewValue;
	}

	public void Refresh()
	{
		UpdateScrollBar();
	}

	/// <summary>
	/// The finalizer passes false, so handlers are not touched then; only Dispose detaches them.
	/// </summary>
	~TreeViewScrollHelper()
	{
		Dispose(disposing: false);
	}

	public void Dispose()
	{
		Dispose(disposing: true);
		GC.SuppressFinalize(this);
	}

	void IDisposable.Dispose()
	{
		Dispose();
	}

	void IScrollHelper.Dispose()
	{
		Dispose();
	}

	/// <summary>
	/// _disposed makes later calls do nothing. Until Dispose runs, the tree's event lists hold
	/// references to this helper.
	/// </summary>
	protected virtual void Dispose(bool disposing)
	{
		if (!_disposed)
		{
			if (disposing)
			{
				HookEvents(attach: false);
			}
			_disposed = true;
		}
	}
}
