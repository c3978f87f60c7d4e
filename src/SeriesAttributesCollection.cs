using System;
using System.Collections;

using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Internet.Server
{
	/// <summary>
	/// The settings of each series of a chart, by series index.
	/// </summary>
	public sealed class SeriesAttributesCollection : IEnumerable, IRequiresDisplayInfo, IDisposable
	{
		private ArrayList items = new ArrayList();
		private GlobalAttributes globalAttributes;
		private ChartDisplayInfo display;

		internal SeriesAttributesCollection(GlobalAttributes globalAttributes)
		{
			this.globalAttributes = globalAttributes;
		}

		/// <summary>
		/// The settings of the series; they are created when first asked for.
		/// </summary>
		public SeriesAttributes this[int series]
		{
			get
			{
				if (series < 0)
					throw new ArgumentOutOfRangeException("series");
				// Reading an index fills every gap up to it: [3] on an empty collection creates
				// entries 0 to 3, each with its own index.
				while (items.Count <= series)
				{
					SeriesAttributes attributes = new SeriesAttributes(globalAttributes, items.Count);
					// Entries made before any display info is known stay unattached here.
					if (display != null)
						attributes.Attach(display);
					items.Add(attributes);
				}
				return (SeriesAttributes)items[series];
			}
		}

		/// <summary>
		/// The number of series that have settings.
		/// </summary>
		public int Count
		{
			get { return items.Count; }
		}

		/// <summary>
		/// The settings of the series, or null when it has none yet.
		/// </summary>
		internal SeriesAttributes FindSeriesAttributes(int series)
		{
			// Unlike the indexer, this never creates an entry.
			if (series < 0 || series >= items.Count)
				return null;
			return (SeriesAttributes)items[series];
		}

		/// <summary>
		/// True when some series sets one of the settings itself.
		/// </summary>
		internal bool HasOwn(MultiFlag flags)
		{
			foreach (SeriesAttributes attributes in items)
			{
				if ((attributes.SetFlags & flags) != 0)
					return true;
			}
			return false;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return items.GetEnumerator();
		}

		void IRequiresDisplayInfo.SetDisplayInfo(IDisplayInfo info)
		{
			// Only entries created after this call get the new display and global attributes;
			// existing entries are not touched here. Display info that is not a ChartDisplayInfo
			// clears display.
			display = info as ChartDisplayInfo;
			if (display != null && display.OwnerChart != null)
				globalAttributes = display.OwnerChart.m_GlobalAttributes;
		}

		void IDisposable.Dispose()
		{
			foreach (IDisposable attributes in items)
				attributes.Dispose();
			// Entries are disposed, then removed, so a second Dispose does nothing.
			items.Clear();
		}
	}
}
