/*
 * Name-driven serializer. Each ref overload takes a value and a default, so one call can write the
 * value or read it back; the Enum and object overloads return the value instead, to be cast and
 * assigned, as LineInfo does. Start opens a session on a main object with a signature and flags,
 * End closes it, and OpenElement and CloseElement bracket nested elements.
 */
using System;
using System.Drawing;
using System.Globalization;

namespace SysaVo.ChartFX.Base
{
	public interface IPersistBase
	{
		PersFlags Flags { get; set; }
		int FileContents { get; set; }
		int FileMask { get; set; }
		int FileVersion { get; set; }
		CultureInfo Culture { get; set; }
		EventHandler CreateDelegate { get; set; }

		bool Serialize(string sName, ref bool b, bool bDefault);
		bool Serialize(string sName, ref int n, int nDefault);
		bool Serialize(string sName, ref short n, short nDefault);
		bool Serialize(string sName, ref double d, double dDefault);
		bool Serialize(string sName, ref float f, float fDefault);
		bool Serialize(string sName, ref string s, string sDefault);
		bool Serialize(string sName, ref Color clr, Color clrDefault);
		bool Serialize(string sName, ref Image img, ObjFlags flags);
		bool Serialize(string sName, ref Color clr);
		bool Serialize(string sName, ref string s);
		bool Serialize(string sName, ref Image img);
		object SerializeAsFont(string sName, object objFont, ObjFlags flags);
		Enum Serialize(string sName, Enum obj, Enum objDefault);
		object Serialize(string sName, object obj, string sType, ObjFlags flags);

		bool Start(object objMain, string sSignature, PersFlags flagsInit, EventHandler createDelegate);
		void End();
		/// <summary>
		/// Lets a caller ask whether a name takes part before serializing it.
		/// </summary>
		bool CanSerialize(string sName);
		bool OpenElement(string name);
		void CloseElement();
	}
}
