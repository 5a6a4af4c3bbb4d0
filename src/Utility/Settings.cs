/*
 * Holds process-wide static state: the instrument's file paths, the settings a panel manager may
 * pass, and an endpoint whose address defaults to loopback.
 */
using System.Net;

namespace Utility
{
	public static class ApplicationSettings
	{
		public static string dataFilePath;
		public static string iniPathInstrument;
	}

	// defaults are the test mode's; a panel manager overrides them through StartUp.parseCommandLine
	public static class InstrumentSettings
	{
		public static string panelName;
		public static string instrumentNumber;
		public static string interfaceIPAddress;
		public static int interfacePortNumber;
		public static int valueReadInterval = 100;
		public static bool lockInstrument = false;
		public static bool showBezel = true;
		public static string instrumentLighting = "Night";
		public static bool enableNightMode = true;
		/// <summary>
		/// No command-line argument sets this, so parseCommandLine leaves it false.
		/// </summary>
		public static bool instrumentLicensed = false;
	}

	public static class data
	{
		public static IPAddress ipEndPoint_instrId = IPAddress.Loopback;
		public static int portNumber_instrId;
		public static IPEndPoint endPoint_instrId;
	}
}
