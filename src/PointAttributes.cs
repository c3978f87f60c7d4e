using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;

using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Internet.Server
{
	/// <summary>
	/// The settings of one point (or of one point in every series) that replace the settings of its series.
	/// Only the attributes that have been set are kept; the others come from the series and the chart.
	/// </summary>
	public class PointAttributes : AttributesBase, IPersistable, IRequiresDisplayInfo, IDisposable
	{
		// the attributes that have been set, by AttributeCode, and their bits (GlobalAttributes.AttributeBit)
		private Hashtable attributes = new Hashtable();
		/// <summary>
		/// Invariant: a bit is set in mask exactly when the matching code is a key in attributes.
		/// </summary>
		private int mask;
		private object tag;

		internal GlobalAttributes globalAttributes;
		// the chart the attributes are attached to (null until attached)
		internal ChartDisplayInfo displayInfo;
		// the series and the point they belong to (-1: all series, or not in a collection)
		internal int seriesIndex = -1;
		internal int pointIndex = -1;

		/// <summary>
		/// Creates attributes that set nothing; assign them to a point of <see cref="ChartCore.Point"/>.
		/// </summary>
		public PointAttributes()
		{
		}

		internal PointAttributes(GlobalAttributes globalAttributes)
		{
			this.globalAttributes = globalAttributes;
		}

		/// <summary>
		/// The colour of the point; Color.Empty when the point takes the colour of its series.
		/// </summary>
		[NotifyParentProperty(true)]
		public Color Color
		{
			get
			{
				object color = GetAttribute(AttributeCode.Color);
				return color != null ? (Color)color : DefaultColor;
			}
			// An Empty colour is removed rather than stored, so it clears the mask bit and falls
			// back to DefaultColor.
			set { SetAttribute(AttributeCode.Color, value.IsEmpty ? null : (object)value); }
		}

		/// <summary>
		/// The link of the point in the image map; asking for it gives the point a link of its own.
		/// </summary>
		[NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Link Link
		{
			get
			{
				Link link = GetAttribute(AttributeCode.Link) as Link;
				if (link == null)
				{
					// Reading Link stores a new link, which sets the Link bit and notifies the
					// chart.
					link = new Link(this, displayInfo, false);
					SetAttribute(AttributeCode.Link, link);
				}
				return link;
			}
			set { SetAttribute(AttributeCode.Link, value); }
		}

		/// <summary>
		/// Whether the point shows its value as a label; when not set, the chart's setting applies.
		/// </summary>
		[NotifyParentProperty(true)]
		public bool PointLabels
		{
			get
			{
				object labels = GetAttribute(AttributeCode.Labels);
				if (labels != null)
					return (bool)labels;
				// When the attribute is not set, the chart's PointLabels applies. Unattached
				// attributes give false.
				return displayInfo != null && displayInfo.OwnerChart != null && displayInfo.OwnerChart.PointLabels;
			}
			set { SetAttribute(AttributeCode.Labels, value); }
		}

		/// <summary>
		/// Any object the page keeps with the point; the %L field of a tooltip shows it.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object Tag
		{
			get { return tag; }
			set { tag = value; }
		}

		internal virtual Color DefaultColor
		{
			get { return Color.Empty; }
		}

		/// <summary>
		/// The value of the attribute, or null when it is not set here.
		/// </summary>
		internal object GetAttribute(AttributeCode code)
		{
			return attributes[code];
		}

		/// <summary>
		/// Sets the attribute (null removes it); true when its value changed.
		/// </summary>
		internal bool SetAttribute(AttributeCode code, object value)
		{
			object old = attributes[code];
			int bit = GlobalAttributes.AttributeBit(code);
			if (value == null)
			{
				if (old == null)
					return false;
				attributes.Remove(code);
				mask &= ~bit;
			}
			else
			{
				// Setting the same value again returns false and does not notify the chart.
				if (value.Equals(old))
					return false;
				attributes[code] = value;
				mask |= bit;
				// This code only ever adds bits to pointAttributeMask. Removing an attribute here
				// never clears them.
				if (globalAttributes != null)
					globalAttributes.pointAttributeMask |= bit;
			}
			SetProp(SetPropFlag.AnyAppearance);
			return true;
		}

		/// <summary>
		/// True when this sets any of the attributes that <paramref name="attrs"/> sets.
		/// </summary>
		internal bool SetsAnyOf(AttributesBase attrs)
		{
			PointAttributes other = attrs as PointAttributes;
			if (other == null)
				return mask != 0;
			return (mask & other.mask) != 0;
		}

		/// <summary>
		/// Attaches the attributes to a chart.
		/// </summary>
		internal void Attach(ChartDisplayInfo display)
		{
			displayInfo = display;
			// When attached to a chart, the chart's GlobalAttributes replace any value given to
			// the constructor.
			if (display != null && display.OwnerChart != null)
				globalAttributes = display.OwnerChart.m_GlobalAttributes;
			Link link = attributes[AttributeCode.Link] as Link;
			if (link != null)
				link.Attach(this, display);
		}

		internal void SetDisplayInfo(IDisplayInfo display)
		{
			Attach(display as ChartDisplayInfo);
		}

		void IRequiresDisplayInfo.SetDisplayInfo(IDisplayInfo display)
		{
			SetDisplayInfo(display);
		}

		/// <summary>
		/// Tells the chart that an attribute changed.
		/// </summary>
		internal void SetProp(SetPropFlag flags)
		{
			if (displayInfo != null && displayInfo.OwnerChart != null)
				displayInfo.OwnerChart.OnSetProp(flags);
		}

		internal void SerializeAttributes(bool write, IPersistBase pb)
		{
			object color = attributes[AttributeCode.Color];
			Color clr = color != null ? (Color)color : Color.Empty;
			pb.Serialize("Color", ref clr, Color.Empty);

			object link = pb.Serialize("Link", attributes[AttributeCode.Link], "Link", ObjFlags.None);

			object labels = attributes[AttributeCode.Labels];
			// Labels are stored as three states: -1 means not set, 1 means true and 0 means false.
			int nLabels = labels == null ? -1 : ((bool)labels ? 1 : 0);
			pb.Serialize("PointLabels", ref nLabels, -1);

			// Reading replaces all three attributes without notifying the chart. An Empty colour,
			// a null link or -1 clears the matching attribute.
			if (!write)
			{
				Put(AttributeCode.Color, clr.IsEmpty ? null : (object)clr);
				Put(AttributeCode.Link, link);
				Put(AttributeCode.Labels, nLabels == -1 ? null : (object)(nLabels != 0));
			}
		}

		// sets an attribute as it was read, without telling the chart
		private void Put(AttributeCode code, object value)
		{
			int bit = GlobalAttributes.AttributeBit(code);
			if (value == null)
			{
				attributes.Remove(code);
				mask &= ~bit;
			}
			else
			{
				attributes[code] = value;
				mask |= bit;
				if (globalAttributes != null)
					globalAttributes.pointAttributeMask |= bit;
			}
		}

		void IPersistable.Serialize(bool write, IPersistBase pb)
		{
			SerializeAttributes(write, pb);
		}

		/// <summary>
		/// Tag and the chart's pointAttributeMask are left as they are.
		/// </summary>
		void IDisposable.Dispose()
		{
			attributes.Clear();
			mask = 0;
			displayInfo = null;
		}
	}
}
