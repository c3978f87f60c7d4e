using System;
using System.Collections;
using System.ComponentModel;
using System.Web.UI;

using SysaVo.ChartFX.Base;
using Galleries = SysaVo.ChartFX.Internet.Server.GalleryObj;

namespace SysaVo.ChartFX.Internet.Server
{
	public partial class ChartCore
	{
		/// <summary>
		/// The gallery a new chart shows.
		/// </summary>
		internal const Gallery DefaultGallery = Gallery.Lines;

		// the extensions of the chart: extension objects, gallery objects, border and background
		internal ExtensionManager m_Extensions;
		// the paint context the galleries paint with
		internal PaintMarkBase m_PaintMark;
		// the gallery objects the chart has made or been given, one for each gallery class
		private Hashtable galleryObjects;

		/// <summary>
		/// Creates the extensions, the paint context and the built-in gallery objects, and shows the default gallery.
		/// </summary>
		internal void InitGalleries()
		{
			m_Extensions = new ExtensionManager(this);
			m_PaintMark = new PaintMarkBase(this);
			galleryObjects = new Hashtable();
			// Runs last: SelectGallery reads m_Extensions, galleryObjects and m_GlobalAttributes,
			// so all three must exist first.
			SelectGallery(DefaultGallery);
		}

		/// <summary>
		/// The gallery the chart draws its series with: Lines, Bar, Area, Pie ...
		/// </summary>
		[Category("Appearance"), DefaultValue(Gallery.Lines)]
		public Gallery Gallery
		{
			get { return m_GlobalAttributes.m_nGallery; }
			// Throws ArgumentOutOfRangeException for a number that neither the built-in galleries
			// nor the Extensions know.
			set { SelectGallery(value); }
		}

		/// <summary>
		/// The object that draws the chart's gallery, with the gallery's own settings (for example
		/// <c>((Pie)chart.GalleryObj).Stacked = true</c>). Setting an object makes it draw the current gallery;
		/// null puts back a new built-in object.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object GalleryObj
		{
			get { return m_GlobalAttributes.m_pGalleryType; }
			set
			{
				IGalleryType gallery = value as IGalleryType;
				// Null is accepted and means "use a new built-in object". Any other object must
				// implement IGalleryType.
				if (value != null && gallery == null)
					throw new ArgumentException("The gallery object must implement IGalleryType.", "value");
				Type type = BuiltInType(m_GlobalAttributes.m_nGallery);
				if (gallery == null)
				{
					// For a built-in gallery, null makes a fresh object and replaces the cached
					// one, so the old object's settings are dropped. For an Extensions gallery it
					// takes whatever GetGalleryObject finds.
					if (type != null)
						galleryObjects[type] = gallery = (IGalleryType)Activator.CreateInstance(type);
					else
						gallery = GetGalleryObject(m_GlobalAttributes.m_nGallery);
				}
				else
					galleryObjects[gallery.GetType()] = gallery;
				// Reset runs before AddGalleryFromType, on every assignment, including null.
				gallery.Reset();
				m_GlobalAttributes.AddGalleryFromType(m_GlobalAttributes.m_nGallery, gallery, true);
				OnAdornmentChanged();
			}
		}

