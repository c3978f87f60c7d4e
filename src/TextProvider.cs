/*
 * Reads delimited text, one record per line, as a forward-only data source. GetItemProperties must
 * run first: it reads the first line, and sometimes the second, to choose column names and types
 * and to size currentValues. MoveNext keeps one line of lookahead in m_sLine, and Current splits
 * the line taken by the last MoveNext into currentValues, where each ColumnDescriptor reads its
 * field. ReadField is the shared tokenizer.
 */
namespace SysaVo.ChartFX.Internet.Server
{
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using SysaVo.ChartFX.Base;

/// <summary>
/// Provides text file support for <see cref="SysaVo.ChartFX.Internet.WebChart.DataProvider"/>.
/// </summary>
public class TextProvider : IDataProvider
{
	private TextReader m_reader;
	private char[] m_rgSeparators = new char[] {',','\t'};
	private string m_sLine, m_sCurrent;
	private StringBuilder m_sb = new StringBuilder();
	private string m_sValue;
	private int m_nFields;
	private bool m_bHeaders = false;
	private char m_cDotChar = '.';
	private const char m_cQuote = '"';
	private const char m_cNewLine = '\n';
	private const char m_cMinus = '-';
	/// <summary>
	/// True only when the provider opened the file itself, so MoveNext closes it at the end; a
	/// reader that was passed in is left open.
	/// </summary>
	private bool m_bClose;
	internal CultureInfo culture;
	internal string dateFormat;
	internal string[] currentValues;

