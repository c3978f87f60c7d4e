using System;
using System.Collections;

namespace SysaVo.ChartFX.Internet.Server
{
	/// <summary>
	/// DataTypeCollection - collection of named data used by DataSource
	/// </summary>
	public sealed class DataTypeCollection : ICollection
	{
		private ArrayList m_aList; // current list

		/// <summary>
		/// Creates a new instance of the DataTypeCollection class.
		/// </summary>
		public DataTypeCollection()
		{
			m_aList = new ArrayList();
		}

		/// <summary>
		/// Reading past the end returns NoService instead of throwing. Writing past the end pads
		/// with Auto: setting [3] on an empty list adds four entries, and 0 to 2 stay Auto.
		/// Negative indices throw.
		/// </summary>
		public DataType this[int n]
		{
			get
			{
				if(n >= m_aList.Count)
					return DataType.NoService;
				return (DataType)m_aList[n];
			}
			set
			{
				if(n >= m_aList.Count)
					for(int i=m_aList.Count;i <= n; i++)
						m_aList.Add(DataType.Auto);
				m_aList[n] = value;
			}
		}

		/// <summary>
		/// One more than the highest index ever set. Binding uses only as many entries as there are
		/// columns.
		/// </summary>
		int ICollection.Count
		{
			get
			{
				return m_aList.Count;
			}
		}

		void ICollection.CopyTo(Array array, int index)
		{
			m_aList.CopyTo(array,index);
		}

		object ICollection.SyncRoot
		{
			get
			{
				return m_aList.SyncRoot;
			}
		}

		bool ICollection.IsSynchronized
		{
			get
			{
				return m_aList.IsSynchronized;
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return m_aList.GetEnumerator();
		}

		/// <summary>
		/// CopyTo - copies DataType collection to user's array
		/// </summary>
		public void CopyTo(DataType[] items, int index)
		{
			m_aList.CopyTo(items,index);
		}
	}
}
