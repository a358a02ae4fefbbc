using System;
using System.Runtime.InteropServices;

/// <summary>The Win32 RECT that NativeGdi passes by reference.</summary>
[StructLayout(LayoutKind.Sequential)]
public struct NativeRect
{
	public int Left;
	public int Top;
	public int Right;
	public int Bottom;
}

/// <summary>The Win32 LOGBRUSH that NativeGdi.CreateBrushIndirect takes.</summary>
[StructLayout(LayoutKind.Sequential)]
public struct LogBrush
{
	public uint Style;
	public uint Color;
	public IntPtr Hatch;
}
