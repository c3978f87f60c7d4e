/*
 * Resolves type names and assemblies and builds objects and collections by reflection. FindType
 * and CreateObject fall back to int and double arrays by name. LoadAssemblyByName maps names to
 * the server-side assembly on request and loads them with a fixed version, key and culture suffix.
 * The collection helpers use IList when present and otherwise a public Clear or Add method found
 * by name.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Drawing;
using SysaVo.ChartFX.Base;
namespace SysaVo.ChartFX.Internet.Server
{
	internal sealed class ReflectionHelper
	{
		public static Type FindType(Assembly assembly, string name)
		{
			Type type = assembly.GetType(name);
			bool bFound = type != null;
			Type result;
			if (bFound)
			{
				result = type;
			}
			else
			{
				// Example: "System.Int32[]" loses its seven-character prefix and two-character
				// suffix, leaving "Int32" and giving int[]; other System arrays give null.
				bool bSystemArray = name.EndsWith("[]") && name.StartsWith("System.");
				if (bSystemArray)
				{
					name = name.Substring(7, name.Length - 9);
					bool bInt32 = name == "Int32";
					if (bInt32)
					{
						result = typeof(int[]);
					}
					else
					{
						bool bDouble = name == "Double";
						if (bDouble)
						{
							result = typeof(double[]);
						}
						else
						{
							result = null;
						}
					}
				}
				else
				{
					result = null;
				}
			}
			return result;
		}

		/// <summary>
		/// A create delegate gets the first chance; a null Object from it falls through to the
		/// type's parameterless constructor, public or not.
		/// </summary>
		public static object CreateObject(Type type, EventHandler createDelegate)
		{
			bool bHasDelegate = createDelegate != null;
			if (bHasDelegate)
			{
				CreateSerializedObjectEventArgs createSerializedObjectEventArgs = new CreateSerializedObjectEventArgs(type);
				createDelegate(null, createSerializedObjectEventArgs);
				object @object = createSerializedObjectEventArgs.Object;
				bool bCreated = @object != null;
				if (bCreated)
				{
					return @object;
				}
			}
			ConstructorInfo constructor = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[0], null);
			bool bNoConstructor = constructor == null;
			object result;
			// Array types have no parameterless constructor, so an empty array of the element type
			// is built. The element type is looked up in the array type's own assembly, and null
			// results when it is not found.
			if (bNoConstructor)
			{
				string text = type.FullName;
				bool bArray = text.EndsWith("[]");
				if (bArray)
				{
					text = text.Substring(0, text.Length - 2);
					bool bSystem = text.StartsWith("System.");
					if (bSystem)
					{
						bool bInt32 = text == "System.Int32";
						if (bInt32)
						{
							return new int[0];
						}
						bool bDouble = text == "System.Double";
						if (bDouble)
						{
							return new double[0];
						}
					}
					Type elementType = type.Assembly.GetType(text);
					bool bFound = elementType != null;
					if (bFound)
					{
						return Array.CreateInstance(elementType, 0);
					}
				}
				result = null;
			}
			else
			{
				result = constructor.Invoke(BindingFlags.Default, null, new object[0], null);
			}
			return result;
		}

		public static Assembly ResolveAssembly(string sType, PersFlags flags, Assembly assemblyDefault)
		{
			bool bServer = (flags & PersistServer) != 0;
			bool bChartFX = false;
			bChartFX = (flags & PersistChartFX) != 0;
			return ReflectionHelper.LoadAssemblyByName(sType, bServer, bChartFX, assemblyDefault);
		}

		/// <summary>
		/// Anything after the first comma in sType is dropped before mapping, and the assembly is
		/// loaded with the fixed suffix appended; Assembly.Load throws when no matching assembly
		/// exists.
		/// </summary>
		public static Assembly LoadAssemblyByName(string sType, bool bServer, bool bChartFX, Assembly tempDafAsmDef)
		{
			string text = sType;
			int index = sType.IndexOf(',');
			string str = ", Version=" + "6.2.1342.0" + ", PublicKeyToken=" + "a1878e2052c08dce" + ", Culture=Neutral";
			bool bHasComma = index != -1;
			if (bHasComma)
			{
				text = sType.Substring(0, index);
			}
			bool bDrawing = text == "System.Drawing";
			Assembly result;
			if (bDrawing)
			{
				Color empty = Color.Empty;
				result = empty.GetType().Assembly;
			}
			else
			{
				// With bServer, a .WinForms name ends in .Server. Otherwise the .Internet. segment
				// is cut, keeping one dot, then .Client becomes .Server. Example:
				// "X.Internet.Client" gives "X.Client" and then "X.Server".
				bool bMapToServer = bServer;
				if (bMapToServer)
				{
					bool bWinForms = text.EndsWith(".WinForms");
					if (bWinForms)
					{
						text = text.Replace(".WinForms", ".Server");
					}
					else
					{
						index = text.IndexOf(".Internet.");
						bool bInternet = index != -1;
						if (bInternet)
						{
							text = text.Substring(0, index + 1) + text.Substring(index + 10);
						}
						bool bClient = text.EndsWith(".Client");
						if (bClient)
						{
							text = text.Replace(".Client", ".Server");
						}
					}
				}
				// The base library name resolves to the assembly already holding AttributeCode
				// instead of being loaded.
				bool bBase = text == "ChartFX.Base";
				if (bBase)
				{
					AttributeCode attributeCode = AttributeCode.BarContents;
					result = attributeCode.GetType().Assembly;
				}
				else
				{
					sType = text + str;
					result = Assembly.Load(sType);
				}
			}
			return result;
		}

		/// <summary>
		/// Returns false when obj is not an IList and has no public Clear method; GetMethod by name
		/// throws if several public Clear overloads exist.
		/// </summary>
		internal static bool ClearCollection(object obj)
		{
			IList list = obj as IList;
			bool bIsList = list != null;
			bool result;
			if (bIsList)
			{
				list.Clear();
				result = true;
			}
			else
			{
				MethodInfo method = obj.GetType().GetMethod("Clear");
				bool bNoMethod = method == null;
				if (bNoMethod)
				{
					result = false;
				}
				else
				{
					method.Invoke(obj, BindingFlags.Default, null, new object[0], null);
					result = true;
				}
			}
			return result;
		}

		/// <summary>
		/// Same approach for a one-argument Add; false means the item was not added.
		/// </summary>
		internal static bool AddToCollection(object oCollection, object oItem)
		{
			IList list = oCollection as IList;
			bool bIsList = list != null;
			bool result;
			if (bIsList)
			{
				list.Add(oItem);
				result = true;
			}
			else
			{
				MethodInfo method = oCollection.GetType().GetMethod("Add");
				bool bNoMethod = method == null;
				if (bNoMethod)
				{
					result = false;
				}
				else
				{
					method.Invoke(oCollection, BindingFlags.Default, null, new object[]
					{
						oItem
					}, null);
					result = true;
				}
			}
			return result;
		}

		private const PersFlags PersistServer = (PersFlags)8;

		private const PersFlags PersistChartFX = (PersFlags)160;
	}
}
