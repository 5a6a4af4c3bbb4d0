/*
 * Shows a cockpit clock drawn by an instrumentation widget and drives its sliders from
 * shared-memory data. On load it finds named sliders and groups in the instrument model, restores
 * the bezel, position and zoom from the instrument INI file, and opens the memory maps before
 * starting both timers. refresh_Timer copies the time, pause and darkness data into the display on
 * each tick and routes AddHour, SubHour and Clk_Sync button messages to adjustTimeValues. A held
 * button starts a worker thread that steps the second hand, and Clk_Sync cycles fineADJMode, which
 * button_Timer reads once per second to advance the L sliders. Mouse, wheel and key handlers drag,
 * zoom and save the form.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Utility;
using MemoryMap;

using PerpetuumSoft.Instrumentation.Drawing;
using PerpetuumSoft.Instrumentation.Graphics;
using PerpetuumSoft.Instrumentation.Model;
using PerpetuumSoft.Framework.Drawing;
using PerpetuumSoft.Framework.Model;
using PerpetuumSoft.Instrumentation.Windows.Forms;

namespace FlightClockBf109
{
	/// <summary>
	/// The Bf109 cockpit clock instrument.
	/// </summary>
	sealed public class ClockInstrumentForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Element 0 locates the data file path, and 12 or more entries switch the form to panel
		/// mode.
		/// </summary>
		public string[] CommandLineArgs = Environment.GetCommandLineArgs();
		/// <summary>
		/// When true, wheel zoom and dragging are refused. It is set from the INI file, the global
		/// lock setting and the Lock Position item.
		/// </summary>
		private bool instFormLocked = false;

		private Slider sldrSeconds;
		private Slider sldrUTCMinutes;
		private Slider sldrUTCHours;
		private Slider sldrLMinutes;
		private Slider sldrLHours;
		private Slider sldrSecondHand;
		private Joint jointSM;

		private Group displayBezel;
		private Group nightLighting;
		private Group WWIILighting;

		/// <summary>
		/// Zoom factor where 1.0 means 200x230 pixels. It is saved as Zoom/ZoomScale.
		/// </summary>
		private double displayScale = 1.0;
		/// <summary>
		/// Cycles 0, 1, 2, 0 on each Clk_Sync. Only state 1 lets button_Timer advance the L
		/// sliders, and returning to 0 zeroes them.
		/// </summary>
		private int fineADJMode = 0;
		/// <summary>
		/// Read by the sldrAdjust loop on its worker thread. Clearing it ends every running loop
		/// after its current sleep.
		/// </summary>
		private bool buttonHeld = false;
		private bool simPaused = false;
		/// <summary>
		/// Direction used by sldrAdjust: "AddHour" increments the second hand and "SubHour"
		/// decrements it.
		/// </summary>
		string btnPressed = "AddHour";
		/// <summary>
		/// Previous value of the seconds slider, compared with the new one to find the direction of
		/// travel.
		/// </summary>
		double seconds;

		/// <summary>
		/// Wrap value of the seconds slider. A jump between 50 and 0 counts as one wrap step, not a
		/// 50-step move.
		/// </summary>
		private double minMaxValue = 50;

		private System.ComponentModel.IContainer components;
		private PerpetuumSoft.Instrumentation.Windows.Forms.IndicatorWidget instFrm;
		private System.Windows.Forms.Timer refresh_Timer;
		private System.Windows.Forms.ContextMenuStrip cmndContxtInstrFm;
		private System.Windows.Forms.ToolStripMenuItem cmndContxtInstrFmLock;
		private System.Windows.Forms.ToolStripMenuItem cmndContxtInstrFmBezel;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripMenuItem cmndContxtInstrFmResize;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripMenuItem cmndContxtInstrFmClose;
		private System.Windows.Forms.Timer button_Timer;

		public ClockInstrumentForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			ApplicationSettings.dataFilePath = IniFiles.GetInstrumentDataFilePath(CommandLineArgs[0]);

			// With fewer than 12 arguments the form runs against the test coords INI and builds
			// its endpoint from whatever data already holds.
			if (CommandLineArgs.Length >= 12)
			{
				StartUp.parseCommandLine(CommandLineArgs);

				ApplicationSettings.iniPathInstrument = (ApplicationSettings.dataFilePath +
					"\\Instruments\\" + InstrumentSettings.panelName + "_" + InstrumentSettings.instrumentNumber + "_Coords.ini");

				this.cmndContxtInstrFmClose.Visible = false;
				this.toolStripSeparator2.Visible = false;

				data.ipEndPoint_instrId = IPAddress.Parse(InstrumentSettings.interfaceIPAddress.Trim());
				data.portNumber_instrId = InstrumentSettings.interfacePortNumber;
				data.endPoint_instrId = new IPEndPoint(data.ipEndPoint_instrId, data.portNumber_instrId);

				if (InstrumentSettings.lockInstrument)
				{
					// Clears the legacy ContextMenu property. Load also clears ContextMenuStrip
					// when the instrument is locked.
					this.instFrm.ContextMenu = null;
				}
			}
			else
			{
				ApplicationSettings.iniPathInstrument = ApplicationSettings.dataFilePath + "\\Test_Instruments\\Test_Instrument_Coords.ini";

				data.endPoint_instrId = new IPEndPoint(data.ipEndPoint_instrId, data.portNumber_instrId);
			}

			if (!InstrumentSettings.instrumentLicensed)
			{
				// unlicensed instrument is hidden after 10 minutes of operation
				System.Windows.Forms.Timer tmr = new System.Windows.Forms.Timer();
				// The timer is held only in this local, is not in components and is never
				// disabled, so it keeps re-hiding the widget every 600000 ms.
				tmr.Tick += new System.EventHandler(this.tmrUnLicensed_Tick);
				tmr.Interval = 600000;
				tmr.Enabled = true;
			}

			instFrm.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.instFrm_OnMouseWheel);
		}

		private void tmrUnLicensed_Tick(object sender, System.EventArgs e)
		{
			instFrm.Visible = false;
		}


		// zoom control =========================================
		private void zoom(double zoom)
		{
			// The form and widget share one size, and ZoomScale scales the drawing. For example, a
			// zoom of 1.5 gives 300x345.
			this.Size = new Size((int)Math.Round(200.0 * zoom), (int)Math.Round(230.0 * zoom));
			instFrm.Size = this.Size;
			instFrm.ZoomScale = zoom;
		}

		private void instFrm_OnMouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			double zoomDelta = 0;
			if (this.instFormLocked == false)
			{
				// One wheel notch of 120 gives 120/1000/16 = 0.0075, the same step as the plus and
				// minus keys.
				zoomDelta = (double)e.Delta / 1000 / 16;
				this.displayScale = this.displayScale + zoomDelta;
				this.zoom(this.displayScale);
				this.saveInstrumentPosition();
			}
		}
		private void instFrm_OnKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			double zoomDelta = 0;

			// Any other key leaves the delta at 0 but still re-applies the zoom and saves.
			if (e.KeyCode == System.Windows.Forms.Keys.Add)
			{
				zoomDelta = 0.0075;
			}
			else if (e.KeyCode == System.Windows.Forms.Keys.Subtract)
			{
				zoomDelta = -0.0075;
			}
			this.displayScale = this.displayScale + zoomDelta;
			this.zoom(this.displayScale);
			this.saveInstrumentPosition();
		}
		// ==================================================

		// Saving and load instance
		private void saveInstrumentPosition()
		{
			// The position is stored relative to the origin of the current screen, together with
			// that screen's index, so it can be restored on the same monitor.
			Screen current = Screen.FromControl(this);

			int screenNumber = Array.IndexOf(Screen.AllScreens, current);

			int startX = current.Bounds.X;
			int startY = current.Bounds.Y;

			int x = this.Location.X - startX;
			int y = this.Location.Y - startY;

			Utility.IniFiles.WriteInstrumentIni("STARTUP", "Screen", screenNumber.ToString());

			Utility.IniFiles.WriteInstrumentIni("STARTUP", "X", x.ToString());
			Utility.IniFiles.WriteInstrumentIni("STARTUP", "Y", y.ToString());

			Utility.IniFiles.WriteInstrumentIni("STARTUP", "Position_Locked", cmndContxtInstrFmLock.Checked.ToString());
			Utility.IniFiles.WriteInstrumentIni("Zoom", "ZoomScale", displayScale.ToString());
		}

		private void loadInstrumentPosition()
		{
			// Nothing is restored unless X was saved. Either way, zoom is applied with the current
			// displayScale.
			if (Utility.IniFiles.ReadInstrumentIni("STARTUP", "X") != null)
			{
				Int32 screenNum = 0;

				if (Utility.IniFiles.ReadInstrumentIni("STARTUP", "Screen") != null)
				{
					screenNum = Int32.Parse(Utility.IniFiles.ReadInstrumentIni("STARTUP", "Screen"));
				}

				// A saved index beyond the current monitor count falls back to the primary entry.
				// For example, a saved 2 with two screens becomes 0.
				if (screenNum > Screen.AllScreens.Count() - 1)
				{
					screenNum = 0;
				}

				Screen startUpScreen = Screen.AllScreens[screenNum];

				int startX = startUpScreen.Bounds.X;
				int startY = startUpScreen.Bounds.Y;

				// Offsets are added back to the screen origin. For example, X=100 on a screen
				// whose Bounds.X is 1920 gives 2020.
				int x = Int32.Parse(Utility.IniFiles.ReadInstrumentIni("STARTUP", "X")) + startX;
				int y = Int32.Parse(Utility.IniFiles.ReadInstrumentIni("STARTUP", "Y")) + startY;

				this.Location = new Point(x, y);

				if (Utility.IniFiles.ReadInstrumentIni("STARTUP", "Position_Locked") != null)
				{
					// The saved flag is ORed with the global lockInstrument, so the INI file
					// cannot unlock a globally locked instrument.
					this.instFormLocked = Boolean.Parse(Utility.IniFiles.ReadInstrumentIni("STARTUP", "Position_Locked")) || InstrumentSettings.lockInstrument;
				}
				else
				{
					this.instFormLocked = false;
				}

				// Setting Checked raises CheckedChanged, which disables Reset Size while the form
				// is locked.
				cmndContxtInstrFmLock.Checked = this.instFormLocked;


				if (Utility.IniFiles.ReadInstrumentIni("Zoom", "ZoomScale") != null)
				{
					displayScale = Double.Parse(Utility.IniFiles.ReadInstrumentIni("Zoom", "ZoomScale"));
				}
			}
			this.zoom(displayScale);
		}
		//==================

		private void ClockInstrumentForm_Load(object sender, System.EventArgs e)
		{
			// Names must match elements in the instrument stream. The `as` casts yield null for a
			// missing element, and the first member access on it then throws.
			sldrSeconds = instFrm.Instrument.GetObject ("SECONDHAND") as Slider;
			sldrUTCHours = instFrm.Instrument.GetObject("UTC_HOURS") as Slider;
			sldrUTCMinutes = instFrm.Instrument.GetObject("UTC_MINUTES") as Slider;
			sldrLHours = instFrm.Instrument.GetObject("L_HOURS") as Slider;
			sldrLMinutes = instFrm.Instrument.GetObject("L_MINUTES") as Slider;
			jointSM = instFrm.Instrument.GetObject("JOINTSM") as Joint;
			sldrSecondHand = instFrm.Instrument.GetObject("SECONDHANDSM") as Slider;

			sldrSeconds.ValueChanged += new PropertyEventHandler(sldrSeconds_ValueChanged);

			displayBezel = instFrm.Instrument.GetObject("DisplayBezel") as Group;

			nightLighting = instFrm.Instrument.GetObject("NightLighting") as Group;

			WWIILighting = instFrm.Instrument.GetObject("WWIILighting") as Group;
			// Both lighting overlays start hidden, and refresh_Timer_Tick decides their visibility
			// afterwards.
			nightLighting.Visible = false;
			WWIILighting.Visible = false;

			// Bezel, position and zoom, then the memory maps are all set up before the timers
			// start, so the first tick finds the maps open.
			setClockBezelStatus();
			loadInstrumentPosition();
			openMemoryMaps();

			if (InstrumentSettings.lockInstrument)
			{
				instFrm.ContextMenuStrip = null;
			}

			refresh_Timer.Interval = InstrumentSettings.valueReadInterval;
			refresh_Timer.Enabled = true;

			// Ticks every 1000 ms as set in the designer.
			button_Timer.Enabled = true;
		}


		// clock on reversed
		private void sldrSeconds_ValueChanged(object sender, System.EventArgs e)
		{
			double value = sldrSeconds.Value;
			string direction = "forward";

			// Wrap cases come first. For example, 50 to 0 is forward and 0 to 50 is backward,
			// while 20 to 21 falls through to the plain comparison as forward. An equal value
			// keeps the default "forward".
			if (value == minMaxValue && seconds == 0)
			{
				direction = "backward";
			}
			else if (value == 0 && seconds == minMaxValue)
			{
				direction = "forward";
			}
			else if (seconds > value)
			{
				direction = "backward";
			}
			else if (seconds < value)
			{
				direction = "forward";
			}

			seconds = value;

			// The hand moves one unit against the slider's direction and stays within 0..360. For
			// example, backward from 360 gives 1, and forward from 0 gives 359.
			if (direction == "backward")
			{
				if ((sldrSecondHand.Value + 1) > 360)
				{
					sldrSecondHand.Value = (sldrSecondHand.Value + 1) - 360;
				}
				else
				{
					sldrSecondHand.Value = sldrSecondHand.Value + 1;
				}
			}
			else if (direction == "forward")
			{
				if ((sldrSecondHand.Value - 1) < 0)
				{
					sldrSecondHand.Value = sldrSecondHand.Value - 1 + 360;
				}
				else
				{
					sldrSecondHand.Value = sldrSecondHand.Value - 1;
				}
			}
		}


		private void setClockBezelStatus()
		{
			//If the bezel has been made visible/invisible then that value is used,
			//else the instrument setting is used

			if (Utility.IniFiles.ReadInstrumentIni("DisplayBezel", "Visible") != null)
			{
				// With an override stored, the item is checked and its text names the current
				// state ("Hide Bezel" when hidden). Without one, the text names the action and the
				// item is unchecked.
				displayBezel.Visible = Convert.ToBoolean(Utility.IniFiles.ReadInstrumentIni("DisplayBezel", "Visible"));

				if (displayBezel.Visible == false)
				{
					this.cmndContxtInstrFmBezel.Text = "Hide Bezel";
				}
				else
				{
					this.cmndContxtInstrFmBezel.Text = "Show Bezel";
				}

				this.cmndContxtInstrFmBezel.Checked = true;
			}
			else
			{
				displayBezel.Visible = InstrumentSettings.showBezel;

				if (displayBezel.Visible)
				{
					this.cmndContxtInstrFmBezel.Text = "Hide Bezel";
				}
				else
				{
					this.cmndContxtInstrFmBezel.Text = "Show Bezel";
				}

				this.cmndContxtInstrFmBezel.Checked = false;
			}

			// Recalculate makes the visibility change take effect in the drawing.
			instFrm.Instrument.Recalculate();
		}


		// shared memory maps
		private void openMemoryMaps()
		{
			// Each map is opened or created before it is initialized. The refresh tick and
			// ButtonData calls need all four maps.
			AcfSystemsData.openOrCreate();
			AcfSystemsData.initialize();
			EnviroData.openOrCreate();
			EnviroData.initialize();
			MiscData.openOrCreate();
			MiscData.initialize();
			ButtonData.openOrCreate();
			ButtonData.initialize();
		}
		// =================



		private void instFrm_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			PerpetuumSoft.Instrumentation.Model.Element element = instFrm.GetElementAt(e.X, e.Y);

			// Presses on anything but the joint or the dial are treated as window drags.
			if (string.Compare(element.Name,"joint_SM") != 0 && string.Compare(element.Name,"mainClockDial") != 0)
			{
				if (e.Button == MouseButtons.Left)
				{
					if (instFormLocked == false)
					{
						Cursor.Current = Cursors.Hand;
						// Only an unlocked form passes the left press on through ReleaseCapture
						// and SendMessage to its own handle. A locked form just shows the No
						// cursor.
						ReleaseCapture();
						SendMessage(this.Handle, 0xA1, 0x2, 0);
					}
					else
					{
						Cursor.Current = Cursors.No;
					}
				}
			}
			else if (string.Compare(element.Name,"joint_SM") == 0)
			{
				// The radius is enlarged only from its resting 87.5, giving 113.75, so repeated
				// presses cannot compound. MouseUp divides it back.
				if (jointSM.Radius == 87.5)
				{
					jointSM.Radius = jointSM.Radius * 1.3;
				}
			}
			else if (string.Compare(element.Name,"mainClockDial") == 0)
			{
				// Clicking the dial acts like a Clk_Sync button message.
				this.adjustTimeValues("Clk_Sync");
			}
		}

		private void adjustTimeValues(string sw)
		{
			// Messages have the form "Name|State". AddHour and SubHour read the second field, but
			// Clk_Sync needs only the name.
			String[] values = sw.Split('|');

			if (values[0] == "AddHour")
			{
				if (values[1] == "Pressed")
				{
					// The flag is set before the thread starts so its loop runs. Every "Pressed"
					// message starts another thread, and any other state stops them all.
					buttonHeld = true;
					btnPressed = "SubHour";
					System.Threading.Thread adjust = new System.Threading.Thread (new System.Threading.ThreadStart(sldrAdjust));
					adjust.Start();
				}
				else
				{
					buttonHeld = false;
				}
				return;
			}
			if (values[0] == "SubHour")
			{
				if (values[1] == "Pressed")
				{
					buttonHeld = true;
					btnPressed = "AddHour";
					System.Threading.Thread adjust = new System.Threading.Thread (new System.Threading.ThreadStart(sldrAdjust));
					adjust.Start();
				}
				else
				{
					buttonHeld = false;
				}
				return;
			}


			// 'Clk_Sync' initiates fineADJMode
			if (values[0] == "Clk_Sync")
			{
				// The first Clk_Sync starts the per-second stepping, the second freezes it at mode
				// 2, and the third resets the mode and both L sliders.
				if (fineADJMode == 0)
				{
					fineADJMode = 1;
					return;
				}
				if (fineADJMode == 1)
				{
					fineADJMode = 2;
					return;
				}
				fineADJMode = 0;
				sldrLHours.Value = 0;
				sldrLMinutes.Value = 0;
			}
		}

		/// <summary>
		/// Runs on a worker thread and writes the slider directly. Step timing speeds up the longer
		/// the button is held: 80 ms for counts 1 to 9, 40 ms for 11 to 49, and 10 ms otherwise.
		/// Count 10 matches neither range, so it also gets 10 ms.
		/// </summary>
		private void sldrAdjust()
		{
			int count = 0;
			while (buttonHeld)
			{
				count += 1;

				if (btnPressed == "AddHour")
				{
					// Stepping up past 360 restarts at 1, and stepping down below 0 restarts at
					// 359.
					if ((sldrSecondHand.Value + 1) > 360)
					{
						sldrSecondHand.Value = 1;
					}
					else
					{
						sldrSecondHand.Value = sldrSecondHand.Value + 1;
					}
				}
				else if (btnPressed == "SubHour")
				{
					if ((sldrSecondHand.Value - 1) < 0)
					{
						sldrSecondHand.Value = 359;
					}
					else
					{
						sldrSecondHand.Value = sldrSecondHand.Value - 1;
					}
				}

				if (count < 10)
				{
					Thread.Sleep(80);
				}
				else if (count > 10 && count < 50)
				{
					Thread.Sleep(40);
				}
				else
				{
					Thread.Sleep(10);
				}
			}
		}


		private void ClockInstrumentForm_Deactivate(object sender, System.EventArgs e)
		{
			// Saving on deactivation captures the new location after a drag.
			this.saveInstrumentPosition();
		}

		private void instFrm_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (jointSM.Radius != 87.5)
			{
				jointSM.Radius = jointSM.Radius / 1.3;
			}

			Cursor.Current = Cursors.Default;
		}

		private void cmndContxtInstrFmLock_Click(object sender, System.EventArgs e)
		{
			// CheckOnClick has already flipped Checked when Click fires, so the stored value is
			// the new state.
			Utility.IniFiles.WriteInstrumentIni("STARTUP", "Position_Locked", cmndContxtInstrFmLock.Checked.ToString());
			this.instFormLocked = cmndContxtInstrFmLock.Checked;
		}

		private void cmndContxtInstrFmReset_Click(object sender, System.EventArgs e)
		{
			// The reset scale is not written here and is persisted by the next
			// saveInstrumentPosition call.
			displayScale = 1.0;
			this.zoom(displayScale);
		}

		private void cmndContxtInstrFmLock_CheckedChanged(object sender, System.EventArgs e)
		{
			cmndContxtInstrFmResize.Enabled = !cmndContxtInstrFmLock.Checked;
		}

		private void refresh_Timer_Tick (object sender, System.EventArgs e)
		{
			string[] btns = new string[] { "AddHour", "Clk_Sync", "SubHour" };

			// Any exception from reading or parsing is swallowed, so a failed tick changes nothing
			// and the next tick retries.
			try
			{
				EnviroData.read();
				AcfSystemsData.read();
				MiscData.read();
				simPaused = MiscData.data.SimPaused == 1;

				// The UTC_HOURS and UTC_MINUTES sliders are driven by the LocalTime fields.
				sldrUTCHours.Value = EnviroData.data.LocalTimeHours;
				sldrUTCMinutes.Value = EnviroData.data.LocalTimeMinutes;

				ButtonData.getButtonPress();                               // which button was pressed?
				// Only the part before "|" is matched. Button messages other than these three are
				// left in place, not removed.
				if (btns.Contains(ButtonData.data.ButtonPressed.Split('|')[0]))          // if it's one of ours, do the easily detectable actions
				{
					adjustTimeValues(ButtonData.data.ButtonPressed);
					ButtonData.removeButtonPress();
				}

				// Only the overlay named by instrumentLighting is updated. Any other setting
				// leaves both hidden.
				if (InstrumentSettings.instrumentLighting == "Night")
				{
					nightLighting.Visible = (EnviroData.data.IsDark > 0 && InstrumentSettings.enableNightMode);
				}
				else if (InstrumentSettings.instrumentLighting == "WWII")
				{
					WWIILighting.Visible = (EnviroData.data.IsDark > 0 && InstrumentSettings.enableNightMode);
				}
			}
			catch
			{
			}
		}


		private void cmndContxtInstrFmClose_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void cmndContxtInstrFmBezel_Click(object sender, System.EventArgs e)
		{
			// CheckOnClick flips Checked before this runs. Clicking while no override exists
			// stores the opposite of the default, and clicking while one exists writes null for
			// the section and falls back to showBezel.
			if (cmndContxtInstrFmBezel.Checked == true && cmndContxtInstrFmBezel.Text == "Hide Bezel")
			{
				Utility.IniFiles.WriteInstrumentIni("DisplayBezel", "Visible", false.ToString());
			}
			else if (cmndContxtInstrFmBezel.Checked == true && cmndContxtInstrFmBezel.Text == "Show Bezel")
			{
				Utility.IniFiles.WriteInstrumentIni("DisplayBezel", "Visible", true.ToString());
			}
			else
			{
				Utility.IniFiles.WriteInstrumentIni("DisplayBezel", null, null);
			}

			setClockBezelStatus();
		}

		private void instFrm_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			PerpetuumSoft.Instrumentation.Model.Element element = instFrm.GetElementAt(e.X, e.Y);

			// Over joint_SM or button_3 the hand cursor shows and the context menu is removed, so
			// a right-click there opens nothing. Elsewhere the menu returns unless lockInstrument
			// is set.
			switch (string.Compare(element.Name,"joint_SM") == 0 || string.Compare(element.Name,"button_3") == 0 ? 1 : 0)
			{
				case 1:
					this.Cursor = Cursors.Hand;
					instFrm.ContextMenuStrip = null;
				break;
				default:
					instFrm.ContextMenuStrip = InstrumentSettings.lockInstrument ? null : cmndContxtInstrFm;
					this.Cursor = Cursors.Default;
				break;
			}
		}

		private void button_Timer_Tick(object sender, EventArgs e)
		{
			// Minutes wrap past 60 to 1 and carry one hour, and hours wrap past 60 to 0. For
			// example, 60 minutes at hour 5 becomes 1 minute at hour 6.
			if (fineADJMode == 1 && simPaused == false)
			{
				if ((sldrLMinutes.Value + 1) > 60)
				{
					sldrLMinutes.Value = 1;

					if ((sldrLHours.Value + 1) > 60)
					{
						sldrLHours.Value = 0;
					}
					else
					{
						sldrLHours.Value = sldrLHours.Value + 1;
					}
				}
				else
				{
					sldrLMinutes.Value = sldrLMinutes.Value + 1;
				}
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// 
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// components owns the two designer timers and the context menu.
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Used by instFrm_MouseDown together with ReleaseCapture.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "SendMessage")]
		public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

		[DllImport("user32.dll", EntryPoint = "ReleaseCapture")]
		public static extern bool ReleaseCapture();

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ClockInstrumentForm));
			this.instFrm = new PerpetuumSoft.Instrumentation.Windows.Forms.IndicatorWidget();
			this.cmndContxtInstrFm = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.cmndContxtInstrFmLock = new System.Windows.Forms.ToolStripMenuItem();
			this.cmndContxtInstrFmBezel = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.cmndContxtInstrFmResize = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.cmndContxtInstrFmClose = new System.Windows.Forms.ToolStripMenuItem();
			this.refresh_Timer = new System.Windows.Forms.Timer(this.components);
			this.button_Timer = new System.Windows.Forms.Timer(this.components);
			this.cmndContxtInstrFm.SuspendLayout();
			this.SuspendLayout();
			// 
			// instFrm
			// 
			this.instFrm.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
			this.instFrm.ContextMenuStrip = this.cmndContxtInstrFm;
			this.instFrm.Cursor = System.Windows.Forms.Cursors.Default;
			this.instFrm.HideFocusRectangle = true;
			this.instFrm.InstrumentationStream = ((string)(resources.GetObject("instFrm.InstrumentationStream")));
			this.instFrm.Location = new System.Drawing.Point(0, 0);
			this.instFrm.Maximum = 0;
			this.instFrm.Minimum = 0;
			this.instFrm.Name = "instFrm";
			this.instFrm.Size = new System.Drawing.Size(200, 230);
			this.instFrm.TabIndex = 2;
			this.instFrm.KeyDown += new System.Windows.Forms.KeyEventHandler(this.instFrm_OnKeyDown);
			this.instFrm.MouseDown += new System.Windows.Forms.MouseEventHandler(this.instFrm_MouseDown);
			this.instFrm.MouseMove += new System.Windows.Forms.MouseEventHandler(this.instFrm_MouseMove);
			this.instFrm.MouseUp += new System.Windows.Forms.MouseEventHandler(this.instFrm_MouseUp);
			// 
			// cmndContxtInstrFm
			// 
			this.cmndContxtInstrFm.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.cmndContxtInstrFm.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmndContxtInstrFmLock,
            this.cmndContxtInstrFmBezel,
            this.toolStripSeparator1,
            this.cmndContxtInstrFmResize,
            this.toolStripSeparator2,
            this.cmndContxtInstrFmClose});
			this.cmndContxtInstrFm.Name = "cmndContxtInstrFm";
			this.cmndContxtInstrFm.Size = new System.Drawing.Size(186, 104);
			// 
			// cmndContxtInstrFmLock
			// 
			this.cmndContxtInstrFmLock.CheckOnClick = true;
			this.cmndContxtInstrFmLock.Image = ((System.Drawing.Image)(resources.GetObject("cmndContxtInstrFmLock.Image")));
			this.cmndContxtInstrFmLock.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.cmndContxtInstrFmLock.Name = "cmndContxtInstrFmLock";
			this.cmndContxtInstrFmLock.Size = new System.Drawing.Size(185, 22);
			this.cmndContxtInstrFmLock.Text = "Lock Position";
			this.cmndContxtInstrFmLock.ToolTipText = "Locks the location of the instrument";
			this.cmndContxtInstrFmLock.CheckedChanged += new System.EventHandler(this.cmndContxtInstrFmLock_CheckedChanged);
			this.cmndContxtInstrFmLock.Click += new System.EventHandler(this.cmndContxtInstrFmLock_Click);
			// 
			// cmndContxtInstrFmBezel
			// 
			this.cmndContxtInstrFmBezel.CheckOnClick = true;
			this.cmndContxtInstrFmBezel.Image = ((System.Drawing.Image)(resources.GetObject("cmndContxtInstrFmBezel.Image")));
			this.cmndContxtInstrFmBezel.Name = "cmndContxtInstrFmBezel";
			this.cmndContxtInstrFmBezel.Size = new System.Drawing.Size(185, 22);
			this.cmndContxtInstrFmBezel.Text = "Hide Bezel";
			this.cmndContxtInstrFmBezel.Click += new System.EventHandler(this.cmndContxtInstrFmBezel_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(182, 6);
			// 
			// cmndContxtInstrFmResize
			// 
			this.cmndContxtInstrFmResize.Image = ((System.Drawing.Image)(resources.GetObject("cmndContxtInstrFmResize.Image")));
			this.cmndContxtInstrFmResize.Name = "cmndContxtInstrFmResize";
			this.cmndContxtInstrFmResize.Size = new System.Drawing.Size(185, 22);
			this.cmndContxtInstrFmResize.Text = "Reset Size";
			this.cmndContxtInstrFmResize.Click += new System.EventHandler(this.cmndContxtInstrFmReset_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(182, 6);
			// 
			// cmndContxtInstrFmClose
			// 
			this.cmndContxtInstrFmClose.Image = ((System.Drawing.Image)(resources.GetObject("cmndContxtInstrFmClose.Image")));
			this.cmndContxtInstrFmClose.Name = "cmndContxtInstrFmClose";
			this.cmndContxtInstrFmClose.Size = new System.Drawing.Size(185, 22);
			this.cmndContxtInstrFmClose.Text = "Close Window";
			this.cmndContxtInstrFmClose.ToolTipText = "Close program meter";
			this.cmndContxtInstrFmClose.Click += new System.EventHandler(this.cmndContxtInstrFmClose_Click);
			// 
			// refresh_Timer
			// 
			this.refresh_Timer.Tick += new System.EventHandler(this.refresh_Timer_Tick);
			// 
			// button_Timer
			// 
			this.button_Timer.Interval = 1000;
			this.button_Timer.Tick += new System.EventHandler(this.button_Timer_Tick);
			// 
			// ClockInstrumentForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.DarkSlateGray;
			this.ClientSize = new System.Drawing.Size(200, 230);
			this.ControlBox = false;
			this.Controls.Add(this.instFrm);
			this.DoubleBuffered = true;
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ForeColor = System.Drawing.SystemColors.ControlText;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ClockInstrumentForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.TopMost = true;
			this.TransparencyKey = System.Drawing.Color.DarkSlateGray;
			this.Deactivate += new System.EventHandler(this.ClockInstrumentForm_Deactivate);
			this.Load += new System.EventHandler(this.ClockInstrumentForm_Load);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.instFrm_OnKeyDown);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.instFrm_MouseDown);
			this.cmndContxtInstrFm.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

	}
}
