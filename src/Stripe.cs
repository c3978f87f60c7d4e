using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;

using SysaVo.ChartFX.Base;
using SysaVo.ChartFX.Internet.Server.Design;

namespace SysaVo.ChartFX.Internet.Server
{
	/// <summary>
	/// <see cref="T:SysaVo.ChartFX.Internet.Server.Stripe" /> instances define a shaded region
	/// between two axes values.
	/// </summary>
	[Serializable]
	[TypeConverter("SysaVo.ChartFX.Designer.InstanceDescriptorConverter,ChartFX.Designer, Version=6.2.1342.0")]
	[DefaultProperty("From")]
	public sealed class Stripe : MarshalByRefObject, IPersistable, IRequiresDisplayInfo, IUIObject, IPositionable, IDisposable
	{
		/// <summary>
		/// ResolvedAxis stays null until SetDisplayInfo or the Axis setter resolves it. DrawStripe
		/// dereferences it, so a stripe must be attached before it is drawn.
		/// </summary>
		internal Color ColorValue;
		internal double FromValue;
		internal double ToValue;
		internal AxisBase ResolvedAxis;
		internal int AxisIndex;
		private Link m_link;
		bool m_visible;
		int m_position;

		//background highlighting options
		int m_seriesBack;
		int m_pointBack;

		internal ChartDisplayInfo displayContext;

		/// <summary>
		/// Initializes a new instance of <see cref="T:SysaVo.ChartFX.Internet.Server.Stripe" />.
		/// </summary>
		public Stripe()
		{
			FromValue = ToValue = 0;
			m_visible = true;
			// -3 equals the default passed to Serialize, so a stripe that never changes these
			// writes neither attribute.
			m_seriesBack = m_pointBack = -3;
		}
		/// <summary>
		/// The cast throws if the display is not a ChartDisplayInfo. AxisIndex must be a valid
		/// index into AxisItems here, because this uses the plain indexer and not GetWithDefault as
		/// the Axis setter does.
		/// </summary>
		void IRequiresDisplayInfo.SetDisplayInfo(IDisplayInfo p_displayInfo)
		{
			displayContext = (ChartDisplayInfo) p_displayInfo;

			if(m_link != null)
				m_link.Attach(this, displayContext);

			ResolvedAxis = displayContext.OwnerChart.AxisItems[AxisIndex];
		}

		void IDisposable.Dispose()
		{
		}

		void IPersistable.Serialize(bool p_serialize, IPersistBase p_persist)
		{
			p_persist.Serialize("Color", ref ColorValue, Color.Empty);
			p_persist.Serialize("To", ref ToValue, 0d);
			p_persist.Serialize("From", ref FromValue, 0d);

			// The postback flag is handled before the link because SerializeLink takes its result.
			bool isByRef = RenderHelpers.SerializePostbackFlag(p_serialize, p_persist);
			p_persist.Serialize("Axis", ref AxisIndex, 0);
			m_link = RenderHelpers.SerializeLink(p_serialize, p_persist, m_link, isByRef, 9);

			// Files below version 24 carry no highlighting attributes, so loading one keeps the
			// current values (-3 on a new stripe).
			if(p_persist.FileVersion >= 24)
			{
				p_persist.Serialize("Series", ref m_seriesBack, -3);
				p_persist.Serialize("Point", ref m_pointBack, -3);
			}
		}

		int IPositionable.Position
		{
			set { m_position = value; }
		}

		string IUIObject.GetString(UIString p_String)
		{
			switch(p_String)
			{
				case UIString.Semantic: 
					return null;

				case UIString.ElementName:
					// Needs an attached display for the culture. Position 3 gives "Stripe3".
					return string.Format(displayContext.OwnerChart.Culture, "Stripe{0}", m_position);
				default:
					return null;
			}
		}

		object IUIObject.GetValue(UIValue p_value)
		{
			switch(p_value)
			{
				case UIValue.Link:
					return m_link;
				case UIValue.Color:
					// Returns the mapped Color property, not the raw ColorValue.
					return this.Color;
			}
			return null;
		}


		void IUIObject.OnCommandEvent(object pSender, CommandsEventArgs ce)
		{
		}

		int IUIObject.GetCommandMenu(object pSender, int nArea, int nSection)
		{
			return 43;
		}

		HitType IUIObject.HitType
		{
			get { return HitType.Stripe; }
		}

		bool IUIObject.MouseTrack(int p_x, int p_y)
		{
			return false;
		}


