using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using FlightClockBf109;
using MemoryMap;
using PerpetuumSoft.Instrumentation.Drawing;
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
		simulator("hours=0", "minutes=0", "dark=0", "paused=0", "button=");
		form = new ClockInstrumentForm();
		ApplicationSettings.iniPathInstrument = Path.Combine(folder, "Coords.ini");
		form.Show();
		return form;
	}

	// what the simulator's interface writes into the maps
	static void simulator(params string[] values)
	{
		SimInterface.Program.Main(values);
	}

	// runs the form's timers until done, or for the time given
	static bool until(Func<bool> done, int milliseconds = 3000)
	{
		Stopwatch watch = Stopwatch.StartNew();
		while (!done() && watch.ElapsedMilliseconds < milliseconds)
		{
			Application.DoEvents();
			Thread.Sleep(10);
		}
		return done();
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
		Assert.True(field<System.Windows.Forms.Timer>("refresh_Timer").Enabled);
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

	[Fact]
	public void SimulatorTimeMovesTheHands()
	{
		start();
		simulator("hours=3", "minutes=45.5");
		Assert.True(until(() => field<Slider>("sldrUTCHours").Value == 3 && field<Slider>("sldrUTCMinutes").Value == 45.5));
	}

	[Fact]
	public void DarknessLightsTheDialAsSet()
	{
		start();
		Group night = field<Group>("nightLighting"), wwii = field<Group>("WWIILighting");
		simulator("dark=1");
		Assert.True(until(() => night.Visible));
		Assert.False(wwii.Visible);

		InstrumentSettings.enableNightMode = false;
		Assert.True(until(() => !night.Visible));

		InstrumentSettings.enableNightMode = true;
		InstrumentSettings.instrumentLighting = "WWII";
		Assert.True(until(() => wwii.Visible));
		simulator("dark=0");
		Assert.True(until(() => !wwii.Visible));
		Assert.False(night.Visible);
	}

	[Fact]
	public void SimulatorButtonsWorkTheStopwatchAndTheRing()
	{
		start();
		Slider ring = field<Slider>("sldrSecondHand"), minutes = field<Slider>("sldrLMinutes"), hours = field<Slider>("sldrLHours");
		simulator("button=Clk_Sync");
		Assert.True(until(() => field<int>("fineADJMode") == 1));
		Assert.All(File.ReadAllBytes(ButtonData.filePath), b => Assert.Equal(0, b));
		simulator("button=Clk_Sync");
		Assert.True(until(() => field<int>("fineADJMode") == 2));
		minutes.Value = 5;
		hours.Value = 2;
		simulator("button=Clk_Sync");
		Assert.True(until(() => field<int>("fineADJMode") == 0));
		Assert.Equal(0, minutes.Value);
		Assert.Equal(0, hours.Value);

		simulator("button=AddHour|Pressed");
		Assert.True(until(() => ring.Value > 300 && ring.Value < 350));
		simulator("button=AddHour|Released");
		Assert.True(until(() => !field<bool>("buttonHeld")));
		double stopped = ring.Value;
		until(() => false, 300);
		Assert.Equal(stopped, ring.Value);

		simulator("button=SubHour|Pressed");
		Assert.True(until(() => ring.Value > stopped + 2));
		simulator("button=SubHour|Released");
		Assert.True(until(() => !field<bool>("buttonHeld")));
	}

	[Fact]
	public void StopwatchRunsWhileTheSimulatorIsNotPaused()
	{
		start();
		Slider minutes = field<Slider>("sldrLMinutes");
		simulator("button=Clk_Sync");
		Assert.True(until(() => minutes.Value >= 1));

		simulator("paused=1");
		Assert.True(until(() => field<bool>("simPaused1")));
		double paused = minutes.Value;
		until(() => false, 1500);
		Assert.Equal(paused, minutes.Value);
	}
}
