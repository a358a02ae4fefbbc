/*
 * A single message filter, installed on first use, that watches messages in two fixed ranges. On
 * such a message it hides each registered drop-down when the mouse is outside both the drop-down
 * and its anchor.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

public sealed class PopupTracker : System.Windows.Forms.IMessageFilter
{
	private static PopupTracker instance;
	private System.Collections.ArrayList popups;
	private PopupTracker()
	{
		popups=new System.Collections.ArrayList();
		System.Windows.Forms.Application.AddMessageFilter(this);
	}
	public static PopupTracker GetInstance()
	{
		// The first call creates the tracker and installs it as an application message filter.
		if (instance == null) instance = new PopupTracker();
		return instance;
	}
	public void Register(DropDownForm popup)
	{
		popups.Add(popup);
	}
	public void Unregister(DropDownForm popup)
	{
		popups.Remove (popup);
	}
	public bool PreFilterMessage(ref System.Windows.Forms.Message m) 
	{
		if ((m.Msg >= 0x201 && m.Msg <= 0x208) ||
			(m.Msg >= 0xA1 && m.Msg <= 0xa9))
		{
			// Hiding a popup unregisters it through DropDownForm.OnVisibleChanged, so the loop
			// walks a copy of the list.
			System.Collections.ArrayList snapshot=(System.Collections.ArrayList)(this.popups.Clone());
			System.Drawing.Point mouse = Control.MousePosition;
			foreach(DropDownForm popup in snapshot)
			{
				System.Drawing.Rectangle popupBounds=popup.Bounds;
				// A popup whose anchor is gone (its dialog closed while it was open) is hidden too.
				if (popup.GetAnchor().IsDisposed) { popup.Visible=false; continue; }
				System.Drawing.Rectangle anchorBounds=popup.GetAnchor().RectangleToScreen(popup.GetAnchor().ClientRectangle);
				if (!popupBounds.Contains(mouse) && !anchorBounds.Contains(mouse) ) 
				   popup.Visible=false;
			}
		}
		// Returning false lets every message continue to its target.
		return false;
	}
}