		/// <summary>
		/// With p_doObject the drawing is tagged as this stripe and CurrentObject ends as null.
		/// Without it, tagging is suppressed and the previous object is restored. An invisible
		/// stripe returns before CurrentObject is touched.
		/// </summary>
		internal void DrawStripe(ViewSettings gr, bool p_doObject)
		{
			IGraphicsEx gx = gr.m_gx;
			
			if(!m_visible)
				return;

			object oldObj;

			if(p_doObject)
			{
				oldObj = null;
				gx.CurrentObject = this;
			}
			else
			{
				oldObj = gx.CurrentObject;
				gx.CurrentObject = null;
			}

			Color runtimeColor;

			Brush brush;
			// 3D charts ignore Color and use LightGray. Highlighting is applied afterwards, so it
			// still alters the gray.
			if (gr.IsTypeEx(ChartTypeEx.Threed))
				runtimeColor = Color.LightGray;
			else
			{
				runtimeColor = Color;
			}

			if(gr.m_modeHighlight != 0)
				runtimeColor = gr.ApplyHighlight(runtimeColor, m_seriesBack, m_pointBack, false);

			double dFrom = FromValue;
			double dTo = ToValue;

			double minVal;
			double maxVal;
			// Both ends are clamped to the axis range. With an axis of 0..100, From -20 To 30
			// becomes 0..30. From 120 To 150 collapses to 100..100 and nothing is drawn. From
			// greater than To is not swapped.
			ResolvedAxis.GetMinMax(out minVal, out maxVal, true);

			dFrom = Math.Max(minVal, dFrom);
			dFrom = Math.Min(maxVal, dFrom);
			dTo = Math.Max(minVal, dTo);
			dTo = Math.Min(maxVal, dTo); 

			if(dFrom != dTo)
			{
				brush = new SolidBrush(runtimeColor);
				gr.m_px3D.SelectColor(gx, brush, runtimeColor, BorderEffect.Bottom);

				// The pixel of To is passed first and the pixel of From, less one, second. Both
				// area methods receive them in that order.
				int pxFrom = ResolvedAxis.ValueToPixel(dTo);
				int pxTo = ResolvedAxis.ValueToPixel(dFrom) - 1;

				if(ResolvedAxis.IsVertical())
					gr.XZYStripeArea(brush, pxFrom, pxTo);
				else
					gr.XYStripeArea(brush, pxFrom, pxTo);

				brush.Dispose();
			}
			gx.CurrentObject = oldObj;
		}
		/// <summary>
		/// Overwrites the stored range without NotifyChanged, so no repaint is requested.
		/// </summary>
		internal void SetRangeAndDraw(ViewSettings gr, double p_from, double p_to, bool p_doObject)
		{
			FromValue = p_from;
			ToValue = p_to;

			DrawStripe(gr, p_doObject);
		}
		internal AxisBase AxisObject
		{
			get{return ResolvedAxis;}
			set{ResolvedAxis = value;}
		}


		/// <summary>
		/// Does nothing until a display is attached.
		/// </summary>
		internal void NotifyChanged()
		{
			if(displayContext != null)
				displayContext.NotifySetProp(SetPropFlag.Repaint);
		}

		/// <summary>
		/// Gets or sets where to start the highlighting.
		/// </summary>
		/// <value>A double value indicating where to start the highlighting.</value>
		[DefaultValue(0d)]
		public double From
		{
			get
			{
				return FromValue;
			}
			set
			{
				FromValue = value;
				NotifyChanged();
			}
		}

		/// <summary>
		/// Gets or sets where to end the highlight.
		/// </summary>
		/// <value>A double value indicating where to end the highlight.</value>
		[DefaultValue(0D)]
		public double To
		{
			get
			{
				return ToValue;
			}
			set
			{
				ToValue = value;
				NotifyChanged();
			}
		}

		/// <summary>
		/// Gets or sets the color of the highlight.
		/// </summary>
		/// <value>A <see cref="Color" /> indicating the color of the highlight.</value>
		public Color Color
		{
			get
			{
                // Before attach this is the raw value. After attach it goes through the Gridline
                // element-color mapping. ShouldSerializeColor checks the raw value.
                return displayContext == null ? ColorValue : displayContext.GetElementColor(ElementColor.Gridline, ColorValue);
			}
			set
			{
				ColorValue = value;
				NotifyChanged();
			}
		}

		/// <summary>
		/// Gets or sets the axis the stripe is drawn on.
		/// </summary>
		/// <value>An <see cref="AxisItem" /> indicating the axis of the stripe.</value>
		[DefaultValue(AxisItem.Default)]
		public AxisItem Axis
		{
			get
			{
				return (AxisItem) AxisIndex;
			}
			set
			{
				// The index is stored even when unattached or unresolved. If GetWithDefault
				// returns null, ResolvedAxis keeps its old axis and no repaint occurs.
				AxisIndex = (int) value;
				if(displayContext == null)
					return;

				AxisBase _axis = displayContext.OwnerChart.AxisItems.GetWithDefault((int) value);
				if(_axis != null)
				{
					ResolvedAxis = _axis;
					NotifyChanged();
				}
			}
		}

