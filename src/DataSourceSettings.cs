/*
 * Holds a chart's data-source settings and copies rows from the source into the chart's value, X
 * and Z arrays and its legends. Setting DataSource unhooks the old source, stores the new one,
 * hooks ListChanged when an IBindingList can be reached through IListSource, and may bind at once
 * through RefreshData. PerformDataBinding wraps the source in a provider and classifies each
 * column as value, X, Z, label or key label from its type, the DataStyle flags and any DataType
 * overrides. It then walks the rows, filling one point per row, or one series per row in dynamic
 * mode. The Requested flag records that the current source has been bound, and Updating marks a
 * bind in progress.
 */
using System;
using System.Data;
using System.Text;
using System.ComponentModel;
using SysaVo.ChartFX.Base;
using System.Collections;
using DataKind = SysaVo.ChartFX.Internet.Server.DataType;

namespace SysaVo.ChartFX.Internet.Server
{
	/// <summary>
	/// Configures the DataSourceProvider.
	/// </summary>
	public sealed class DataSourceSettings
	{
		/// <summary>
		/// Requested is set by an explicit bind and cleared when DataSource is reassigned or its
		/// list resets; Updating is set only while PerformDataBinding runs.
		/// </summary>
		private enum SourceFlags
		{
			Updating = 0x1,
			Requested = 0x2
		}

		// source
		private object m_DataSource = null; // set by user

		// owner
		private ChartCore m_Chart;

		// etc
		ListChangedEventHandler m_ListEventHandler;
		DataRowChangeEventHandler m_DataRowHandler;
		System.Data.DataColumnChangeEventHandler m_DataColumnHandler;
		SourceFlags          m_State;
		DataTypeCollection   m_DataTypeCollection;
		DataStyle            m_DataStyle;
		string               m_LabelSeparator;
		bool                 m_HasNoLabels;

		// runtime
		internal DataSourceSettings(ChartCore chart)
		{
			m_Chart = chart;
			m_ListEventHandler = new ListChangedEventHandler(OnListChanged);
			m_DataRowHandler = new DataRowChangeEventHandler(OnDataRowChanged);
			m_DataColumnHandler = new DataColumnChangeEventHandler(OnDataColumnChanged);
			m_DataStyle = DataStyle.None;
			m_LabelSeparator = " - ";
		}

		/// <summary>
		/// IDataProvider is checked first, so an object implementing it is used as it is. A DataSet
		/// binds only Tables[0]. Unsupported types give null, which PerformDataBinding treats as
		/// nothing to bind.
		/// </summary>
		internal IDataProvider GetDataProvider(object source)
		{
			IDataProvider provider = source as IDataProvider;

			if(provider != null)
				return provider;

			IDataReader reader = source as IDataReader;
			if(reader != null)
				return new DataReaderProvider(reader);

			System.Data.DataTable dataTable = source as System.Data.DataTable;
			if(dataTable != null)
				return new DataTableProvider(dataTable);

			DataView dataView = source as DataView;
			if(dataView != null)
				return new DataViewProvider(dataView);

			DataSet dataSet = source as DataSet;
			if(dataSet != null)
				return new DataTableProvider(dataSet.Tables[0]);

			return null;
		}

		/// <summary>Specify content of the data source explicitly.</summary>
		/// <remarks>
		///    You can use this property when your data source object does not have type information
		/// or when it contains too many columns and you need to reorder them abnd choose part
		/// of them to display. You can restore single column to the default value by setting
		/// DataType property to DataType.Auto.
		/// </remarks>
		[Browsable(false)]
		public DataTypeCollection DataType
		{
			// Created lazily, so PerformDataBinding skips overrides when none were ever requested.
			get
			{
				if(m_DataTypeCollection == null)
					m_DataTypeCollection = new DataTypeCollection();
				return m_DataTypeCollection;
			}
		}

