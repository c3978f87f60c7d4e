/*
 * Adapts any object to IExternalDesigner by calling its public methods IExternalDesigner_OnVerb,
 * _GetProperty and _SetProperty through reflection, passing the enum arguments as Int32.
 */
namespace SysaVo.ChartFX.Internet.Server.Design
{
using System;
using System.Reflection;
using System.ComponentModel.Design;
using SysaVo.ChartFX.Base;

internal sealed class ReflectionExternalDesigner : IExternalDesigner
{
	private object m_target;

	public ReflectionExternalDesigner(object obj)
	{
		m_target = obj;
	}

    object IExternalDesigner.OnVerb(SysaVo.ChartFX.Base.DesignVerb verb, object objEnumerator, object objDesigner, bool bDesigner) 
	{
		// The method is looked up by name on each call, and the target's result is returned
		// unchanged; exceptions the target throws arrive wrapped in TargetInvocationException.
		Type t = m_target.GetType();
		MethodInfo mi = t.GetMethod("IExternalDesigner_OnVerb");
		return mi.Invoke(m_target, new object[] {(Int32)verb, objEnumerator, objDesigner, bDesigner});
	}

    object IExternalDesigner.GetProperty(DesignProperty prop, object obj)
	{
		Type t = m_target.GetType();
		MethodInfo mi = t.GetMethod("IExternalDesigner_GetProperty");
		return mi.Invoke(m_target, new object[] {(Int32)prop, obj});
	}

	void IExternalDesigner.SetProperty(DesignProperty prop, object obj1, object obj2)
	{
		Type t = m_target.GetType();
		MethodInfo mi = t.GetMethod("IExternalDesigner_SetProperty");
		mi.Invoke(m_target, new object[] {(Int32)prop, obj1, obj2});
	}
}
}
