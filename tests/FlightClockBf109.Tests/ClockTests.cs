/*
 * Drives the clock form end to end: SimInterface.Program writes values into the memory maps, until
 * pumps the message loop so the form's timers react, and reflection reads the form's private
 * fields and calls the widget's protected input handlers. Dispose closes the form, restores the
 * static settings and deletes the test's random INI folder.
 */
using System;
using System.Diagnostics;
using System.Drawing;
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
	void start()
	{
		// Writing every map first means the form opens onto existing files holding zero time,
		// light, no pause and an empty button slot.
		simulator("hours=0", "minutes=0", "dark=0", "paused=0", "button=");
		form = new ClockInstrumentForm();
		// Set after the constructor, which points this path at the test-mode INI beside the
		// executable, as the first test checks.
		ApplicationSettings.iniPathInstrument = Path.Combine(folder, "Coords.ini");
		form.Show();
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
		// Checks once more, so a condition met during the last sleep still counts.
		return done();
	}

	T field<T>(string name)
	{
		// Reads a private instance field; a wrong name leaves GetField null and throws.
		return (T)typeof(ClockInstrumentForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
	}

	// what the user does on the instrument, through the widget's own handlers
	void user(string handler, EventArgs e)
	{
		// Control's MethodInfo still dispatches virtually, so the widget's overrides and the
		// events they raise run as they would for real input.
		typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(field<Control>("instFrm"), new object[] { e });
	}

	void mouse(string handler, int x, int y, int delta = 0)
	{
		user(handler, new MouseEventArgs(MouseButtons.Left, 1, x, y, delta));
	}

	public void Dispose()
	{
		form?.Dispose();
		// Puts back the values Settings initializes (interval 100, unlocked, bezel shown, Night,
		// night mode on); name, number and address become empty strings, not null.
		StartUp.parseCommandLine(new[] { "", "", "", "", "0", "100", "False", "True", "Night", "True" });
		if (Directory.Exists(folder))
		{
			Directory.Delete(folder, true);
		}
	}

	[Fact]
	public void StartsInTestModeAndFindsItsElements()
	{
		// Built without arguments, the form takes the test-mode INI path; it is disposed before
		// start makes the form under test.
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
		// Backslashes here still reach the real folder, because IniFiles swaps them for the
		// platform separator, as the Path.Combine check shows.
		ApplicationSettings.iniPathInstrument = folder + "\\Instruments\\Coords.ini";
		Assert.Null(IniFiles.ReadInstrumentIni("STARTUP", "X"));

		IniFiles.WriteInstrumentIni("STARTUP", "X", "10");
		IniFiles.WriteInstrumentIni("DisplayBezel", "Visible", "False");
		IniFiles.WriteInstrumentIni("STARTUP", "X", "12");
		// Y=7 goes before [DisplayBezel], giving [STARTUP], X=12, Y=7, [DisplayBezel],
		// Visible=False.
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
		// Arguments 10 and 11 are ignored, and the address keeps its spaces because
		// parseCommandLine does no trimming.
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
		// The UTC hour and minute sliders take the simulator's values unchanged, fractions
		// included.
		Assert.True(until(() => field<Slider>("sldrUTCHours").Value == 3 && field<Slider>("sldrUTCMinutes").Value == 45.5));
	}

	[Fact]
	public void DarknessLightsTheDialAsSet()
	{
		start();
		Group night = field<Group>("nightLighting"), wwii = field<Group>("WWIILighting");
		// In the dark with Night lighting, only the night group shows.
		simulator("dark=1");
		Assert.True(until(() => night.Visible));
		Assert.False(wwii.Visible);

		// The form rereads these settings while running, so switching night mode off hides the
		// group without a restart.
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
		// Each Clk_Sync press steps fineADJMode to 1, then 2, then back to 0.
		simulator("button=Clk_Sync");
		Assert.True(until(() => field<int>("fineADJMode") == 1));
		// Once the form has handled a press, the button map holds only zeros.
		Assert.All(File.ReadAllBytes(ButtonData.filePath), b => Assert.Equal(0, b));
		simulator("button=Clk_Sync");
		Assert.True(until(() => field<int>("fineADJMode") == 2));
		minutes.Value = 5;
		hours.Value = 2;
		simulator("button=Clk_Sync");
		// The press that returns to mode 0 also zeroes the minute and hour sliders set just before
		// it.
		Assert.True(until(() => field<int>("fineADJMode") == 0));
		Assert.Equal(0, minutes.Value);
		Assert.Equal(0, hours.Value);

		// While AddHour is held, the ring keeps moving until its value lies between 300 and 350.
		simulator("button=AddHour|Pressed");
		Assert.True(until(() => ring.Value > 300 && ring.Value < 350));
		simulator("button=AddHour|Released");
		Assert.True(until(() => !field<bool>("buttonHeld")));
		double stopped = ring.Value;
		// Pumps 300 ms with no condition, to show that the ring stays put after release.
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
		// One Clk_Sync press starts the minute slider, which must reach 1 within the 3 s that
		// until allows.
		simulator("button=Clk_Sync");
		Assert.True(until(() => minutes.Value >= 1));

		simulator("paused=1");
		Assert.True(until(() => field<bool>("simPaused")));
		double paused = minutes.Value;
		until(() => false, 1500);
		Assert.Equal(paused, minutes.Value);
	}

	[Fact]
	public void ContextMenuLocksTogglesTheBezelResetsAndCloses()
	{
		start();
		ToolStripMenuItem lockPosition = field<ToolStripMenuItem>("cmndContxtInstrFmLock"), bezel = field<ToolStripMenuItem>("cmndContxtInstrFmBezel");
		lockPosition.PerformClick();
		Assert.Equal("True", IniFiles.ReadInstrumentIni("STARTUP", "Position_Locked"));
		mouse("OnMouseWheel", 100, 100, 120);
		Assert.Equal(1.0, field<double>("displayScale"));
		Assert.False(field<ToolStripMenuItem>("cmndContxtInstrFmResize").Enabled);
		lockPosition.PerformClick();
		Assert.Equal("False", IniFiles.ReadInstrumentIni("STARTUP", "Position_Locked"));

		// Hiding the bezel writes Visible=False; showing it again removes the whole DisplayBezel
		// section, so the key reads null.
		bezel.PerformClick();
		Assert.False(field<Group>("displayBezel").Visible);
		Assert.Equal("False", IniFiles.ReadInstrumentIni("DisplayBezel", "Visible"));
		bezel.PerformClick();
		Assert.True(field<Group>("displayBezel").Visible);
		Assert.Null(IniFiles.ReadInstrumentIni("DisplayBezel", "Visible"));

		mouse("OnMouseWheel", 100, 100, 480);
		field<ToolStripMenuItem>("cmndContxtInstrFmResize").PerformClick();
		Assert.Equal(1.0, field<double>("displayScale"));
		field<ToolStripMenuItem>("cmndContxtInstrFmClose").PerformClick();
		Assert.True(form.IsDisposed);
	}

	[Fact]
	public void WheelAndKeysZoomAndSaveTheScale()
	{
		start();
		mouse("OnMouseWheel", 100, 100, 240);
		// A wheel delta of 240 adds 0.015, twice one key step; a 200 by 230 base gives 203 by
		// 233.45, shown as 233.
		Assert.Equal(1.015, field<double>("displayScale"), 6);
		Assert.Equal(new Size(203, 233), form.Size);
		user("OnKeyDown", new KeyEventArgs(Keys.Add));
		user("OnKeyDown", new KeyEventArgs(Keys.Subtract));
		user("OnKeyDown", new KeyEventArgs(Keys.Subtract));
		// 1.015 + 0.0075 - 0.0075 - 0.0075 = 1.0075, which is saved to the INI and passed to the
		// widget's ZoomScale.
		Assert.Equal(1.0075, field<double>("displayScale"), 6);
		Assert.Equal(1.0075, double.Parse(IniFiles.ReadInstrumentIni("Zoom", "ZoomScale")), 6);
		Assert.Equal(1.0075, field<PerpetuumSoft.Instrumentation.Windows.Forms.IndicatorWidget>("instFrm").ZoomScale, 6);
	}

	[Fact]
	public void SavedStateIsReadBackAtTheNextStart()
	{
		ApplicationSettings.iniPathInstrument = Path.Combine(folder, "Coords.ini");
		IniFiles.WriteInstrumentIni("STARTUP", "Screen", "3");
		IniFiles.WriteInstrumentIni("STARTUP", "X", "40");
		IniFiles.WriteInstrumentIni("STARTUP", "Y", "30");
		IniFiles.WriteInstrumentIni("STARTUP", "Position_Locked", "True");
		IniFiles.WriteInstrumentIni("Zoom", "ZoomScale", "1.5");
		IniFiles.WriteInstrumentIni("DisplayBezel", "Visible", "False");
		start();
		Assert.Equal(new Point(40, 30), form.Location);
		Assert.True(field<bool>("instFormLocked"));
		Assert.True(field<ToolStripMenuItem>("cmndContxtInstrFmLock").Checked);
		// ZoomScale 1.5 gives 300 by 345, from the same 200 by 230 base as the wheel test.
		Assert.Equal(new Size(300, 345), form.Size);
		Assert.False(field<Group>("displayBezel").Visible);
	}

	[Fact]
	public void DialAndKnobWorkTheStopwatchAndTheRing()
	{
		start();
		// A click on the dial at (100,140) enters fineADJMode 1, as a Clk_Sync press does.
		mouse("OnMouseDown", 100, 140);
		mouse("OnMouseUp", 100, 140);
		Assert.Equal(1, field<int>("fineADJMode"));

		Slider ring = field<Slider>("sldrSecondHand");
		// Pressing the knob at (100,214) enlarges jointSM by 1.3 until release.
		mouse("OnMouseDown", 100, 214);
		Assert.Equal(87.5 * 1.3, field<Joint>("jointSM").Radius);
		// Dragging just left, then just right, of the point above the knob gives ring values 1 and
		// 0; dragging to the knob's right gives 359.
		mouse("OnMouseMove", 99, 190);
		Assert.Equal(50, field<Slider>("sldrSeconds").Value);
		Assert.Equal(1, ring.Value);
		mouse("OnMouseMove", 101, 190);
		Assert.Equal(0, ring.Value);
		mouse("OnMouseMove", 110, 214);
		Assert.Equal(359, ring.Value);
		mouse("OnMouseUp", 110, 214);
		Assert.Equal(87.5, field<Joint>("jointSM").Radius);

		mouse("OnMouseMove", 28, 208);
		// Over (28,208) the cursor becomes a hand and the context menu is taken away; over the
		// dial both come back.
		Assert.Equal(Cursors.Hand, form.Cursor);
		Assert.Null(field<Control>("instFrm").ContextMenuStrip);
		mouse("OnMouseMove", 100, 140);
		Assert.Equal(Cursors.Default, form.Cursor);
		Assert.NotNull(field<Control>("instFrm").ContextMenuStrip);
		InstrumentSettings.lockInstrument = true;
		mouse("OnMouseMove", 100, 141);
		Assert.Null(field<Control>("instFrm").ContextMenuStrip);
	}
}
