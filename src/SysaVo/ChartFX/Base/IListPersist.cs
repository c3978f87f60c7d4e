/*
 * Persists list items by integer indexes: it names the indexes, maps an enumerated item to its
 * indexes, and adds items at given indexes.
 */
namespace SysaVo.ChartFX.Base
{
	public interface IListPersist
	{
		int GetIndexes(out string[] names);
		void EnumaratedItemToIndex(object enumHolder, out int[] indexes, out object attrs);
		object AddNewItem(int[] indexes);
		void AddNewItem(int[] indexes, object obj);
	}
}
