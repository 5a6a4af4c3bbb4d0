// Stand-in for the vendor's PerpetuumSoft instrument library, written from the clock form's calls alone.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;
using PerpetuumSoft.Instrumentation.Drawing;
using PerpetuumSoft.Instrumentation.Graphics;

namespace PerpetuumSoft.Framework.Model
{
	public delegate void PropertyEventHandler(object sender, EventArgs e);
}

namespace PerpetuumSoft.Instrumentation.Model
{
	public abstract class Element
	{
		private bool visible = true;
		internal Instrument instrument;

		public string Name { get; set; }

		public bool Visible
		{
			get { return visible; }
			set
			{
				visible = value;
				instrument.Recalculate();
			}
		}

		internal abstract void Draw(System.Drawing.Graphics graphics);

		// the topmost visible named circle under the point, else null
		internal virtual Element HitTest(PointF point)
		{
			return null;
		}
	}

	// its elements are drawn only when it is visible
	public class Group : Element
	{
		internal readonly List<Element> elements = new List<Element>();

		internal override void Draw(System.Drawing.Graphics graphics)
		{
			if (Visible)
			{
				elements.ForEach(element => element.Draw(graphics));
			}
		}

		internal override Element HitTest(PointF point)
		{
			return Visible ? elements.AsEnumerable().Reverse().Select(element => element.HitTest(point)).FirstOrDefault(hit => hit != null) : null;
		}
	}

	// built from the definition: <instrument> holding <group>, <circle>, and <joint> with its <slider>s
	public class Instrument : Group
	{
		private readonly List<Element> all = new List<Element>();
		internal event Action Changed;

		internal Instrument(string definition)
		{
			instrument = this;
			foreach (XElement child in XElement.Parse(definition).Elements())
			{
				elements.Add(create(child, null));
			}
		}

		internal IEnumerable<Slider> sliders => all.OfType<Slider>();

		public Element GetObject(string name)
		{
			return all.Find(element => element.Name == name);
		}

		public void Recalculate()
		{
			Changed?.Invoke();
		}

		private Element create(XElement definition, Joint joint)
		{
			PointF centre = new PointF((float?)definition.Attribute("x") ?? 0, (float?)definition.Attribute("y") ?? 0);
			Color color = Color.FromArgb((int?)definition.Attribute("alpha") ?? 255, Color.FromName((string)definition.Attribute("color") ?? "Black"));
			Element element;
			switch (definition.Name.LocalName)
			{
				case "circle":
					element = new Circle { centre = centre, radius = (float)definition.Attribute("r"), color = color };
					break;
				case "joint":
					element = joint = new Joint { centre = centre, Radius = (double)definition.Attribute("r") };
					break;
				case "slider":
					element = new Slider { joint = joint, minimum = (double?)definition.Attribute("min") ?? 0, maximum = (double)definition.Attribute("max"),
						length = (float?)definition.Attribute("length") ?? 1, width = (float?)definition.Attribute("width") ?? 1, color = color, knob = (string)definition.Attribute("knob") };
					break;
				default:
					element = new Group();
					break;
			}
			element.Name = (string)definition.Attribute("name");
			element.instrument = this;
			all.Add(element);
			foreach (XElement child in definition.Elements())
			{
				((Group)element).elements.Add(create(child, joint));
			}
			return element;
		}
	}
}