		/// <summary>
		/// Obsolete - Use Link.Url.
		/// </summary>
		[Obsolete("Use Link.Url")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string URL
		{
			get
			{
				return Link.Url;
			}
			set
			{
				Link.Url = value;
			}
		}

		/// <summary>
		/// Used to get and set the link associated with the current Stripe object.
		/// </summary>
		/// <value>Reference to the Link object being used.</value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Link Link
		{
			get
			{
				// Created on first access, including through the obsolete URL and
				// HandlePostbackEvent. If created before attach, it gets a null display here, and
				// SetDisplayInfo attaches it later.
				if(m_link == null)
					m_link = new Link(this, displayContext, false);
				return m_link;
			}
		}

		/// <summary>
		/// Indicates if the stripe will appear or not.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Visible
		{
			get
			{
				return m_visible;
			}
            set
			{
				m_visible = value;
				NotifyChanged();
			}
		}

		/// <summary>
		/// Enables series-specific highlighting.
		/// </summary>
		/// <remarks>
		/// <para>Use one of the special values defined in the <see cref="BackAttrib" />
		/// enumeration or a zero-based series number.</para>
		/// <para>If SeriesBack is different from -3 (<see cref="BackAttrib.Off" />), highlighting is 
		/// applied to all series.</para>
		/// </remarks>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int Series
		{
			// Series and Point setters do not call NotifyChanged.
			get{return m_seriesBack;}
			set{m_seriesBack = value;}
		}

		/// <summary>
		/// Enables point-specific highlighting.
		/// </summary>
		/// <remarks>
		/// <para>Use one of the special values defined in the <see cref="BackAttrib" />
		/// enumeration or a zero-based point number.</para>
		/// <para>Highlighting will be applied only if <see cref="Series" /> is not -3.</para>
		/// </remarks>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int Point
		{
			get{return m_pointBack;}
			set{m_pointBack = value;}
		}

		/// <summary>
		/// Obsolete - use Link.HandlePostbackEvent instead.
		/// </summary>
		[Obsolete("Use Link.HandlePostbackEvent")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool HandlePostbackEvent
		{
			get
			{
				return Link.HandlePostbackEvent;
			}
			set
			{
				Link.HandlePostbackEvent = value;
			}
		}

		/// <summary>
		/// Representation of StripeElement as a string - Used in TestContainer.
		/// </summary>
		/// <returns>Returns the string representation of the value of this instance.</returns>
		public override string ToString()
		{
			// Uses the current culture, not the chart culture.
			return string.Format(CultureInfo.CurrentCulture, "From {0} To {1}", FromValue, ToValue);
		}

		/// <summary>
		/// <b>Don't call this function directly, it's used to serialize <see cref="Color" /> property at design-time.</b>
		/// </summary>
		/// <returns>true if the property Color as to be serialized, false otherwise.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeColor()
		{
			// Color.Empty matches the Serialize default.
			return !ColorValue.IsEmpty;
		}
	}

	/// <summary>
	/// Represents a collection of <see cref="T:SysaVo.ChartFX.Internet.Server.Stripe" /> objects.
	/// </summary>
	public sealed class StripeCollection : DisplayBaseCollection
	{
		protected override object NewItem()
		{
			return new Stripe();
		}

		internal void DrawAll(ViewSettings gr)
		{
			foreach(Stripe _stripe in List)
			{
				// true tags each stripe as a hit-testable object.
				_stripe.DrawStripe(gr, true);
			}
		}

		/// <summary>
		/// Gets the <see cref="T:SysaVo.ChartFX.Internet.Server.Stripe" /> object at the specified zero-based index.
		/// </summary>
		public Stripe this[int n]
		{
			get
			{
				EnsureItemCount(n);
				return (Stripe) List[n];
			}
		}

		/// <summary>
		/// Appends an array of stripes to the collection.
		/// </summary>
		/// <param name="items">The array of stripes to append.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void AddRange(Stripe[] items)
		{
			AddItems(items);
		}
		/// <summary>
		/// Appends a stripe to the collection.
		/// </summary>
		/// <param name="stripe">The stripe to append.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Add(Stripe stripe)
		{
			// Single adds go through the same AddItems path as ranges.
			this.AddRange(new Stripe[]{stripe});
		}

		/// <summary>
		/// Copies the values of the collection to a one-dimensional array, 
		/// starting at the specified index in the array.
		/// </summary>
		/// <param name="items">The <see cref='System.Array' /> of values to be copied.</param>
		/// <param name="index">Specifies the starting index in the array to which the items will be copied.</param>
		public void CopyTo(Stripe[] items, int index)
		{
			List.CopyTo(items, index);
		}

		/// <summary>
		/// Returns the index of the specified value in the collection.
		/// </summary>
		/// <param name="stripe">The value to search for.</param>
		/// <returns>The zero-based integer index of the value returned or -1 if the specified value is not found in the collection.</returns>
		public int IndexOf(Stripe stripe)
		{
			return base.IndexOf(stripe);
		}

		/// <summary>
		/// Inserts a stripe into the collection at the specified index. 
		/// </summary>
		/// <remarks>
		/// All the elements in the collection that follow the specified location 
		/// will be shifted to the right of the collection.
		/// </remarks>
		/// <param name="index">The zero based index location where the value should be inserted.</param>
		/// <param name="stripe">The stripe to insert in the collection.</param>
		public void Insert(int index, Stripe stripe)
		{
			List.Insert(index, stripe);
			this.AttachItemDisplay(stripe, index);
			// Items after the insertion point are renumbered so their positions, and so their
			// "StripeN" names, follow their new indexes. Earlier items keep theirs.
			for(int n = index + 1; n < Count; ++n)
				RenderHelpers.SetPositionRecursive(List[n], n);
			this.UpdateDisplay();
		}
	}
}
