// Stand-in for the vendor's PerpetuumSoft instrument library, written from the clock form's calls alone.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using PerpetuumSoft.Instrumentation.Drawing;
using PerpetuumSoft.Instrumentation.Model;

namespace PerpetuumSoft.Instrumentation.Windows.Forms
{
	// shows an instrument; pressing a slider's knob and dragging turns that slider
	public class IndicatorWidget : UserControl
	{
		private string instrumentationStream;
		private double zoomScale = 1;
		private Slider turning;

		public IndicatorWidget()
		{
			DoubleBuffered = true;
		}

		public Instrument Instrument { get; private set; }
		public bool HideFocusRectangle { get; set; }
		public int Maximum { get; set; }
		public int Minimum { get; set; }

		public string InstrumentationStream
		{
			get { return instrumentationStream; }
			set
			{
				instrumentationStream = value;
				Instrument = new Instrument(value);
				Instrument.Changed += Invalidate;
				Invalidate();
			}
		}

		public double ZoomScale
		{
			get { return zoomScale; }
			set
			{
				zoomScale = value;
				Invalidate();
			}
		}

		public Element GetElementAt(int x, int y)
		{
			return Instrument.HitTest(unzoom(new Point(x, y))) ?? Instrument;
		}

		private PointF unzoom(Point point)
		{
			return new PointF((float)(point.X / zoomScale), (float)(point.Y / zoomScale));
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
			e.Graphics.ScaleTransform((float)zoomScale, (float)zoomScale);
			Instrument.Draw(e.Graphics);
			base.OnPaint(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			string name = GetElementAt(e.X, e.Y).Name;
			turning = Instrument.sliders.FirstOrDefault(slider => slider.knob != null && slider.knob == name);
			base.OnMouseDown(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			turning?.turnTo(unzoom(e.Location));
			base.OnMouseMove(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			turning = null;
			base.OnMouseUp(e);
		}
	}
}
