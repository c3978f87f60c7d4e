using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Text;
using System.Web.UI;
using System.Web.UI.Design;
using System.Xml;
using System.Reflection;

using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Internet.Server.Design
{
	#region ChartDesigner
	/// <summary>
	/// Web Forms designer for Chart. It runs the wizard, renders the preview, and rewrites the
	/// persisted inner HTML.
	/// </summary>
	public class ChartDesigner : System.Web.UI.Design.ControlDesigner
	{
		private ChartDesignerVerbs m_verbs;
		private string m_lastHtml;

		#region Public Interface
		public ChartDesigner()
		{
			m_verbs = new ChartDesignerVerbs (new EventHandler (RunWizard));
		}
		override public DesignerVerbCollection Verbs
		{
			get 
			{
				return m_verbs.Verbs;
			}
		}
		override public void OnSetComponentDefaults()
		{	
			//if we have a valid component and we're supposed to show wizard on open
			if (this.Component != null && DesignerHelpers.ShouldShowWizard())
			{
				//send out a wizard request
				RunWizard (null, System.EventArgs.Empty);
			}
		}
		#endregion

		#region Override Base Class
		override protected void PreFilterProperties(System.Collections.IDictionary properties)
		{
			base.PreFilterProperties (properties);
			// Each name here matches a property declared on this designer below.
			DesignerHelpers.ReplacePropertyDescriptor (this, properties, "DataSource", null, true, null);
			DesignerHelpers.ReplacePropertyDescriptor (this, properties, "BorderObject", null, true, null);
			DesignerHelpers.ReplacePropertyDescriptor (this, properties, "BackObject", null, true, null);
			DesignerHelpers.ReplacePropertyDescriptor (this, properties, "GalleryObj", null, true, null);
		}
		public override void Initialize(IComponent component)
		{

			//must always call the base class implementation
			base.Initialize(component);
			//hand the component to the verbs handler
			m_verbs.Component = component;

			//hook into chart
			Chart chart = (Chart) component;
			// Adornment edits are turned into a change of "Extensions" so the designer persists
			// the inner HTML again.
			chart.AdornmentDirty += new EventHandler(OnAdornmentDirty);
		}
		public void OnAdornmentDirty (Object sender, EventArgs args)
		{
			// Since the Extensions is being gift wrapped we need to shell out OnComponentChanged() events for it.
			PropertyDescriptorCollection _props = TypeDescriptor.GetProperties (this.Component);
			PropertyDescriptor extensionsDesrc = _props ["Extensions"];
			RaiseComponentChanged (extensionsDesrc, null, null);
		}
		public override bool DesignTimeHtmlRequiresLoadComplete 
		{
			get 
			{ 
				// Design-time HTML is not requested until the page has finished loading.
				return true; 
			}
		}
		//force the wizard up - this will re-open the wizard if there is already a valid chart
		public void ForceWizard(bool bNewChart)
		{
			RunWizard (null, System.EventArgs.Empty);
		}
		/// <summary>
		/// Snapshots the chart in binary and opens the external wizard. On cancel it clears
		/// ShowWizard. On accept it rebuilds a fresh chart from the snapshot and raises a change
		/// for every property that differs from its default on either chart.
		/// </summary>
		internal void RunWizard (Object sender, EventArgs args)
		{
			//only do this if we have a valid wizard on the verbs
			if (this.m_verbs.externalDesigner != null)
			{
				bool bAccept;
				Chart control;
				string designTimeData = null;
				//get the stream of the previous chart
				MemoryStream ms = new MemoryStream();
				//if we have a valid component
				if (this.Component != null)
				{
					bool bNewChart;
					control = (Chart) this.Component;
					//get the new chart status
					bNewChart = control.ShowWizard;
					//force all the attributes to be serialized into a memory stream
					control.FileMask |= FileMask.DontUseDllAttributes;
					control.Export (FileFormat.Binary, ms);

					//save off the design time data to preserve it on ShowWizard
					designTimeData = control.DesignTimeData;
					//invoke the wizard - will get a new chart
					bAccept = (bool)m_verbs.externalDesigner.OnVerb (DesignVerb.OpenWizard, this.Component, this, bNewChart);
				}
				else
				{
					//without a component we use the sender for the control
					bool bNewChart;
					control = (Chart) sender;
					//get the new chart status
					bNewChart = control.ShowWizard;
					//force all the attributes to be serialized into a memory stream
					control.FileMask |= FileMask.DontUseDllAttributes;
					control.Export (FileFormat.Binary, ms);
					
					//save off the design time data to preserve it on ShowWizard
					designTimeData = control.DesignTimeData;
					//invoke the wizard - will get a new chart
					bAccept = (bool)m_verbs.externalDesigner.OnVerb (DesignVerb.OpenWizard, sender, this, bNewChart);
				}

				//if we didn't accept the cancel the dialog
				if (! bAccept)
				{
					if (Component != null)
					{
						((Chart)Component).ShowWizard = false;
					}
					else
					{
						((Chart)sender).ShowWizard = false;
					}
					// Clearing ShowWizard keeps GetDesignTimeHtml from reopening the wizard on
					// every render after a cancel.
					return;
				}
				
				//this is again a temporary control that we use to serialize the stream from the wizard into
				//the following is done because we need to have a control where the constructor is called
				//without data and the we can grab the properties from the old component and set then into the new one
				//when we've finished adding back all the data
				System.Type objType = Component.GetType();
				Chart newControl = (Chart)objType.GetConstructor(new System.Type[] {}).Invoke(new object[] {});
				
				//read back in the stream to this control now
				ms.Seek (0, SeekOrigin.Begin);
				newControl.Import (FileFormat.Binary, ms);
				//restore the design time data
				newControl.DesignTimeData = designTimeData;

				//signal an update
				RaiseComponentChanging (null);
				
				bool bFallBack = false;
				System.Type compType = Component.GetType();
				object[] index = new object[0];
				object srcObj = Component;
				{
					PropertyDescriptorCollection props = TypeDescriptor.GetProperties(srcObj);
					if (props != null)
					{
						MethodInfo mi = null;
						
						//signal we're in reset defaults
						m_bResetDefaults = true;
						PropertyDescriptor propLast = null;
						foreach (PropertyDescriptor objPropDesc in props)
						{
							//  skip properties which are not meant to be serialized 
							if (objPropDesc.SerializationVisibility != DesignerSerializationVisibility.Hidden &&
								objPropDesc.IsReadOnly == false)
							{
								bool hasValue = false;
								bool shouldSerialize = true;
								foreach (System.Attribute attr in objPropDesc.Attributes)
								{
									DefaultValueAttribute defValueAttr = attr as DefaultValueAttribute;
									if (defValueAttr != null) 
									{
										hasValue = true;
										object newValue = objPropDesc.GetValue(newControl);
										object objValue = objPropDesc.GetValue(srcObj);
										object attrValue = defValueAttr.Value;
										if (attrValue == null) 
										{
											// With a null default, a change is raised if either
											// the component or the fresh chart holds a non-null
											// value.
											shouldSerialize = (objValue != null);
											if (!shouldSerialize) 
											{
												shouldSerialize = (newValue != null);
											}
										} 
										else 
										{
											// The attribute stores this value as an Int32, but actual property, which can be of 
											// enum, is not, therefore we need to check it with .Equals() instead of ==
											shouldSerialize = !attrValue.Equals(objValue);
											if (!shouldSerialize) 
											{
												shouldSerialize = !attrValue.Equals(newValue);
											}
										}
										break;
									}
								}
								//  now see if it has a ShouldSerializeXXXX
								if (!hasValue) 
								{
									// This is consulted only without a DefaultValueAttribute, and
									// it is invoked on the component. With neither, the property
									// is always reported.
									mi = compType.GetMethod("ShouldSerialize" + objPropDesc.Name);
									//if there's a should serialize called the set then return the value on should serialize
									if (mi != null)
									{
										shouldSerialize = (bool) mi.Invoke(srcObj, index);
									}
								}
								// signal the change for this property
								if(shouldSerialize) 
								{
									propLast = objPropDesc;
									RaiseComponentChanged(objPropDesc, null, null);
								}
							} 
						}
						// The flag is cleared before this last repeated notification so that it
						// regenerates the preview and refreshes m_lastHtml; the earlier
						// notifications reuse the cached HTML.
						m_bResetDefaults = false;
						if (propLast != null)
						{
							RaiseComponentChanged (propLast, null, null);
						}
					}
					else
					{
						// Without descriptors, a single change for the whole component is raised.
						bFallBack = true;
					}
				}
				
				// No descriptors found.
				if (bFallBack)
				{
					RaiseComponentChanged(null, null, null);
				}
			}
		}
		public override string GetDesignTimeHtml()
		{
			// Returns null if no preview has been generated yet.
			if (m_bResetDefaults)
			{
				return m_lastHtml;
			}
			//if we're supposed to show on wizard
			if (Component != null)
			{
				Chart control = (Chart) this.Component;
				// The wizard runs before the preview is generated, so the preview shows its
				// result.
				if (control.ShowWizard && DesignerHelpers.ShouldShowWizard())
				{
					//show it
					RunWizard (null, System.EventArgs.Empty);
				}
			}
						
			//now use the converter
			Chart chartControl = (Chart)this.Component;
			StringBuilderOutput r = new StringBuilderOutput(128, chartControl.Culture);
			chartControl.GeneratePreview (r, null, false, true, null);


			m_lastHtml = r.ToString ();
			return m_lastHtml;
		}

		///
		/// Object Properties
		///
		public IAdornment BorderObject
		{
			get {return ((Chart)this.Component).BorderObject;}
			set
			{
				((Chart) this.Component).BorderObject = value;
				this.OnAdornmentDirty (null, System.EventArgs.Empty);
			}
		}
		public IAdornment BackObject
		{
			get {return ((Chart)this.Component).BackObject;}
			set 
			{
				((Chart) this.Component).BackObject = value;
				this.OnAdornmentDirty (null, System.EventArgs.Empty);
			}
		}
		public Object GalleryObj
		{
			get {return ((Chart)this.Component).GalleryObj;}
			set
			{
				((Chart) this.Component).GalleryObj = value;
				this.OnAdornmentDirty (null, System.EventArgs.Empty);
			}
		}
		public string DataSource
		{
			get
			{
				// DataSource is kept as a data-binding expression. Without a binding, the value is
				// an empty string.
				DataBinding objBinding = this.DataBindings["DataSource"];
				if (objBinding != null)
				{
					return objBinding.Expression;
				}
				return string.Empty;
			}
			set
			{
				// A null or empty value removes the binding.
				if ((value == null) || (value.Length == 0))
				{
					this.DataBindings.Remove("DataSource");
				}
				else
				{
					DataBinding objBinding = this.DataBindings["DataSource"];
					if (objBinding == null)
					{
						objBinding = new DataBinding("DataSource", typeof(IEnumerable), value);
						this.DataBindings.Add(objBinding);
					}
					else
					{
						objBinding.Expression = value;
					}
				}
				// Ensures that PropertyChanged event is fired 
				this.OnBindingsCollectionChanged("DataSource");
			}
		}
		#endregion

		#region Persisting from the object to the property browser
		[FlagsAttribute]
		internal enum SerializationFlags
		{
			ReadValue = 1,
			DefaultCheck = 2,
			ShouldSerializeCheck = 4,
			VisibilityCheck = 8
		}
		internal struct HtmlWriteContext
		{
			public object			Target;
			public System.Type		TargetType;
			public StringBuilder	Output;
			public string			ElementName;
			public string			Indent;
			public SerializationFlags		Flags;
		}
		internal string tagPrefix;
		bool m_bResetDefaults = false;

		/// <summary>
		/// Appends one name="value" attribute, first opening "&lt;ElementName" after the indent.
		/// firstTag records whether the tag is open, and the caller closes it.
		/// </summary>
		void PersistOut (ref HtmlWriteContext pd, PropertyInfo pi, string propName, object objValue, ref bool firstTag)
		{
			if (pi != null)
			{
				propName = pi.Name;
			}
			//check that we want to persist this
			//if we want to check this then
			if((pd.Flags & SerializationFlags.VisibilityCheck) != 0)
			{
				// VisibilityCheck, ReadValue and DefaultCheck all dereference pi, so callers that
				// pass a null pi (PersistData) must set only ShouldSerializeCheck.
				Attribute[] attrs = (Attribute []) pi.GetCustomAttributes(typeof(DesignerSerializationVisibilityAttribute), true);
				// we found a designer serializaron visiblity attribute
				if(attrs != null && attrs.Length > 0)
				{
					DesignerSerializationVisibilityAttribute designerSer = (DesignerSerializationVisibilityAttribute) attrs[0];
					if(designerSer.Visibility == DesignerSerializationVisibility.Hidden)
					{
						return;
					}
				}
			}
			
			// A name without '-' checks ShouldSerialize<name> on the target, and any exception
			// there is ignored, so the attribute is written. A name "A-B" checks ShouldSerializeB
			// on the value of property A.
			if (((pd.Flags & SerializationFlags.ShouldSerializeCheck) != 0) && (propName.IndexOf('-') == -1))	// use ShouldSerialize* mechanism
			{
				try
				{
					//because it's possible that the get_Property could return a null reference (if this propery supports index referencing)
					//we now call the ShouldSerialize regardless.
					MethodInfo mi = pd.TargetType.GetMethod ("ShouldSerialize"+propName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
					
					if (mi != null)
					{
						bool shouldSerialize = (bool) mi.Invoke (pd.Target, null);
						if (!shouldSerialize)
							return;
					}
				}
				catch{}
			}
			//if we are supposed to check should serialize for this attribute
			else if ((pd.Flags & SerializationFlags.ShouldSerializeCheck) != 0)
			{
				//if we have a sub property we need to try and get the object
				string[] objStr = propName.Split('-');

				//get the subobject property from the control
				PropertyInfo subObject = pd.Target.GetType().GetProperty(objStr[0]);

				//get the object
				MethodInfo ssgetObjectInfo = subObject.GetGetMethod(true);

				//invoke the get method of the property we just saved off
				object propObj = ssgetObjectInfo.Invoke(pd.Target, null);

				//now look for the should serialize on the subproperty
				MethodInfo subShouldSerializeInfo = propObj.GetType().GetMethod("ShouldSerialize" + objStr[1], BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);

				if (subShouldSerializeInfo != null)
				{
					//we got a valid info - invoke it on the subobject to figure out whether or not to seralize it
					bool bShouldSerialize = (bool)subShouldSerializeInfo.Invoke(propObj, null);

					//check the return value to see whether we should persist this property
					if (! bShouldSerialize)
					{
						return;
					}
					//fall through to continue persisting
				}
				//fall through to persist if we couldn't find this link
			}
			
			if (objValue == null && ((pd.Flags & SerializationFlags.ReadValue) != 0))
			{
				// Get current value from instance
				MethodInfo mi = pi.GetGetMethod (true);
				objValue = mi.Invoke (pd.Target, null);
			}
			if ((pd.Flags & SerializationFlags.DefaultCheck) != 0)
			{
				object[] customAttributes = pi.GetCustomAttributes (typeof (DefaultValueAttribute), true);
				if (customAttributes != null && customAttributes.Length > 0)
				{
					DefaultValueAttribute attri = (DefaultValueAttribute) customAttributes [0];
					// This assumes a non-null value.
					if (objValue.Equals (attri.Value))
					{
						return;
					}
				}
			}
			
			StringBuilder sb = pd.Output;

			// open the tag the first time
			if (!firstTag)
			{
				// A leading line break is added only when the output is empty.
				if (sb.Length == 0)
				{
					sb.Append ("\r\n");
				}
				sb.AppendFormat ("{0}<{1}", pd.Indent, pd.ElementName);
				
				// adding tag the first time
				firstTag = true;
			}
			
			//get the color and print out a hex representation
			if (objValue is Color)
			{
				Color color = (Color) objValue;
				//try and see if there is a KnownColor Named
				KnownColor kc = color.ToKnownColor ();
				// Known colors are written by their KnownColor name, and others as #RRGGBB with
				// alpha dropped. For example, ARGB (255,16,32,48) gives "#102030".
				if (kc != 0)
				{
					objValue = kc;
				}
				else
				{
					//if not there we print out a hex formatted value
					objValue = string.Format ("#{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B);
				}
			}
			
			//add the string statement
			sb.AppendFormat (" {0}=\"{1}\"", propName, System.Web.HttpUtility.HtmlAttributeEncode (objValue.ToString ()));
		}
		
		/// <summary>
		/// Matches one XML node to a property of objInstance, or else to item collectionIndex of
		/// its "Item" indexer. It writes the node back with only the attributes that pass
		/// ShouldSerialize, and returns true if any text was written for it.
		/// </summary>
		bool PersistData (XmlNode node, Object objInstance, StringBuilder sb, int collectionIndex, string addPrefix)
		{
			Object objValue;
			//return code - indicating whether or not we've persisted an object
			bool bReturn = false;
			//the node name
			string nodeName = node.Name;
			//whether we're dealing with a collection at this level
			bool isCollection = false;
			//whether we're dealing with an indexer at this level
			bool isIndexer;
			//whether the node name gets the tag prefix
			bool usePrefix;
			
			System.Type srcObjType = objInstance.GetType();
			PropertyInfo pi = srcObjType.GetProperty (nodeName);

			//if we have a property info at this level of the graph
			if (pi != null)
			{
				//make sure to get the object to drill down to
				MethodInfo mi = pi.GetGetMethod (true);
				objValue = mi.Invoke (objInstance, null);
				
				if (objValue is ICollection)
				{
					//we're dealing with a collection here
					isCollection = true;

					MethodInfo shouldMethod = srcObjType.GetMethod ("ShouldSerialize"+nodeName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

					//see if there is a should serialize just for the collection
					if (shouldMethod != null)
					{
						//call should serialize for the collection, if it doesn't evaluate then return
						bool shouldSerialize = (bool) shouldMethod.Invoke (objInstance, null);
						if (!shouldSerialize)
						{
							//return
							return false;
						}
					}
				}
				//no tag prefix and no indexer if we terminate here.
				usePrefix = isIndexer = false;
			}
			else
			{
				//now try to get an index property
				pi = objInstance.GetType().GetProperty("Item");
				
				MethodInfo mi = pi.GetGetMethod (true);
				objValue = mi.Invoke (objInstance, new object[] {collectionIndex});
				
				//find out whether or not this object is meant to be shown
				isIndexer = true;

				//if the item property type is object then the collection contains different types
				//and the name gets no tag prefix
				if (pi.PropertyType == typeof (object))
				{
					usePrefix = false;
				}
				else
				{
					usePrefix = true;
				}
			}

			//save off the node name
			nodeName = CreateRef(usePrefix, nodeName);
			
			if (isCollection || isIndexer)
			{
				if (sb.Length == 0)
				{
					sb.Append ("\r\n");
				}
				sb.AppendFormat ("<{0}", nodeName);
				
				//since we're dealing with a collection or an indexer, we need to persist out a tag
				bReturn = true;
			}
			HtmlWriteContext pd;
			pd.Target = objValue;
			pd.TargetType = objValue.GetType();
			pd.Output = sb;
			pd.ElementName = nodeName;
			// Attribute values come from XML text, so only the ShouldSerialize check applies.
			pd.Flags = SerializationFlags.ShouldSerializeCheck;
			pd.Indent = addPrefix == null ? "" : addPrefix;

			foreach (XmlAttribute xa in node.Attributes)
			{
				PersistOut (ref pd, null, xa.Name, xa.Value, ref bReturn);
			}
			
			//now close it if we have to
			if (bReturn)
			{
				sb.AppendFormat (">", new object[0]);
			}

			//check if we have any children
			if (node.ChildNodes != null && node.ChildNodes.Count > 0)
			{
				//this indicates the current collection index
				int currentIndex = 0;
				string persistNameString = null;
				// Until this node has written its own tag, its opening tag is handed to the
				// children as their indent. It is emitted only if some child writes output.
				if (! bReturn)
				{
					persistNameString = string.Format("{0}<{1}>", pd.Indent, nodeName);
				}
				foreach (XmlNode subNode in node.ChildNodes)
				{
					if (this.PersistData (subNode, objValue, sb, currentIndex, persistNameString))
					{
						bReturn = true;
						//the parent's opening tag is written now
						persistNameString = null;
					}
					//increment the index of the collection
					currentIndex++;
				}
			}

			//now close it if we have to
			if (bReturn)
			{
				sb.AppendFormat ("</{0}>\r\n", nodeName);
			}
			
			//return whether this tag was persisted
			return bReturn;
		}
		private string CreateRef(bool isCollection, string nodeName)
		{
			if (isCollection)
				return tagPrefix + nodeName;
			return nodeName;
		}
		/// <summary>
		/// Writes srcObj as an element named after its full type name, with its public properties
		/// as attributes. firstTag is shared across calls, so "&lt;Extensions&gt;" precedes only
		/// the first element written.
		/// </summary>
		void PersistExtensions (object srcObj, bool bSerialize, string nodeName, StringBuilder sb, ref bool firstTag)
		{
			bool tagOpened = false;
			//return if invalid source object
			if (srcObj == null)
				return;
			
			System.Type objType = srcObj.GetType();
			if (nodeName == null)
				nodeName = objType.FullName;

			HtmlWriteContext pd = new HtmlWriteContext ();
			pd.Target		= srcObj;
			pd.TargetType		= objType;
			pd.Output			= sb;
			pd.ElementName		= nodeName;
			pd.Flags =	SerializationFlags.ReadValue | SerializationFlags.DefaultCheck | SerializationFlags.ShouldSerializeCheck  | SerializationFlags.VisibilityCheck;
			pd.Indent	= firstTag ? "" : "<Extensions>";
			
			PropertyInfo[] aProps = objType.GetProperties (BindingFlags.Public|BindingFlags.Instance);
			PropertyInfo propAssembly = null;
			foreach (PropertyInfo pi in aProps)
			{
				try
				{
					if (pi.Name == "AssemblyName")
					{
						propAssembly = pi;
					}
					else
					{
						PersistOut (ref pd, pi, null, null, ref tagOpened);
						if (tagOpened)
						{
							// After the tag opens, the indent must not be written again.
							pd.Indent = "";
						}
					}
				}
				catch {}
			}

			// AssemblyName is written last and skips the ShouldSerialize check. It is written only
			// if another attribute was written or bSerialize forces the element.
			if (tagOpened || bSerialize)
			{
				if (propAssembly != null)
				{
					pd.Flags &= ~SerializationFlags.ShouldSerializeCheck;
					PersistOut (ref pd, propAssembly, null, null, ref tagOpened);
				}
				else if (!tagOpened)
				{
					// Nothing was written yet, so the element is opened here together with any
					// pending "<Extensions>" prefix.
					sb.Append (pd.Indent);
					sb.AppendFormat ("<{0}", nodeName);
				}
				firstTag = true;
				sb.AppendFormat ("></{0}>", nodeName);
			}
		}
		override public string GetPersistInnerHtml()
		{
			string strReturn = base.GetPersistInnerHtml();
			if (strReturn == null)
				return null;

			Chart chart = (Chart) this.Component;
			IWebFormReferenceManager rm = (IWebFormReferenceManager)chart.Site.GetService (typeof (IWebFormReferenceManager));
			if (rm != null)
			{
				tagPrefix = rm.GetTagPrefix (Component.GetType());
			}
			else
			{
				// Used when the site offers no reference manager.
				tagPrefix = "chartfx";
			}
			tagPrefix += ":";
			StringBuilder sb = new StringBuilder ();

			// The <xml> root lets several top-level elements parse as one document. The tag prefix
			// is stripped because an undeclared prefix such as "chartfx:" is not valid XML and
			// would fail parsing.
			sb.Append ("<xml>");
			sb.Append (strReturn);
			sb.Append ("</xml>");

			sb.Replace (tagPrefix, "");
			if (typeof (Chart) != Component.GetType())
			{
				// For derived chart types, the namespace and the default prefix are stripped as
				// well.
				sb.Replace ("SysaVo.ChartFX.Internet.Server.", "");
				sb.Replace ("chartfx:", "");
			}

			XmlDocument doc = new XmlDocument();
			// No external resources are resolved while parsing.
			doc.XmlResolver = null;
			try
			{
				doc.LoadXml (sb.ToString ());
			}
			catch
			{
				// If parsing fails, the base output is returned unchanged.
				return strReturn;
			}

			sb.Length = 0;
			int collectionIndex = 0;

			foreach (XmlNode node in doc.DocumentElement.ChildNodes)
			{
				PersistData (node, chart, sb, collectionIndex, null);
				collectionIndex++;
			}
			{
				//first we need to persist any custom properties that may exist
				bool extensionsOpened = false;
				
				PersistExtensions (chart.BorderObject, chart.ShouldSerializeBorderObject(), null, sb, ref extensionsOpened);
				PersistExtensions (chart.BackObject, chart.ShouldSerializeBackObject(), null, sb, ref extensionsOpened);
				// The gallery type is written only when it reports no BuiltIn attribute. Passing
				// false means it appears only if it has non-default properties.
				if (chart.m_pGalleryMan.m_pGalleryType.GetAttr (0, GalleryAttribute.BuiltIn, 0, null) == null)
				{
					PersistExtensions (chart.m_pGalleryMan.m_pGalleryType, false, null, sb, ref extensionsOpened);
				}

				//now check if we've persisted out have created an extensions tag
				if (extensionsOpened)
				{
					// The wrapper is closed only if some element opened it.
					sb.Append ("</Extensions>");
				}
				
				//return the string
				return sb.ToString ();
			}
		}
		#endregion
	}
	#endregion

}
