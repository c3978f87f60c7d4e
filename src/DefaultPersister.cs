/*
 * Acts as a reader with no data: every value Serialize call writes the given default into its ref
 * argument and reports success, so anything read through it is reset to defaults. Objects are
 * returned after their own IPersistable.Serialize runs in read mode against this persister.
 */
using System;
using System.Drawing;
using System.Globalization;
using SysaVo.ChartFX.Base;
namespace SysaVo.ChartFX.Internet.Server
{
	internal sealed class DefaultPersister : IPersistBase
	{
		internal DefaultPersister()
		{
			culture = CultureInfo.InvariantCulture;
		}

		public bool Serialize(string sName, ref bool b, bool bDefault)
		{
			b = bDefault;
			return true;
		}

		public bool Serialize(string sName, ref int n, int nDefault)
		{
			n = nDefault;
			return true;
		}

		public bool Serialize(string sName, ref short n, short nDefault)
		{
			n = nDefault;
			return true;
		}

		public bool Serialize(string sName, ref double d, double dDefault)
		{
			d = dDefault;
			return true;
		}

		public bool Serialize(string sName, ref float f, float fDefault)
		{
			f = fDefault;
			return true;
		}

		public bool Serialize(string sName, ref string s, string sDefault)
		{
			s = sDefault;
			return true;
		}

		public bool Serialize(string sName, ref Color clr, Color clrDefault)
		{
			clr = clrDefault;
			return true;
		}

		/// <summary>
		/// Leaves the image as it is.
		/// </summary>
		public bool Serialize(string sName, ref Image img, ObjFlags flags)
		{
			return true;
		}

		public bool Serialize(string sName, ref Color clr)
		{
			return Serialize(sName, ref clr, Color.Empty);
		}

		public bool Serialize(string sName, ref string s)
		{
			return Serialize(sName, ref s, null);
		}

		public bool Serialize(string sName, ref Image img)
		{
			return Serialize(sName, ref img, default(ObjFlags));
		}

		public object SerializeAsFont(string sName, object objFont, ObjFlags flags)
		{
			return objFont;
		}

		/// <summary>
		/// Ignores obj and returns the default.
		/// </summary>
		public Enum Serialize(string sName, Enum obj, Enum objDefault)
		{
			return objDefault;
		}

		/// <summary>
		/// Recurses in read mode, so nested persistable objects are reset too; null is returned
		/// unchanged.
		/// </summary>
		public object Serialize(string sName, object obj, string sType, ObjFlags flags)
		{
			bool bHasObject = obj != null;
			if (bHasObject)
			{
				IPersistable persistable = obj as IPersistable;
				bool bPersistable = persistable != null;
				if (bPersistable)
				{
					persistable.Serialize(false, this);
				}
			}
			return obj;
		}

		public PersFlags Flags
		{
			get
			{
				return persistFlags;
			}
			set
			{
				persistFlags = value;
			}
		}

		/// <summary>
		/// FileContents and FileMask read and write the same field.
		/// </summary>
		public int FileContents
		{
			get
			{
				return fileMask;
			}
			set
			{
				fileMask = value;
			}
		}

		public int FileMask
		{
			get
			{
				return fileMask;
			}
			set
			{
				fileMask = value;
			}
		}

		public int FileVersion
		{
			get
			{
				return fileVersion;
			}
			set
			{
				fileVersion = value;
			}
		}

		/// <summary>
		/// Always the invariant culture; assignments have no effect.
		/// </summary>
		public CultureInfo Culture
		{
			get
			{
				return culture;
			}
			set
			{
			}
		}

		/// <summary>
		/// Start, End, CanSerialize, OpenElement and CloseElement accept everything and do nothing.
		/// </summary>
		public bool Start(object objMain, string sSignature, PersFlags flagsInit, EventHandler createDelegate)
		{
			return true;
		}

		public void End()
		{
		}

		public bool CanSerialize(string sName)
		{
			return true;
		}

		public EventHandler CreateDelegate
		{
			get
			{
				return null;
			}
			set {}
		}

		public bool OpenElement(string name)
		{
			return true;
		}

		public void CloseElement()
		{
		}

		private const PersFlags DefaultFlags = (PersFlags)4;

		private PersFlags persistFlags = DefaultFlags;

		private int fileMask;

		private int fileVersion;

		private CultureInfo culture;
	}
}
