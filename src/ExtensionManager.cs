/*
 * Keeps the chart's extensions, galleries and adornments in one master list (slot 0 of m_aList)
 * plus lazily created lists for each interface in s_aTypes, so that InvokeExtensionMethod only
 * walks objects that implement the requested interface. Items arrive through Add, markup parsing
 * or deserialization, and all of these go through RegisterExtension, which also hands extensions
 * and galleries to the attached chart. m_htGalleries maps chart gallery numbers to gallery
 * objects; entries are added only by MapGallery. AttachChart moves the whole set between charts,
 * and ResetExtensions empties it without losing the chart reference.
 */
namespace SysaVo.ChartFX.Internet.Server
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Globalization;
    using System.Reflection;
    using System.Web;
    using System.Web.UI;
    using SysaVo.ChartFX;
    using SysaVo.ChartFX.Base;
    using SysaVo.ChartFX.Extensions;
    using SysaVo.ChartFX.Internet.Server.Design;

	#region class ExtensionManager
	/// <summary>
	/// A collection of Extensions.
	/// </summary>
	[PersistenceMode(PersistenceMode.InnerProperty), ParseChildren(false), ControlBuilder(typeof(ExtensionsBuilder)), ToolboxItem(false)]
	public sealed class ExtensionManager : Control, IPersistable, IEnumerable
	{
		/// <summary>
		/// The order here fixes the meaning of each m_aList slot: slot 0 is typeof(object), so
		/// every registered extension also lands in the master list.
		/// </summary>
		private static Type[] s_aTypes = new Type[] {typeof(object), typeof(IPaintX), typeof(IMouseX), typeof(IKeyboardX), typeof(IDataX)};
		/// <summary>
		/// Slot 0 always exists; the other slots stay null until an extension that implements that
		/// interface is registered, and ResetExtensions sets them back to null.
		/// </summary>
		internal ArrayList[] m_aList;
		private ChartCore m_chart;
		/// <summary>
		/// Keyed by chart gallery number; null until MapGallery first runs and set to null again
		/// when the chart is detached.
		/// </summary>
		private Hashtable m_htGalleries;
		#region class GalleryEntry

		/// <summary>
		/// Pairs a gallery object with its own sub-index, which GetGalleryByIndex and
		/// FindGalleryIndex return through their out parameter.
		/// </summary>
		internal sealed class GalleryEntry
		{
			internal IGalleryType gallery;
			internal int galleryIndex;

			public GalleryEntry(IGalleryType pGallery, int nGalleryIndex)
			{
				gallery = pGallery;
				galleryIndex = nGalleryIndex;
			}
		}
		#endregion
		/// <summary>
		/// Create a new instance of the <see cref="ExtensionManager"/> class.
		/// </summary>
		public ExtensionManager()
		{
			m_aList = new ArrayList[s_aTypes.Length];
			m_aList[0] = new ArrayList();
			m_htGalleries = null;
		}

		internal ExtensionManager(ChartCore chart) : this()
		{
			m_chart = chart;
		}

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return m_listAll.GetEnumerator();
		}

		#endregion
		
		/// <summary>
		/// Return the number of items in the collection.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int Count
		{
			get
			{
				return m_listAll.Count;
			}
		}

		/// <summary>
		/// Add an extension to the collection.
		/// </summary>
		/// <param name="obj">The extension to add.</param>
		public void Add(object obj)
		{
			RegisterExtension(m_chart, obj);
		}

		/// <summary>
		/// Remove an extension from the collection.
		/// </summary>
		/// <param name="obj">The extension to remove.</param>
		public void Remove(object obj)
		{
			int nType = 0;
			foreach (Type type in s_aTypes)
			{
				// The null check covers slots that were never created because no extension of that
				// interface was ever registered.
				if (type.IsInstanceOfType(obj) && m_aList[nType] != null)
				{
					m_aList[nType].Remove(obj);
				}
				nType ++;
			}
			IExtensionX ext = obj as IExtensionX;
			if (ext != null)
				ext.Attach(null);
			IGalleryType gt = obj as IGalleryType;
			if (gt != null)
			{
				// When gt has no mapping, nGallery is the fixed value that FindGalleryIndex
				// returns for a miss, and that value is what gets removed and deleted.
				int index, nGallery = FindGalleryIndex(gt, out index);
				if (m_htGalleries != null)
					m_htGalleries.Remove(nGallery);
				if (m_chart != null)
					GalleryHelper.DeleteGallery(m_chart, nGallery);
			}
		}

		/// <summary>
		/// Access to a child by index.
		/// </summary>
		public object this[int n]
		{
			get
			{
				ArrayList list = m_listAll;
				// An index at or past Count gives null instead of an exception.
				if (n < list.Count)
					return list[n];
				return null;
			}
		}
		/// <summary>
		/// Find a child.
		/// </summary>
		/// <param name="type">The type of the child.</param>
		/// <returns>The child if is found, otherwise <c>null</c>.</returns>
		public object Find(Type type)
		{
			ArrayList list = m_listAll;
			foreach (object obj in list)
			{
				// Matches subclasses and interface implementers too, and returns the first match
				// in insertion order.
				if (type.IsInstanceOfType(obj))
					return obj;
			}
			return null;
		}
		/// <summary>
		/// Remove all items from the collection.
		/// </summary>
		public void Clear()
		{
			ResetExtensions(true);
		}
		internal int RegisterItem(object obj) 
		{ 
			return RegisterExtension(m_chart, obj); 
		}
		internal void ResetExtensions(bool detach)
		{
			// AttachChart(null) clears m_chart, so the reference is kept here and restored at the
			// end; later Adds still reach the same chart.
			ChartCore chart = m_chart;
			if (detach)
				AttachChart(null);
			for (int nType = 1; nType < m_aList.Length; nType ++)
			{
				if (m_aList[nType] != null)
				{
					m_aList[nType].Clear();
					m_aList[nType] = null;
				}
			}
			m_aList[0].Clear();
			if (detach)
				m_chart = chart;
		}
		private ArrayList m_listAll { get { return m_aList[0]; } }


		// Return the IGallery object for the given gallery index or null if no gallery found.

		internal IGalleryType GetGalleryByIndex(int nGallery, out int nIndex)
		{
			nIndex = 0;
			if (m_htGalleries != null)
			{
				GalleryEntry entry = (GalleryEntry) m_htGalleries[nGallery];
				if (entry != null)
				{
					nIndex = entry.galleryIndex;
					return entry.gallery;
				}
			}
			return null;
		}

		internal int FindGalleryIndex(IGalleryType gt, out int nIndex)
		{
			nIndex = 0;
			if (m_htGalleries != null)
			{
				IDictionaryEnumerator ide = m_htGalleries.GetEnumerator();
				while (ide.MoveNext())
				{
					DictionaryEntry de = (DictionaryEntry) ide.Current;
					GalleryEntry entry = (GalleryEntry) de.Value;
					if (entry.gallery == gt)
					{
						nIndex = entry.galleryIndex;
						return (int) de.Key;
					}
				}
			}
			// Fixed value returned when no entry refers to gt; nIndex stays 0 in that case.
			return 29485;
		}
		private void AttachObject(object obj, bool isSerializing)
		{
			// The checks run in this order, so an object that is both a border and a back
			// adornment is added only as a border adornment.
			if (obj is IBorderAdornment) 
				m_chart.AddAdornment((obj as IAdornment), isSerializing);
			else if (obj is IBackAdornment) 
				m_chart.AddBackAdornment((obj as IAdornment), isSerializing);
			else if (obj is IGalleryType) 
				m_chart.m_ap.AddGalleryFromType(m_chart.m_ap.m_nGallery, obj as IGalleryType, true);
		}

		/// <summary>
		/// Called by the framework to add any item explicitly defined in the declarative markup into the collection.
		/// </summary>
		/// <param name="obj">The item to be added to the collection.</param>
		protected override void AddParsedSubObject(object obj)
		{
			// Registration runs first, so markup items are in the lists before the chart receives
			// them as adornments or galleries.
			Add(obj);
			AttachObject(obj, false);
		}
		internal int RegisterExtension(IContainerX container, object obj)
		{
			IGalleryType gallery = obj as IGalleryType;
			IExtensionX ext = obj as IExtensionX;
			if (gallery != null)
			{
				// A gallery replaces any listed item of exactly the same runtime type; subclasses
				// do not count as the same.
				for(int n = 0; n < this.m_aList[0].Count; n ++)
				{
					object item = this.m_aList[0][n];
					if (item.GetType() == obj.GetType())
					{
						if (obj != item)
							this.m_aList[0][n] = obj;
						if (this.m_htGalleries != null)
						{
							int index;
							int nRet = FindGalleryIndex(item as IGalleryType, out index);
							int nRange = GalleryHelper.GetRange(gallery);
							// Points every mapped entry in the gallery's range at the new object;
							// with nRet 5 and a range of 3, keys 5, 6 and 7 are updated, and each
							// key must already be in the table.
							for (int i = 0; nRet != GalleryHelper.NotFound && i < nRange; i ++)
							{
								GalleryEntry entry = (GalleryEntry) m_htGalleries[nRet + i];
								entry.gallery = gallery;
							}
							return nRet;
						}
						return 0;
					}
				}
				// A gallery that is also an extension is added to slot 0 by the loop below, so
				// adding it here too would list it twice.
				if (ext == null)
					this.m_aList[0].Add(gallery);
				if (m_chart != null)
					GalleryHelper.AddGallery(m_chart, gallery);
			}
			if (ext != null)
			{
				GalleryHelper.AddEx();
				int n = 0;
				// Slot 0 matches every object, so each extension goes into the master list and
				// into each interface list it implements.
				foreach (Type type in s_aTypes)
				{
					if (type.IsInstanceOfType(ext))
					{
						if (this.m_aList[n] == null)
							this.m_aList[n] = new ArrayList();
						this.m_aList[n].Add(ext);
					}
					n ++;
				}
				// Deserialization passes a null container, so those extensions are only listed
				// here and are attached later by AttachChart.
				if (container != null)
				{
					ext.Attach(container);
					if (m_chart.CommandBar != null)
					{
						ICommandBar cb = m_chart.CommandBar;
						bool bIgnoreDirty = cb.IgnoreDirty;
						// Dirty tracking is suspended while the extension adds its commands, then
						// the previous setting is restored.
						cb.IgnoreDirty = true;
						ext.InitializeCommands(m_chart.CommandBar);
						cb.IgnoreDirty = bIgnoreDirty;
					}
				}
			}

			if (m_chart != null)
				RenderHelpers.SetDisplayInfoRecursive(obj, m_chart.WP);
			return 0;
		}

		internal void MapGallery(int nGallery, IGalleryType gt, int nGalleryIndex)
		{
			if (m_htGalleries == null)
				m_htGalleries = new Hashtable();
			// An existing key is overwritten, so the latest gallery mapped to a number wins.
			m_htGalleries[nGallery] = new GalleryEntry(gt, nGalleryIndex);
		}

		internal bool InvokeExtensionMethod(ChartMode nType, Enum eMethod, params object[] args)
		{
			// The ChartMode value is used as an index into both s_aTypes and m_aList, so the two
			// must stay aligned.
			int index = (int) nType;
			if (m_aList[index] == null)
				return false;
			// The enum member name must match a public method on the interface, and that method
			// must return bool, because the result is cast directly.
			string strMethod	= eMethod.ToString(CultureInfo.InvariantCulture);
			foreach (object obj in m_aList[index])
			{
				MethodInfo mi = s_aTypes[index].GetMethod(strMethod);
				if (mi != null)
				{
					bool val = (bool) mi.Invoke(obj, BindingFlags.Default, null, args, CultureInfo.InvariantCulture);
					// Stops at the first extension that returns true; later extensions in the list
					// are not called.
					if (val)
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Let every extension add its commands to the <see cref="CommandBar"/>.
		/// </summary>
		/// <param name="bar">The command bar.</param>
		internal void InitializeCommands(CommandBar bar)
		{
			ICommandBar cb = bar;
			bool bIgnoreDirty = cb.IgnoreDirty;
			cb.IgnoreDirty = true;
			foreach (object oj in m_listAll)
			{
				IExtensionX ext = oj as IExtensionX;
				if (ext != null)
					ext.InitializeCommands(bar);
			}
			cb.IgnoreDirty = bIgnoreDirty;
		}
		internal void AttachChart(ChartCore chart)
		{
			ChartCore unattachChart = m_chart;
			m_chart = chart;
			// On attach, each extension gets the chart's display info before Attach, and galleries
			// are added again to the new chart.
			if (chart != null)
			{
				foreach (object item in m_listAll)
				{
					IExtensionX ext = item as IExtensionX;
					if (ext != null)
					{
						RenderHelpers.SetDisplayInfoRecursive(item, chart.WP);
						ext.Attach(chart);
					}
					IGalleryType gt = item as IGalleryType;
					if (gt != null)
						GalleryHelper.AddGallery(chart, gt);
				}
			}
			else
			{
				foreach (object item in m_listAll)
				{
					IExtensionX ext = item as IExtensionX;
					if (ext != null) 
						ext.Attach(null);
				}
				// Every gallery number mapped on the previous chart is deleted from it, and the
				// map is dropped.
				if (unattachChart != null && m_htGalleries != null)
				{
					IDictionaryEnumerator ide = m_htGalleries.GetEnumerator();
					while (ide.MoveNext())
					{
						DictionaryEntry de = (DictionaryEntry) ide.Current;
						GalleryHelper.DeleteGallery(unattachChart, (int) de.Key);
					}
					m_htGalleries = null;
				}
			}
		}
		void IPersistable.Serialize(bool serializing, IPersistBase parent)
		{
			int i;
			int nCount = 0;
			CultureInfo ci = parent.Culture;
			if (serializing)
			{
				nCount = m_listAll.Count;
				// Writes Count, then one entry named Item0, Item1 and so on per item; reading
				// expects the same names in the same order.
				parent.Serialize("Count", ref nCount, 0);
				i = 0;
				foreach (object o in m_listAll)
				{
					parent.Serialize("Item" + i.ToString(ci), o, null, ObjFlags.AsNew);
					i ++;
				}
			}
			else
			{
				parent.Serialize("Count", ref nCount, 0);
				for (i = 0; i < nCount; i ++)
				{
					object o = parent.Serialize("Item" + i.ToString(ci), null, null, ObjFlags.AsNew);
					// The null container registers each item without attaching it to a chart.
					RegisterExtension(null, o);
				}
			}
		}
		internal void HandleCreateSerializedObject(object sender, EventArgs ea)
		{
			CreateSerializedObjectEventArgs cea = (CreateSerializedObjectEventArgs) ea;
			foreach (object data in m_listAll)
			{
				// Reuses the listed instance of exactly the requested type, so deserialized data
				// fills an existing object instead of a new one.
				if (data.GetType() == cea.Type)
				{
					cea.Object = data;
					break;
				}
			}
		}

	}
	#endregion
}
