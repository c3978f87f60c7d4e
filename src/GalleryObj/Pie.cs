/*
 * Holds the options for pie, doughnut and stacked pie charts, persists them, and draws and
 * hit-tests the slices of one series. The options are a set of bit flags plus several percentages,
 * with defaults set by Reset. Paint and HitTest both get the pie's centre, radii and
 * exploded-slice shrinkage from GetPieRect, which calls AdjustPieRect, and both use
 * GetSliceSeparation, so a click lands on the same slice the painter drew. Paint steps through the
 * points with PaintMarkBase's BeginLoop/EndLoop and rewrites its current-value counters when done.
 * Property setters call DesignerRepaint, which does nothing until SetDisplayInfo has stored a
 * display info.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using SysaVo.ChartFX.Base;
using SysaVo.ChartFX.Internet.Server.Design;

namespace SysaVo.ChartFX.Internet.Server.GalleryObj {
    /// <summary>
    /// Gallery object to represent a pie, doughnut and stacked pie charts.
    /// </summary>
    [DesignerSerializer("SysaVo.ChartFX.Designer.GalleryObjSerializer,ChartFX.Designer, Version=6.2.1342.0", typeof(CodeDomSerializer))]
    public sealed class Pie : IGalleryType, IGalleryTypeHitTest, IRequiresDisplayInfo, IPersistable {

        /// <summary>
        /// Each option takes one bit of m_flags. Defaults turns on Square, LabelsInside and
        /// ShowLines and leaves Shadows and Stacked off, which matches the DefaultValue attributes
        /// on the public bool properties.
        /// </summary>
        private enum PieOptions {
            Square2			= (1 << 0),
            Shadows2		= (1 << 1),
            LabelsInside2	= (1 << 2),
            ShowLines2		= (1 << 3),
            Stacked2		= (1 << 4),
            Defaults		= Square2 | LabelsInside2 | ShowLines2
        }

        /// <summary>
        /// This is the smallest share of the chart width or height, in percent, that the pie keeps
        /// when room is taken for percentage labels. The default is 30. Only the MinPercentage
        /// setter clamps it to 0..100.
        /// </summary>
        int m_nPercentage;
        PieOptions m_flags;
        ExplodingMode m_nExplodingMode;
        /// <summary>
        /// This is the slice offset as a percentage of the radius. It is used for slices that have
        /// no separation of their own when ExplodingMode is not None. The default is 20.
        /// </summary>
        short m_nExplodingPercentage;
        /// <summary>
        /// This is how far the doughnut hole is inset from the outer ellipse, as a percentage of
        /// each radius. The default is 50, which gives a hole half the size of the pie.
        /// </summary>
        short m_sDoughnutPercentage;
        /// <summary>
        /// This is added to the label size when label room is reserved, and it sets how far leader
        /// lines reach inside and outside the pie edge. The default is 10.
        /// </summary>
        short m_sDoughnutLineBreak;
        /// <summary>
        /// This stays null until SetDisplayInfo is called. While it is null, repaint requests and
        /// the Stacked property recalculation are skipped.
        /// </summary>
        IDisplayInfo m_di;

        public Pie() {
            Reset();
        }

        /// <summary>
        /// These values match the defaults passed to Serialize and the DefaultValue attributes, so
        /// a reset object writes nothing non-default.
        /// </summary>
        private void Reset( ) {
            m_nPercentage		= 30;
            m_flags				= PieOptions.Defaults;
            m_nExplodingMode	= ExplodingMode.None;
            m_nExplodingPercentage	= 20;
            m_sDoughnutPercentage	= 50;
            m_sDoughnutLineBreak	= 10;
        }

        /// <summary>
        /// bLoad selects the direction, and px carries out the read or write. When the Pies save
        /// flag is set, each flag bit is stored under its own name. Otherwise all flags are stored
        /// as one packed "Flags" value.
        /// </summary>
        void IPersistable.Serialize( bool bLoad, IPersistBase px ) {
            
            if( ( px.Flags & SaveLoadFlags.Pies ) != 0 ) {
                // The flags are copied into a uint so that each SerializeFlagBit call can read or
                // write one bit and return the updated mask. The first boolean in each call
                // matches that bit's setting in Defaults.
                uint dwTmp = (uint)m_flags;
                dwTmp = RenderHelpers.SerializeFlagBit( px, "Square", dwTmp,			(uint)PieOptions.Square2,		true, true );
                dwTmp = RenderHelpers.SerializeFlagBit( px, "Shadows", dwTmp,			(uint)PieOptions.Shadows2,		false, true );
                dwTmp = RenderHelpers.SerializeFlagBit( px, "LabelsInside", dwTmp,		(uint)PieOptions.LabelsInside2,	true, true );
                dwTmp = RenderHelpers.SerializeFlagBit( px, "ShowLines", dwTmp,			(uint)PieOptions.ShowLines2,	true, true );
                dwTmp = RenderHelpers.SerializeFlagBit( px, "Stacked", dwTmp,			(uint)PieOptions.Stacked2,		false, true );
                m_flags = (PieOptions)dwTmp;
            } else {
                m_flags					= (PieOptions)px.Serialize( "Flags", m_flags, PieOptions.Defaults );
            }

            px.Serialize( "MinPercentage",	ref m_nPercentage, 30 );
            px.Serialize( "SliceSeparation", ref m_nExplodingPercentage, (short) 20);
            m_nExplodingMode		= (ExplodingMode)px.Serialize( "ExplodingMode", m_nExplodingMode, ExplodingMode.None );		

            // The doughnut thickness and line break are only read or written for file versions 18,
            // 19 and 25 upward. For a version such as 22, or anything below 18, these fields keep
            // their current values.
            if( px.FileVersion >= 25 || 
                ( px.FileVersion < 20 && px.FileVersion >= 18 ) ) {
                    px.Serialize( "DoughnutThickness",	ref m_sDoughnutPercentage, (short) 50);
                    px.Serialize( "LineBreak",			ref m_sDoughnutLineBreak, (short) 10);
            }
        }

        /// <summary>
        /// This does nothing. The option reset is reached through GetAttr with
        /// GalleryAttribute.Reset, or through the constructor.
        /// </summary>
        void IGalleryType.Reset( ) {}
        /// <summary>
        /// A pie paints one series per call, whatever the gallery number.
        /// </summary>
        int IGalleryType.GetNumSeries( int nGallery ) {                    
            return 1;
        }

        /// <summary>
        /// The Stacked bit switches the last group of properties between Simple|Elements and
        /// UseForTables. The other properties are returned in every case.
        /// </summary>
        GalleryProp IGalleryType.GetProperties( int nGallery ) {
            return 	GalleryProp.Expression | GalleryProp.MultiColor | GalleryProp.Allows3D | GalleryProp.Borders | GalleryProp.CanRotate |
                ( ( m_flags & PieOptions.Stacked2 ) != 0 ? ( GalleryProp.Simple | GalleryProp.Elements ) : GalleryProp.UseForTables );
        }

        /// <summary>
        /// For Reset, the defaults are restored and null is returned. For NewDefaultValues, the
        /// gallery subtype for nValue is returned. Every other attribute returns null.
        /// </summary>
        object IGalleryType.GetAttr( int nGallery, GalleryAttribute nAttr, int nValue, PaintMarkBase pm ) {
            switch( nAttr ) {
                case GalleryAttribute.Reset:
                    Reset();
                    break;
                case GalleryAttribute.NewDefaultValues:
                    return Chart.GetGallerySubType( Gallery.Pie, nValue );
            }

            return null;
        }

        [EldevexDescription("Pie.MinPercentage"), DefaultValue(30), NotifyParentProperty(true)]
        public int MinPercentage {
            get {
                return m_nPercentage;
            }
            set {
                // For example, 150 becomes 100 and -5 becomes 0. Unlike the other setters, this
                // one does not request a designer repaint.
                m_nPercentage = Math.Max( 0, Math.Min( value, 100 ) );
            }
        }

        [EldevexDescription("Pie.Square"), DefaultValue(true), NotifyParentProperty(true)]
        public bool Square {
            get {
                return (m_flags & PieOptions.Square2 ) != 0;
            }
            set {
                // SetDefaultValue sets or clears the bit and then requests a repaint.
                SetDefaultValue( PieOptions.Square2, value );
            }
        }

        [EldevexDescription("Pie.Shadows"), DefaultValue(false), NotifyParentProperty(true)]
        public bool Shadows {
            get {
                return (m_flags & PieOptions.Shadows2 ) != 0;
            }
            set {
                SetDefaultValue( PieOptions.Shadows2, value );
            }
        }

        [EldevexDescription("Pie.LabelsInside"), DefaultValue(true), NotifyParentProperty(true)]
        public bool LabelsInside {
            get {
                return (m_flags & PieOptions.LabelsInside2 ) != 0;
            }
            set {
                SetDefaultValue( PieOptions.LabelsInside2, value );
            }
        }

        [EldevexDescription("Pie.ShowLines"), DefaultValue(true), NotifyParentProperty(true)]
        public bool ShowLines {
            get {
                return (m_flags & PieOptions.ShowLines2 ) != 0;
            }
            set {
                SetDefaultValue( PieOptions.ShowLines2, value );
            }
        }

        [EldevexDescription("Pie.ExplodingMode"), DefaultValue(ExplodingMode.None), NotifyParentProperty(true)]
        public ExplodingMode ExplodingMode {
            get {
                return m_nExplodingMode;
            }
            set {
                m_nExplodingMode = value;
                DesignerRepaint();
            }
        }

        [EldevexDescription("Pie.SliceSeparation"), DefaultValue((short)20), NotifyParentProperty(true)]
        public short SliceSeparation {
            get {
                return m_nExplodingPercentage;
            }
            set {
                m_nExplodingPercentage = value;
                DesignerRepaint();
            }
        }

        [EldevexDescription("Pie.Stacked"), DefaultValue(false), NotifyParentProperty(true)]
        public bool Stacked {
            get {
                return (m_flags & PieOptions.Stacked2 ) != 0;
            }
            set {
                // GetProperties depends on the Stacked bit, so the owning chart's cached type
                // properties are recalculated here. The cast needs m_di to be a ChartDisplayInfo.
                SetDefaultValue( PieOptions.Stacked2, value );
                if( m_di != null ) {
                    GlobalAttributes c = ((ChartDisplayInfo)m_di).OwnerChart.m_GlobalAttributes;
                    c.m_dwTypeProp = (ChartTypeEx)c.m_pGalleryType.GetProperties( (int)c.m_nGallery );
                }
            }
        }
        
        [EldevexDescription("Pie.DoughnutThickness"), DefaultValue((short)50), NotifyParentProperty(true)]
        public short DoughnutThickness {
            get {
                return m_sDoughnutPercentage;
            }
            set {
                m_sDoughnutPercentage = value;
                DesignerRepaint();
            }
        }

        [EldevexDescription("Pie.LineBreak"), DefaultValue((short)10), NotifyParentProperty(true)]
        public short LineBreak {
            get {
                return m_sDoughnutLineBreak;
            }
            set {
                m_sDoughnutLineBreak = value;
                DesignerRepaint();
            }
        }

        /// <summary>
        /// This shrinks rcChart so that an exploded slice still fits, moves it further for the
        /// bottom-camera view, and then works out the centre and half-sizes from the result.
        /// nExploding is the point's own separation, or else SliceSeparation when a mode is set.
        /// With the Separated multi flag, it is the largest separation found across all points. pvy
        /// returns the depth used by the 3D drawing.
        /// </summary>
        private void AdjustPieRect(PaintMarkBase pm, ref Rectangle rcChart, out int pvy, ref int ppx, ref int ppy, ref int szH, ref int szV, out int nExploding ) {
            
            nExploding = 0;
            if( pm.m_attributesThis.m_nSeparateSlice != 0 || pm.IsMulti( MultiFlag.Separated ) || m_nExplodingMode != ExplodingMode.None ) {
                nExploding = pm.m_attributesThis.m_nSeparateSlice;
                if( nExploding == 0 && m_nExplodingMode != ExplodingMode.None ) {
                    nExploding = m_nExplodingPercentage;
                }
                if( pm.IsMulti( MultiFlag.Separated ) ) {
                    // BeginLoop and EndLoop step the point context forward, so each point's
                    // m_nSeparateSlice can be read in turn.
                    for( int nNum = pm.m_data.Points, pos = 0; pos < nNum; pos ++ ) {
                        pm.BeginLoop();
                        int nExp = pm.m_attributesThis.m_nSeparateSlice;
                        if( nExp > nExploding ) {
                            nExploding = nExp;
                        }
                        pm.EndLoop( 0, 1 );
                    }
                    pm.m_nOldSer = pm.m_nOldVal = -1;
                }

                int nHinc;
                int nVinc;
                // Each half-size shrinks by e/(100+e) of itself, so radius plus e% of radius
                // equals the old half-size. For example, width 200 and e=20 give wh=100 and
                // nHinc=16. The new half-width is 84, and 84×1.2≈100.
                if( nExploding == 0 ) {
                    nHinc = nVinc = 0;
                } else {
                    int wh = rcChart.Width / 2;
                    int hh = rcChart.Height / 2;
                    nHinc = ( nExploding * wh ) / ( 100 + nExploding );
                    nVinc = ( nExploding * hh ) / ( 100 + nExploding );
                    rcChart.Inflate( -nHinc, -nVinc );
                }
            }
            // Adding Bottom Camera Support.
            pvy = 0;
            // The camera angle (AngleX, or 40 without a 3D view) is folded into 0..89. A value
            // above 180 becomes 360−a, and a value of 90 or more becomes 180−a. Exactly 90 or 270
            // ends as 90 and is then set to 85.
            if( pm.IsType( ChartType.BottomMode ) ) {
                int nAngle = pm.m_px3D.Show3DView ? pm.m_px3D.AngleX : 40;
                if( nAngle > 180 ) {
                    nAngle = 360 - nAngle ;
                }
                if( nAngle >= 90 ) {
                    nAngle = 180 - nAngle;
                }
                if( nAngle >= 90 ) {
                    nAngle = 85;
                }
                // For example, height 300 at angle 40 gives arcy≈133, which is removed from the
                // height, and depth pvy≈44. The rectangle then moves down by (133−44)/2≈44.
                int arcy = RenderHelpers.MulDiv( rcChart.Height, nAngle, 90 );
                pvy = RenderHelpers.MulDiv( rcChart.Height / 3, nAngle, 90 );
                rcChart.Height -= arcy;
                rcChart.Y += ( arcy - pvy ) / 2;
            }
            // These replace the centre and radii from SquareAndAlignRect with values from the
            // adjusted rectangle.
            szH = rcChart.Width / 2;
            szV = rcChart.Height / 2;
            ppx = ( rcChart.Left + rcChart.Right ) / 2;	// Pies Position.
            ppy = ( rcChart.Top + rcChart.Bottom ) / 2;
        }

        /// <summary>
        /// The pie rectangle starts from pm.m_rcChart. When percentage labels are shown, room is
        /// taken on each side. The rectangle is then squared if Square is set and passed to
        /// AdjustPieRect. hitRect is the chart area plus one pixel, and Paint uses it as its clip.
        /// nDepth is AdjustPieRect's pvy.
        /// </summary>
        private Rectangle GetPieRect( PaintMarkBase pm, out PercLabelInfo percInfo, out int ppx, out int ppy, out int szH, out int szV, out Rectangle hitRect, out bool fbForceExterior, out int nDepth, out int nExploding ) {
            
            Rectangle rcChart = pm.m_rcChart;
            pm.InitPercentageLabel( out percInfo );  // Do it before calculating occupation so that which parts of a gallery uses labels can have access to them.
            fbForceExterior = false;

            hitRect = rcChart;
            hitRect.Width += 1;
            hitRect.Height += 1;

            // Each side gives up the label size plus LineBreak, but never below MinPercentage of
            // the dimension. For example, width 400 with a label 60 wide gives wl=70 and a width
            // of 260. With width 150, wl is capped at 52, the width becomes 46, and
            // fbForceExterior is set.
            if( pm.IsType( ChartType.PercentageLabel ) ) {
                int wl = percInfo.m_szSizeLabel.Width + m_sDoughnutLineBreak;
                int wh = percInfo.m_szSizeLabel.Height + m_sDoughnutLineBreak;
                int wminH = ( rcChart.Width * m_nPercentage ) / 100;
                if( rcChart.Width - wl * 2 < wminH ) {
                    wl = ( rcChart.Width - wminH ) / 2;
                    fbForceExterior = true;
                }
                rcChart.Width -= wl * 2;
                rcChart.X += wl;

                int wminV = ( rcChart.Height * m_nPercentage ) / 100;
                if( rcChart.Height - wh * 2 < wminV ) {
                    wh = ( rcChart.Height - wminV ) / 2;
                    fbForceExterior = true;
                }
                rcChart.Height -= wh * 2;
                rcChart.Y += wh;
            }
            
            RenderHelpers.SquareAndAlignRect( ref rcChart, pm.IsType( ChartType.BottomMode ), out ppx, out ppy, out szH, out szV, ( m_flags & PieOptions.Square2 ) != 0 );

            AdjustPieRect( pm, ref rcChart, out nDepth, ref ppx, ref ppy, ref szH, ref szV, out nExploding );
            
            return rcChart;
        }

        /// <summary>
        /// A point's own separation always wins. When it is zero, All explodes every slice, First
        /// explodes only index 0, and Last explodes only index nPoints−1 (index 4 of 5). Any other
        /// mode gives 0.
        /// </summary>
        private int GetSliceSeparation( int pieSep, int nNdx, int nPoints ) {
            if( pieSep == 0 ) {
                switch( m_nExplodingMode ) {
                    case ExplodingMode.All:
                        return m_nExplodingPercentage;
                    case ExplodingMode.First:
                        if( nNdx == 0 ) {
                            return m_nExplodingPercentage;
                        }
                        break;
                    case ExplodingMode.Last:
                        if( nNdx == nPoints - 1 ) {
                            return m_nExplodingPercentage;
                        }
                        break;
                }
            }
            return pieSep;
        }

        /// <summary>
        /// Slices are drawn from a start angle that AngleY may shift. The first pass goes forward
        /// until a slice would end in the left half, and the second pass goes backward from the
        /// start. Each slice gets its 3D surface and, when enabled, a percentage label placed
        /// inside the wedge, at the edge, or at the side with a leader line. nSeries is always 1
        /// and nX is always 0.
        /// </summary>
        void IGalleryType.Paint( int nGallery, PaintMarkBase pm, out int nSeries, out int nX ) {
            nSeries = 1; nX = 0;
            bool bBottom = pm.IsType( ChartType.BottomMode );
            
            int nExploding, nDepth;
            PercLabelInfo percInfo;
            bool fbForceExterior, bExternalPercs;
            Rectangle rcChart, rcClip, rcHole;
            int ppx, ppy, szH, szV;
            Flag3D flags3D = 0;
            Region rgnOld = null, rgnClip = null;
            bool bClipRegion;
            int acumYLeft = 0, acumYRight = 0;
            // Any source of slice explosion sets this. It is the same test AdjustPieRect uses. It
            // forces double-surface slices, and in bottom mode it also cancels the AngleY
            // rotation.
            bExternalPercs = pm.m_attributesThis.m_nSeparateSlice != 0 || pm.IsMulti( MultiFlag.Separated ) || m_nExplodingMode != ExplodingMode.None;

            rcChart = GetPieRect( pm, out percInfo, out ppx, out ppy, out szH, out szV, out rcClip, out fbForceExterior, out nDepth, out nExploding );
            // A zero radius means nothing can be drawn, so the method returns with the outputs
            // already set.
            if( szH == 0 || szV == 0 )
                return;

            // Without depth there is no 3D side, so the bottom-mode label shift further down is
            // turned off.
            if( nDepth <= 0 )
                bBottom = false;

            IData data = pm.m_data;
            int nPoints = data.Points;
            int nDir = 1;
            // Angles are in degrees, and −90 is the top of the pie.
            double dMarkerV, dAcum = -90;
            int nFirst = 0;

            // This finds the first point whose running total, starting from the rotation's share
            // of the total, goes past the total. Drawing starts there. For example, with total
            // 100, AngleY 90 and values 50, 30, 20, the sum starts at 25 and reaches 105 at point
            // 1. That sets nFirst=1 and dAcum=−90+75/100×360=180.
            int pieOffset = !( bExternalPercs && bBottom ) ? pm.m_px3D.AngleY : 0;
            if( pieOffset != 0 ) {
                pm.m_nCurVal = 0;
                pm.BeginLoop();
                double dValue;
                double dAcumSize = pieOffset * pm.m_dTotalSeries / 360;
                for( int pos = 0; pos < nPoints; pos ++ ) {
                    dValue = Math.Abs( data.NoHiddenValue( data.GetDataIndex( pm.m_nCurSer, pos ) ) );
                    dAcumSize += dValue;
                    if( dAcumSize > pm.m_dTotalSeries ) {
                        dAcum = -90 + ( dAcumSize - dValue ) / pm.m_dTotalSeries * 360;
                        nFirst = pos;
                        break;
                    }
                }
            }
            // The start angle is kept so that the backward pass can start again from the same
            // place.
            double dAcumStacked = dAcum;

            // Only use for simple doughnuts.
            if( pm.m_attributesThis.m_nGallery == Gallery.Doughnut ) {
                // The hole is inset by DoughnutThickness percent of each radius. For example, szH
                // 100 at 50% gives a hole radius of 50.
                rcHole = rcChart;
                rcHole.Inflate( -( szH * m_sDoughnutPercentage / 100 ), -( szV * m_sDoughnutPercentage / 100 ) );
                flags3D |= Flag3D.Hide;
            } else {
                rcHole = Rectangle.Empty;
            }

            Rectangle rcLabel = Rectangle.Empty, rcLast = Rectangle.Empty;
            // The clip is only narrowed when label room was capped. The previous clip is kept and
            // restored after the loop.
            if( bClipRegion = fbForceExterior ) {
                rgnClip = new Region( rcClip );
                rgnOld = pm.m_gx.Clip;
                pm.m_gx.Clip = rgnClip;
            }
            int nNdx = nFirst;
            int nValue;
            // Adding nPoints+nDir and then taking modulo nPoints steps the index one way or the
            // other without going negative. For example, with 4 points going backward from 0:
            // (0+3)%4=3.
            for( nValue = 0; nValue < nPoints; nValue ++, nNdx += nPoints + nDir ) {
                nNdx = nNdx % nPoints;
                pm.m_nCurVal = nNdx;
                pm.BeginLoop();

                if( pm.m_dTotalSeries == 0 )
                    break;

                // The running maximum wraps so it stays within one total.
                if( pm.m_dAcumMax > pm.m_dTotalSeries ) {
                    pm.m_dAcumMax -= pm.m_dTotalSeries;
                }

                // Zero and negative fractions are skipped and take up no angle.
                dMarkerV = pm.m_dMarkerValue / pm.m_dTotalSeries;
                if( dMarkerV <= 0 ) {
                    continue;
                }

                // sweepAngle is signed by the direction. iniAngle is the slice's end angle, and
                // labelAngle is its mid-angle.
                double sweepAngle = nDir * ( dMarkerV * 360 );
                double iniAngle = dAcum + sweepAngle;
                double labelAngle = dAcum + sweepAngle / 2;
                RenderHelpers.NormalizeAngle( ref iniAngle );
                RenderHelpers.NormalizeAngle( ref labelAngle );

                // The first forward slice whose end falls between 90 and 270 switches drawing to
                // the backward pass. That pass starts from the saved start angle, and its first
                // slice is the one before nFirst. --nValue cancels the loop increment, so the
                // triggering slice is drawn later in the backward pass.
                if( nDir > 0 && 90 < iniAngle && iniAngle < 270 ) {
                    nDir = -1;
                    nNdx = nFirst;
                    dAcum = dAcumStacked;
                    pm.m_dAcumMax = 0;
                    --nValue;
                    continue;
                }
                // Exploding
                int pieSep = GetSliceSeparation( pm.m_attributesThis.m_nSeparateSlice, nNdx, nPoints );
                pm.SelectPoint( pm.m_nCurSer, nNdx, false );
                pm.SelectObjects( true );
                
                Rectangle hor = rcChart;
                Rectangle hir = rcHole;
                int x = 0, y = 0;
                // The slice and its hole move along the mid-angle by pieSep percent of the
                // horizontal radius, with the vertical move scaled by szV/szH. For example, 20%
                // with radii 100 and 50 moves them by 20 across and 10 down.
                if( pieSep != 0 ) {
                    int dist = pieSep * szH / 100;
                    RenderHelpers.GetPolarPointRounded( labelAngle, dist, dist * szV / szH, 0, 0, out x, out y );
                    hor.Offset( x, y );
                    hir.Offset( x, y );
                }

                // flags3D carries over between iterations, so DoubleSurface has to be cleared as
                // well as set.
                if( pm.IsType( ChartType.Doughnut ) || bExternalPercs ) {
                    flags3D |= Flag3D.DoubleSurface;
                } else {
                    flags3D &= ~Flag3D.DoubleSurface;
                }

                pm.m_px3D.SelectMarker( pm.m_gx, pm.m_nCurSer, nNdx );
                double startAngle, sweepAngle2, labelAngleEllipse;
                // On an ellipse, the circle angles are turned into the drawing angles by
                // GetAngleOfPoint. A full 360 is kept as it is. Then the sweep's sign is corrected
                // so it turns the same way as nDir.
                if( szH != szV ) {
                    startAngle = RenderHelpers.GetAngleOfPoint( dAcum, szH, szV );
                    if( sweepAngle == 360 ) {
                        sweepAngle2 = 360;
                    } else {
                        sweepAngle2 = RenderHelpers.GetAngleOfPoint( dAcum + sweepAngle, szH, szV ) - startAngle;
                    }
                    // Force to turn in the correct direction;
                    if( nDir < 0 && sweepAngle2 > 0 ) {
                        sweepAngle2 -= 360;
                    }
                    if( nDir > 0 && sweepAngle2 < 0 ) {
                        sweepAngle2 += 360;
                    }
                    labelAngleEllipse = RenderHelpers.GetAngleOfPoint( labelAngle, szH, szV );
                } else {
                    sweepAngle2 = sweepAngle;
                    startAngle = dAcum;
                    labelAngleEllipse = labelAngle;
                }

                bool applyOffset;
                // The shadow offset is only applied with scheme None or Custom and only when
                // Shadows is set.
                if( ( pm.m_attributesThis.m_nScheme == Scheme.None || pm.m_attributesThis.m_nScheme == Scheme.Custom ) ) {
                      applyOffset = ( m_flags & PieOptions.Shadows2 ) != 0;
                } else {
                    applyOffset = false;
                }

                pm.m_px3D.PieSlice( pm.m_gx, ref hor, startAngle, sweepAngle2, pm.m_brushFill, pm.m_penBorder, flags3D, nDepth, ref hir, bExternalPercs, applyOffset );
                    

                System.String percLabel = null;
                // The percentage text goes through the axis point-label formatting. A null result
                // means no label is drawn.
                if( pm.IsType( ChartType.PercentageLabel ) ) {
                    percLabel = pm.GetPercentageLabel( percInfo, dMarkerV); 
                    percLabel = pm.m_attributesThis.m_axis.GetPointLabel( percLabel, pm.m_nCurSer, pm.m_nCurVal );
                }
                if( percLabel != null ) {
                    Size szLabel = pm.m_gx.MeasureString( percLabel, pm.m_fontLabels ).ToSize();
                    StringAlignment align, alignV;
                    align = alignV = StringAlignment.Near;
                    int lx = 0, ly = 0;
                    Pen penL = new Pen( pm.m_attributesThis.m_clrLabel );
                    bool setPosition = false;
                    bool lineExt = ( m_flags & PieOptions.ShowLines2 ) != 0;

                    // Inside placement is only used for pies without a hole. Each branch solves
                    // for the label's top-left corner, relative to the centre, so the label box
                    // fits between the two edge rays a1 and a2. The branch depends on the
                    // quadrants of those rays. Slices wider than 270 degrees put the label at the
                    // centre.
                    if( rcHole.IsEmpty && ( m_flags & PieOptions.LabelsInside2 ) != 0 ) {

                        double a1 = startAngle, a2 = startAngle + sweepAngle2;
                        RenderHelpers.NormalizeAngle( ref a1 );
                        RenderHelpers.NormalizeAngle( ref a2 );
                        // For the backward pass the rays are swapped so that a1 is the leading
                        // edge in increasing order.
                        if( sweepAngle < 0 ) {
                            RenderHelpers.SwapDoubles( ref a1, ref a2 );
                        }
                        double tan1 = Math.Tan( RenderHelpers.DegToRad( a1 ) );
                        double tan2 = Math.Tan( RenderHelpers.DegToRad( a2 ) );
                        double lfx, lfy;
                        if( Math.Abs( sweepAngle ) > 270 ) {
                            lfx = lfy = 0;
                        } else if( a1 >= 270 && a2 >= 270 ) {
                            lfy = ( szLabel.Width * tan1 * tan2
                                      - szLabel.Height * tan1 )
                                      / ( tan1 - tan2 );
                            lfx = lfy / tan1;
                        } else if( a1 >= 270 && a2 <= 90 ) {
                            // a1 - 360 and a2 0 - 90
                            lfx = szLabel.Height / ( tan2 - tan1 );// eliminating lfs.
                            lfy = lfx * tan1;
                        } else if( a1 >= 270 ) {
                            lfx = lfy = 0;
                        } else if( a1 <= 90 && a2 <= 90 ) {
                            lfx = ( szLabel.Width * tan1 + szLabel.Height )
                                    / ( tan2 - tan1 );
                            lfy = lfx * tan2 - szLabel.Height;
                        } else if( a1 <= 90 && a2 <= 180 ) {
                            lfx = -( szLabel.Width * tan1 ) / ( tan1 - tan2 );
                            lfy = lfx * tan2;
                        } else if( a1 <= 90 ) {
                            lfx = -szLabel.Width;
                            lfy = 0;
                        } else if( a1 <= 180 && a2 <= 180 ) {
                            lfx = ( szLabel.Height - szLabel.Width * tan1 )
                                    / ( tan1 - tan2 );
                            lfy = lfx * tan2;
                        } else if( a1 <= 180 && a2 <= 270 ) {
                            lfy = -( szLabel.Height * tan2 ) / ( tan2 - tan1 );
                            lfx = lfy / tan2 - szLabel.Width;
                        } else if( a1 <= 180 ) {
                            lfx = -szLabel.Width;
                            lfy = -szLabel.Height;
                        } else if( a2 <= 180 ) {
                            lfx = 0;
                            lfy = -szLabel.Height;
                        } else {
                            lfy = -( ( szLabel.Width * tan1 + szLabel.Height )
                                    * tan2 ) / ( tan2 - tan1 );
                            lfx = ( lfy + szLabel.Height ) / tan1;
                        }
                        rcLabel.X = (int)lfx + ppx + x;
                        rcLabel.Y = (int)lfy + ppy + y;
                        rcLabel.Size = szLabel;
                        // The inside position is only kept when this helper returns true.
                        // Otherwise the label falls back to the outside placement below.
                        if( RenderHelpers.PushRectOutOfEllipse( ref rcLabel, ref hor, RenderHelpers.DegToRad( labelAngleEllipse ) ) ) {
                            lx = rcLabel.X;
                            ly = rcLabel.Y;
                            setPosition = true;
                        }
                    }								
                    
                    if( !setPosition ) {
                        // The label goes beyond the left or right chart edge, past the line break
                        // and the explosion. Each label sits below the last one on that side,
                        // using acumYLeft or acumYRight. The leader line starts inside the edge at
                        // radius minus the break and bends at radius plus the break.
                        if( lineExt ) {
                            // Draw line to an external point.
                            int pieSize2 = pm.XScrToPrn( m_sDoughnutLineBreak );
                            int pieSize1 = szV * pieSize2 / szH;
                            int signDY = labelAngle > 180 ? 1 : -1;
                            int xStart, xa, yb;

                            alignV = StringAlignment.Center;
                            if( labelAngle > 90 && labelAngle < 270 ) {
                                align = StringAlignment.Far;
                                lx = rcChart.Left - pieSize2 - nExploding;
                                ly = acumYLeft;
                                xStart = rcChart.Left;
                            } else {
                                align = StringAlignment.Near;
                                lx = rcChart.Right + pieSize2 + nExploding;
                                ly = acumYRight;
                                xStart = rcChart.Right;
                            }

                            int ppxa, ppyb;
                            RenderHelpers.GetPolarPointRounded( labelAngle, szH - pieSize2, szV - pieSize1, ppx+x, ppy+y, out ppxa, out ppyb );
                            RenderHelpers.GetPolarPointRounded( labelAngle, szH + pieSize2, szV + pieSize1, ppx+x, ppy+y, out xa, out yb );
                            // When the outer bend point is at or below the next free row on that
                            // side, the label drops to the bend's row and two straight segments
                            // are drawn.
                            if ( yb >= ly ) {
                                ly = yb;
                                pm.m_gx.DrawLine( penL, ppxa, ppyb, xa, yb );
                                pm.m_gx.DrawLine( penL, xa, yb, lx, ly );
                            } else {
                                // pieSize1 and pieSize2 are reused here as the x and y of a point
                                // 2 pixels outside the undisplaced ellipse.
                                RenderHelpers.GetPolarPointRounded( labelAngle, szH + 2, szV + 2 , ppx, ppy, out pieSize1, out pieSize2 );
                                // signDY is 1 in the upper half, so this checks whether the label
                                // row lies further from the centre than that edge point. If it
                                // does, the line follows the ray from the centre until it meets
                                // the label's row, or the label's column when the ray is
                                // horizontal. The meeting point is pulled back to the chart edge
                                // if it would cross it.
                                if ( signDY * ly  < signDY * pieSize2 ) {
                                    int tmpInt;
                                    if( yb != ppy ) {
                                        tmpInt = (( ly - ppy ) * ( xa - ppx )) / (yb - ppy ) + ppx;
                                        pieSize2 = ly;
                                    } else {
                                        pieSize2 = ((lx - ppx) * (yb - ppy)) / (xa - ppx) + ppy;
                                        tmpInt = lx;
                                    }
                                    if ( ( labelAngle > 90 && labelAngle < 270 && tmpInt < xStart ) ||
                                        ( ( labelAngle <= 90 || labelAngle >= 270 ) && tmpInt > xStart ) ) {
                                            tmpInt = xStart;
                                            pieSize2 = (( tmpInt - ppx ) * (yb - ppy)) / (xa - ppx) + ppy;
                                    }
                                    pm.m_gx.DrawLine( penL, ppxa, ppyb, tmpInt, pieSize2 );
                                    pm.m_gx.DrawLine( penL, tmpInt, pieSize2, lx, ly );
                                } else {
                                    pm.m_gx.DrawLine( penL, ppxa, ppyb, pieSize1, pieSize2 );
                                    // If the label is more than a third of its height below the
                                    // edge point, the line runs to the chart edge first and then
                                    // to the label. Otherwise it runs level to the label's x.
                                    if( ly - pieSize2 > szLabel.Height / 3 ) {
                                        pm.m_gx.DrawLine( penL, pieSize1, pieSize2, xStart, pieSize2 );
                                        pm.m_gx.DrawLine( penL, xStart, pieSize2, lx, ly );
                                    } else {
                                        pm.m_gx.DrawLine( penL, pieSize1, pieSize2, lx, pieSize2 );
                                    }
                                }
                            }
                            // The side's next free row moves down by this label's height.
                            if( labelAngle > 90 && labelAngle < 270 ) {
                                acumYLeft = ly + szLabel.Height;
                            } else {
                                acumYRight = ly + szLabel.Height;
                            }
                        } else {
                            // Without lines, the label is anchored at the slice's edge point and
                            // aligned away from the centre. In bottom mode, labels in the lower
                            // half move down by the depth so they clear the 3D side.
                            RenderHelpers.GetPolarPointRounded( labelAngle, szH, szV, ppx+x, ppy+y, out lx, out ly );
                            rcLabel.Size = szLabel;
                            if( labelAngle > 90 && labelAngle < 270) {
                                align = StringAlignment.Far;
                                rcLabel.X = lx - szLabel.Width;
                            } else {
                                align = StringAlignment.Near;
                                rcLabel.X = lx;
                            }
                            if( labelAngle > 180 ) {
                                alignV = StringAlignment.Far;
                                rcLabel.Y = ly - szLabel.Height;
                            } else {
                                alignV = StringAlignment.Near;
                                rcLabel.Y = ly;
                            }
                            if( bBottom && labelAngle < 180 ) {
                                rcLabel.Y += nDepth + 1;
                                ly += nDepth + 1;
                            }
                            // Only the label just placed is checked for overlap. The new label
                            // moves away from it by the overlap plus one pixel, in a direction set
                            // by the 90-degree sector centred on its angle.
                            Rectangle rc = Rectangle.Intersect( rcLast, rcLabel );
                            if( !rc.IsEmpty ) {
                                int offsetY;
                                if( labelAngle >= 45 && labelAngle < 135 ) {
                                    offsetY = Math.Abs( rcLast.Bottom - rcLabel.Top ) + 1;
                                    ly += offsetY;
                                    rcLabel.Y += offsetY;
                                } else if( labelAngle >= 135 && labelAngle < 225 ) {
                                    offsetY = Math.Abs( rcLast.Left - rcLabel.Right ) + 1;
                                    lx -= offsetY;
                                    rcLabel.X -= offsetY;
                                } else if( labelAngle >= 225 && labelAngle < 315 ) {
                                    offsetY = Math.Abs( rcLast.Top - rcLabel.Bottom ) + 1;
                                    ly -= offsetY;
                                    rcLabel.Y -= offsetY;
                                } else {
                                    offsetY = Math.Abs( rcLast.Right - rcLabel.Left ) + 1;
                                    lx += offsetY;
                                    rcLabel.X += offsetY;
                                }
                            }
                            rcLast = rcLabel;
                        }
                    }

                    penL.Dispose();
                    // lx and ly are the anchor, and the horizontal and vertical alignments decide
                    // which corner of the text sits there.
                    DrawText gt = new DrawText( pm.m_attributesThis.m_clrLabel, align, alignV );
                    gt.DrawString( pm.m_gx, pm.m_fontLabels, percLabel , new Point( lx, ly ) );	
                }
                // The running angle moves forward for every drawn slice, whether or not it had a
                // label.
                dAcum += sweepAngle;				
                pm.EndLoop( 0, 0 );
            }
            // The clip set before the loop is put back, and both regions are disposed.
            if( bClipRegion ) {
                pm.m_gx.Clip = rgnOld;
                rgnOld.Dispose();
                rgnClip.Dispose();
            }
            // For example, with 6 points m_nValues drops by 5. m_nCurVal is then restored from
            // m_nLastVal.
            pm.m_nValues -= nPoints - 1;
            pm.m_nCurVal = pm.m_nLastVal;
        }

        
        #region IGalleryTypeHitTest Members

        /// <summary>
        /// This works out the click's radius and elliptical angle around the pie centre, using the
        /// same geometry Paint uses. It walks the slices clockwise from the rotated start to find
        /// the one whose angular range holds the click. Then it checks the radius against that
        /// slice's outer edge, which may be exploded, and its inner limit from the separation or
        /// doughnut hole. On a match, the point index is stored in pm.m_nCurVal.
        /// </summary>
        bool IGalleryTypeHitTest.HitTest( int nGallery, PaintMarkBase pm, int x, int y, ref IUIObject uio ) {
			
            if( pm.m_dTotalSeries == 0 ) {
                return false;
            }

            bool bBottom = pm.IsType( ChartType.BottomMode );
            int nX, nY, ppx, ppy, szH, szV;
            bool fbForceExterior;
            Rectangle rcChart;
            PercLabelInfo percInfo;
            int nExploding, nDepth;

            rcChart = GetPieRect( pm, out percInfo, out ppx, out ppy, out szH, out szV, out rcChart, out fbForceExterior, out nDepth, out nExploding );
            if( szH == 0 || szV == 0 ) {
                return false;
            }
            bool bExternalPercs = pm.m_attributesThis.m_nSeparateSlice != 0 || pm.IsMulti( MultiFlag.Separated ) || m_nExplodingMode != ExplodingMode.None;
            // nY is flipped so that up is positive, which gives counter-clockwise math angles
            // where 90 degrees is the top.
            nX = x - ppx; nY = ppy - y;
            int r = (int)Math.Sqrt( (double) ( nX*nX + nY*nY ) );
            // Dividing by the radii gives the elliptical angle. a keeps the unwrapped degrees for
            // the edge lookups, and angle2 is moved into 0..2π.
            double angle2 = Math.Atan2( (double)nY / (double)szV, (double)nX / (double)szH );
            double a = RenderHelpers.RadToDeg( angle2 );
            if( angle2 < 0 ) {
                angle2 = Math.PI * 2 + angle2;
            }

            double angle1;
            IData data = pm.m_data;
            // The start angle is the top, turned back by AngleY, as in Paint. The rotation is
            // dropped for exploded pies in bottom mode.
            angle1 = 90 - ( ( bExternalPercs && bBottom ) ? 0 : pm.m_px3D.AngleY );
            RenderHelpers.NormalizeAngle( ref angle1 );
            angle1 = RenderHelpers.DegToRad( angle1 );
            int first;
            // When the click angle is above the start angle, slices are used up until the angle
            // goes below zero. Then one slice is given back and a full turn is added, so the walk
            // goes on from that slice with no wrap.
            if ( angle2 > angle1 ) {
                first = 0;
                while ( angle1 >= 0 ) {
                    angle1 -= Math.Abs( data.NoHiddenValue(data.GetDataIndex( pm.m_nCurSer, first )) / pm.m_dTotalSeries * 2 * Math.PI );
                    ++first;
                }
                --first;
                angle1 += Math.Abs( data.NoHiddenValue( data.GetDataIndex( pm.m_nCurSer, first ) ) / pm.m_dTotalSeries * 2 * Math.PI );
                angle1 += Math.PI * 2;
            } else {
                first = 0; 
            }

            for( int pos = first, points = data.Points; pos < points; pos ++ ) {
                        int pieSep;
                        double value = data.NoHiddenValue( data.GetDataIndex( pm.m_nCurSer, pos ) );
                        angle1 -= Math.Abs( value / pm.m_dTotalSeries * 2 * Math.PI );
                        // The first slice whose end angle drops below the click angle holds the
                        // click.
                        if ( angle1 < angle2 ) {
                            int distanceO = 0, distanceI = 0, ppOffX = 0, ppOffY = 0, x1, y1;
                            pm.SelectPoint( pm.m_nCurSer, pos, false );
                            pieSep = GetSliceSeparation( pm.m_attributesThis.m_nSeparateSlice, pos, points );
                            if( pieSep != 0 ) {
                                    ppOffX = ( pieSep ) * szH / 100;
                                    ppOffY = ( pieSep ) * szV / 100;
                            }
                            RenderHelpers.GetPolarPointRounded( a, szH + ppOffX, szV + ppOffY, 0, 0, out x1, out y1 );
                            distanceO = (int)Math.Sqrt( (double) (x1*x1 + y1*y1) );
                            // The inner limit becomes the separation plus the hole radius, which
                            // is szH minus the inset used in Paint.
                            if( nGallery == (int) Gallery.Doughnut ) {
                                ppOffX += szH - szH * m_sDoughnutPercentage / 100;
                                ppOffY += szV - szV * m_sDoughnutPercentage / 100;
                            }
                            if( ppOffX != 0 || ppOffY != 0 ) {
                                RenderHelpers.GetPolarPointRounded( a, ppOffX, ppOffY, 0, 0, out x1, out y1 );
                                distanceI = (int)Math.Sqrt( (double) ( x1 * x1 + y1 * y1 ) );
                            }
            											
                            if( r > distanceO || r < distanceI ) {
                                return false;	// No selection.
                            }

                            pm.m_nCurVal = pos;
                            return true;
                        }
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Storing the display info turns on designer repaints and the Stacked property
        /// recalculation.
        /// </summary>
        void IRequiresDisplayInfo.SetDisplayInfo( IDisplayInfo di ) {
            m_di = di;
        }

        private void DesignerRepaint() {
            if( m_di != null ) {
                m_di.Repaint();
            }
        }

        /// <summary>
        /// The bits in mask are set when on is true and cleared otherwise, and then a designer
        /// repaint is requested.
        /// </summary>
        void SetDefaultValue( PieOptions mask, bool on ) {
            if( on ) {
                m_flags |= mask;
            } else {
                m_flags &= ~mask;
            }
            DesignerRepaint();
        }
    }
}
