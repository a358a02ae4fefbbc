/*
 * Copies a RecipientList into one unmanaged block of contiguous MapiRecipDesc structures, whose
 * address is passed to MAPISendMail. An empty list allocates nothing and leaves the handle zero.
 * Dispose destroys each structure, which frees its marshalled strings, then frees the block and
 * zeroes the handle, so a second call does nothing.
 */
using System;
using System.Runtime.InteropServices;

public sealed class MapiRecipArray : IDisposable
{
	private IntPtr handle;

	private int count;

	public MapiRecipArray(RecipientList recipients)
	{
		count = recipients.Count;
		if (count == 0)
		{
			handle = IntPtr.Zero;
		}
		else
		{
			int size = Marshal.SizeOf(typeof(MapiNative.MapiRecipDesc));
			handle = Marshal.AllocHGlobal(count * size);
			long address = handle.ToInt64();
			foreach (MapiRecipient recipient in recipients)
			{
				MapiNative.MapiRecipDesc desc = recipient.ToRecipDesc();
				// false because the fresh memory holds no earlier structure to free.
				Marshal.StructureToPtr(desc, new IntPtr(address), false);
				address += size;
			}
		}
	}

	public IntPtr GetHandle()
	{
		return handle;
	}

	public void Dispose()
	{
		if (handle != IntPtr.Zero)
		{
			Type type = typeof(MapiNative.MapiRecipDesc);
			int size = Marshal.SizeOf(type);
			long address = handle.ToInt64();
			for (int index = 0; index < count; index++)
			{
				Marshal.DestroyStructure(new IntPtr(address), type);
				address += size;
			}
			Marshal.FreeHGlobal(handle);
			handle = IntPtr.Zero;
			count = 0;
		}
	}
}