		/// <summary>
		/// The chart's extensions: extension objects, gallery objects, a border and a background, as the page's
		/// markup lists them.
		/// </summary>
		[PersistenceMode(PersistenceMode.InnerProperty), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ExtensionManager Extensions
		{
			get { return m_Extensions; }
		}

		// the chart's gallery settings: the current gallery, its object and its properties
		internal GlobalAttributes m_ap
		{
			get { return m_GlobalAttributes; }
		}

		internal GlobalAttributes m_pGalleryMan
		{
			get { return m_GlobalAttributes; }
		}

		internal GlobalAttributes RunTime
		{
			get { return m_GlobalAttributes; }
		}

		/// <summary>
		/// Makes a gallery the chart's gallery: a built-in one, or one that the Extensions numbered. Its object is
		/// the current one when that object draws it too, one of the same class from the Extensions, or the chart's
		/// built-in object.
		/// </summary>
		internal void SelectGallery(Gallery gallery)
		{
			int index;
			IGalleryType type = GetGalleryObject(gallery, out index);
			if (type == null)
				throw new ArgumentOutOfRangeException("value", gallery, "No gallery has that number.");
			// Selecting the current gallery again with the same object returns here, so that
			// object is not Reset.
			if (type == m_GlobalAttributes.m_pGalleryType && gallery == m_GlobalAttributes.m_nGallery)
				return;
			type.Reset();
			m_GlobalAttributes.AddGalleryFromType(gallery, type, true);
			// The two differ only for an Extensions gallery whose object knows it by another
			// number. The object is then called with that number, so it and its properties are
			// kept.
			if (index != (int)gallery)
			{
				m_GlobalAttributes.m_nGalleryIndex = index;
				m_GlobalAttributes.m_dwTypeProp = (ChartTypeEx)type.GetProperties(index);
			}
		}

		internal IGalleryType GetGalleryObject(Gallery gallery)
		{
			int index;
			return GetGalleryObject(gallery, out index);
		}

		/// <summary>
		/// The object that draws a gallery, and the number it is called with for it; null for a number no gallery has.
		/// </summary>
		internal IGalleryType GetGalleryObject(Gallery gallery, out int index)
		{
			index = (int)gallery;
			Type type = BuiltInType(gallery);
			if (type == null)
				return m_Extensions != null ? m_Extensions.GetGalleryByIndex((int)gallery, out index) : null;
			// Galleries sharing a class share the current object: switching Bar to Cube keeps the
			// same Bar object and its settings.
			if (m_GlobalAttributes.m_pGalleryType != null && m_GlobalAttributes.m_pGalleryType.GetType() == type)
				return m_GlobalAttributes.m_pGalleryType;
			// Lookup order: an object of the class in the Extensions, then the cache, then a new
			// one. Only a new one gets WP here.
			IGalleryType obj = m_Extensions != null ? m_Extensions.Find(type) as IGalleryType : null;
			if (obj == null)
				obj = (IGalleryType)galleryObjects[type];
			if (obj == null)
			{
				obj = (IGalleryType)Activator.CreateInstance(type);
				RenderHelpers.SetDisplayInfoRecursive(obj, WP);
			}
			// Written back each time, so an object found in the Extensions replaces the cached
			// one.
			galleryObjects[type] = obj;
			return obj;
		}

		/// <summary>
		/// The class of the built-in gallery object that draws a gallery; null for a number that is not built in.
		/// </summary>
		internal static Type BuiltInType(Gallery gallery)
		{
			// Several galleries map to one class (Bar, Cube and Gantt all map to Galleries.Bar),
			// and GetGalleryObject keeps one object per class.
			switch (gallery)
			{
				case Gallery.Lines:
					return typeof(Galleries.Line);
				case Gallery.Bar:
				case Gallery.Cube:
				case Gallery.Gantt:
					return typeof(Galleries.Bar);
				case Gallery.Area:
					return typeof(Galleries.Area);
				case Gallery.Scatter:
					return typeof(Galleries.Scatter);
				case Gallery.Pie:
				case Gallery.Doughnut:
					return typeof(Galleries.Pie);
				case Gallery.CurveArea:
				case Gallery.Curve:
					return typeof(Galleries.Curve);
				case Gallery.HighLow:
				case Gallery.OpenHighLowClose:
				case Gallery.Candlestick:
					return typeof(Galleries.HiLow);
				case Gallery.Surface:
				case Gallery.Contour:
					return typeof(Galleries.Surface);
				case Gallery.Radar:
					return typeof(Galleries.Radar);
				case Gallery.Pyramid:
					return typeof(Galleries.Pyramid);
				case Gallery.Bubble:
					return typeof(Galleries.Bubble);
			}
			return null;
		}

		/// <summary>
		/// The legend offset of a series of an area-like gallery (Area, Bar) when several of them share the chart
		/// (GalleryAttribute.OffsetLegendMultArea); null: no offset.
		/// </summary>
		internal static object GetAreaOffset(Gallery gallery, int index)
		{
			return null;
		}

		/// <summary>
		/// How the gallery family (Lines, Bar) places the point labels of a series (GalleryAttribute.PointLabels);
		/// null: where the paint loop puts them by default.
		/// </summary>
		internal static object GetPointLabels(Gallery gallery, int series)
		{
			return null;
		}

		/// <summary>
		/// The subtype n of a gallery family, or the settings a gallery takes when it is chosen
		/// (GalleryAttribute.SubType, NewDefaultValues); the built-in families have none: null.
		/// </summary>
		internal static object GetGallerySubType(Gallery gallery, int n)
		{
			return null;
		}
	}
}
