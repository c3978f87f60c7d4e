namespace SysaVo.ChartFX.Internet.Server
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using SysaVo.ChartFX;
    using SysaVo.ChartFX.Base;
    using SysaVo.ChartFX.Internet.Server.Design;

	#region class ValueFormat
	/// <summary>
	/// Sets the display formatting for axis labels and data values on charts.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public sealed class ValueFormat : IValueFormat, IPersistable
	{
		[Flags]
		private enum FormatFlags
		{
			HasCustomFormat = 0x0001,
		}
		private FormatFlags m_flags;
		internal AxisFormat formatKind;
		/// <summary>
		/// Holds either the user's custom format or one generated from Format and Decimals.
		/// HasCustomFormat tells which, and CustomFormat returns "" for a generated one.
		/// </summary>
		internal string customFormatString;
		internal int decimalPlaces;
		internal AxisBase owningAxis;
		/// <summary>
		/// Position of the first ';' in a custom format, or -1 when there is none or no custom
		/// format is set.
		/// </summary>
		private int m_iformatIndex;
		private CultureInfo m_customCulture;
		internal ValueFormat()
		{
			decimalPlaces = 2;
			// Runs before owningAxis is assigned, so construction never notifies an axis.
			UpdateFormatString(false);
			m_iformatIndex = -1;
		}
		internal ValueFormat(AxisBase axis) : this()
		{
			owningAxis = axis;
		}
		void IPersistable.Serialize(bool serializing, IPersistBase parent)
		{
			formatKind = (AxisFormat) parent.Serialize("Format", formatKind, AxisFormat.Number);
			// The Decimals default is 0 on an X axis and 2 otherwise, the same rule
			// ShouldSerializeDecimals uses.
			int n = owningAxis != null ? (owningAxis.IsXAxis() ? 0 : 2) : 2;
			parent.Serialize("Decimals", ref decimalPlaces, n);
			// A generated format is written as null, so only user-set formats are stored.
			if (serializing && (m_flags & FormatFlags.HasCustomFormat) == 0)
			{
				string s = null;
				parent.Serialize("CustomFormat", ref s, null);
			}
			else
			{
				// Loading clears the custom state first, so a missing entry leaves no stale format
				// behind.
				if (!serializing)
				{
					customFormatString = null;
					m_flags &= ~FormatFlags.HasCustomFormat;
					m_iformatIndex = -1;
				}
				parent.Serialize("CustomFormat", ref customFormatString, null);
				if (!serializing && customFormatString != null && customFormatString.Length != 0)
				{
					m_flags |= FormatFlags.HasCustomFormat;
					m_iformatIndex = customFormatString.IndexOf(';');
				}
			}
			// Culture is stored only from file version 10 on. Older files keep the current
			// m_customCulture.
			if (parent.FileVersion >= 10)
				RenderHelpers.SerializeCulture(parent, serializing, ref m_customCulture);
			// Rebuilds the generated string from the loaded kind and decimals without requesting
			// recalculation.
			if (!serializing)
				UpdateFormatString(false);
		}
		/// <summary>
		/// Set / Return the custom format.
		/// </summary>
		/// <remarks>
		/// <para>
		/// See <see cref="System.IFormattable.ToString()"/> for how to set the custom format.
		/// </para>
		/// </remarks>
		[EldevexDescription("ValueFormat.CustomFormat"), NotifyParentProperty(true), DefaultValue("")]
		public string CustomFormat
		{
			get { return (m_flags & FormatFlags.HasCustomFormat) != 0 ? customFormatString : ""; }
			set
			{
				customFormatString = value;
				if (customFormatString != null && customFormatString.Length != 0)
				{
					m_flags |= FormatFlags.HasCustomFormat;
					m_iformatIndex = customFormatString.IndexOf(';');
				}
				else
				{
					m_flags &= ~FormatFlags.HasCustomFormat;
					m_iformatIndex = -1;
				}
				UpdateFormatString(true);
			}
		}
		/// <summary>
		/// Set / Return the format.
		/// </summary>
		[EldevexDescription("ValueFormat.Format"), NotifyParentProperty(true), DefaultValue(AxisFormat.Number)]
		public AxisFormat Format
		{
			get { return formatKind; }
			set 
			{
				formatKind = value;
				UpdateFormatString(true);
			}
		}
		/// <summary>
		/// Return the decimals to display.
		/// </summary>
		[EldevexDescription("ValueFormat.Decimals"), NotifyParentProperty(true)]
		public int Decimals
		{
			get { return decimalPlaces; }
			set
			{ 
				decimalPlaces = value;
				UpdateFormatString(true);
			}
		}
		/// <summary>
		/// Return a string that represents the number <param ref="d"/>.
		/// </summary>
		/// <param name="d">The double.</param>
		/// <returns>The string representation of the number.</returns>
		public string FormatNumber(double d)
		{
			switch (formatKind)
			{
				default:
					return FormatCustom(d, Culture);
				case AxisFormat.Number:
				case AxisFormat.GroupedNumber:
				case AxisFormat.Currency:
					// The stored string is used as is. For example, Number with 2 decimals gives
					// "f2", and 3.14159 formats as "3.14".
					return d.ToString(customFormatString, Culture);
			}
		}
		/// <summary>
		/// Return a string that represents the Date/Time <param ref="dt"/>.
		/// </summary>
		/// <param name="dt">The DateTime.</param>
		/// <returns>The string representation of the Date/Time.</returns>
		public string FormatDateTime(DateTime dt)
		{
			return FormatDateTime(dt, Culture);
		}

		/// <summary>
		/// Return a string that represents the Date/Time <param ref="dt"/> using the format of the given culture.
		/// </summary>
		/// <param name="dt">The DateTime.</param>
		/// <param name="culture">The format of the culture to used for formatting.</param>
		/// <returns>The string representation of the Date/Time.</returns>
		public string FormatDateTime(DateTime dt, CultureInfo culture)
		{
			// Tests for a position above 0, not at or above it, so a leading ';' keeps the whole
			// string as the pattern. For example, "d;N2" formats dates with "d".
			if (m_iformatIndex > 0)
				return dt.ToString(customFormatString.Substring(0, m_iformatIndex), culture);
			return dt.ToString(customFormatString, culture);
		}

		internal double ParseValue(string s)
		{
			switch (formatKind)
			{
				default:
					return FormatToValue(s, Culture);
				case AxisFormat.Number:
				case AxisFormat.GroupedNumber:
				case AxisFormat.Currency:
					return double.Parse(s, Culture);
			}
		}
		internal char GetFormatSymbol()
		{
			if (customFormatString != null && customFormatString.Length != 0)
				return customFormatString[0];
			// The '_' result is only compared in UpdateFormatString to detect a change of the
			// first character.
			return '_';
		}
		/// <summary>
		/// Regenerates the string unless a custom one is set, then notifies the owning axis. The
		/// second flag is true when the first character changed, e.g. switching Number to Currency
		/// turns "f2" into "C2".
		/// </summary>
		internal void UpdateFormatString(bool yesRecalculate)
		{
			// Captured before regenerating, so the old and new first characters can be compared.
			char szFirst = GetFormatSymbol();
			if ((m_flags & FormatFlags.HasCustomFormat) == 0)
			{
				switch (formatKind)
				{
					case AxisFormat.Number:
						customFormatString = "f" + decimalPlaces;
						break;
					case AxisFormat.GroupedNumber:
						customFormatString = "N" + decimalPlaces;
						break;
					case AxisFormat.Currency:
						customFormatString = "C" + decimalPlaces;
						break;
					default:
						customFormatString = GetFormatString();
						break;
				}
			}
			if (owningAxis != null)
				owningAxis.AxisPropertiesChanged(yesRecalculate, szFirst != GetFormatSymbol());
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeDecimals()
		{
			// Requires an owning axis.
			int fixedDefault = owningAxis.IsXAxis() ? 0 : 2;
			return decimalPlaces != fixedDefault;
		}
		/// <summary>
		/// Return the culture information used for value comparison.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public CultureInfo Culture { get { return m_customCulture == null ? owningAxis.m_chart.WF : m_customCulture; } set { m_customCulture = value; } }
		/// <summary>
		/// Format the number according to <see cref="Format"/>.
		/// </summary>
		/// <param name="value">The double needed to be formatted.</param>
		/// <param name="culture">The format of the culture to used for formatting.</param>
		/// <returns>The string that represents a number.</returns>
		private string FormatCustom(double value, CultureInfo culture)
		{
			switch (formatKind)
			{
				case AxisFormat.Percent:
					// Scaled by 100 before formatting. For example, 0.125 with "f2" gives "12.50%"
					// under a '.' decimal separator, and FormatToValue divides by 100 to reverse
					// it.
					value *= 100d;
					return value.ToString(customFormatString, culture) + "%";
				case AxisFormat.Date:
				case AxisFormat.LongDate:
				case AxisFormat.FullTime:
				case AxisFormat.FullDateTime:
					// The value is read as an OLE Automation date and formatted through
					// FormatDateTime with Culture.
					return FormatDateTime(RenderHelpers.OADateToDate(value));
				default:
					return value.ToString(customFormatString, culture);
			}
		}
		internal bool IsDateTimeFormat
		{
			// Relies on every date kind having an enum value at or above Date.
			get { return formatKind >= AxisFormat.Date; }
		}
		internal bool HasTimeComponent
		{
			get { return formatKind == AxisFormat.FullDateTime || formatKind == AxisFormat.FullTime; }
		}
		internal bool IsPercentage
		{
			get { return formatKind == AxisFormat.Percent; }
		}
		private string GetFormatString(CultureInfo culture)
		{
			if (formatKind < AxisFormat.Date) return null;
			if (formatKind == AxisFormat.FullTime)
				return culture.DateTimeFormat.ShortTimePattern;
			if (formatKind == AxisFormat.FullDateTime)
				return culture.DateTimeFormat.ShortDatePattern + ' ' + culture.DateTimeFormat.ShortTimePattern;
			return culture.DateTimeFormat.ShortDatePattern;
		}
		private double FormatToValue(string str, CultureInfo culture)
		{
			switch (formatKind)
			{
				case AxisFormat.Percent: 
					// Divides by 100, reversing the scaling FormatCustom applies. "12.5" yields
					// 0.125.
					return double.Parse(str, culture) / 100;
				case AxisFormat.Date:
				case AxisFormat.LongDate: 
				case AxisFormat.FullTime:
				case AxisFormat.FullDateTime: 
					return RenderHelpers.DateToOADate(DateTime.Parse(str, culture));
				default:
					return double.Parse(str, Culture);
			}
		}
		/// <summary>
		/// Builds the pattern for kinds other than Number, GroupedNumber and Currency. The date
		/// kinds use the standard patterns "d", "D", "T" and "G", which follow the culture at
		/// format time. Scientific with 2 decimals gives "E2", so 12345 becomes "1.23E+004".
		/// </summary>
		private string GetFormatString()
		{
			string sf;
			switch (formatKind)
			{
				case AxisFormat.Scientific:
					sf = "E" + decimalPlaces;
					break;
				case AxisFormat.Percent:
					sf = "f" + decimalPlaces;
					break;
				case AxisFormat.Date:
					sf = "d";
					break;
				case AxisFormat.LongDate:
					sf = "D";
					break;
				case AxisFormat.FullTime:
					sf = "T";
					break;
				case AxisFormat.FullDateTime:
					sf = "G";
					break;
				default:
					sf = "f" + decimalPlaces;
					break;
			}
			return sf;
		}
	}
	#endregion
}
