/*
 * Exposes one column of a TextProvider's current row as a typed value by converting the stored
 * text according to the column type.
 */
namespace SysaVo.ChartFX.Internet.Server
{
using System;
using SysaVo.ChartFX.Base;

internal class ColumnDescriptor : TypedDescriptor
{
	int m_nPos;

	public ColumnDescriptor(int nPos, string sName, Type type) : base(sName, type)
	{
		m_nPos = nPos;
	}

	public override object GetValue(object obj)
	{
		TextProvider dp = (TextProvider)obj;
		string sVal = dp.currentValues[m_nPos];
		// Empty or missing text yields null, and a failed parse returns the raw string, so "n/a"
		// in a Double column comes back as "n/a".
		if (sVal == null || sVal.Length == 0)
			return null;
		switch (Type.GetTypeCode(m_type))
		{
			case TypeCode.String:
				return sVal;
			case TypeCode.Int32:
				try {return int.Parse(sVal, dp.culture);} catch{return sVal;}
			case TypeCode.Double:
				try {return double.Parse(sVal, dp.culture);} catch{return sVal;}
			case TypeCode.DateTime:
				try {return (DateTime.ParseExact(sVal, dp.dateFormat, dp.culture));} catch {return sVal;}
		}
		return sVal;
	}
}
}
