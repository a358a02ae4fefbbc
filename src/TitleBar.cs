using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

#pragma warning disable CS1591
    /// <summary>
	/// Caption bar with a close glyph.
	/// </summary>
	public sealed class TitleBar : BorderedControl {
		/// <summary>
		/// The close glyph is drawn by a custom painter on a transparent label rather than an
		/// image.
		/// </summary>
		private ImageLabel closeButton;
		private ToolTip tt;
		private bool clicked;

		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		public TitleBar() {
			tt = new ToolTip();
			// create close button & set properties
			closeButton = new ImageLabel();
			closeButton.BackColor = Color.Transparent;
			closeButton.AddCustomPainter(new CustomPaintHandler(DrawGlyph));
			this.Controls.Add(closeButton);

			// set properties
			this.SetPadding(new Insets(2, 2, 2, 2));
			SetIsActive(true);
			tt.SetToolTip(closeButton, Resources2.ResolveString(475928514));
		}

		/// <summary>
		/// Adds a clickhandler to the <see cref="TitleBar" /> object.
		/// </summary>
		/// <param name="clickHandler">The method that will be called when the close button on the control is clicked.</param>
		public void AddClickHandler(EventHandler clickHandler) {
			closeButton.Click += clickHandler;
		}
		
		/// <summary>
		/// Removes a clickhandler that was added by <see cref="TitleBar.AddClickHandler" />.
		/// </summary>
		/// <param name="clickHandler">The method that has to be removed.</param>
		public void RemoveClickHandler(EventHandler clickHandler)	{
			closeButton.Click -= clickHandler;
		}

		/// <summary>
		/// This method checks if the close button of the <see cref="TitleBar" /> is visible.
		/// </summary>
		/// <returns><see langword="true" /> if the button is visible; otherwise, <see langword="false" />.</returns>
		public bool GetIsActive() {
			// The field named clicked stores the visibility of the close button set through
			// SetIsActive.
			return clicked;
		}

		/// <summary>
		/// This method sets the visibility of the close button.
		/// </summary>
		/// <param name="visible"><see langword="true" /> if the close button has to be visible; otherwise, <see langword="false" />.</param>
		public void SetIsActive(bool visible ) {
			clicked = visible;
			if(visible)
				closeButton.Visible = true;
			else
				closeButton.Visible = false;
		}
		
		/// <summary>
		/// Redraws the control.
		/// </summary>
		/// <param name="gfx">The Graphics object for this control.</param>
		/// <param name="clip">The rectangle within the bounds of this control around which one should draw.</param>
		protected override void PaintContent(Graphics gfx, Rectangle clip) {
			gfx.SmoothingMode = SmoothingMode.HighQuality;
			gfx.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
			StringFormat sf = new StringFormat(StringFormat.GenericTypographic);
			sf.LineAlignment = StringAlignment.Center;
			sf.Alignment = StringAlignment.Near;
			sf.Trimming = StringTrimming.EllipsisCharacter;
			
			Rectangle r = clip;
			// The text rectangle is inset 4 pixels on the left and leaves 22 pixels on the right;
			// this covers the 12-pixel glyph, its right offset and a gap.
			r.X += 4;
			r.Width -= 22;
			// The gradient runs from a lighter blend of the caption colour down to the full
			// caption colour.
			Brush brush = new LinearGradientBrush(clip, DrawingHelper.ScaleColor(SystemColors.InactiveCaption, 0.8f), SystemColors.InactiveCaption, LinearGradientMode.Vertical);
			DrawingHelper.DrawRoundedPanel(gfx, new Pen(DrawingHelper.ScaleColor(SystemColors.InactiveCaption, 0.8f)), brush, clip, 2);
			// The pen and brushes created here are not disposed.
			gfx.DrawString(Text, Font, new SolidBrush(SystemColors.ActiveCaptionText), r, sf);			
		}

		/// <summary>
		/// Relayouts all the children of the <see cref="TitleBar" /> object.
		/// </summary>
	    public override void RefreshLayout() {
			// The height follows the font, so changing the font resizes the bar; 4 pixels are
			// added on top of the padding.
			Height = (Font.Height + GetPadding().HorizontalInset() + 4);
			Rectangle r = ClientRectangle;
			// The 12 by 12 glyph is kept 16 pixels plus padding from the right edge and centred
			// vertically, then shifted down by one pixel.
			closeButton.Bounds = new Rectangle(r.Right - 16 - GetPadding().Bottom(), GetPadding().Top() + (r.Height - GetPadding().HorizontalInset() - 12) / 2 + 1 , 12 , 12);
		}

		/// <summary>
		/// Draws the close button of the <see cref="TitleBar" />.
		/// </summary>
		/// <param name="gfx">The graphics object on which one should draw the close button.</param>
		/// <param name="clip">The rectangle containing the predrawn part of the background.</param>
		public void DrawGlyph(Graphics gfx, Rectangle clip) {
			Pen pen = new Pen(SystemColors.ActiveCaptionText, 2);
			DrawingHelper.DrawCross(gfx, clip, pen);
			pen.Dispose();
		}
	}
#pragma warning restore CS1591
