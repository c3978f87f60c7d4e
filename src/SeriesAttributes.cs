using System;
using System.ComponentModel;
using System.Drawing;

using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Internet.Server
{
	/// <summary>
	/// The settings of one series: whether it is shown, stacked, on which Y axis, and the attributes of its points.
	/// A setting that has not been set here comes from the chart.
	/// </summary>
	public class SeriesAttributes : PointAttributes
	{
		// the settings set on this series (the others come from the chart)
		private MultiFlag setFlags;
		private bool visible = true;
		private bool stacked;
		private int yAxis;
		private Color alternateColor;
		// the series' own gallery (MultiFlag.OuterMark), its object and the number the object draws it under
		private Gallery gallery;
		private IGalleryType galleryType;
		private int galleryIndex;

		// how the galleries draw the series
		internal Face m_nBorderEffect = (Face)BorderEffect.None;
		internal int m_nCylSides;
		internal MarkerShape m_nMarkerShape = MarkerShape.Rect;
		internal short m_nMarkerSize = 4;
		internal short m_nMarkerStep = 1;
		internal Color m_clrLabel = Color.Black;
		internal int m_nSeparateSlice;
		internal Scheme m_nScheme;

		internal SeriesAttributes(GlobalAttributes globalAttributes, int series) : base(globalAttributes)
		{
			seriesIndex = series;
		}

		/// <summary>
		/// Whether the series is shown.
		/// </summary>
		[DefaultValue(true), NotifyParentProperty(true)]
		public bool Visible
		{
			// The field counts only once the setter has marked Visibility; until then the series
			// is shown.
			get { return (setFlags & MultiFlag.Visibility) != 0 ? visible : true; }
			set
			{
				visible = value;
				Set(MultiFlag.Visibility, SetPropFlag.AllScales | SetPropFlag.Legend | SetPropFlag.Redraw);
			}
		}

		/// <summary>
		/// Whether the series is stacked on the series before it; when not set, the chart's stacking applies.
		/// </summary>
		[NotifyParentProperty(true)]
		public bool Stacked
		{
			get
			{
				if ((setFlags & MultiFlag.Stacked) != 0)
					return stacked;
				// Without global attributes, an unset series is not stacked.
				return globalAttributes != null && globalAttributes.m_nStacked != SysaVo.ChartFX.Base.Stacked.None;
			}
			set
			{
				stacked = value;
				Set(MultiFlag.Stacked, SetPropFlag.AllScales | SetPropFlag.InitZero | SetPropFlag.Redraw);
			}
		}

		/// <summary>
		/// The index of the series' value axis in the chart's axis collection; 0 is the main Y axis.
		/// </summary>
		[DefaultValue(0), NotifyParentProperty(true)]
		public int YAxis
		{
			get { return (setFlags & MultiFlag.YAxis) != 0 ? yAxis : 0; }
			set
			{
				yAxis = value;
				Set(MultiFlag.YAxis, SetPropFlag.AllScales | SetPropFlag.ALLAXES | SetPropFlag.Redraw);
			}
		}

		/// <summary>
		/// The second colour of the series (the far end of a surface's colour range); Color.Empty for a contrasting one.
		/// </summary>
		[NotifyParentProperty(true)]
		public Color AlternateColor
		{
			get { return alternateColor; }
			set
			{
				alternateColor = value;
				SetProp(SetPropFlag.AnyAppearance);
			}
		}

		/// <summary>
		/// The gallery the series is drawn with; when not set, the chart's gallery.
		/// </summary>
		[Browsable(false)]
		public Gallery Gallery
		{
			get
			{
				if ((setFlags & MultiFlag.OuterMark) != 0)
					return gallery;
				return globalAttributes != null ? globalAttributes.m_nGallery : default(Gallery);
			}
			set
			{
				// The number is looked up before gallery and the flag are set, so an unknown
				// number throws with OuterMark still unset. Unlike the getters, this needs
				// globalAttributes.
				galleryType = globalAttributes.chart.GetGalleryObject(value, out galleryIndex);
				if (galleryType == null)
					throw new ArgumentOutOfRangeException("value", value, "No gallery has that number.");
				gallery = value;
				Set(MultiFlag.OuterMark, SetPropFlag.AllScales | SetPropFlag.Legend | SetPropFlag.AllMargins | SetPropFlag.Redraw);
			}
		}

		/// <summary>
		/// The shape of the series' markers.
		/// </summary>
		[DefaultValue(MarkerShape.Rect), NotifyParentProperty(true)]
		public MarkerShape MarkerShape
		{
			get { return m_nMarkerShape; }
			set
			{
				m_nMarkerShape = value;
				SetProp(SetPropFlag.AnyAppearance | SetPropFlag.Redraw);
			}
		}

		/// <summary>
		/// The size of the series' markers, in pixels from the centre.
		/// </summary>
		[DefaultValue((short)4), NotifyParentProperty(true)]
		public short MarkerSize
		{
			get { return m_nMarkerSize; }
			set
			{
				m_nMarkerSize = value;
				SetProp(SetPropFlag.AnyAppearance | SetPropFlag.Redraw);
			}
		}

		internal Gallery m_nGallery
		{
			get { return Gallery; }
		}

		internal Stacked m_nStacked
		{
			get
			{
				if (!Stacked)
					return SysaVo.ChartFX.Base.Stacked.None;
				// Example: a series marked stacked on a chart with no stacking gives Normal; on a
				// stacked chart it gives the chart's kind. A series marked not stacked gives None.
				return globalAttributes != null && globalAttributes.m_nStacked != SysaVo.ChartFX.Base.Stacked.None ? globalAttributes.m_nStacked : SysaVo.ChartFX.Base.Stacked.Normal;
			}
		}

		// the value axis of the series
		internal IAxisBase m_axis
		{
			// Null until the series is attached to display info that has an owner chart.
			get { return displayInfo != null && displayInfo.OwnerChart != null ? displayInfo.OwnerChart.GetValueAxis(null, seriesIndex) : null; }
		}

		internal IGalleryType GalleryType
		{
			get
			{
				if ((setFlags & MultiFlag.OuterMark) != 0)
					return galleryType;
				return globalAttributes != null ? globalAttributes.m_pGalleryType : null;
			}
		}

		// the number the series' gallery object draws it under
		internal int GalleryIndex
		{
			// Unlike GalleryType, this reads globalAttributes without a null test when the series
			// sets no gallery.
			get { return (setFlags & MultiFlag.OuterMark) != 0 ? galleryIndex : globalAttributes.m_nGalleryIndex; }
		}

		// the properties of the series' gallery
		internal GalleryProp GalleryProperties
		{
			get
			{
				IGalleryType type = GalleryType;
				// With no gallery object, props is None, so the Initial bit below is never added.
				GalleryProp props = type != null ? type.GetProperties(GalleryIndex) : GalleryProp.None;
				// the galleries drawn from a base (bars, areas) start at the initial values, where the data has some
				ChartData data = globalAttributes.chart.m_VisualData;
				if ((props & GalleryProp.Faces) != 0 && data != null && data.iniArray.HasData)
					props |= GalleryProp.Initial;
				return props;
			}
		}

		// the settings this series sets itself
		internal MultiFlag SetFlags
		{
			get { return setFlags; }
		}

		// the colour of the series when none is set: the chart's palette colour for the series
		internal override Color DefaultColor
		{
			// Color.Empty until the series is attached, or for a negative series index.
			get { return displayInfo != null && seriesIndex >= 0 ? displayInfo.GetSeriesColor(seriesIndex) : Color.Empty; }
		}

		/// <summary>
		/// The number of series the series' gallery draws as one group (a high-low-close point takes three).
		/// </summary>
		internal int SeriesPerGroup()
		{
			IGalleryType type = GalleryType;
			if (type == null)
				return 1;
			// Never below 1, even when the gallery reports 0 or less. No gallery object counts as
			// 1.
			return Math.Max(1, type.GetNumSeries(GalleryIndex));
		}

		private void Set(MultiFlag flag, SetPropFlag change)
		{
			// The flag goes in before SetProp, so the change is made with the getters already
			// returning the new value.
			setFlags |= flag;
			SetProp(change);
		}
	}
}
