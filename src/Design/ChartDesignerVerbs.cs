/*
 * Builds the design-time verb list for a component and sends the sample and upgrade verbs to an
 * external designer object created through reflection from a separate designer assembly. The
 * Wizard verb uses the handler passed to the constructor, and Check for Updates opens a web page
 * with a query that describes the component's assembly. If the designer assembly cannot be loaded,
 * externalDesigner stays null and the Sample Center and Upgrade verbs do nothing. Set Component
 * before Upgrade or Check for Updates runs, because both pass it on.
 */
namespace SysaVo.ChartFX.Internet.Server.Design
{
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using Microsoft.Win32;
using SysaVo.ChartFX.Base;
using SysaVo.ChartFX.Internet;
using SysaVo.ChartFX.Borders;

internal sealed class ChartDesignerVerbs
{
	internal SysaVo.ChartFX.Base.IExternalDesigner externalDesigner;
	private DesignerVerbCollection	_Verbs = null;
	private IComponent				m_component;
	private EventHandler			m_onWizard;
	
	public ChartDesignerVerbs(EventHandler wizardHandler) 
	{
		// Create the designer host object
		object objKeyHost = DesignerHelpers.CreateDesignerInstance("ChartDesigner");

		if (objKeyHost != null)
			externalDesigner = CreateExternalDesigner(objKeyHost);
		m_onWizard = wizardHandler;
	}

	public IExternalDesigner CreateExternalDesigner(object obj)
	{
		return new ReflectionExternalDesigner(obj);
	}
	
	public DesignerVerbCollection Verbs
	{
		get
		{
			// The list is built once and cached, so the registry check for the Upgrade verb runs
			// only on the first read.
			if (_Verbs == null) 
			{
				_Verbs = new DesignerVerbCollection();
				_Verbs.Add(new DesignerVerb("Wizard", m_onWizard));
				_Verbs.Add(new DesignerVerb("Sample Center", new EventHandler(OnVerbSample)));
				_Verbs.Add(new DesignerVerb("Check for Updates", new EventHandler(OnVerbCheckUpdates)));
				if (VS2005())
					_Verbs.Add(new DesignerVerb("Upgrade to Chart FX for Visual Studio 2005", new EventHandler(OnUpgrade)));
			}
			
			return _Verbs;
		}
	}

	public IComponent Component
	{
		set {m_component = value;}
	}

	bool VS2005()
	{
		Version ver = System.Environment.Version;
		// Don't do this if the framework is older than version 2
		if (ver.Major < 2)
			return false;
		// Do this if the framework is >= 2 AND the newer version is registered
		RegistryKey rk = Registry.LocalMachine.OpenSubKey (@"Software\SysaVo, Inc.\ChartFX for .NET\7.0");
		// Only the key's presence matters, and the key is closed at once.
		if (rk != null)
		{
			rk.Close();
			return true;
		}
		return false;
	}
                                                                                                                                
	private void OnUpgrade(object control, EventArgs e)
	{
		if (externalDesigner != null)
		{
			externalDesigner.OnVerb(DesignVerb.Upgrade, m_component, this, false);
		}
	}
	
	private void OnVerbCheckUpdates(object control, EventArgs e)
	{
		// A null component makes the query describe this assembly instead.
		string sQuery = DesignerHelpers.BuildAssemblyQueryString(m_component);
		DesignerHelpers.OpenUrl("http://support.sysavo.example/CheckForUpdates/?" + sQuery);
	}
	
	private void OnVerbSample(object control, EventArgs e)
	{
		if (externalDesigner != null)
		{
			externalDesigner.OnVerb(DesignVerb.SampleCenter, null, null, false);
		}
	}
}
}
