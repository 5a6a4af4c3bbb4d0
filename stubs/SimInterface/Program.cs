// Stand-in for the simulator's interface program: writes its key=value arguments (hours, minutes,
// dark, paused, button) into the clock's memory maps, then exits. It uses the app's record types and
// files, and writes through its own view.
using System.Globalization;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Runtime.InteropServices;
using MemoryMap;

namespace SimInterface
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			EnviroData.openOrCreate();
			EnviroData.initialize();
			EnviroData.read();
			foreach (string arg in args)
			{
				string key = arg.Split('=')[0], value = arg.Substring(key.Length + 1);
				switch (key)
				{
					case "hours":
						EnviroData.data.LocalTimeHours = double.Parse(value, CultureInfo.InvariantCulture);
						break;
					case "minutes":
						EnviroData.data.LocalTimeMinutes = double.Parse(value, CultureInfo.InvariantCulture);
						break;
					case "dark":
						EnviroData.data.IsDark = int.Parse(value);
						break;
					case "paused":
						write(new MiscData.Record { SimPaused = int.Parse(value) });
						break;
					case "button":
						write(new ButtonData.Record { ButtonPressed = value });
						break;
				}
			}
			write(EnviroData.data);
		}

		private static void write<T>(T record) where T : struct
		{
			int size = SharedMemory<T>.size;
			byte[] bytes = new byte[size];
			GCHandle pinned = GCHandle.Alloc(bytes, GCHandleType.Pinned);
			Marshal.StructureToPtr(record, pinned.AddrOfPinnedObject(), false);
			pinned.Free();
			using (FileStream file = new FileStream(SharedMemory<T>.filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
			{
				file.SetLength(size);
				using (MemoryMappedFile map = MemoryMappedFile.CreateFromFile(file, null, size, MemoryMappedFileAccess.ReadWrite, null, HandleInheritability.None, false))
				using (MemoryMappedViewAccessor view = map.CreateViewAccessor(0, size))
				{
					view.WriteArray(0, bytes, 0, size);
				}
			}
		}
	}
}
