using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using FlightClockBf109;
using PerpetuumSoft.Instrumentation.Model;
using Utility;
using Xunit;

// the form, the maps and the ini file are shared: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ClockTests : IDisposable
{
	readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
	ClockInstrumentForm form;

	// the form as Program makes it; the ini goes to a temp folder before it is shown
	ClockInstrumentForm start()
	{
		form = new ClockInstrumentForm();
		ApplicationSettings.iniPathInstrument = Path.Combine(folder, "Coords.ini");
		form.Show();
		return form;
	}

	T field<T>(string name)
	{
		return (T)typeof(ClockInstrumentForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
	}

	public void Dispose()
	{
		form?.Dispose();
		StartUp.parseCommandLine(new[] { "", "", "", "", "0", "100", "False", "True", "Night", "True" });
		if (Directory.Exists(folder))
		{
			Directory.Delete(folder, true);
		}
	}

	[Fact]
	public void StartsInTestModeAndFindsItsElements()
	{
		form = new ClockInstrumentForm();
		Assert.Equal(Path.GetDirectoryName(Path.GetFullPath(form.CommandLineArgs[0])) + "\\Test_Instruments\\Test_Instrument_Coords.ini", ApplicationSettings.iniPathInstrument);
		form.Dispose();

		start();
		foreach (string name in new[] { "sldrSeconds", "sldrUTCMinutes", "sldrUTCHours", "sldrLMinutes", "sldrLHours", "sldrSecondHand", "jointSM", "displayBezel", "nightLighting", "WWIILighting" })
		{
			Assert.NotNull(field<Element>(name));
		}
		Assert.True(field<Timer>("refresh_Timer").Enabled);
		Assert.True(form.Visible);
	}

	[Fact]
	public void IniReadsWritesAndRemovesSections()
	{
		ApplicationSettings.iniPathInstrument = folder + "\\Instruments\\Coords.ini";
		Assert.Null(IniFiles.ReadInstrumentIni("STARTUP", "X"));

		IniFiles.WriteInstrumentIni("STARTUP", "X", "10");
		IniFiles.WriteInstrumentIni("DisplayBezel", "Visible", "False");
		IniFiles.WriteInstrumentIni("STARTUP", "X", "12");
		IniFiles.WriteInstrumentIni("STARTUP", "Y", "7");
		Assert.True(File.Exists(Path.Combine(folder, "Instruments", "Coords.ini")));
		Assert.Equal("12", IniFiles.ReadInstrumentIni("STARTUP", "X"));
		Assert.Equal("7", IniFiles.ReadInstrumentIni("STARTUP", "Y"));
		Assert.Null(IniFiles.ReadInstrumentIni("STARTUP", "Visible"));

		IniFiles.WriteInstrumentIni("DisplayBezel", null, null);
		Assert.Null(IniFiles.ReadInstrumentIni("DisplayBezel", "Visible"));
		Assert.Equal("7", IniFiles.ReadInstrumentIni("STARTUP", "Y"));
	}

	[Fact]
	public void CommandLineFillsTheSettingsInOrder()
	{
		StartUp.parseCommandLine(new[] { "clock.exe", "Panel", "2", " 127.0.0.1 ", "5000", "250", "True", "False", "WWII", "False", "x", "y" });

		Assert.Equal("Panel", InstrumentSettings.panelName);
		Assert.Equal("2", InstrumentSettings.instrumentNumber);
		Assert.Equal(" 127.0.0.1 ", InstrumentSettings.interfaceIPAddress);
		Assert.Equal(5000, InstrumentSettings.interfacePortNumber);
		Assert.Equal(250, InstrumentSettings.valueReadInterval);
		Assert.True(InstrumentSettings.lockInstrument);
		Assert.False(InstrumentSettings.showBezel);
		Assert.Equal("WWII", InstrumentSettings.instrumentLighting);
		Assert.False(InstrumentSettings.enableNightMode);
		Assert.False(InstrumentSettings.instrumentLicensed);
	}
}
