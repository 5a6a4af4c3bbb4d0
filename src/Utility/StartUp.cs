/*
 * Copies positional arguments 1 to 9 into InstrumentSettings, parsing numbers and booleans. Fewer
 * than ten arguments or an unparsable value throws, possibly after some settings are already set.
 */
namespace Utility
{
	public static class StartUp
	{
		// args[0] is the exe; 10 and 11 belong to the panel manager
		public static void parseCommandLine(string[] args)
		{
			InstrumentSettings.panelName = args[1];
			InstrumentSettings.instrumentNumber = args[2];
			InstrumentSettings.interfaceIPAddress = args[3];
			InstrumentSettings.interfacePortNumber = int.Parse(args[4]);
			InstrumentSettings.valueReadInterval = int.Parse(args[5]);
			InstrumentSettings.lockInstrument = bool.Parse(args[6]);
			InstrumentSettings.showBezel = bool.Parse(args[7]);
			InstrumentSettings.instrumentLighting = args[8];
			InstrumentSettings.enableNightMode = bool.Parse(args[9]);
		}
	}
}
