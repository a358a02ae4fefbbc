/*
 * P/Invoke declarations for gdi32 calls that handle regions, clipping, brushes, pattern fills and
 * memory device contexts. The members have no logic of their own. Handles from
 * CreateRectRgnIndirect, CreateBrushIndirect and CreateCompatibleDC belong to the caller and are
 * released with DeleteObject or DeleteDC.
 */
using System;
using System.Runtime.InteropServices;

#region NativeGdi

public sealed class NativeGdi
{
	[DllImport("gdi32.dll", EntryPoint = "CombineRgn", CharSet = CharSet.Auto)]
	public static extern int CombineRgn(IntPtr destination, IntPtr source1, IntPtr source2, int mode);

	[DllImport("gdi32.dll", EntryPoint = "CreateRectRgnIndirect", CharSet = CharSet.Auto)]
	public static extern IntPtr CreateRectRgnIndirect(ref NativeRect rect);

	[DllImport("gdi32.dll", EntryPoint = "GetClipBox", CharSet = CharSet.Auto)]
	public static extern int GetClipBox(IntPtr hdc, ref NativeRect rect);

	/// <summary>
	/// GDI keeps a copy of the region, so the caller still owns the region handle and must delete
	/// it.
	/// </summary>
	[DllImport("gdi32.dll", EntryPoint = "SelectClipRgn", CharSet = CharSet.Auto)]
	public static extern int SelectClipRgn(IntPtr hdc, IntPtr region);

	[DllImport("gdi32.dll", EntryPoint = "CreateBrushIndirect", CharSet = CharSet.Auto)]
	public static extern IntPtr CreateBrushIndirect(ref LogBrush brush);

	[DllImport("gdi32.dll", EntryPoint = "PatBlt", CharSet = CharSet.Auto)]
	public static extern bool PatBlt(IntPtr hdc, int x, int y, int width, int height, uint rop);

	[DllImport("gdi32.dll", EntryPoint = "DeleteObject", CharSet = CharSet.Auto)]
	public static extern IntPtr DeleteObject(IntPtr handle);

	[DllImport("gdi32.dll", EntryPoint = "DeleteDC", CharSet = CharSet.Auto)]
	public static extern bool DeleteDC(IntPtr hdc);

	/// <summary>
	/// Returns the previously selected object. An object still selected into a device context can't
	/// be deleted, so the old object is selected back first.
	/// </summary>
	[DllImport("gdi32.dll", EntryPoint = "SelectObject", CharSet = CharSet.Auto)]
	public static extern IntPtr SelectObject(IntPtr hdc, IntPtr handle);

	[DllImport("gdi32.dll", EntryPoint = "CreateCompatibleDC", CharSet = CharSet.Auto)]
	public static extern IntPtr CreateCompatibleDC(IntPtr hdc);
}
#endregion
