/*
 * Adapts ADO.NET sources to IDataProvider, so that the chart's binding loop can walk rows one at a
 * time and read each column through a property descriptor. DataReaderProvider is forward-only:
 * Current is the reader itself, Count and Position report -1, and MoveNext calls Read. Its
 * descriptors read the reader by ordinal. DataTableProvider and DataViewProvider keep an
 * enumerator over rows that is reset when Position is set to 0, and their descriptors index the
 * current DataRow or DataRowView by ordinal. Each provider needs its source assigned before any
 * other member is used.
 */
using System;
using System.Data;
using SysaVo.ChartFX.Base;
using System.Collections;
using System.ComponentModel;

namespace SysaVo.ChartFX.Internet.Server
{
	internal sealed class DataReaderProvider : IDataProvider
	{
		private IDataReader m_DataReader;
		private int m_nPosition;

		public DataReaderProvider()
		{
		}

		public DataReaderProvider(IDataReader dataReader)
		{
			m_DataReader = dataReader;
		}

		public IDataReader DataReader
		{
			get
			{
				return m_DataReader;
			}
			set
			{
				m_DataReader = value;
			}
		}

		object IDataProvider.Current
		{
			get
			{
				return m_DataReader;
			}
		}

		/// <summary>
		/// Builds one descriptor per row of the reader's schema table, in schema order, so
		/// descriptor i reads ordinal i. Name and type come from the schema's ColumnName and
		/// DataType columns.
		/// </summary>
		PropertyDescriptorCollection IDataProvider.GetItemProperties()
		{
			int i = 0;
			System.Data.DataTable schemaTable = m_DataReader.GetSchemaTable();
			PropertyDescriptor[] pd = new PropertyDescriptor[schemaTable.Rows.Count];
			foreach(DataRow dr in schemaTable.Rows)
			{
				pd[i] = new DataReaderColumnDescriptor((string)dr["ColumnName"],i,(System.Type)dr["DataType"]);
				i++;
			}

			return new PropertyDescriptorCollection(pd);
		}

		/// <summary>
		/// Always reports -1 and ignores writes, so the binding code's restore of a saved position
		/// has no effect on a reader.
		/// </summary>
		int IDataProvider.Position
		{
			get
			{
				return -1;
			}
			set
			{
			}
		}

		/// <summary>
		/// -1 means the row count is unknown; in dynamic mode the binding code turns it into a
		/// single series.
		/// </summary>
		int IDataProvider.Count
		{
			get
			{
				return -1;
			}
		}

		/// <summary>
		/// Current stays the reader object, so each successful Read moves every descriptor's
		/// GetValue to the next row.
		/// </summary>
		bool IDataProvider.MoveNext()
		{
			m_nPosition++;
			return m_DataReader.Read();
		}

		DataProviderFlags IDataProvider.Flags
		{
			get
			{
				return DataProviderFlags.HasLabels;
			}
		}
	}

	internal sealed class DataReaderColumnDescriptor : TypedDescriptor
	{
		int m_nColumn;// offset to access a field

		// constructor
		public DataReaderColumnDescriptor(string sName, int nColumn, Type type) : base(sName,type)
		{
			this.m_nColumn = nColumn;
		}

		/// <summary>
		/// obj must be the reader handed out as Current; the value comes from its current row by
		/// ordinal.
		/// </summary>
		public override object GetValue(object obj)
		{
			IDataReader dataReader = (IDataReader)obj;
			return dataReader.GetValue(m_nColumn);
		}
	}
	internal sealed class DataTableProvider : IDataProvider
	{
		System.Data.DataTable m_DataTable;
		int m_nPosition;
		IEnumerator m_DataEnumerator;

		public DataTableProvider()
		{
		}

		public DataTableProvider(System.Data.DataTable dt)
		{
			DataTable = dt;
		}

		public System.Data.DataTable DataTable
		{
			get
			{
				return m_DataTable;
			}
			set
			{
				m_DataTable = value;
				m_nPosition = 0;
				// A fresh enumerator starts before the first row, so the first MoveNext lands on
				// row 0.
				m_DataEnumerator = m_DataTable.Rows.GetEnumerator();
			}
		}

