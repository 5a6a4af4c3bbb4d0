/*
 * Starts the Windows Forms message loop on the clock instrument form.
 */
using System;
using System.Windows.Forms;

namespace FlightClockBf109
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.Run(new ClockInstrumentForm());
		}
	}
}
