/*
 * Reads and writes values in the instrument's INI file. It loads every line, finds the section
 * header, then finds the key within that section's span, and writes all lines back. Names match
 * case-insensitively after trimming. A missing file reads as empty and is created with its folders
 * on the first write.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Utility
{
	// plain INI text at ApplicationSettings.iniPathInstrument: [Section] lines, then Key=Value lines
	public static class IniFiles
	{
		public static string GetInstrumentDataFilePath(string exePath)
		{
			return Path.GetDirectoryName(Path.GetFullPath(exePath));
		}

		public static string ReadInstrumentIni(string section, string key)
		{
			List<string> lines = readLines();
			int start = findSection(lines, section);
			int line = findKey(lines, start, key);
			// Returns the text after the first '=', trimmed, so "X = a=b" gives "a=b"; null when
			// the section or key is absent.
			return line < 0 ? null : lines[line].Substring(lines[line].IndexOf('=') + 1).Trim();
		}

		// a null key removes the whole section
		public static void WriteInstrumentIni(string section, string key, string value)
		{
			List<string> lines = readLines();
			int start = findSection(lines, section);
			if (start < 0)
			{
				start = lines.Count;
				lines.Add("[" + section + "]");
			}
			int line = findKey(lines, start, key);
			if (key == null)
			{
				// Drops the header and every line up to the next header.
				lines.RemoveRange(start, sectionEnd(lines, start) - start);
			}
			else if (line >= 0)
			{
				lines[line] = key + "=" + value;
			}
			else
			{
				// New keys go at the end of the section, just before the next header.
				lines.Insert(sectionEnd(lines, start), key + "=" + value);
			}
			Directory.CreateDirectory(Path.GetDirectoryName(filePath()));
			File.WriteAllLines(filePath(), lines);
		}

		private static string filePath()
		{
			return ApplicationSettings.iniPathInstrument.Replace('\\', Path.DirectorySeparatorChar);
		}

		private static List<string> readLines()
		{
			return File.Exists(filePath()) ? File.ReadAllLines(filePath()).ToList() : new List<string>();
		}

		private static int findSection(List<string> lines, string section)
		{
			return lines.FindIndex(line => line.Trim().Equals("[" + section + "]", StringComparison.OrdinalIgnoreCase));
		}

		// the index after the section's last line
		private static int sectionEnd(List<string> lines, int start)
		{
			int end = lines.FindIndex(start + 1, line => line.Trim().StartsWith("["));
			return end < 0 ? lines.Count : end;
		}

		private static int findKey(List<string> lines, int start, string key)
		{
			// Searches only lines after the header and before the next one, so a key of the same
			// name in another section is not matched.
			return start < 0 ? -1 : lines.FindIndex(start + 1, sectionEnd(lines, start) - start - 1,
				line => line.Contains("=") && line.Split('=')[0].Trim().Equals(key, StringComparison.OrdinalIgnoreCase));
		}
	}
}
