/*
 * Text sink with format-argument overloads of Write and WriteLine, plus Flush.
 */
namespace SysaVo.ChartFX.Base
{
	public interface OutputText
	{
		void Write(string s);
		void Write(string s, params object[] args);
		void WriteLine(string s);
		void WriteLine(string s, params object[] args);
		void Flush();
	}
}
