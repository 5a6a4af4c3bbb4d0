/*
 * Backs each record type with a memory-mapped temp file the size of the marshalled record. Calls
 * go openOrCreate, then initialize, then read, which copies the view's bytes into data. Static
 * state is per closed generic type, so each record class keeps its own map, view and data.
 */
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Runtime.InteropServices;

namespace MemoryMap
{
	// one memory-mapped file in the temp folder, named after the class that declares the record T
	public abstract class SharedMemory<T> where T : struct
	{
		public static T data;
		private static MemoryMappedFile map;
		protected static MemoryMappedViewAccessor view;

		public static readonly string filePath = Path.Combine(Path.GetTempPath(), typeof(T).DeclaringType.Name);
		public static readonly int size = Marshal.SizeOf(typeof(T));

		public static void openOrCreate()
		{
			FileStream file = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
			// Fits the file to exactly size bytes.
			file.SetLength(size);
			map = MemoryMappedFile.CreateFromFile(file, null, size, MemoryMappedFileAccess.ReadWrite, null, HandleInheritability.None, false);
		}

		public static void initialize()
		{
			view = map.CreateViewAccessor(0, size);
		}

		public static void read()
		{
			byte[] bytes = new byte[size];
			view.ReadArray(0, bytes, 0, size);
			GCHandle pinned = GCHandle.Alloc(bytes, GCHandleType.Pinned);
			data = (T)Marshal.PtrToStructure(pinned.AddrOfPinnedObject(), typeof(T));
			pinned.Free();
		}
	}
}
