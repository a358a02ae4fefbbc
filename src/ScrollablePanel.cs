using System;
using System.Drawing;
using System.Windows.Forms;

#pragma warning disable CS1591
    /// <summary>
    /// Panel that scrolls a hosted control, with optional fixed strips at the top and at the left.
    /// </summary>
    public sealed class ScrollablePanel : BorderedControl {
		/// <summary>
		/// The panel named bottom actually holds the left strip; bottom0 is the control hosted in
		/// it.
		/// </summary>
		private Panel main;
		private Panel top;
		private Panel bottom;
		private Control main0;
		private Control top0;
		private Control bottom0;
		private VScrollBar vertScroll;
		private HScrollBar horzScroll;

		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		public ScrollablePanel() {
			horzScroll = new HScrollBar();
			vertScroll = new VScrollBar();
			main = new Panel();
			top = new Panel();
			bottom = new Panel();
			// A placeholder main0 lets RefreshLayout and the scroll handlers run before SetContent
			// supplies the real content.
			main0 = new Panel();
			main.BackColor = Color.Empty;
			top.BackColor = Color.Empty;
			bottom.BackColor = Color.Empty;
			SuspendLayout();

			// width and height of scrollbars should be their default values
			vertScroll.Width = SystemInformation.VerticalScrollBarWidth;
			horzScroll.Height = SystemInformation.HorizontalScrollBarHeight;
			
			// attach event handlers
			vertScroll.ValueChanged += new EventHandler(OnVertScroll);
			horzScroll.ValueChanged += new EventHandler(OnHorzScroll);
			main.Resize += new EventHandler(OnScrollableResize);

			// focus the hosted control when the main container is clicked
			main.Click += new EventHandler(ChildGotFocus);
			
			// add controls
			this.Controls.AddRange(new Control[]{main, bottom, top, vertScroll, horzScroll});
			ResumeLayout(false);
		}

		/// <summary>
		/// Gets the vertical scrollbar associated with this control.
		/// </summary>
		/// <returns>The vertical scrollbar associated with this control.</returns>
		public VScrollBar GetVerticalScrollBar() {
			return vertScroll;
		}
		
		/// <summary>
		/// Gets the horizontal scrollbar associated with this control.
		/// </summary>
		/// <returns>The horizontal scrollbar associated with this control.</returns>
		public HScrollBar GetHorizontalScrollBar() {
			return horzScroll;
		}

		/// <summary>
		/// Adds controls to the associated hosting containers.
		/// </summary>
		/// <param name="mainControl">The control to add to the main hosting container, which is scrolled by both scrollbars.</param>
		/// <param name="hostTop">The control to add to the top hosting container; it scrolls horizontally with the main control.</param>
		/// <param name="hostLeft">The control to add to the left hosting container; it scrolls vertically with the main control.</param>
		public void SetContent(Control mainControl, Control hostTop, Control hostLeft) {
			// Only the main container is cleared unconditionally; passing null for a strip leaves
			// its old child and field in place and only collapses its size to zero.
			main.Controls.Clear();
			main0 = mainControl;
			main0.Location = new Point(0, 0);
			main.Controls.Add(main0);
			// The Resize handler is added on every call, so calling SetContent again with the same
			// control subscribes it a second time.
			mainControl.Resize += new EventHandler(OnChildResized);
			
			if(hostTop != null) {
				top.Controls.Clear();
				top0 = hostTop;
				top0.Location = new Point(0, 0);
				top.Controls.Add(top0);
				top.Height = top0.Height;
				top0.Click += new EventHandler(ChildGotFocus);
			}
			else
				top.Height = 0;

			if(hostLeft != null) {
				bottom.Controls.Clear();
				bottom0 = hostLeft;	
				bottom0.Location = new Point(0, 0);
				bottom.Controls.Add(bottom0);
				bottom.Width = bottom0.Width;
				bottom0.Click += new EventHandler(ChildGotFocus);
			}
			else
				bottom.Width = 0;

			RefreshLayout();
		}

		private void OnVertScroll(object sender, EventArgs e) {
			// Scrolling moves the content to a negative offset inside its clipping panel; the left
			// strip follows vertically so its rows stay aligned with the content.
			main0.Top = -vertScroll.Value;
			if(bottom0 != null)
				bottom0.Top = -vertScroll.Value;
		}

		private void OnHorzScroll(object sender, EventArgs e) {
			// The top strip follows horizontally, so header cells stay above their columns.
			main0.Left = -horzScroll.Value;
			if(top0 != null)
				top0.Left = -horzScroll.Value;
		}

		private void OnScrollableResize(object sender, EventArgs e) {
			RefreshLayout();
		}

		private void OnChildResized(object sender, EventArgs e) {
			RefreshLayout();
		}

		private void ChildGotFocus(object sender, EventArgs e) {
			if(main0 != null)
				main0.Focus();
		}

		/// <summary>
		/// Lays out the hosting containers and the scrollbars.
		/// </summary>
		public override void RefreshLayout() {
			Rectangle rect = ClientRectangle;
			int topHeight = top.Height;
			int leftWidth = bottom.Width;
			int hSize = SystemInformation.HorizontalScrollBarHeight;
			int vSize = SystemInformation.VerticalScrollBarWidth;

			// A bar is reserved only when the content overflows the space that the padding and the
			// strips leave (less the other bar, if that one is needed); equal sizes need no scrolling.
			int spaceWidth = rect.Width - GetPadding().VerticalInset() - (bottom0 == null ? 0 : leftWidth);
			int spaceHeight = rect.Height - GetPadding().HorizontalInset() - (top0 == null ? 0 : topHeight);
			bool needH = main0.Width > spaceWidth - (main0.Height > spaceHeight ? vSize : 0);
			if(main0.Height <= spaceHeight - (needH ? hSize : 0))
				vSize = 0;
			if(!needH)
				hSize = 0;

			if(vSize == 0) {
				vertScroll.Visible = false;
			}
			else {
				vertScroll.Visible = true;
				// Padding sides are read as Bottom for the right edge and Right for the bottom
				// edge; keep these pairings consistent with the Insets type.
				vertScroll.Location = new Point(rect.Width - vSize - GetPadding().Bottom(), GetPadding().Top());
				vertScroll.Size = new Size(vSize, rect.Height - GetPadding().HorizontalInset() - hSize);
			}

			if(hSize == 0) {
				horzScroll.Visible = false;
			}
			else {
				horzScroll.Visible = true;
				horzScroll.Location = new Point(GetPadding().Left(), rect.Height - hSize - GetPadding().Right());
				horzScroll.Size = new Size(rect.Width - GetPadding().VerticalInset() - vSize, hSize);
			}

			// topHeight is zeroed here so the left strip and the main panel start directly under
			// the padding when no top strip is hosted.
			if(top0 == null) {
				topHeight = 0;
				top.Visible = false;
			}
			else {
				top.Visible = true;
				top.Location = new Point(leftWidth + GetPadding().Left(), GetPadding().Top());
				top.Size = new Size(rect.Width - GetPadding().VerticalInset() - leftWidth - vSize, topHeight);
			}

			if(bottom0 == null) {
				leftWidth = 0;
				bottom.Visible = false;
			}
			else {
				bottom.Visible = true;
				bottom.Location = new Point(GetPadding().Left(), topHeight + GetPadding().Top());
				bottom.Size = new Size(leftWidth, rect.Height - GetPadding().HorizontalInset() - topHeight - hSize);
			}

			// The main panel fills what remains after the strips, the padding and any visible bars
			// are subtracted.
			main.Location = new Point(leftWidth + GetPadding().Left(), topHeight + GetPadding().Top());
			main.Size = new Size(rect.Width - GetPadding().VerticalInset() - leftWidth - vSize, rect.Height - GetPadding().HorizontalInset() - topHeight - hSize);

			AdaptScrollbars();
		}

		private void AdaptScrollbars() {
			// Maximum is size minus one because a scrollbar's range is inclusive; for example,
			// content 500 high gives Maximum 499.
			vertScroll.Maximum = Math.Max(0, main0.Height - 1);
			horzScroll.Maximum = Math.Max(0, main0.Width - 1);
			
			// LargeChange equals the viewport extent, so the thumb size shows the visible
			// fraction; it is left unchanged when the viewport is zero to avoid a zero page size.
			if(main.Height > 0)
				vertScroll.LargeChange = main.Height;
			if(main.Width > 0)
				horzScroll.LargeChange = main.Width;
			
			// The current values are clamped again because a resize can leave the old offset past
			// the new scrollable range.
			SetVScroll(vertScroll.Value);
			SetHScroll(horzScroll.Value);
		}

		private void SetVScroll(int Val) {
			// This upper limit is Maximum minus LargeChange plus one; for example, content 500 and
			// viewport 200 give 499 - 200 + 1 = 300, which shows the last row.
			int UpperLimit = vertScroll.Maximum - vertScroll.LargeChange + 1;
			int LowerLimit = vertScroll.Minimum;
			vertScroll.Value = Math.Max(LowerLimit, Math.Min(UpperLimit, Val));
		}

		private void SetHScroll(int Val) {
			int UpperLimit = horzScroll.Maximum - horzScroll.LargeChange + 1;
			int LowerLimit = horzScroll.Minimum;
			horzScroll.Value = Math.Max(LowerLimit, Math.Min(UpperLimit, Val));
		}

		/// <summary>
		/// Overrides the mouse wheel handler to scroll the main hosting container.
		/// </summary>
		/// <param name="e">The mouse wheel event arguments.</param>
		protected override void OnMouseWheel(MouseEventArgs e) {
			// One wheel notch (a Delta of 120) moves one small step; wheel up gives a positive
			// delta and scrolls toward the top.
			SetVScroll(vertScroll.Value - vertScroll.SmallChange * e.Delta / 120);
		}
		
		/// <summary>
		/// Gets the top-left corner of the viewing port region of the main hosting container.
		/// </summary>
		/// <returns>The top-left corner of the viewing port region.</returns>
		public Point GetViewOffset() {
			return new Point(-main0.Left, -main0.Top);
		}
		
		/// <summary>
		/// Gets the size of the viewing port region.
		/// </summary>
		/// <returns>The size of the viewing port region.</returns>
		public Size GetViewportSize() {
			return main.Size;
		}

		/// <summary>
		/// Gets the rectangle of the viewing port region of the main hosting container.
		/// </summary>
		/// <returns>The viewing port region.</returns>
		public Rectangle GetViewRectangle() {
			return new Rectangle(GetViewOffset(), GetViewportSize());
		}
		
		/// <summary>
		/// Gets the size of the hosted main control.
		/// </summary>
		/// <returns>The size of the hosted main control.</returns>
		public Size GetContentSize() {
			return main0.Size;
		}
		
		/// <summary>
		/// Scrolls the contents so that the given rectangle becomes visible.
		/// </summary>
		/// <param name="rect">The rectangle which should become visible.</param>
		public void ScrollIntoView(Rectangle rect) {
			// The target is clipped to the content first, so an off-content rectangle cannot push
			// the offset past the content bounds.
			rect.Intersect(main0.ClientRectangle);
			
			int Top = -main0.Top, Left = -main0.Left;
			if(rect.Bottom > Top + GetViewportSize().Height)
				Top = Math.Max(0, rect.Bottom - GetViewportSize().Height);
			// The top and left edges are checked last, so when the rectangle is larger than the
			// viewport its top-left corner wins.
			if(rect.Top < Top)
				Top = rect.Top;
			if(rect.Right > Left + GetViewportSize().Width)
				Left = Math.Max(0, rect.Right - GetViewportSize().Width);
			if(rect.Left < Left)
				Left = rect.Left;

			SetVScroll(Top);
			SetHScroll(Left);
		}

		/// <summary>
		/// This method is called when the font is changed on the current object.
		/// </summary>
		/// <param name="e">The event parameters that should be passed on to the base class.</param>
		protected override void OnFontChanged(EventArgs e) {
			base.OnFontChanged (e);
			if(top0 != null) {
				// A font change may resize the header control, so the strip height is re-read
				// before the layout is rebuilt.
				top.Height = top0.Height;
			}
			RefreshLayout();
		}
	}

#pragma warning restore CS1591