	/// <summary>
	/// Initializes a new instance of the <see cref="SysaVo.ChartFX.Internet.Server.TextProvider"/> class.
	/// </summary>
	public TextProvider()
	{
		culture = new CultureInfo("en-US");
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="SysaVo.ChartFX.Internet.Server.TextProvider"/> class
	/// with a specified file.
	/// </summary>
	/// <param name="fileName">Path and name of the data file to load.</param>
	public TextProvider(string fileName) : this()
	{
		Open(fileName);
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="SysaVo.ChartFX.Internet.Server.TextProvider"/> class.
	/// </summary>
	public TextProvider(TextReader reader) : this()
	{
		Open(reader);
	}

	/// <summary>
	/// Opens a data file with the given relative/absolute path.
	/// </summary>
	/// <param name="fileName">Path and name of the desired data file.</param>
	public void Open(string fileName)
	{
		m_reader = File.OpenText(fileName);
		m_bClose = true;
	}

	/// <summary>
	/// Opens a text reader.
	/// </summary>
	public void Open(TextReader reader)
	{
		m_reader = reader;
		m_bClose = false;
	}

	/// <summary>
	/// Closes the data file.
	/// </summary>
	public void Close()
	{
		if (m_reader != null)
		{
			m_reader.Close();
			m_reader = null;
		}
	}

	object IDataProvider.Current
	{
		get
		{
			ExportOptions ct;
			int nPos = 0;
			// Fields are read left to right. Once a field reaches the end of the line, the rest of
			// the row is set to null, so a short row leaves its last columns empty.
			int nEnd = m_sCurrent.Length;
			for (int f = 0; f < m_nFields; f++)
			{
				ct = ReadField(m_sCurrent, nEnd, ref nPos, false);
				currentValues[f] = m_sValue;
				if ((ct & ExportOptions.IncludeTitle) != 0)
				{
					f ++;
					for (; f < m_nFields; f++)
						currentValues[f] = null;
				}
			}
			return this;
		}
	}

	PropertyDescriptorCollection IDataProvider.GetItemProperties()
	{
		ExportOptions ct;
		int nPos, nEnd;
		bool bHeaders = false;

		if (dateFormat == null)
			dateFormat = culture.DateTimeFormat.ShortDatePattern;

		m_sLine = m_reader.ReadLine();
		// A line that starts with a separator has an empty top-left cell, which marks a header row
		// plus a leading label column named Legend.
		char c = String.IsNullOrEmpty(m_sLine) ? '\0' : m_sLine[0];
		foreach(char cSep in m_rgSeparators)
		{
			if (c == cSep)
			{
				bHeaders = m_bHeaders = true;
				break;
			}
		}

		ArrayList al = new ArrayList();
		bool bAllStrings = true;
		nEnd = m_sLine == null ? 0 : m_sLine.Length;
		nPos = 0;
		int nField = 0;
		if (bHeaders)
		{
			nPos ++;
			al.Add(new ColumnDescriptor(0, "Legend", typeof(string)));
			nField ++;
		}
		Type t;
		while (true)
		{
			// One descriptor is added per field until ReadField reports the end of the line, and
			// an empty cell is named by its index. An empty reader still yields one column, named
			// "0" and typed double.
			ct = ReadField(m_sLine, nEnd, ref nPos, true);
			t = GetFieldType(ct);
			al.Add(new ColumnDescriptor(nField, 
				(m_sValue.Length == 0 ? nField.ToString(culture): m_sValue), t)
				);
			if (t != typeof(string))
				bAllStrings = false;
			if ((ct & ExportOptions.IncludeTitle) != 0)
				break;
			nField ++;
		}
		m_nFields = al.Count;
		currentValues = new string[m_nFields];

		// If the first line held only text, or had the label column, it is taken as names and the
		// second line re-types the columns it reaches. Otherwise the first line stays buffered and
		// becomes the first row. For example, "Month,Sales" followed by "Jan,10" gives a string
		// Month and a double Sales.
		if (bAllStrings || m_bHeaders)
		{
			m_sLine = m_reader.ReadLine();
			nEnd = m_sLine == null ? 0 : m_sLine.Length;
			nPos = 0;
			nField = 0;
			if (bHeaders)
			{
				ReadField(m_sLine, nEnd, ref nPos, true);
				nField ++;
			}
			Type x;
			while (m_sLine != null && nField < m_nFields)
			{
				ct = ReadField(m_sLine, nEnd, ref nPos, true);
				x = GetFieldType(ct);
				ColumnDescriptor td = (ColumnDescriptor)al[nField];
				ColumnDescriptor tdNew = new ColumnDescriptor(nField, td.Name, x);
				al[nField] = tdNew;
				nField ++;
			}
			m_bHeaders = true;
		}

		PropertyDescriptor[] rgProps = (PropertyDescriptor[])al.ToArray(typeof(PropertyDescriptor));	
		return new PropertyDescriptorCollection(rgProps);
	}

	int IDataProvider.Position
	{
		// Both properties report -1 and the setter ignores assignments, so rows can only be walked
		// forward.
		get{return -1;}
		set{;}
	}

	int IDataProvider.Count
	{
		get{return -1;}
	}

	bool IDataProvider.MoveNext()
	{
		m_sCurrent = m_sLine;
		if (m_sCurrent == null)
		{
			if (m_bClose)
			{
				m_reader.Close();
				m_reader = null;
			}
			return false;
		}
		m_sLine = m_reader.ReadLine();
		return true;
	}

	DataProviderFlags IDataProvider.Flags 
	{
		get 
		{
			DataProviderFlags flags = 0;
			if (m_bHeaders)
				flags |= DataProviderFlags.FirstRowAsNames;
			return flags;
		}
	}

	/// <summary>
	/// Changes the separators used to delimitate fields.
	/// </summary>
	public string Separators
	{
		set{m_rgSeparators = value.ToCharArray();}
		get{return new string(m_rgSeparators);}
	}

	/// <summary>
	/// Gets or sets a data format to recognize date fields.
	/// </summary>
	public string DateFormat
	{
		set{dateFormat = value;}
		get{return dateFormat;}
	}

	/// <summary>
	/// Gets or sets the culture used for parsing and conversion.
	/// </summary>
	public CultureInfo Culture
	{
		// Only the first character of the culture's decimal separator is used for numeric
		// detection.
		set {culture = value; m_cDotChar = culture.NumberFormat.NumberDecimalSeparator[0];}
		get {return culture;}
	}

// Helper Methods
	ExportOptions ReadField(string sSrc, int nEnd, ref int nPos, bool bUpdateType)
	{
		char c;
		int nCount = 0;
		bool bInQuotes = false;
		bool bNumeric = true;
		bool bEscape = false;
		ExportOptions ct = 0;
		bool bFinish = false;

		// Outside quotes, a backslash starts an escape: \n becomes CR LF, \t becomes a tab, \"
		// becomes a literal quote and two backslashes become one. Inside quotes, a backslash is
		// kept. Any escape or quote marks the field as text.
		m_sb.Length = 0;
		while (!bFinish && nPos < nEnd)
		{
			c = sSrc[nPos];
			switch(c)
			{
				case '\\':
					if (bInQuotes)
					{
						m_sb.Append(@"\");
						nCount ++;
					}
					else
					{
						bEscape = !bEscape;
						if (bEscape)
						{
							m_sb.Append('\\');
							nCount ++;
							bNumeric = false;
						}
					}
					nPos ++;
					continue;
				case m_cQuote:
					if (bEscape && (!bInQuotes))
						m_sb[nCount-1] = m_cQuote;
					else
						bInQuotes = !bInQuotes;
					bNumeric = false;
					break;
				case 'n':
					if (bEscape)
					{
						m_sb[nCount-1] = '\r';
						m_sb.Append('\n');						
					}
					else
						m_sb.Append('n');
					nCount ++;
					bNumeric = false;
					break;
				case 't':
					if (bEscape)
						m_sb[nCount-1] = '\t';
					else
					{
						m_sb.Append('t');
						nCount ++;
					}
					bNumeric = false;
					break;
				case '\0':
					bFinish = true;
					break;
				case m_cNewLine:
					// A newline at the start of a field is skipped; anywhere else it is kept as an
					// ordinary character.
					if (nCount == 0)
						break;
					goto default;
				default:
				{
					bool bAppend = true;
					if (c < '0' || c > '9')
					{
						// Digits, the decimal character and minus keep the field numeric. An
						// unquoted separator ends the field and is not stored, while a quoted
						// separator is kept.
						if (c != m_cDotChar && c != m_cMinus)
						{
							foreach(char cSep in m_rgSeparators)
							{
								if (c == cSep)
								{
									bAppend = bInQuotes;
									bFinish = !bInQuotes;
									break;
								}
							}
							if (!bFinish)
								bNumeric = false;
						}
					}
					if (bAppend)
					{
						m_sb.Append(c);
						nCount ++;
					}
					break;
				}
			}
			bEscape = false;
			// This step also runs after a separator, so nPos is left on the next field's first
			// character.
			nPos ++;
		}
		m_sValue = m_sb.ToString();
		// IncludeData marks a numeric field, IncludeLabels text, and IncludeTitle a consumed line.
		// An empty field counts as numeric.
		if (bUpdateType)
		{
			if (bNumeric)
				ct |= ExportOptions.IncludeData;
			else
				ct |= ExportOptions.IncludeLabels;
		}
		if (nPos == nEnd)
			ct |= ExportOptions.IncludeTitle;
		return ct;
	}

	Type GetFieldType(ExportOptions ct)
	{
		// Numeric fields are doubles; other fields become dates if they parse exactly with
		// dateFormat, and strings otherwise.
		if ((ct & ExportOptions.IncludeData) != 0)
			return typeof(double);

		try
		{
			DateTime.ParseExact(m_sValue, dateFormat, culture);
			return typeof(DateTime);
		}
		catch(System.FormatException)
		{
			return typeof(string);
		}
		catch(System.ArgumentNullException)
		{
			return typeof(string);
		}
	}
}
}
