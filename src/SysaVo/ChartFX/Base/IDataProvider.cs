/*
 * A cursor over records: Position and MoveNext walk them, Current gives the record, and
 * GetItemProperties describes its fields.
 */
using System.ComponentModel;

namespace SysaVo.ChartFX.Base
{
	public interface IDataProvider
	{
		object Current { get; }
		int Position { get; set; }
		int Count { get; }
		DataProviderFlags Flags { get; }
		PropertyDescriptorCollection GetItemProperties();
		bool MoveNext();
	}
}
