using System;
using System.Text;
using System.IO;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Globalization;
using System.Security;
using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Internet.Server
{

#region -------- XmlPersistWriter --------
/// <summary>
/// Opening tags wait in _sbIndent and reach the stream only when a value inside them is written, so
/// an element holding nothing but default values leaves no trace.
/// </summary>
sealed internal class XmlPersistWriter : IPersistBase
{
    #region //-------- Implementation --------
    //-------- Constructors --------

    /// <summary>
    /// Construct an XmlPersistWriter class.
    /// </summary>

    public XmlPersistWriter( Stream stream, CultureInfo cultureInfo )
    {
        _xmlTextWriter = new StreamWriter( stream, Encoding.UTF8 );
        _persFlags = PersFlags.StronglyTyped;
        _sbIndent = new StringBuilder( 256 );
        // A null culture falls back to the current culture, which formats every value and
        // upper-cases every tag name.
        _cultureInfo = ( cultureInfo != null ) ? cultureInfo : CultureInfo.CurrentCulture;
    }

    //-------- Private Methods --------

    // writes a line preceded by the current indentation
    private void WriteLineIndented( string sIndent, params object[] varIndent )
    {
        StringBuilder sb = new StringBuilder();

        sb.Append( '\t', _nTabs );

        _xmlTextWriter.Write( sb );
        _xmlTextWriter.WriteLine( sIndent, varIndent );
    }

    // writes a value when it differs from its default, flushing pending open tags first
    private bool WriteValue( string sName, object value, object valueDefault )
    {
        // Null values and values equal to their default write nothing and return false. Both are
        // compared boxed, so they must be the same type: a boxed float never equals a boxed
        // double.
        if( value != null && !value.Equals( valueDefault ) )
        {
            // Writing flushes every pending opening tag, outer ones included, and empties the
            // buffer. Callers test for an empty buffer to learn that something was written.
            if( _sbIndent.Length != 0 )
            {
                _xmlTextWriter.Write( _sbIndent );
                _sbIndent.Length = 0;
            }

            string sLine;

            // The tag is the wrapper prefix plus the upper-cased name, so wrapper "AXIS" and name
            // "Min" give <AXISMIN>5</AXISMIN>. Without a name, only the escaped value is written.
            if( sName != null )
                sLine = string.Format( _cultureInfo, "<{2}{0}>{1}</{2}{0}>", sName.ToUpper( _cultureInfo ), SecurityElement.Escape( Convert.ToString( value, _cultureInfo ) ), _sWrapper );
            else
                sLine = string.Format( _cultureInfo, "{0}", SecurityElement.Escape( Convert.ToString( value, _cultureInfo ) ) );

            // The line goes in as an argument, not as the format, so braces in a value are written
            // as they are.
            WriteLineIndented( "{0}", sLine );
            return true;
        }

        return false;
    }

    //-------- Public Methods --------

    public bool Serialize( string sName, ref bool b, bool bDefault )
    {
        return WriteValue( sName, b, bDefault );
    }

    public bool Serialize( string sName, ref int n, int nDefault )
    {
        return WriteValue( sName, n, nDefault );
    }

    public bool Serialize( string sName, ref short n, short nDefault )
    {
        return WriteValue( sName, n, nDefault );
    }

    public bool Serialize( string sName, ref double d, double dDefault )
    {
        return WriteValue( sName, d, dDefault );
    }

    public bool Serialize( string sName, ref float f, float fDefault )
    {
        return WriteValue( sName, f, fDefault );
    }

    public bool Serialize( string sName, ref string s, string sDefault )
    {
        return WriteValue( sName, s, sDefault );
    }

    public bool Serialize( string sName, ref Color clr, Color clrDefault )
    {
        if( !clr.Equals( clrDefault ) )
        {
            if( clr.IsNamedColor )
                return WriteValue( sName, clr.Name, null );

            // For a color without a name, Color.Name is its ARGB value in hex, so red at alpha
            // 0x80 gives "#80ff0000". The null default makes WriteValue always write.
            return WriteValue( sName, "#" + clr.Name, null );
        }

        return false;
    }

    public bool Serialize( string sName, ref Image img, ObjFlags flags )
    {
        return false;
    }

    public bool Serialize( string sName, ref Color clr )
    {
        // An empty color equals the default and is never written.
        return Serialize( sName, ref clr, Color.Empty );
    }

    public bool Serialize( string sName, ref string s )
    {
        return Serialize( sName, ref s, null );
    }

    public bool Serialize( string sName, ref Image img )
    {
        return Serialize( sName, ref img, ObjFlags.None );
    }

    public object SerializeAsFont( string sName, object objFont, ObjFlags flags )
    {
        if( objFont == null )
            return null;

        Font font = (Font) objFont;
        // The font element stays pending like any other. nSaveLength lets it be cut off again if
        // no property differs from its default.
        int nSaveLength = _sbIndent.Length;

        _sbIndent.Append( '\t', _nTabs++ );
        _sbIndent.Append( string.Format( _cultureInfo, "<{0}>\r\n", sName.ToUpper( _cultureInfo ) ) );

        string sFontName = font.Name;
        float fSize = font.Size;
        bool bBold = font.Bold;
        bool bItalic = font.Italic;
        bool bUnderline = font.Underline;
        bool bStrikeout = font.Strikeout;

        WriteValue( "Name", sFontName, "Arial" );
        // The cast boxes the size as a double so it can equal the 8d default. As a float it would
        // never be equal, and the size would always be written.
        WriteValue( "Size", (double) fSize, 8d );
        WriteValue( "Bold", bBold, false );
        WriteValue( "Italic", bItalic, false );
        WriteValue( "Underline", bUnderline, false );
        WriteValue( "Strikeout", bStrikeout, false );

        // An empty buffer means a property flushed the opening tag, so the element needs its
        // closing tag. Otherwise the unwritten opening tag is cut off.
        _nTabs--;

        // close the tag only if something was written
        if( _sbIndent.Length == 0 )
            WriteLineIndented( "</{0}>", sName.ToUpper( _cultureInfo ) );
        else
            _sbIndent.Length = nSaveLength;

        return objFont;
    }

    public Enum Serialize( string sName, Enum obj, Enum objDefault )
    {
        // Convert.ToString writes the enum by name. The value is returned unchanged.
        WriteValue( sName, obj, objDefault );
        return obj;
    }

    public object Serialize( string sName, object obj, string sType, ObjFlags flags )
    {
        return SerializeObject( sName, obj, sType, flags, null );
    }

    public PersFlags Flags
    {
        get { return _persFlags; }
        set { _persFlags = value; }
    }

    public int FileContents
    {
        get { return _nFileContents; }
        set { _nFileContents = value; }
    }

    /// <summary>
    /// FileMask and FileContents share one field.
    /// </summary>
    public int FileMask
    {
        get { return _nFileContents; }
        set { _nFileContents = value; }
    }

    public int FileVersion
    {
        get { return _nFileVersion; }
        set { _nFileVersion = value; }
    }

    public CultureInfo Culture
    {
        get { return _cultureInfo; }
        set { _cultureInfo = value; }
    }

    /// <summary>
    /// Start the writer: writes the xml declaration and opens the root element named by the signature.
    /// </summary>

    public bool Start( object objMain, string sSignature, PersFlags flagsInit, EventHandler createDelegate )
    {
        _sSignature = sSignature;

        _xmlTextWriter.WriteLine( "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" );
        _xmlTextWriter.WriteLine( "<{0}>", _sSignature );

        _nTabs++;
        return true;
    }

    public void End()
    {
        _nTabs--;

        _xmlTextWriter.WriteLine( "</{0}>", _sSignature );
        _xmlTextWriter.Flush();
    }

    public bool CanSerialize( string sName )
    {
        return true;
    }

    public EventHandler CreateDelegate
    {
        // A delegate set here is ignored.
        get { return null; }
        set { }
    }

    public bool OpenElement( string name )
    {
        return false;
    }

    public void CloseElement()
    {
    }

    /// <summary>
    /// Called by the class to serialize an object (persistable objects and collections).
    /// </summary>

    public object SerializeObject( string sName, object obj, string sType, ObjFlags flags, object context )
    {
        if( obj == null )
            return null;

        bool bOpened = false;
        // With Embedded or NoElement the object gets no element of its own.
        int nSaveLength = _sbIndent.Length;

        // open the element (kept pending until something is written)
        if( sName != null && ( flags & ( ObjFlags.Embedded | ObjFlags.NoElement ) ) == 0 )
        {
            _sbIndent.Append( '\t', _nTabs++ );

            string sTag = sName.ToUpper( _cultureInfo );

            if( sType == null )
            {
                Type type = obj.GetType();
                string sTypeName = type.ToString();
                Assembly assembly = type.Assembly;

                // The assembly attribute is added only with AssemblyInfo and only for a type from
                // another assembly than this writer's. The casts make this a reference comparison.
                if( ( flags & ObjFlags.AssemblyInfo ) != 0 && (object) assembly != (object) GetType().Assembly )
                    _sbIndent.Append( string.Format( _cultureInfo, "<{0} type=\"{1}\" assembly=\"{2}\">\r\n", sTag, sTypeName, GetAssemblyName( assembly ) ) );
                else
                    _sbIndent.Append( string.Format( _cultureInfo, "<{0} type=\"{1}\">\r\n", sTag, sTypeName ) );
            }
            else
            {
                _sbIndent.Append( string.Format( _cultureInfo, "<{0}>\r\n", sTag ) );
            }

            bOpened = true;
        }

        IPersistable persistable = obj as IPersistable;

        if( persistable != null )
        {
            string sSaveWrapper;

            // Embedded members are written under the parent with the upper-cased name added to the
            // wrapper, so wrapper "CHART" and name "Axis" give tags like <CHARTAXISMIN>. The old
            // wrapper is restored afterwards. sName must not be null here.
            if( ( flags & ObjFlags.Embedded ) != 0 )
            {
                sSaveWrapper = _sWrapper;
                string sPrefix = sName.ToUpper( _cultureInfo );

                if( _sWrapper != null )
                    _sWrapper += sPrefix;
                else
                    _sWrapper = sPrefix;
            }
            else
                sSaveWrapper = null;

            persistable.Serialize( true, this );

            if( ( flags & ObjFlags.Embedded ) != 0 )
                _sWrapper = sSaveWrapper;
        }

        // Arrays are always treated as collections. Other objects are treated as collections only
        // with the Collection or IndexedCollection flag, and their items are written only if they
        // are enumerable.
        if( ( flags & ( ObjFlags.Collection | ObjFlags.IndexedCollection ) ) != 0 || obj is Array )
        {
            IEnumerable enumerable = obj as IEnumerable;
            IListPersist listPersist = obj as IListPersist;

            if( enumerable != null )
            {
                string[] indexNames = null;
                int nIndexes = 0;

                if( listPersist != null )
                    nIndexes = listPersist.GetIndexes( out indexNames );

                int nIndex = 0;

                foreach( object item in enumerable )
                {
                    // Null items write nothing but still advance the position, so {a, null, b} is
                    // written with indexes 0 and 2.
                    if( item == null )
                    {
                        nIndex++;
                        continue;
                    }

                    object value = item;
                    int nItemLength = _sbIndent.Length;

                    _sbIndent.Append( '\t', _nTabs++ );

                    Type itemType = item.GetType();
                    string sItemType = itemType.ToString();

                    // Each item has its own pending <ITEM> tag, which is dropped below if the item
                    // writes nothing.
                    if( sType == null )
                        _sbIndent.Append( string.Format( _cultureInfo, "<ITEM type=\"{0}\"", sItemType ) );
                    else
                        _sbIndent.Append( "<ITEM" );

                    if( listPersist != null )
                    {
                        int[] indexes;

                        // The list gives the index values and the value to write. Null indexes
                        // make every index name take the running position.
                        listPersist.EnumaratedItemToIndex( item, out indexes, out value );

                        for( int i = 0; i < nIndexes; i++ )
                        {
                            int n = ( indexes != null ) ? indexes[i] : nIndex;
                            _sbIndent.Append( string.Format( _cultureInfo, " {0}=\"{1}\"", indexNames[i], n ) );
                        }

                        _sbIndent.Append( ">\r\n" );
                        SerializeObject( null, value, null, ObjFlags.None, null );
                    }
                    else
                    {
                        if( ( flags & ObjFlags.IndexedCollection ) != 0 )
                            _sbIndent.Append( string.Format( _cultureInfo, " index=\"{0}\">\r\n", nIndex ) );
                        else
                            _sbIndent.Append( ">\r\n" );

                        // Value types become text through their TypeConverter with the writer's
                        // culture. The null default means that text is always written.
                        if( itemType.IsValueType )
                        {
                            TypeConverter converter = TypeDescriptor.GetConverter( itemType );
                            WriteValue( null, converter.ConvertTo( null, _cultureInfo, value, typeof( string ) ), null );
                        }
                        else if( value is string )
                            WriteValue( null, value as string, null );
                        else
                            SerializeObject( null, value, null, ObjFlags.None, null );
                    }

                    _nTabs--;

                    if( _sbIndent.Length == 0 )
                        WriteLineIndented( "</ITEM>" );
                    else
                        _sbIndent.Length = nItemLength;

                    nIndex++;
                }
            }
        }

        // Decrementing first lines the closing tag up with the opening one.
        if( bOpened )
            _nTabs--;

        // With AssemblyInfo, an opened element is written even when empty, keeping its type
        // attributes. Otherwise, an element that wrote nothing is cut back off the buffer.
        if( _sbIndent.Length == 0 || ( flags & ObjFlags.AssemblyInfo ) != 0 )
        {
            if( bOpened )
            {
                _xmlTextWriter.Write( _sbIndent );
                _sbIndent.Length = 0;

                WriteLineIndented( "</{0}>", sName.ToUpper( _cultureInfo ) );
            }
        }
        else
            _sbIndent.Length = nSaveLength;

        return obj;
    }

    internal string GetAssemblyName( Assembly assembly )
    {
        // The version and the rest of the full name are kept only with PersFlags.AssemblyVersion.
        return ChartUtils.GetAssemblyDisplayName( assembly, ( _persFlags & PersFlags.AssemblyVersion ) != 0 );
    }

    //-------- Member Variables --------
    private TextWriter _xmlTextWriter;
    private PersFlags _persFlags;
    private int _nFileContents;
    private string _sWrapper;
    private StringBuilder _sbIndent;
    private int _nTabs;
    private int _nFileVersion;
    private CultureInfo _cultureInfo;
    private string _sSignature;
    #endregion //-------- Implementation --------
}
#endregion -------- XmlPersistWriter --------

#region -------- ChartUtils --------
// helper functions
internal sealed class ChartUtils
{    
    // constant variables
    internal static Docked DockVerticalFlag = Docked.Top;    
    internal static Docked DockHorizontalFlag = Docked.Right;    
    internal static Docked DockOuterFlag = Docked.Outside;    
    internal static Docked DockInnerFlag = Docked.Inside;    
    
    // take a bar and removes its dimension from the rectangle
    internal static void DockBarBounds( IBar b, ref Rectangle inner )
    {
        // A bar whose dock has the DockVerticalFlag bit takes height. Only an exact
        // DockVerticalFlag also moves the area down: a bar 20 high on {0,0,100,80} leaves
        // {0,20,100,60}.
        Docked dock = ( (IBarClient) b ).Docked;
        int dim;

        if( ( dock & ChartUtils.DockVerticalFlag ) != 0 )
        {
            dim = ( (IBarClient) b ).Height;

            // offset by dimension if on the top
            if( dock == ChartUtils.DockVerticalFlag )
                inner.Y += dim;

            // remove dimension
            inner.Height -= dim;
        }
        else if( ( dock & ChartUtils.DockHorizontalFlag ) != 0 )
        {
            // Width is taken from any bar with the DockHorizontalFlag bit, but the area moves
            // right only for Docked.Left.
            dim = ( (IBarClient) b ).Width;

            // offset by dimension if on the left
            if( dock == Docked.Left )
                inner.X += dim;

            inner.Width -= dim;
        }
    }

    /// <summary>
    /// This reads up to nLen digits from s[i] and leaves i after the last one used; a non-digit
    /// stops early with i on it. "#1A" from i = 1 with nLen 2 gives 26 and i = 3. i must stay
    /// inside s.
    /// </summary>
    internal static int ParseHexDigits( string s, ref int i, int nLen, bool bHex )
    {
        int n;
        int nRet = 0;
        int radix = ( bHex ? 16 : 10 );

        for( n = 0; n < nLen; n++ )
        {
            char c = s[i];

            if( c >= '0' && c <= '9' )
            {
                nRet = nRet * radix + ( c - '0' );
            }
            else if( bHex )
            {
                if( c >= 'A' && c <= 'F' )
                {
                    nRet = nRet * radix + ( c - 'A' + 0x0A );
                }
                else if( c >= 'a' && c <= 'f' )
                {
                    nRet = nRet * radix + ( c - 'a' + 0x0a );
                }
                else
                    break;
            }
            else
                break;

            i++;
        }

        return nRet;
    }

    internal static Color ParseColor( string s )
    {
        string str = s.Trim();

        // A string without a leading '#' is treated as a color name. A blank string throws here.
        if( str[0] != '#' )
            return RenderHelpers.ColorFromName( s );

        // find length
        int nLen = str.Length - 1;

        // parse into numbers
        int i = 1;
        int n;

        // Eight digits are read as alpha first, "#AARRGGBB", so "#80FF0000" is red at alpha 128.
        // Six digits are opaque, and any other length gives black.
        if( nLen == 8 )
            n = ParseHexDigits( str, ref i, 2, true );
        else if( nLen == 6 )
            n = 255;
        else
            return Color.Black;

        int r = ParseHexDigits( str, ref i, 2, true );
        int g = ParseHexDigits( str, ref i, 2, true );
        int b = ParseHexDigits( str, ref i, 2, true );

        return RenderHelpers.MakeColorArgb( n, r, g, b );
    }

    // makes a display name from an assembly
    internal static string GetAssemblyDisplayName( Assembly r, bool bKeepVersion )
    {
        // convert
        string s = r.FullName;

        // if we don't want version, keep assembly name only
        if( !bKeepVersion )
        {
            // Only the text before the first comma is kept, so "Lib, Version=..., Culture=neutral"
            // gives "Lib".
            int n = s.IndexOf( ',' );

            if( n != -1 )
                s = s.Substring( 0, n );
        }

        return s;
    }
}
#endregion -------- ChartUtils --------

}
