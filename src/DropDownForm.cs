using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Borderless drop-down placed under an anchor control and closed by PopupTracker.
/// </summary>
public sealed class DropDownForm : System.Windows.Forms.Form
{ 
	protected System.Windows.Forms.Form parentForm;
	protected System.Windows.Forms.Control anchorControl;
	private int minWidth;
	public DropDownForm()
	{
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
		this.ShowInTaskbar=false;
		this.StartPosition=System.Windows.Forms.FormStartPosition.Manual;
	}
	public System.Windows.Forms.Control GetAnchor()
	{
		return anchorControl;
	}
	public int GetMinWidth()
	{
		return minWidth;
	}
	public void SetMinWidth(int value)
	{
		minWidth=value;
	}
	protected override void WndProc(ref System.Windows.Forms.Message m) 
	{
		// 0x21 is WM_MOUSEACTIVATE; 3 is MA_NOACTIVATE, so clicks do not take focus from the
		// owner.
		if (m.Msg == 0x0021)
		{
			m.Result=new System.IntPtr(0x3);
		}
		else base.WndProc(ref m);
	}
	public void ShowAt(System.Windows.Forms.Form owner,System.Windows.Forms.Control anchor)
	{
		parentForm=owner;
		anchorControl=anchor;
		System.Windows.Forms.Control focused=owner.ActiveControl;
		// A hidden drop-down was let go by its owner, which under Mono moved its window under a
		// hidden holder where Show would leave it unmapped: Show makes it a new window.
		DestroyHandle();
		Owner=owner;
		// Bounds are computed before Show so the form appears in place, then set again after Show.
		System.Drawing.Rectangle bounds=ComputeBounds(); 
		base.Show();
		this.Bounds=bounds;
		this.BringToFront();
		// Focus goes back to the owner, to the control that held it, so it keeps keyboard input.
		owner.Activate();
		if (focused != null) focused.Focus();
	}
	public System.Drawing.Rectangle ComputeBounds()
	{
		if (anchorControl == null) return Rectangle.Empty;
		System.Drawing.Rectangle anchorBounds=anchorControl.RectangleToScreen(anchorControl.ClientRectangle);
		System.Drawing.Rectangle workingArea=Screen.FromRectangle(anchorBounds).WorkingArea;
		// Width is at least minWidth. Example: anchor 80 wide, minWidth 120, form width 100 gives
		// 120.
		System.Drawing.Rectangle bounds=new System.Drawing.Rectangle(anchorBounds.Left,anchorBounds.Bottom,System.Math.Max(minWidth,this.Bounds.Width),this.Bounds.Height);
		// Flips above the anchor when it would pass the bottom of the anchor screen's working
		// area.
		if (bounds.Bottom > workingArea.Bottom) bounds.Y=anchorBounds.Top-this.Bounds.Height;
		if (bounds.Left<workingArea.Left) bounds.X=workingArea.Left;
		// Shifts left by the overflow; at 1300 right on a 1280 area, X drops by 20.
		if (bounds.Right>workingArea.Right) bounds.X-=bounds.Right-workingArea.Right;
		this.Bounds=bounds;
		return bounds;
	}
	protected override void OnVisibleChanged(System.EventArgs e)
	{
		if (this.Visible)
		{
			// Visible popups are tracked for outside clicks and owned by the parent form. A hidden
			// one is let go, so that a dialog that is never disposed does not keep it owned until
			// Mono finalizes it at exit and lays out the dead dialog.
			PopupTracker.GetInstance().Register(this);
			if (parentForm != null) parentForm.AddOwnedForm(this);
		}
		else
		{
			PopupTracker.GetInstance().Unregister(this);
			if (parentForm != null) parentForm.RemoveOwnedForm(this);
		}
		base.OnVisibleChanged(e);
	}
}
