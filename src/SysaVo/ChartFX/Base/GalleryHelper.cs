using System;

using SysaVo.ChartFX.Internet.Server;

namespace SysaVo.ChartFX.Base
{
	/// <summary>
	/// Gives the gallery objects that come through the chart's Extensions their own gallery numbers, after the
	/// built-in galleries, and takes them back.
	/// </summary>
	internal static class GalleryHelper
	{
		/// <summary>
		/// The first number a gallery of the Extensions gets: the one after the last built-in gallery.
		/// </summary>
		internal const int FirstCustomGallery = (int)Gallery.Gantt + 1;

		/// <summary>
		/// What ExtensionManager.FindGalleryIndex gives for a gallery object it has not numbered.
		/// </summary>
		internal const int NotFound = 29485;

		/// <summary>
		/// Numbers a gallery object: as many free numbers in a row as it asks for (GalleryAttribute.BorderCount,
		/// 1 when it does not say), each mapped to the object with its place in the row as the index the object
		/// is called with. An object already numbered keeps its numbers.
		/// </summary>
		internal static void AddGallery(ChartCore chart, IGalleryType gallery)
		{
			ExtensionManager extensions = chart.m_Extensions;
			if (extensions == null || gallery == null)
				return;
			int index;
			// Any answer but NotFound means the object already has numbers, so adding it twice
			// takes none.
			if (extensions.FindGalleryIndex(gallery, out index) != NotFound)
				return;
			int range = GetRange(gallery);
			int first = FirstCustomGallery;
			// First fit: the lowest start from which all range numbers are free. Example: range 2
			// with FirstCustomGallery + 1 taken starts no lower than FirstCustomGallery + 2.
			while (!IsFree(extensions, first, range))
				first++;
			for (int i = 0; i < range; i++)
				extensions.MapGallery(first + i, gallery, i);
		}

		/// <summary>
		/// Takes back a gallery number: when the chart shows that gallery, or a gallery of the Extensions whose
		/// object has left them, it goes back to its default gallery.
		/// </summary>
		internal static void DeleteGallery(ChartCore chart, int nGallery)
		{
			// Passing NotFound, as a failed lookup gives, does nothing.
			if (nGallery == NotFound || chart == null || chart.m_GlobalAttributes == null)
				return;
			Gallery current = chart.m_GlobalAttributes.m_nGallery;
			// The chart is also reset when the current gallery is not built in and its object is
			// no longer among the Extensions.
			if ((int)current == nGallery || (ChartCore.BuiltInType(current) == null && !Contains(chart.m_Extensions, chart.m_GlobalAttributes.m_pGalleryType)))
				chart.SelectGallery(ChartCore.DefaultGallery);
		}

		/// <summary>
		/// Called each time an extension (IExtensionX) is registered. The extension interfaces are part of this
		/// library, so there is nothing to load for them.
		/// </summary>
		internal static void AddEx()
		{
		}

		/// <summary>
		/// How many gallery numbers a gallery object takes.
		/// </summary>
		internal static int GetRange(IGalleryType gallery)
		{
			object range = gallery.GetAttr(0, GalleryAttribute.BorderCount, 0, null);
			// Anything not an int, or an int below 1, counts as 1: 0 gives 1, 3 gives 3.
			return range is int ? Math.Max((int)range, 1) : 1;
		}

		private static bool Contains(ExtensionManager extensions, object obj)
		{
			if (extensions == null)
				return false;
			foreach (object item in extensions)
			{
				// Compared by reference.
				if (item == obj)
					return true;
			}
			return false;
		}

		private static bool IsFree(ExtensionManager extensions, int first, int range)
		{
			int index;
			for (int i = 0; i < range; i++)
			{
				// A number is taken when any gallery object is mapped to it.
				if (extensions.GetGalleryByIndex(first + i, out index) != null)
					return false;
			}
			return true;
		}
	}
}
