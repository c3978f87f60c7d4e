using System;

using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Internet.Server
{
	/// <summary>
	/// The chart-wide settings that series and points inherit: the gallery, the stacking, the chart type flags,
	/// and which attributes some point sets.
	/// </summary>
	internal sealed class GlobalAttributes
	{
		// the chart
		internal ChartCore chart;
		// the attributes (bits of AttributeBit) that some point sets
		internal int pointAttributeMask;

		internal IGalleryType m_pGalleryType;
		internal IGalleryTypeEx m_pGalleryTypeEx;
		internal Gallery m_nGallery;
		internal int m_nGalleryIndex;
		// the properties of the gallery (GalleryProp bits), tested with the ChartTypeEx names
		internal ChartTypeEx m_dwTypeProp;

		internal Stacked m_nStacked;
		internal ChartType m_nType;
		internal SmoothFlags m_nSmoothFlags;

		internal GlobalAttributes(ChartCore chart)
		{
			this.chart = chart;
		}

		/// <summary>
		/// The bit of an attribute in <see cref="pointAttributeMask"/> and in a PointAttributes' mask.
		/// </summary>
		internal static int AttributeBit(AttributeCode code)
		{
			// Example: code 3 gives 8. The code must stay below 32, because C# uses only the low
			// five bits of the shift count, so 32 would give bit 1 again.
			return 1 << (int)code;
		}

		/// <summary>
		/// True when each point has its own colour (a pie, or multiple colours), so series colours do not apply.
		/// </summary>
		internal bool IsMultiColor()
		{
			// Either source is enough: the gallery's own MultiColor property or the chart's
			// MultipleColors type flag.
			return ((GalleryProp)m_dwTypeProp & GalleryProp.MultiColor) != 0 || IsType(ChartType.MultipleColors);
		}

		internal bool IsType(ChartType type)
		{
			return (m_nType & type) != 0;
		}

		/// <summary>
		/// Puts the current gallery object back to its defaults.
		/// </summary>
		internal void ClearGallery()
		{
			if (m_pGalleryType == null)
				return;
			m_pGalleryType.Reset();
			// The properties are read again after Reset so that m_dwTypeProp matches the gallery
			// object as it now stands.
			m_dwTypeProp = (ChartTypeEx)m_pGalleryType.GetProperties(m_nGalleryIndex);
		}

		/// <summary>
		/// Makes the gallery object the chart's gallery, under the gallery number.
		/// </summary>
		internal void AddGalleryFromType(Gallery gallery, IGalleryType type, bool notify)
		{
			if (type == null)
				return;
			m_pGalleryType = type;
			// Null when the gallery does not implement IGalleryTypeEx, so users of
			// m_pGalleryTypeEx must check it.
			m_pGalleryTypeEx = type as IGalleryTypeEx;
			m_nGallery = gallery;
			// The gallery number is also the index that GetProperties is asked with.
			m_nGalleryIndex = (int)gallery;
			m_dwTypeProp = (ChartTypeEx)type.GetProperties(m_nGalleryIndex);
			// Display info is handed down only when the chart has a WP.
			if (chart.WP != null)
				RenderHelpers.SetDisplayInfoRecursive(type, chart.WP);
			// Without notify, the chart is neither rescaled nor redrawn; the caller must do it.
			if (notify)
				chart.OnSetProp(SetPropFlag.AllScales | SetPropFlag.Legend | SetPropFlag.AllMargins | SetPropFlag.Redraw);
		}
	}
}
