/*
 * A gallery's drawing contract; GalleryHelper calls GetAttr with GalleryAttribute.BorderCount to
 * learn how many gallery numbers the object takes, counting one when it gives no int.
 */
namespace SysaVo.ChartFX.Base
{
	public interface IGalleryType
	{
		void Reset();
		int GetNumSeries(int bPrimary);
		GalleryProp GetProperties(int bPrimary);
		object GetAttr(int bPrimary, GalleryAttribute attr, int idx, PaintMarkBase pPaintMark);
		void Paint(int bPrimary, PaintMarkBase pb, out int bAlways, out int bMarker);
	}
}
