/*
 * Lays out the shared-memory records the clock reads: local time and darkness, sim pause, and a
 * pressed-button text. Each class passes its nested Record to SharedMemory, which names the
 * backing temp file after that class.
 */
using System.Runtime.InteropServices;

namespace MemoryMap
{
	public sealed class EnviroData : SharedMemory<EnviroData.Record>
	{
		[StructLayout(LayoutKind.Sequential)]
		public struct Record
		{
			public double LocalTimeHours;
			public double LocalTimeMinutes;
			public int IsDark;
		}
	}

	public sealed class MiscData : SharedMemory<MiscData.Record>
	{
		[StructLayout(LayoutKind.Sequential)]
		public struct Record
		{
			public int SimPaused;
		}
	}

	// nothing of the aircraft's systems is read by this instrument
	public sealed class AcfSystemsData : SharedMemory<AcfSystemsData.Record>
	{
		[StructLayout(LayoutKind.Sequential)]
		public struct Record
		{
		}
	}

	public sealed class ButtonData : SharedMemory<ButtonData.Record>
	{
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		public struct Record
		{
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
			public string ButtonPressed;
		}

		public static void getButtonPress()
		{
			read();
		}

		public static void removeButtonPress()
		{
			// Zeroes the whole record in the shared file, then rereads it so data matches the
			// file.
			view.WriteArray(0, new byte[size], 0, size);
			read();
		}
	}
}
