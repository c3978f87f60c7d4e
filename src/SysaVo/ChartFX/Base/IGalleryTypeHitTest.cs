/*
 * Hit-tests pixel x, y in a gallery, with the UI object passed by reference.
 */
namespace SysaVo.ChartFX.Base
{
	public interface IGalleryTypeHitTest
	{
		bool HitTest(int nGallery, PaintMarkBase pm, int x, int y, ref IUIObject uio);
	}
}