		object IDataProvider.Current
		{
			get
			{
				return m_DataEnumerator.Current;
			}
		}

		PropertyDescriptorCollection IDataProvider.GetItemProperties()
		{
			DataColumnCollection co = m_DataTable.Columns;
			int n = co.Count;
			PropertyDescriptor[] pds = new PropertyDescriptor[n];
			for(int i = 0;i < n; i++)
				pds[i] = new DataColumnDescriptor(co[i], i);
			return new PropertyDescriptorCollection(pds);
		}

		int IDataProvider.Position
		{
			get
			{
				return m_nPosition;
			}
			set
			{
				// Only 0 rewinds the enumerator; any other value is stored and returned but does
				// not move it.
				m_nPosition = value;
				if(m_nPosition == 0)
					m_DataEnumerator.Reset();
			}
		}

		int IDataProvider.Count
		{
			get
			{
				return m_DataTable.Rows.Count;
			}
		}

		bool IDataProvider.MoveNext()
		{
			return m_DataEnumerator.MoveNext();
		}

		DataProviderFlags IDataProvider.Flags
		{
			get
			{
				return DataProviderFlags.HasLabels;
			}
		}
	}

	internal sealed class DataColumnDescriptor : BasicDescriptor
	{
		private DataColumn m_dataColumn;
		private int m_nColumn;

		public DataColumnDescriptor(System.Data.DataColumn dataColumn, int nColumn) : base(dataColumn.ColumnName)
		{
			m_dataColumn = dataColumn;
			m_nColumn = nColumn;
		}

		public override object GetValue(object obj)
		{
			// Reads by ordinal, so the descriptor's index must match the column's place in the
			// table.
			return ((System.Data.DataRow)obj)[m_nColumn];
		}

		public override Type PropertyType
		{
			get
			{
				return m_dataColumn.DataType;
			}
		}
	}

	public sealed class DataViewProvider : IDataProvider
	{
		DataView m_DataView;
		private int m_nPosition;
		private IEnumerator m_DataEnumerator;

		public DataViewProvider()
		{
		}

		public DataViewProvider(DataView dv)
		{
			DataView = dv;
		}

		public DataView DataView
		{
			get
			{
				return m_DataView;
			}
			set
			{
				m_DataView = value;
				m_nPosition = 0;
				m_DataEnumerator = m_DataView.GetEnumerator();
			}
		}

		object IDataProvider.Current
		{
			get
			{
				return m_DataEnumerator.Current;
			}
		}

		PropertyDescriptorCollection IDataProvider.GetItemProperties()
		{
			// Ordinals come from the underlying table's columns, which DataRowView indexes the
			// same way.
			DataColumnCollection co = m_DataView.Table.Columns;
			int n = co.Count;
			PropertyDescriptor[] pds = new PropertyDescriptor[n];
			for(int i = 0;i < n; i++)
				pds[i] = new DataViewColumnDescriptor(co[i], i);
			return new PropertyDescriptorCollection(pds);
		}

		int IDataProvider.Position
		{
			get
			{
				return m_nPosition;
			}
			set
			{
				m_nPosition = value;
				if(m_nPosition == 0)
					m_DataEnumerator.Reset();
			}
		}

		int IDataProvider.Count
		{
			get
			{
				// Counts the view's rows after its filter, not the table's rows.
				return m_DataView.Count;
			}
		}

		bool IDataProvider.MoveNext()
		{
			return m_DataEnumerator.MoveNext();
		}

		DataProviderFlags IDataProvider.Flags
		{
			get
			{
				return DataProviderFlags.HasLabels;
			}
		}
	}

	internal sealed class DataViewColumnDescriptor : BasicDescriptor
	{
		private DataColumn m_dataColumn;
		private int m_nColumn;

		public DataViewColumnDescriptor(System.Data.DataColumn dataColumn, int nColumn) : base(dataColumn.ColumnName)
		{
			m_dataColumn = dataColumn;
			m_nColumn = nColumn;
		}

		public override object GetValue(object obj)
		{
			return ((System.Data.DataRowView)obj)[m_nColumn];
		}

		public override Type PropertyType
		{
			get
			{
				return m_dataColumn.DataType;
			}
		}
	}
}
