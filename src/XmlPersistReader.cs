using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;

using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Internet.Server
{
	/// <summary>
	/// The load half of XML persistence: reads what XmlPersistWriter writes. A value or an object that the
	/// document leaves out takes its default, as DefaultPersister gives it.
	/// </summary>
	internal sealed class XmlPersistReader : IPersistBase
	{
		private XmlDocument document;
		private XmlElement current;
		// the elements already read: an element name that repeats (the frame's _POS) is read in document order
		private Hashtable read = new Hashtable();
		// the tag prefix of the embedded objects being read, as the writer puts it before each value's tag
		private string wrapper;
		private CultureInfo culture;
		private PersFlags flags = PersFlags.StronglyTyped;
		private int fileMask;
		private int fileVersion;
		private EventHandler createDelegate;
		private DefaultPersister defaults = new DefaultPersister();

		internal XmlPersistReader(Stream stream, CultureInfo cultureInfo)
		{
			document = new XmlDocument();
			// No external resource (a DTD or an entity) is resolved while the document loads.
			document.XmlResolver = null;
			document.Load(stream);
			// Without a culture the current one is used; it parses numbers and upper-cases tags.
			culture = cultureInfo != null ? cultureInfo : CultureInfo.CurrentCulture;
		}

		public PersFlags Flags
		{
			get { return flags; }
			set { flags = value; }
		}

		/// <summary>
		/// FileContents and FileMask are one field.
		/// </summary>
		public int FileContents
		{
			get { return fileMask; }
			set { fileMask = value; }
		}

		public int FileMask
		{
			get { return fileMask; }
			set { fileMask = value; }
		}

		public int FileVersion
		{
			get { return fileVersion; }
			// The defaults given for absent elements follow the file's version.
			set { fileVersion = value; defaults.FileVersion = value; }
		}

		public CultureInfo Culture
		{
			get { return culture; }
			set { culture = value; }
		}

		public EventHandler CreateDelegate
		{
			get { return createDelegate; }
			set { createDelegate = value; }
		}

		/// <summary>
		/// Starts reading at the root element; false when the document's root is not the signature.
		/// </summary>
		public bool Start(object objMain, string sSignature, PersFlags flagsInit, EventHandler createDelegate)
		{
			current = document.DocumentElement;
			// The root name must match the signature exactly, case included.
			if (current == null || current.Name != sSignature)
				return false;
			// Flags of 0 keep the flags already set.
			if (flagsInit != 0)
				flags = flagsInit;
			if (createDelegate != null)
				this.createDelegate = createDelegate;
			return true;
		}

		public void End()
		{
			current = null;
		}

		public bool CanSerialize(string sName)
		{
			return true;
		}

		public bool OpenElement(string name)
		{
			return false;
		}

		public void CloseElement()
		{
		}

		// the next child of the current element with that tag that has not been read
		private XmlElement Take(string tag)
		{
			// Only direct children are searched. A matched element is marked read, so asking again
			// for the same tag returns the next one.
			for (XmlNode node = current.FirstChild; node != null; node = node.NextSibling)
			{
				if (node.NodeType == XmlNodeType.Element && node.Name == tag && !read.Contains(node))
				{
					read[node] = null;
					return (XmlElement)node;
				}
			}
			return null;
		}

		// the text of a value, as the writer tags it (the embedded prefix and the name in upper case); null when absent
		private string Value(string sName)
		{
			// The tag is the wrapper followed by the upper-cased name: with wrapper "BORDER",
			// "Color" is looked up as "BORDERCOLOR".
			XmlElement element = Take(wrapper + sName.ToUpper(culture));
			return element != null ? element.InnerText : null;
		}

		public bool Serialize(string sName, ref bool b, bool bDefault)
		{
			string s = Value(sName);
			// bool.Parse throws on text other than true or false. The return tells whether the
			// value was present, not whether it differs from the default.
			b = s != null ? bool.Parse(s) : bDefault;
			return s != null;
		}

		public bool Serialize(string sName, ref int n, int nDefault)
		{
			string s = Value(sName);
			// Numbers are parsed in the reader's culture, so the document's decimal separator must
			// match it.
			n = s != null ? int.Parse(s, culture) : nDefault;
			return s != null;
		}

		public bool Serialize(string sName, ref short n, short nDefault)
		{
			string s = Value(sName);
			n = s != null ? short.Parse(s, culture) : nDefault;
			return s != null;
		}

		public bool Serialize(string sName, ref double d, double dDefault)
		{
			string s = Value(sName);
			d = s != null ? double.Parse(s, culture) : dDefault;
			return s != null;
		}

		public bool Serialize(string sName, ref float f, float fDefault)
		{
			string s = Value(sName);
			f = s != null ? float.Parse(s, culture) : fDefault;
			return s != null;
		}

		public bool Serialize(string sName, ref string s, string sDefault)
		{
			string value = Value(sName);
			s = value != null ? value : sDefault;
			return value != null;
		}

		public bool Serialize(string sName, ref Color clr, Color clrDefault)
		{
			string s = Value(sName);
			clr = s != null ? ChartUtils.ParseColor(s) : clrDefault;
			return s != null;
		}

		public bool Serialize(string sName, ref Image img, ObjFlags flags)
		{
			// Images are never read; img is left as it is.
			return false;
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
			return false;
		}

		/// <summary>
		/// A font element (name, size and style, each left out when it is Arial, 8 or plain); the font as it is
		/// when the element is absent.
		/// </summary>
		public object SerializeAsFont(string sName, object objFont, ObjFlags flags)
		{
			// The font's own tag takes no wrapper prefix, while its fields are read inside it.
			XmlElement element = Take(sName.ToUpper(culture));
			if (element == null)
				return objFont;
			XmlElement saved = current;
			current = element;
			string name = "Arial";
			double size = 8;
			bool bold = false, italic = false, underline = false, strikeout = false;
			Serialize("Name", ref name, name);
			Serialize("Size", ref size, size);
			Serialize("Bold", ref bold, false);
			Serialize("Italic", ref italic, false);
			Serialize("Underline", ref underline, false);
			Serialize("Strikeout", ref strikeout, false);
			current = saved;
			FontStyle style = (bold ? FontStyle.Bold : 0) | (italic ? FontStyle.Italic : 0)
				| (underline ? FontStyle.Underline : 0) | (strikeout ? FontStyle.Strikeout : 0);
			// A new Font is made even when every field is the default.
			return new Font(name, (float)size, style);
		}

		public Enum Serialize(string sName, Enum obj, Enum objDefault)
		{
			string s = Value(sName);
			// The enum type is taken from objDefault, so it must not be null; the name is matched
			// without regard to case.
			return s != null ? (Enum)Enum.Parse(objDefault.GetType(), s, true) : objDefault;
		}

		/// <summary>
		/// Reads an object: into the one given, or into a new one of the element's type (or of sType) when none is
		/// given or a new one is asked for; a persistable object reads its own settings, a collection its ITEMs.
		/// An object whose element is absent takes its defaults.
		/// </summary>
		public object Serialize(string sName, object obj, string sType, ObjFlags flags)
		{
			// Embedded and NoElement objects, and those with no name, are read from the current
			// element with no tag of their own.
			if ((flags & (ObjFlags.Embedded | ObjFlags.NoElement)) != 0 || sName == null)
				return ReadContents(obj, sType, flags, sName);

			XmlElement element = Take(sName.ToUpper(culture));
			if (element == null)
			{
				// An absent element resets a persistable object to its defaults. Nothing is
				// created, so a null obj stays null.
				if (obj is IPersistable)
					((IPersistable)obj).Serialize(false, defaults);
				return obj;
			}
			string typeName = element.GetAttribute("type");
			// A new object is made when none is given, or when AsNew is set and the document names
			// another type (compared by full name).
			if (obj == null || ((flags & ObjFlags.AsNew) != 0 && typeName.Length != 0 && obj.GetType().ToString() != typeName))
				obj = Create(typeName.Length != 0 ? typeName : sType, element.GetAttribute("assembly"));
			// A type that is not found or not allowed gives null.
			if (obj == null)
				return null;
			XmlElement saved = current;
			current = element;
			obj = ReadContents(obj, sType, flags, sName);
			current = saved;
			return obj;
		}

		// the settings of a persistable object, then the ITEMs of a collection, from the current element
		private object ReadContents(object obj, string sType, ObjFlags flags, string sName)
		{
			IPersistable persistable = obj as IPersistable;
			if (persistable != null)
			{
				// The prefix grows for an embedded object, so nested ones chain, and it is put
				// back so that siblings read with the old prefix.
				string saved = wrapper;
				if ((flags & ObjFlags.Embedded) != 0)
					wrapper += sName.ToUpper(culture);
				persistable.Serialize(false, this);
				wrapper = saved;
			}
			// An array's ITEMs are read even without the collection flags.
			if ((flags & (ObjFlags.Collection | ObjFlags.IndexedCollection)) != 0 || obj is Array)
				obj = ReadItems(obj, sType, (flags & ObjFlags.IndexedCollection) != 0);
			return obj;
		}

		// the ITEM children: into an array by their index (its other items kept) or in order (a new array), into an
		// IListPersist by its indexes, or added to a collection after it is cleared
		private object ReadItems(object obj, string sType, bool indexed)
		{
			Array array = obj as Array;
			IListPersist listPersist = obj as IListPersist;
			// Indexed: start from a copy, so entries the document leaves out keep their values.
			// Otherwise: start empty, so only the document's items remain.
			ArrayList values = array == null ? null : indexed ? new ArrayList(array) : new ArrayList();
			string[] indexNames = null;
			if (listPersist != null)
				listPersist.GetIndexes(out indexNames);
			// Any non-array object, an IListPersist too, is cleared first, so the items replace
			// its contents.
			if (array == null && obj != null)
				ReflectionHelper.ClearCollection(obj);

			XmlElement saved = current;
			int position = 0;
			// position counts ITEMs in document order; it stands in for an absent index attribute.
			for (XmlElement item = Take("ITEM"); item != null; item = Take("ITEM"), position++)
			{
				current = item;
				if (listPersist != null)
				{
					int[] indexes = new int[indexNames.Length];
					for (int i = 0; i < indexes.Length; i++)
						indexes[i] = int.Parse(item.GetAttribute(indexNames[i]), CultureInfo.InvariantCulture);
					ReadContents(listPersist.AddNewItem(indexes), null, ObjFlags.None, null);
				}
				else if (values != null)
				{
					string index = item.GetAttribute("index");
					// An item with index 5 after two items without one grows the list to 6, with
					// nulls at 2 to 4.
					int n = index.Length != 0 ? int.Parse(index, CultureInfo.InvariantCulture) : position;
					while (values.Count <= n)
						values.Add(null);
					values[n] = ReadItem(item, values[n], sType, array.GetType().GetElementType());
				}
				else if (obj != null)
					ReflectionHelper.AddToCollection(obj, ReadItem(item, null, sType, null));
				current = saved;
			}
			current = saved;
			if (values == null)
				return obj;
			Array result = Array.CreateInstance(array.GetType().GetElementType(), values.Count);
			values.CopyTo(result);
			return result;
		}

		// one ITEM: a value type or a string from its text, else an object read from its children
		private object ReadItem(XmlElement item, object value, string sType, Type elementType)
		{
			string typeName = item.GetAttribute("type");
			Type type = typeName.Length != 0 ? FindType(typeName, null) : elementType;
			// Value types and strings come from the trimmed text; other types are converted in the
			// reader's culture.
			if (type != null && (type.IsValueType || type == typeof(string)))
			{
				string text = item.InnerText.Trim();
				return type == typeof(string) ? text : TypeDescriptor.GetConverter(type).ConvertFrom(null, culture, text);
			}
			// In an indexed array an existing entry is read into; otherwise an object of the
			// item's type, or of sType, is made.
			if (value == null)
				value = Create(typeName.Length != 0 ? typeName : sType, null);
			return ReadContents(value, null, ObjFlags.None, null);
		}

		// a new object of a type the document names, made as the caller's CreateDelegate or ReflectionHelper makes it
		private object Create(string typeName, string assemblyName)
		{
			Type type = FindType(typeName, assemblyName);
			return type != null ? ReflectionHelper.CreateObject(type, createDelegate) : null;
		}

		// a type by its full name, or by a short name of the chart's or the Base namespace; only a type that the chart's
		// documents name is given (IsChartType)
		private Type FindType(string typeName, string assemblyName)
		{
			if (typeName == null || typeName.Length == 0)
				return null;
			Assembly assembly = typeof(XmlPersistReader).Assembly;
			if (assemblyName != null && assemblyName.Length != 0)
			{
				try
				{
					assembly = ReflectionHelper.ResolveAssembly(assemblyName, flags, assembly);
				}
				catch (Exception)
				{
					// When the assembly cannot be resolved, the assembly-qualified name is tried,
					// and the result still has to pass IsChartType.
					Type loaded = Type.GetType(typeName + ", " + assemblyName, false);
					if (loaded != null)
						return IsChartType(loaded) ? loaded : null;
				}
			}
			// Lookup order: the name as given, then in the chart's namespace, then in the Base
			// namespace, then Type.GetType.
			Type type = ReflectionHelper.FindType(assembly, typeName);
			if (type == null)
				type = ReflectionHelper.FindType(assembly, typeof(ChartCore).Namespace + "." + typeName);
			if (type == null)
				type = ReflectionHelper.FindType(assembly, typeof(IPersistable).Namespace + "." + typeName);
			if (type == null)
				type = Type.GetType(typeName, false);
			// Every type found must pass IsChartType, otherwise Create makes nothing.
			return type != null && IsChartType(type) ? type : null;
		}

		// a type of this library (its Base types and the borders too), a value or a string of the framework or an array
		// of them, or a type made for the chart (it implements an interface of this library, as an adornment does)
		private static bool IsChartType(Type type)
		{
			Assembly library = typeof(XmlPersistReader).Assembly;
			// An array is judged by its element type: int[] passes, an array of a foreign class
			// does not.
			Type element = type.IsArray ? type.GetElementType() : type;
			// Only value types and string from the framework's core library pass on their own.
			if (element.Assembly == library || (element.Assembly == typeof(object).Assembly && (element.IsValueType || element == typeof(string))))
				return true;
			// A type from another assembly passes when it implements any interface of this
			// library.
			foreach (Type face in element.GetInterfaces())
			{
				if (face.Assembly == library)
					return true;
			}
			return false;
		}
	}
}
