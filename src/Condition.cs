using System;
using System.ComponentModel;

using SysaVo.ChartFX.Internet.Server.Design;

namespace SysaVo.ChartFX.Internet.Server
{
	/// <summary>
	/// Represents a condition that can be used to modify the
	/// appearance of chart objects and datapoints based on data values.
	/// </summary>
	[TypeConverter( typeof( ExpandableObjectConverter ) )]
	public class Condition : MarshalByRefObject, SysaVo.ChartFX.Base.IPersistable
	{
		private double			fromValue;
		private double			toValue;
		private bool			fromOpen, toOpen, inverse, active;
		private Base.DataElement	dataElement;
		internal IRefreshable			owner;

		#region Constructors
		/// <summary>
		/// Creates a new instance of the <b>Condition</b> class.
		/// </summary>
		public Condition()
		{
			// Unbounded defaults make a new condition match every finite value. NaN fails both
			// comparisons, so it matches only when Inverse is set.
			this.fromValue = double.NegativeInfinity;
			this.toValue = double.PositiveInfinity;
			this.active = true;
			this.dataElement = Base.DataElement.Value;
		}
		/// <summary>
		/// The owner receives Refresh after every property change; without an owner the setters
		/// only store the value.
		/// </summary>
		internal Condition( IRefreshable container ) : this()
		{
			this.owner = container;
		}
		#endregion

		#region IPersistable members
		void SysaVo.ChartFX.Base.IPersistable.Serialize( bool write, SysaVo.ChartFX.Base.IPersistBase persist )
		{
			persist.Serialize( "From", ref this.fromValue, double.NegativeInfinity );
			persist.Serialize( "To", ref this.toValue, double.PositiveInfinity );
			persist.Serialize( "FromOpen", ref this.fromOpen, false );
			persist.Serialize( "ToOpen", ref this.toOpen, false );
			persist.Serialize( "Inverse", ref this.inverse, false );
			persist.Serialize( "Active", ref this.active, true );
			// The enum is passed by value and the result is cast back, unlike the ref overloads
			// above.
			dataElement = (SysaVo.ChartFX.Base.DataElement)persist.Serialize( "DataElement", dataElement, Base.DataElement.Value );
		}
		#endregion

		/// <summary>
		/// Returns or sets the data value on which the condition is based.
		/// </summary>
		[EldevexDescription( "Condition.From" )]
		[NotifyParentProperty( true )]
		[DefaultValue( double.NegativeInfinity )]
		public double From
		{
			get
			{
				return fromValue;
			}
			set
			{
				fromValue = value;
				UpdateOwner();
			}
		}
		
		/// <summary>
		/// Returns or sets whether the range limit defined by the From property is inclusive or exclusive.
		/// </summary>
		[EldevexDescription( "Condition.FromOpen" )]
		[NotifyParentProperty( true )]
		[DefaultValue( false )]
		public bool FromOpen
		{
			get
			{
				return fromOpen;
			}
			set
			{
				fromOpen = value;
				UpdateOwner();
			}
		}

		/// <summary>
		/// Returns or sets the data value on which the condition is based.
		/// </summary>
		[ NotifyParentProperty( true )]
		[ EldevexDescription( "Condition.To" ) ]
		[ DefaultValue( double.PositiveInfinity ) ]
		public double To
		{
			get
			{
				return toValue;
			}
			set
			{
				toValue = value;
				UpdateOwner();
			}
		}

		/// <summary>
		/// Returns or sets whether the range limit defined by the To property is inclusive or exclusive.
		/// </summary>
		[ NotifyParentProperty( true )]
		[ EldevexDescription( "Condition.ToOpen" ) ]
		[DefaultValue( false )]
		public bool ToOpen
		{
			get
			{
				return toOpen;
			}
			set
			{
				toOpen = value;
				UpdateOwner();
			}
		}

		/// <summary>
		/// Returns or sets whether the condition should be true when the data value lies between or outside the range.
		/// </summary>
		[ EldevexDescription( "Condition.Inverse" ) ]
		[DefaultValue( false )]
		[ NotifyParentProperty( true )]
		public bool Inverse
		{
			get
			{
				return inverse;
			}
			set
			{
				inverse = value;
				UpdateOwner();
			}
		}

		/// <summary>
		/// Returns or sets whether this condition is active.
		/// </summary>
		[ EldevexDescription( "Condition.Active" ) ]
		[ NotifyParentProperty( true )]
		[ DefaultValue( true ) ]
		public bool Active
		{
			get
			{
				return active;
			}
			set
			{
				active = value;
				UpdateOwner();
			}
		}

		/// <summary>
		/// Returns or sets the data value or element property on which the condition is based.
		/// </summary>
		[ EldevexDescription( "Condition.DataElement" ) ]
		[ NotifyParentProperty( true )]
		[ DefaultValue( SysaVo.ChartFX.Base.DataElement.Value ) ]
		public SysaVo.ChartFX.Base.DataElement DataElement
		{
			get
			{
				return dataElement;
			}
			set
			{
				dataElement = value;
				UpdateOwner();
			}
		}

		/// <summary>
		/// Tests whether a value is within the range represented by this <b>Condition</b>.
		/// </summary>
		/// <param name="value">The value to test.</param>
		/// <returns>True if the condition is true, or false if it is false.</returns>
		public bool Evaluate( double value )
		{
			bool	b1, b2;

			// Open flags exclude the limit. Example: From=0, To=10, FromOpen=true: 0 fails, 0.5
			// and 10 pass.
			b1 = ( fromOpen ? value > fromValue : value >= fromValue );	// first condition true
			b2 = ( toOpen ? value < toValue : value <= toValue );	// second condition true

			// Inverse returns the exact complement. It is true below From or above To, and also on
			// a limit that an open flag excludes.
			if( inverse )
				return ( !b1 || !b2 );
			else
				return ( b1 && b2 );
		}

		#region Internal access

		private void UpdateOwner()
		{
			if( owner != null )
				owner.Refresh();
		}

		internal bool EvaluateAt( int series, int point, SysaVo.ChartFX.Base.IData data )
		{
			double		res;

			// An inactive condition never matches, even with Inverse set.
			if( !active )					// inactive ?
				return false;

			SysaVo.ChartFX.Base.IDataArrayEx da;
			res = double.NaN;

			switch( dataElement )
			{
				case SysaVo.ChartFX.Base.DataElement.Value:
					da = data.Values;
					break;
				case SysaVo.ChartFX.Base.DataElement.XValue:
					da = data.XValues;
					// Fallback when the X array holds no data: the point's one-based position is
					// tested, so point 0 evaluates as 1.
					res = point+1;
					break;
				default:
					da = data.IniValues;
					break;	
			}

			// Array data takes precedence over the fallback. Without data and without a fallback,
			// return false rather than evaluating NaN, which Inverse would turn into true.
			if( da.HasData )
				res = da[ data.GetDataIndexFromOffset( series, point ) ];
			else if( double.IsNaN( res ) )
				return false;	// not a numeric DataElement

			return Evaluate( res );
		}

		#endregion
	}
}