		[
		 DefaultValue(DataStyle.None),
		 Browsable(false),
		 DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public DataStyle DataStyle
		{
			get
			{
				return m_DataStyle;
			}
			set
			{
				m_DataStyle = value;
			}
		}

		/// <summary>
		/// Gets or sets the source of data for chart..
		/// </summary>
		/// <remarks>
		///    To specify the source of data that will be shown by the charting
		/// component, you should set this property.
		///    Currently supported types of the source are:
		/// <list type="bullet">
		/// 	<item><description>Classes implementing IDataProvider interface;</description></item>
		/// 	<item><description>IDataReader instances;</description></item>
		/// 	<item><description>the first table of DataSet instances;</description></item>
		/// 	<item><description>DataView and DataTable instances.</description></item>
		/// </list>
		///    However, IDataProvider interface is very simple, so you can handle any
		/// objects and structures with it. Just support a small number of operations -
		/// that's it.
		/// </remarks>
		public object DataSource
		{
			get
			{
				return m_DataSource;
			}
			// Clearing Requested first lets BindIfPending bind later unless a RefreshData(true)
			// below runs now.
			set
			{
				// remove request flag
				m_State &= ~SourceFlags.Requested;

				IDataProvider provider = value as IDataProvider;
				if(provider != null)
				{
					// IDataProvider
					UnsetDataHandler();
					m_DataSource = value;
					// Providers flagged Dynamic are not bound here and wait for BindIfPending.
					if((provider.Flags & DataProviderFlags.Dynamic) == 0)
						RefreshData(true);
				}
				else
				{

					// Must run before m_DataSource changes, because the handler is found through
					// m_DataSource.
					UnsetDataHandler();
					// Assigned before SetDataHandler, which looks up the binding list through
					// m_DataSource. A source with no reachable IBindingList is bound immediately.
					m_DataSource = value;

					// trying to setup handlers
					if(!SetDataHandler())
					{
						// no handlers.
						RefreshData(true);
						return;
					}

					// Table and View are the "enclosing" types
					if(value is DataView)
					{
						// A view is judged by its underlying table.
						DataView view = (DataView)value;
						value = view.Table;
					}
					if(value is DataTable)
					{
						DataTable table = (DataTable)value;
						// An empty table, or a list source that is neither view nor table, is left
						// unbound until a list reset or BindIfPending.
						if(table.Rows.Count > 0)
							RefreshData(true);
					}
				}
			}
		}

		[DefaultValue(" - "),
		 Browsable(false)]
		public string LabelSeparator
		{
			get
			{
				return m_LabelSeparator;
			}
			set
			{
				m_LabelSeparator = value;
			}
		}

		/// <summary>
		/// Numeric and Boolean types map to values, Char and String to labels, and any other code
		/// to NoService. DateTime becomes a label under AutoDetectSeries; otherwise it becomes X.
		/// </summary>
		private DataType GetCDT(TypeCode tc)
		{
			switch(tc)
			{
			case TypeCode.Boolean:
			case TypeCode.Byte:
			case TypeCode.Decimal:
			case TypeCode.Double:
			case TypeCode.Int16:
			case TypeCode.Int32:
			case TypeCode.Int64:
			case TypeCode.SByte:
			case TypeCode.Single:
			case TypeCode.UInt16:
			case TypeCode.UInt32:
			case TypeCode.UInt64:
				return DataKind.Value;
			case TypeCode.Char:
			case TypeCode.String:
				return DataKind.Label;
			case TypeCode.DateTime:
				if((m_DataStyle & DataStyle.AutoDetectSeries) != 0)
					return DataKind.Label;
				// Records a date column on X so the binding code can give the X axis a date
				// format.
				m_HasNoLabels = true;
				return DataKind.X;
			}
			return DataKind.NoService;
		}

		/// <summary>
		/// Returns one kind and one TypeCode per property, with matching indexes, for use by
		/// Convert and ConvertString. With no properties, the current item itself becomes the
		/// single column and sortable comes back false, so the loop reads the item directly.
		/// </summary>
		private DataType[] MakeDataTypeTable(IDataProvider provider, PropertyDescriptorCollection tItemProperties,
			out TypeCode[] f_short_hand, out int num_to_read, out bool sortable)
		{
			int i;

			int nValueCount = 0;
			num_to_read = tItemProperties.Count;
			m_HasNoLabels = false;
			DataType[] types;
			TypeCode tc;
			if(num_to_read == 0)
			{
				// weird dataProvider got no props!
				num_to_read = 1;
				sortable = false;
				types = new DataType[1];
				f_short_hand = new TypeCode[1];
				tc = Type.GetTypeCode(provider.Current.GetType());
				f_short_hand[0] = tc;
				types[0] = GetCDT(tc);
				return types;
			}
			sortable = true;
			types = new DataType[num_to_read];
			f_short_hand = new TypeCode[num_to_read];
			for (i = 0; i < num_to_read; i++) 
			{
				DataType dt;
				PropertyDescriptor pd = tItemProperties[i];
				tc = Type.GetTypeCode(pd.PropertyType);
				dt = GetCDT(tc);
				if(dt == DataKind.Value)
				{
					// nValueCount counts numeric columns, including those turned into X. Under
					// AutoXY, every even one becomes X: with four numeric columns, the first and
					// third are X and the second and fourth stay values. First2ValuesXY turns only
					// the first into X.
					if((m_DataStyle & DataStyle.AutoXY) != 0)
					{
						if((nValueCount&1) == 0)
							dt = DataKind.X;
					}
					else if((m_DataStyle & DataStyle.First2ValuesXY) != 0)
						if(nValueCount == 0)
							dt = DataKind.X;
					nValueCount++;
				}
				f_short_hand[i] = tc;
				types[i] = dt;
			}
			return types;
		}

		/// <summary>
		/// The casts unbox, so a cell whose runtime type differs from its column's TypeCode throws.
		/// Dates become OLE Automation dates, strings are parsed with the chart's culture, and
		/// unlisted codes give 0. For example, true gives 1.
		/// </summary>
		private double Convert(TypeCode tc, object v)
		{
			switch(tc)
			{
				 case TypeCode.Boolean:
					return ((bool)v)?1:0;
				 case TypeCode.Byte:
					return (byte)v;
				 case TypeCode.Char:
					return (char)v;
				 case TypeCode.DateTime:
					return RenderHelpers.DateToOADate((DateTime)v);
				 case TypeCode.Decimal:
					return Decimal.ToDouble((decimal)v);
				 case TypeCode.Double:
					return (double)v;
				 case TypeCode.Int16:
					return (short)v;
				 case TypeCode.Int32:
					return (int)v;
				 case TypeCode.Int64:
					return (long)v;
				 case TypeCode.SByte:
					return (sbyte)v;
				 case TypeCode.Single:
					return (float)v;
				 case TypeCode.String:
					return Double.Parse((string)v, m_Chart.Culture);
				 case TypeCode.UInt16:
					return (ushort)v;
				 case TypeCode.UInt32:
					return (uint)v;
				 case TypeCode.UInt64:
					return (ulong)v;
			}
			return 0.0;
		}

		/// <summary>
		/// axis is set by PerformDataBinding whenever label or key-label columns exist, which are
		/// the only callers. Dates use the axis values format when it is a date-time kind, and the
		/// short date string otherwise.
		/// </summary>
		private string ConvertString(TypeCode tc, object v, Axis axis)
		{
			switch(tc)
			{
				 case TypeCode.String:
					return (string)v;
				 case TypeCode.DateTime:
				{
					DateTime dt = (DateTime)v;
					ValueFormat vf = axis.m_ValuesFormat;
					if(vf.formatKind >= AxisFormat.DateTimeFirst)
						return vf.FormatDateTime(dt);
					else
						return dt.ToShortDateString();
				}
			}
			return v.ToString();
		}

		/// <summary>
		/// Only an IListSource is looked into; an object that is an IBindingList but not an
		/// IListSource yields null.
		/// </summary>
		private IBindingList GetbindingList
		{
			get
			{
				if(m_DataSource == null)
					return null;

				IListSource sl = m_DataSource as IListSource;
				if(sl == null)
					return null;

				IList l = sl.GetList();
				if(l == null)
					return null;

				return l as IBindingList;
			}
		}

		private void OnListChanged(object sender, ListChangedEventArgs e)
		{
			// Acts only on Reset and never during a bind, so changes raised by binding itself do
			// not recurse. Clearing Requested makes RefreshData(false) bind instead of skipping,
			// and BindIfPending will then bind again.
			if((m_State & SourceFlags.Updating) == 0 && e.ListChangedType == ListChangedType.Reset)
			{
				m_State &= ~SourceFlags.Requested;

				RefreshData(false);
			}
		}

		private void OnDataRowChanged(object sender, DataRowChangeEventArgs e)
		{
			RefreshData(false);
		}

		private void OnDataColumnChanged(object sender, DataColumnChangeEventArgs e)
		{
			RefreshData(false);
		}

		private void UnsetDataHandler()
		{
			UnhookListEvents();
		}

		private bool SetDataHandler()
		{
			IBindingList view = GetbindingList;
			if(view != null)
			{
				view.ListChanged += m_ListEventHandler;
				return true;
			}
			return false;
		}

		private void UnhookListEvents()
		{
			IBindingList bl = GetbindingList;
			if(bl != null)
				bl.ListChanged -= m_ListEventHandler;
		}

		/// <summary>
		/// A true call always binds and sets Requested. A false call made while Requested is set
		/// only clears it and returns, so one such call after an explicit bind is absorbed.
		/// DATA_MODIFIED is held on the chart during the bind, and DataBinding is raised
		/// afterwards.
		/// </summary>
		internal void RefreshData(bool change)
		{
			if(change)
				m_State |= SourceFlags.Requested;
			else if((m_State & SourceFlags.Requested) != 0)
			{
				m_State &= ~SourceFlags.Requested;
				return;
			}

			m_Chart.m_Modified |= PrintOptions.DATA_MODIFIED;
			m_State |= SourceFlags.Updating;
			PerformDataBinding();

			m_State &= ~SourceFlags.Updating;
			m_Chart.m_Modified &= ~PrintOptions.DATA_MODIFIED;

			m_Chart.OnSetProp(NOTIFY.DataBinding);
		}

		// binds the source when it has not been bound since it was set or since its list was reset
		// (Control.DataBind, or the chart before it is laid out)
		internal void BindIfPending()
		{
			if(m_DataSource != null && (m_State & SourceFlags.Requested) == 0)
				RefreshData(true);
		}

		private void PerformDataBinding()
		{
			if(m_DataSource == null) return;

			int i, nToRead, nValSeries, nXSeries, nValPoint, nXPoint, nLabel,
				strCount, valCount, keyCount, xCount = 0, zCount = 0;
			DataType[] adt;
			TypeCode[] f_short_hand;
			IDataArrayEx values, valuesX, valuesZ;
			LabelList groupLegend, valuesLegend, pointLegend;
			StringBuilder seriesLabel, pointLabel;
			Axis axis;
			bool dynamicMode, ascending, useProperties, parsingNeed;
			PropertyDescriptorCollection pdc;
			PropertyDescriptor pd;
			object orCV, xVal;
			string pt;
			TypeCode dbNullCode;

			IDataProvider prov = GetDataProvider(m_DataSource);
			if(prov == null)
				return;

			// Saved before rows are consumed and restored after the loop.
			int nPos = prov.Position;

			// Cleared before anything is read, so a source with no rows leaves the chart empty.
			m_Chart.m_Data.ClearData(ClearDataFlag.ALL_AXES);

			// make data types
			pdc = prov.GetItemProperties();
			DataProviderFlags lf = prov.Flags;
			adt = MakeDataTypeTable(prov, pdc, out f_short_hand, out nToRead, out useProperties);

			// An extended provider replaces the inferred kinds with its own table.
			IDataProviderEx pe = prov as IDataProviderEx;
			if(pe != null)
				adt = pe.GetObjectEx(DataProviderEx.Properties);

			// Overrides apply to the first min(columns, entries) columns only, a zero entry keeps
			// the inferred kind, and UserTypes providers ignore them.
			if(m_DataTypeCollection != null && (lf & DataProviderFlags.UserTypes) == 0)
			{
				// named types conversion
				int nCount = Math.Min(nToRead, ((ICollection)m_DataTypeCollection).Count);
				for (i = 0; i < nCount; i++)
				{
					if(m_DataTypeCollection[i] != 0)
						adt[i] = m_DataTypeCollection[i];
				}
			}

			// do we have data to bind?
			if(prov.MoveNext() == false)
				return;

			// presence of group of data
			dynamicMode = (m_DataStyle & DataStyle.DynamicData) != 0;

			// Every OpenData and CloseData below uses the same extra flag.
			COD declare_userbuff = COD.UNCHANGE;
			if((m_DataStyle & DataStyle.MultiSeriesData) != 0 || (lf & DataProviderFlags.MultiValue) != 0)
				declare_userbuff |= COD.ALLOCHIDDEN;

			// VerticalOnly providers do not advance the value or X cursors within a row, so only
			// Series or Point columns move them.
			ascending = (lf & DataProviderFlags.VerticalOnly) == 0;
			strCount = valCount = keyCount = 0;

			// scan for type requeriment
			for(i=0;i<nToRead;i++)
			{
				switch(adt[i])
				{
					case DataKind.Label:
						strCount++;
						break;
					case DataKind.Value:
						valCount++;
						break;
					case DataKind.X:
						xCount++;
						break;
					case DataKind.Z:
						zCount++;
						break;
					case DataKind.KeyLabel:
						keyCount++;
						break;
				}
			}
			// one X column shared by several value columns
			if(xCount == 1 && valCount > 1)
				dynamicMode = false;

			// Default labels are restored unless NoLabelsByDefault is set.
			if((m_DataStyle & DataStyle.NoLabelsByDefault) == 0)
				m_Chart.m_CommonLabels.ResetLabels(); // default labels

			values = m_Chart.m_Data.Values;
			valuesLegend = null;
			groupLegend = null;

			// Legends are chosen only when label columns exist; groupLegend and valuesLegend swap
			// targets in dynamic mode.
			if(strCount > 0 || keyCount > 0) // only if types needed
			{
				axis = m_Chart.PrimaryXAxis;
				groupLegend = dynamicMode?m_Chart.SerLeg:m_Chart.Legend;
				valuesLegend = dynamicMode?m_Chart.SerKey:m_Chart.KeyLeg;
			}
			else
				axis = null;

			pointLegend = dynamicMode ? m_Chart.Legend : m_Chart.SerLeg;

			// For example, 10 rows and 3 value columns open 3 series of 10 points; dynamic mode
			// gives 10 series of 3 points, and a reader's Count of -1 gives 1 series.
			int nPoints = prov.Count;
			int nSeries = valCount;
			if(dynamicMode)
			{
				nSeries = nPoints==-1?1:nPoints;
				nPoints = valCount;
			}

			// Updates are suspended so the array is recalculated once at the end.
			if(m_Chart.DataArray != null)
				m_Chart.DataArray.SuspendUpdate();

			m_Chart.OpenData(COD.VALUES|declare_userbuff, nSeries, nPoints);

			// The date format is applied only while the X axis format is still General.
			if(xCount > 0)
			{
				m_Chart.OpenData(COD.XVALUES|declare_userbuff, nSeries, nPoints);
				valuesX = m_Chart.m_Data.XValues;
				// date columns on X get a date format for the labels
				if(m_HasNoLabels && m_Chart.PrimaryXAxis.LabelsFormat.Format == AxisFormat.General)
					m_Chart.PrimaryXAxis.LabelsFormat.Format = AxisFormat.DateTimeFirst;
			}
			else
				valuesX = null;

			if(zCount > 0)
			{
				m_Chart.OpenData(COD.ZVALUES|declare_userbuff, nSeries, nPoints);
				valuesZ = m_Chart.m_Data.IniValues;
			}
			else
				valuesZ = null;

			nLabel = nXPoint = nValPoint = nXSeries = nValSeries = 0;
			// null and DBNull cells set parsingNeed. Values and per-series X values become 1e108,
			// Z values and shared X values become 0, and label columns skip the cell.
			dbNullCode = Type.GetTypeCode(DBNull.Value.GetType());
			seriesLabel = new StringBuilder(128);
			pointLabel = new StringBuilder(128);

			do
			{
				orCV = prov.Current;

				for(i=0;i<nToRead;i++)
				{
					if(useProperties)
					{
						pd = pdc[i];
						xVal = pd.GetValue(orCV);
					}
					else
					{
						xVal = orCV;
					}

					parsingNeed = xVal == null ||
						Type.GetTypeCode(xVal.GetType()) == dbNullCode;

					switch(adt[i])
					{
						// Normally each value column fills the next series of the current point;
						// in dynamic mode, the next point of the current series.
						case DataKind.Value:
							((IDataArray)values)[nValSeries,nValPoint] = parsingNeed ? 1e108 :
								Convert(f_short_hand[i], xVal);

							if(!ascending)
								break;
							if(dynamicMode)
								nValPoint++;
							else
								nValSeries++;
							break;

						// Written at the current value cursor without advancing. After one value
						// column at series 0, a Z column lands at series 1, the cell the next
						// value would use.
						case DataKind.Z:
							((IDataArray)valuesZ)[nValSeries,nValPoint] = parsingNeed ? 0 :
								Convert(f_short_hand[i], xVal);
							break;

						case DataKind.X:
							// Copies the same X into every series at the current point without
							// advancing. nXSeries is left at nSeries until the row-end reset.
							if(xCount == 1 && nSeries > 1)
							{
								// the same X for every series
								for(nXSeries = 0; nXSeries < nSeries; nXSeries++)
									((IDataArray)valuesX)[nXSeries,nXPoint] = parsingNeed ? 0 :
										Convert(f_short_hand[i], xVal);
								break;
							}

							((IDataArray)valuesX)[nXSeries,nXPoint] = parsingNeed ? 1e108 :
								Convert(f_short_hand[i], xVal);

							if(!ascending)
								break;
							if(dynamicMode)
								nXPoint++;
							else
								nXSeries++;
							break;

						case DataKind.KeyLabel:
							if(parsingNeed)
								break;

							pt = ConvertString(f_short_hand[i], xVal, axis);

							// One key-label column writes directly. Several are joined with
							// LabelSeparator: "North" and "A" give "North - A".
							if(keyCount == 1)
							{
								valuesLegend[nLabel] = pt;
								break;
							}
							if(pointLabel.Length != 0)
								pointLabel.Append(m_LabelSeparator);
							pointLabel.Append(pt);
							break;

						case DataKind.Label:
							if(parsingNeed)
								break;

							pt = ConvertString(f_short_hand[i], xVal, axis);

							if(strCount == 1)
							{
								groupLegend[nLabel] = pt;
								break;
							}
							// multiple strs - packing into one
							if(seriesLabel.Length != 0)
								seriesLabel.Append(m_LabelSeparator);
							seriesLabel.Append(pt);
							break;

						// Series and Point columns set the cursors from the cell, which must unbox
						// to int, placing later columns at explicit coordinates.
						case DataKind.Series:
							nValSeries = nXSeries = (int)xVal;
							break;

						case DataKind.Point:
							nValPoint = nXPoint = nLabel = (int)xVal;
							break;
					}
				} // per column

				// Joined labels are written at the row's label index and the buffers are cleared
				// for the next row.
				if(strCount > 1)
				{
					groupLegend[nLabel] = seriesLabel.ToString();
					seriesLabel.Length = 0;
				}
				if(keyCount > 1)
				{
					valuesLegend[nLabel] = pointLabel.ToString();
					pointLabel.Length = 0;
				}
				// every row is a new series
				if(dynamicMode)
				{
					// Dynamic mode: the next row starts a new series at point 0.
					nValSeries++;
					nXSeries++;
					nValPoint = nXPoint = 0;
				}
				// every row is a new point
				else
				{
					// Normal mode: the next row is a new point, and series restart at 0.
					nValPoint++;
					nXPoint++;
					nXSeries = nValSeries = 0;
				}
				// Counts rows, unless a Point column overrode it in this row.
				nLabel++;
			}
			while(prov.MoveNext());

			// A reader ignores this, since its Position setter does nothing.
			prov.Position = nPos; // restores position

			// preparing labels
			if((m_DataStyle & DataStyle.NoColumnLegends) == 0 && 
				(lf & DataProviderFlags.HasLabels) != 0)
			{
				// Column names become legend entries only if the provider reports HasLabels, which
				// all three built-in providers do. Names are taken from value columns, or from
				// every property under ForceObject.
				int nLegend = 0;
				pointLegend.Clear();

				// check properties/fields typing
				bool needObj = false;
				if((lf & DataProviderFlags.ForceObject) != 0)
				{
					// With ForceObject, properties are fetched again and every one is named.
					pdc = prov.GetItemProperties();
					needObj = true;
				}

				for(i=0;i<pdc.Count;i++)
				{
					// obj || value
					if(needObj || adt[i] == DataKind.Value)
					{
						pointLegend[nLegend] = pdc[i].DisplayName;
						nLegend ++;
					}
				}
			}

			// Closed with the same flags used to open them.
			m_Chart.CloseData(COD.VALUES|declare_userbuff);
			if(xCount > 0)
				m_Chart.CloseData(COD.XVALUES|declare_userbuff);
			if(zCount > 0)
				m_Chart.CloseData(COD.ZVALUES|declare_userbuff);

			if(m_Chart.DataArray != null)
			{
				// Resumes the updates suspended before OpenData and recalculates the array once.
				m_Chart.DataArray.ResumeUpdate();
				m_Chart.DataArray.Recalculate();
			}
		}
	}
}
