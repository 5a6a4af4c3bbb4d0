// Stand-in for the vendor's PerpetuumSoft instrument library, written from the clock form's calls alone.
using System;
using System.Drawing;
using PerpetuumSoft.Framework.Drawing;
using PerpetuumSoft.Framework.Model;
using PerpetuumSoft.Instrumentation.Model;

namespace PerpetuumSoft.Framework.Drawing
{
	// angles in degrees, clockwise from twelve o'clock
	public static class Angle
	{
		public static PointF Point(PointF centre, double degrees, double length)
		{
			double radians = degrees * Math.PI / 180;
			return new PointF(centre.X + (float)(length * Math.Sin(radians)), centre.Y - (float)(length * Math.Cos(radians)));
		}

		public static double Of(PointF centre, PointF point)
		{
			double degrees = Math.Atan2(point.X - centre.X, centre.Y - point.Y) * 180 / Math.PI;
			return degrees < 0 ? degrees + 360 : degrees;
		}
	}
}

namespace PerpetuumSoft.Instrumentation.Graphics
{
	public class Circle : Element
	{
		internal PointF centre;
		internal float radius;
		internal Color color;

		internal override void Draw(System.Drawing.Graphics graphics)
		{
			if (Visible)
			{
				using (Brush brush = new SolidBrush(color))
				{
					graphics.FillEllipse(brush, centre.X - radius, centre.Y - radius, 2 * radius, 2 * radius);
				}
			}
		}

		// an unnamed circle only decorates: the mouse goes through it
		internal override Element HitTest(PointF point)
		{
			double x = point.X - centre.X, y = point.Y - centre.Y;
			return Visible && Name != null && x * x + y * y <= radius * radius ? this : null;
		}
	}
}

namespace PerpetuumSoft.Instrumentation.Drawing
{
	// a pivot: its sliders are needles about its centre, as long as its Radius times their length
	public class Joint : Group
	{
		internal PointF centre;
		private double radius;

		public double Radius
		{
			get { return radius; }
			set
			{
				radius = value;
				instrument?.Recalculate();
			}
		}
	}

	// a needle whose angle goes from 0 at Minimum to a full turn at Maximum
	public class Slider : Element
	{
		internal Joint joint;
		internal double minimum, maximum;
		internal float length, width;
		internal Color color;
		internal string knob;
		private double value;

		public event PropertyEventHandler ValueChanged;

		public double Value
		{
			get { return value; }
			set
			{
				if (this.value != value)
				{
					this.value = value;
					instrument.Recalculate();
					ValueChanged?.Invoke(this, EventArgs.Empty);
				}
			}
		}

		internal override void Draw(System.Drawing.Graphics graphics)
		{
			if (Visible)
			{
				using (Pen pen = new Pen(color, width))
				{
					graphics.DrawLine(pen, joint.centre, Angle.Point(joint.centre, 360 * (value - minimum) / (maximum - minimum), length * joint.Radius));
				}
			}
		}

		// the whole value that points the needle towards the point, as the mouse turns the knob
		internal void turnTo(PointF point)
		{
			Value = Math.Round(minimum + (maximum - minimum) * Angle.Of(joint.centre, point) / 360);
		}
	}
}
