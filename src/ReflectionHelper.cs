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
			bool flag = type != null;
			Type result;
			if (flag)
			{
				result = type;
			}
			else
			{
				bool flag2 = name.EndsWith("[]") && name.StartsWith("System.");
				if (flag2)
				{
					name = name.Substring(7, name.Length - 9);
					bool flag3 = name == "Int32";
					if (flag3)
					{
						result = typeof(int[]);
					}
					else
					{
						bool flag4 = name == "Double";
						if (flag4)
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

		public static object CreateObject(Type type, EventHandler createDelegate)
		{
			bool flag = createDelegate != null;
			if (flag)
			{
				CreateSerializedObjectEventArgs createSerializedObjectEventArgs = new CreateSerializedObjectEventArgs(type);
				createDelegate(null, createSerializedObjectEventArgs);
				object @object = createSerializedObjectEventArgs.Object;
				bool flag2 = @object != null;
				if (flag2)
				{
					return @object;
				}
			}
			ConstructorInfo constructor = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[0], null);
			bool flag3 = constructor == null;
			object result;
			if (flag3)
			{
				string text = type.FullName;
				bool flag4 = text.EndsWith("[]");
				if (flag4)
				{
					text = text.Substring(0, text.Length - 2);
					bool flag5 = text.StartsWith("System.");
					if (flag5)
					{
						bool flag6 = text == "System.Int32";
						if (flag6)
						{
							return new int[0];
						}
						bool flag7 = text == "System.Double";
						if (flag7)
						{
							return new double[0];
						}
					}
					Type type2 = type.Assembly.GetType(text);
					bool flag8 = type2 != null;
					if (flag8)
					{
						return Array.CreateInstance(type2, 0);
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

		public static Assembly LoadAssemblyByName(string sType, bool bServer, bool bChartFX, Assembly tempDafAsmDef)
		{
			string text = sType;
			int num = sType.IndexOf(',');
			string str = ", Version=" + "6.2.1342.0" + ", PublicKeyToken=" + "a1878e2052c08dce" + ", Culture=Neutral";
			bool flag = num != -1;
			if (flag)
			{
				text = sType.Substring(0, num);
			}
			bool flag2 = text == "System.Drawing";
			Assembly result;
			if (flag2)
			{
				Color empty = Color.Empty;
				result = empty.GetType().Assembly;
			}
			else
			{
				bool flag3 = bServer;
				if (flag3)
				{
					bool flag4 = text.EndsWith(".WinForms");
					if (flag4)
					{
						text = text.Replace(".WinForms", ".Server");
					}
					else
					{
						num = text.IndexOf(".Internet.");
						bool flag5 = num != -1;
						if (flag5)
						{
							text = text.Substring(0, num + 1) + text.Substring(num + 10);
						}
						bool flag6 = text.EndsWith(".Client");
						if (flag6)
						{
							text = text.Replace(".Client", ".Server");
						}
					}
				}
				bool flag7 = text == "ChartFX.Base";
				if (flag7)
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

		internal static bool ClearCollection(object obj)
		{
			IList list = obj as IList;
			bool flag = list != null;
			bool result;
			if (flag)
			{
				list.Clear();
				result = true;
			}
			else
			{
				MethodInfo method = obj.GetType().GetMethod("Clear");
				bool flag2 = method == null;
				if (flag2)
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

		internal static bool AddToCollection(object oCollection, object oItem)
		{
			IList list = oCollection as IList;
			bool flag = list != null;
			bool result;
			if (flag)
			{
				list.Add(oItem);
				result = true;
			}
			else
			{
				MethodInfo method = oCollection.GetType().GetMethod("Add");
				bool flag2 = method == null;
				if (flag2)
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
