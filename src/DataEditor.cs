/*
 * Shows the chart's series data as a grid of numbers inside a bar docked to the chart. The host
 * first sends BarEvent Create with the IBarImpl, and SetDisplayInfo supplies the chart display.
 * Sizing requests and repaints then go through RecalcLayout. That method measures cells, picks row
 * and column labels and swaps rows and columns when the bar is docked vertically. It can also line
 * columns up with the chart's categories, and ends in CalculateVisibleCells, which picks the
 * visible window. PaintClient reads those shared layout fields and draws the row headers, then the
 * column headers, then the data cells, fetching each number through GetValue. The
 * m_invalidateBarSize flag tells the next paint to recompute the layout first.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Collections;
using System.ComponentModel;

using SysaVo.ChartFX.Base;
using SysaVo.ChartFX.Internet.Server.Design;

namespace SysaVo.ChartFX.Internet.Server
{
    #region class DataEditor
    /// <summary>
    /// The DataEditor class shows the chart data in a grid docked to the chart.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [ToolboxItem(false)]
	public sealed class DataEditor : MarshalByRefObject
		, IBarClient, IRequiresDisplayInfo, IPersistable, IDisposable
    {
        #region Public variables
        internal			const	int					InterlaceModeColumns	=2;
        internal			const	int					InterlaceModeRows		=1;
		#endregion
		//
		#region Private variables
		private				const	int					DockedFloatingFlag		=1024;
		//
		internal			ChartDisplayInfo				chartDisplay;
		/// <summary>
		/// True when each grid column sits under one category mark of the plot and takes its width
		/// from the chart. RecalcLayout sets it and IsCompact exposes it.
		/// </summary>
		internal			bool							compactLayout=false;
		//
		private				IBarImpl						m_bar;
        /// <summary>
        /// Row labels and column labels. After RecalcLayout swaps them for a vertical dock,
        /// m_labelsY always labels rows and m_labelsX always labels columns.
        /// </summary>
        private             ILabelList                      m_labelsY, m_labelsX;
		//
        internal            ChartData                       seriesData;

		/// <summary>
		/// When set, the next PaintClient calls RecalcLayout before drawing. It is set by position
		/// changes, BestSize, marker and alignment changes, and after printing.
		/// </summary>
		private				bool							m_invalidateBarSize=false;
		/// <summary>
		/// Set by RecalcLayout when the bar is docked vertically. Series then run along columns and
		/// points along rows; otherwise series are rows and points are columns.
		/// </summary>
		private				bool							m_bTransposed=false;
        /// <summary>
        /// Width needed by the widest column label, including any marker offset and four horizontal
        /// margins. It is the lower bound for m_nCellWidth.
        /// </summary>
        private             int                             m_nLabelWidth;
        /// <summary>
        /// Width of the row-header column on the left. In compact layout it becomes the distance
        /// from the control's left edge to the plot's left edge.
        /// </summary>
        private             int                             m_nHeaderWidth;
        /// <summary>
        /// Pixels reserved for a marker before the column-header text; zero when column headers
        /// carry no marker.
        /// </summary>
        private             int                             m_nOffset2;
        /// <summary>
        /// Pixels reserved for a marker before the row-header text; zero when row headers carry no
        /// marker.
        /// </summary>
        private             int                             m_nOffset1;
        /// <summary>
        /// Width of one data column, possibly stretched by Spread alignment or replaced by the
        /// category spacing in compact layout.
        /// </summary>
        private             int                             m_nCellWidth;
        private             int                             m_nCellHeight;
        /// <summary>
        /// Cell width before Spread stretching. BestSize uses it so the preferred size does not
        /// grow from the previous stretch.
        /// </summary>
        private             int                             m_nBestCellWidth;
        /// <summary>
        /// Grid column and row counts. Rows count series (doubled when X values get their own row)
        /// and columns count points, swapped when transposed.
        /// </summary>
        private             int                             m_nColumnCount;
        private             int                             m_nRowCount;
        /// <summary>
        /// Index of the first row and column in view. CalculateVisibleCells clamps them, and
        /// compact layout takes them from the chart's scroll position.
        /// </summary>
        private             int                             m_nStartRow;
        private             int                             m_nStartColumn;
        /// <summary>
        /// Number of rows and columns drawn. CalculateVisibleCells keeps each at least 1.
        /// </summary>
        private             int                             m_nShownRows;
        private             int                             m_nShownColumns;
        /// <summary>
        /// Leftover pixels added to the data area so the cells fill the client width or height
        /// exactly.
        /// </summary>
        private             int                             m_nHeightRemainder;
        private             int                             m_nWidthRemainder;
        /// <summary>
        /// True when every series gets an extra grid row (or column, when transposed) holding its X
        /// values: even index for X, odd index for Y.
        /// </summary>
        private             bool                            m_bShowXValues;
        private             int                             m_nPointCount;
        /// <summary>
        /// Data-cell area of the last paint: m_rClient minus the header row at the top and the
        /// row-header column at the left.
        /// </summary>
        private			    Rectangle					    m_rShown;
        private             Rectangle                       m_rClient;
        /// <summary>
        /// True when the column labels were built from X values. In that case the separate X-value
        /// rows are turned off.
        /// </summary>
        private             bool                            m_bLabelsGenerated;
        //
        private             Font                            m_font=null;
        /// <summary>
        /// An Empty color means "use the chart's element color": every color getter passes its
        /// field to GetElementColor as an override.
        /// </summary>
        private             Color                           m_colorBackgroundData=Color.Empty;
        private             Color                           m_colorTextData=Color.Empty;
        private             Color                           m_colorBackgroundDataAlternate=Color.Empty;
        private             Color                           m_colorTextDataAlternate=Color.Empty;
        private             Color                           m_colorGridHorz=Color.Empty;
        private             Color                           m_colorGridVert=Color.Empty;
        private             Color                           m_colorBackground=Color.Empty;
        private             bool                            m_bShowMarkers;
        private             bool                            m_bShowHeader;
        /// <summary>
        /// Chooses whether alternate rows, alternate columns or neither use the alternate colors.
        /// </summary>
        private             Interlaced                      m_interlaced=Interlaced.NoInterlace;
        private             ToolAlignment                   m_toolAlignment;
		private				bool							m_bShowHiddenSeries=false;
		/// <summary>
		/// Percentage of the chart's total size that BestSize offers the grid. Zero keeps the full
		/// size.
		/// </summary>
		private				short							m_nMaxSize;
		private				HighlightGridSettings			m_highlightGridSetup;
        private bool m_hideXValues = false;
        /// <summary>
        /// When the X axis has no labels, lets RecalcLayout build column labels from the X values
        /// instead of adding X rows.
        /// </summary>
        private bool m_bXValuesAsHeaders;
        /// <summary>
        /// Selects the chart's raw data (m_ChartData) rather than its visual data (m_VisualData) as
        /// the source of values.
        /// </summary>
        private bool m_bUseRawData = false;
		//
		private				Color							m_backColorHeader=Color.Empty;
		private				Color							m_textColorHeader=Color.Empty;
		//
		#endregion
		//
		#region DataEditor
        /// <summary>
        /// Creates a new instance of the DataEditor class
        /// </summary>
        public DataEditor()
        {
            // These defaults match the defaults passed in IPersistable.Serialize, so an untouched
            // editor writes its values as defaults.
            m_bShowMarkers=true;
            m_bShowHeader=true;
            m_interlaced=Interlaced.NoInterlace;
            // Both stay -1 until CalculateVisibleCells first sets them.
            m_nShownRows=m_nShownColumns=-1;
            m_bXValuesAsHeaders=true;
			m_nMaxSize=25;
            // The highlight settings get this editor as owner.
            m_highlightGridSetup=new HighlightGridSettings(this);
        }

        /// <summary>
        /// Configures the Chart DataEditor Bar object
        /// </summary>
        private void BarMode()
        {
            // Runs once from BarEvent Create, when m_bar becomes valid. The gap of 5 is what
            // GetExternalGap later reports. BarModeAdorn then sets Compact from the current
            // alignment.
            m_bar.Docked=Docked.Bottom;
            m_bar.AutoSize=true;
            m_bar.Flags|=BarFlags.Float;
            m_bar.ToolBorder=ToolBorder.NoBorder;
            m_bar.ExternalGap=5;
            BarModeAdorn();
        }
		//
		#endregion
		//
		#region IDisposable Members
		void IDisposable.Dispose()
		{
			// Releases the editor's own font and drops its links to the chart. m_bar is left to
			// its owner.
			RenderHelpers.DisposeFont(ref m_font,false);
			chartDisplay=null;
			seriesData=null;
		}
		#endregion
		//
		#region  Implements IRequiresDisplayInfo
		void IRequiresDisplayInfo.SetDisplayInfo(IDisplayInfo info)
		{
			// The host must pass a ChartDisplayInfo, or the cast throws. RecalcLayout picks the
			// data source again on every layout, so a later UseRawData change still takes effect.
			chartDisplay=(ChartDisplayInfo)info;
            seriesData=m_bUseRawData ? chartDisplay.OwnerChart.m_ChartData : chartDisplay.OwnerChart.m_VisualData;
		}
		#endregion
		//
		#region IPersistable Members
		void IPersistable.Serialize(bool bWrite,IPersistBase r) 
		{
			// One routine both reads and writes: bWrite gives the direction, and each call names a
			// key, the field and its default. Keys added in later file versions are handled only
			// when r.FileVersion reaches the threshold, so older streams load with defaults.
			m_font=(Font)r.SerializeAsFont("Font",m_font,ObjFlags.None);
            m_toolAlignment=(ToolAlignment)r.Serialize("Alignment",m_toolAlignment,ToolAlignment.Spread);
            m_interlaced=(Interlaced)r.Serialize("Interlaced",m_interlaced,Interlaced.NoInterlace);
            r.Serialize("BackColorData",ref m_colorBackgroundData,Color.Empty);
            r.Serialize("TextColorData",ref m_colorTextData,Color.Empty);
            r.Serialize("BackColorDataAlternate",ref m_colorBackgroundDataAlternate,Color.Empty);
            r.Serialize("TextColorDataAlternate",ref m_colorTextDataAlternate,Color.Empty);
            r.Serialize("VerticalGridColor",ref m_colorGridVert,Color.Empty);
            r.Serialize("HorizontalGridColor",ref m_colorGridHorz,Color.Empty);
            r.Serialize("BackColor",ref m_colorBackground,Color.Empty);
			r.Serialize("ShowMarkers",ref m_bShowMarkers,true);
			r.Serialize("ShowHeader",ref m_bShowHeader,true);
			r.Serialize("ShowHiddenSeries",ref m_bShowHiddenSeries,false);
			r.Serialize("MaxSizePercentage",ref m_nMaxSize,25);
			//
			if(r.FileVersion>=14)
			{
				r.Serialize("BackColorHeader",ref m_backColorHeader,Color.Empty);
				r.Serialize("TextColorHeader",ref m_textColorHeader,Color.Empty);
			}
			//
			if(r.FileVersion>=20)
			{
				r.Serialize("UseRawData",ref m_bUseRawData,false);
				r.Serialize("XValuesAsHeaders",ref m_bXValuesAsHeaders,true);
			}
			//
			if(r.FileVersion>=24)
			{
				// Reading replaces the highlight settings object with the one stored in the
				// stream.
				m_highlightGridSetup=(HighlightGridSettings)r.Serialize("Highlight",m_highlightGridSetup,null,ObjFlags.None);
			}
			//
			if(r.FileVersion >= 29)
			{
				// Only one scroll value is stored. Writing takes ScrollPosition (start column, or
				// start row when transposed). Reading applies it by testing the bar's current
				// Docked directly, the same test RecalcLayout uses to set m_bTransposed.
				int scrollPosition=0;
				
				if(bWrite)
					scrollPosition=this.ScrollPosition;

				r.Serialize("ScrollPosition",ref scrollPosition,0);

				if(!bWrite)
				{
					if((this.Docked&Docked.Vertical)!=0)
						m_nStartRow=scrollPosition;
					else
						m_nStartColumn=scrollPosition;
				}
			}
			//
			BarModeAdorn();
		}
		#endregion
        //
        #region Bar interface
        /// <summary>
        /// Indicates whether the DataEditor should automaitcally determine its size
        /// </summary>
        [NotifyParentProperty(true)]
        [EldevexDescription("DataEditor.AutoSize"),DefaultValue(true)]
        public bool AutoSize
        {
            		// Forwards to the bar, as do Docked, Width, Height and Visible, so these work
            		// only after BarEvent Create has set m_bar.
            		get{return m_bar.AutoSize;}
					set{m_bar.AutoSize=value;}
        }

        /// <summary>
        /// Indicates where the DataEditor should be docked
        /// </summary>
        [EldevexDescription("DataEditor.Docked"),DefaultValue(Docked.Bottom)]
        [NotifyParentProperty(true)]
        public Docked Docked
        {
			get{return m_bar.Docked;}
			set{m_bar.Docked=value;}
        }

        /// <summary>
        /// Indicates the background color of the DataEditor
        /// </summary>
        [NotifyParentProperty(true)]
        [EldevexDescription("DataEditor.BackColor")]
        public Color BackColor 
		{
			// Falls back to the chart's tool-margin color while m_colorBackground is Empty.
			get{return ((IDisplayInfo)chartDisplay).GetElementColor(ElementColor.ToolMargin,m_colorBackground);}
			set{m_colorBackground=value;Invalidate();}
		}

		/// <summary>
		/// Indicates the border object of the DataEditor
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public IAdornment BorderObject
		{
			// Only this getter checks for a missing bar; the setter needs m_bar.
			get{return m_bar==null ? null : m_bar.BorderObject;}
			set{m_bar.BorderObject=value;Invalidate();}
		}

        /// <summary>
        /// Indicates the width of the DataEditor in pixels
        /// </summary>
        [EldevexDescription("DataEditor.Width")]
        [NotifyParentProperty(true)]
        public int Width
        {
            		get{return m_bar.Width;}
					set{m_bar.Width=value;}
        }

        /// <summary>
        /// Indicates the height of the DataEditor in pixels
        /// </summary>
        [EldevexDescription("DataEditor.Height")]
        [NotifyParentProperty(true)]
        public int Height
        {
            		get{return m_bar.Height;}
					set{m_bar.Height=value;}
        }

        /// <summary>
        /// Indicates whether the DataEditor is visible or not
        /// </summary>
        [DefaultValue(false),EldevexDescription("DataEditor.Visible"),Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Visible
        {
            get{return m_bar.Visible;}
            set{m_bar.Visible=value;}
        }

        /// <summary>
        /// Invalidates the contents and size of the DataEditor.
        /// </summary>
        public void Invalidate()
        {
            m_bar.Invalidate();
        }

		/// <summary>
		/// Entry point for notifications from the host bar. Create hands over the bar and
		/// configures it. PositionChange marks the layout stale and, with a nonzero argument,
		/// repaints. FloatSingle marks it stale only when its argument is true. UpdateHighlight
		/// forwards the state to the highlight settings. BestSize computes the preferred size.
		/// GetExternalGap returns the bar's gap, and every other case returns 0.
		/// </summary>
		int IBarClient.BarEvent(BarEvent nCommand,object pParam) 
		{
	        BarBestSize s;
			int				nDesiredWidth,nDesiredHeight;
			Rectangle		rArea;
			bool			bVert,bHorz;
			//
			switch(nCommand)
			{
			case SysaVo.ChartFX.Base.BarEvent.Create:
				m_bar=(IBarImpl)pParam;
				BarMode();
				break;
			//
			case SysaVo.ChartFX.Base.BarEvent.PositionChange:
				m_invalidateBarSize=true;
				if((int)pParam!=0) Invalidate();
				break;
			//
			case SysaVo.ChartFX.Base.BarEvent.FloatSingle:
				if(!(bool)pParam) break;
				m_invalidateBarSize=true;
				break;
			//			
			case SysaVo.ChartFX.Base.BarEvent.UpdateHighlight:
				m_highlightGridSetup.SetHighlight((bool)pParam);
				break;
			//
			case SysaVo.ChartFX.Base.BarEvent.BestSize:
				// BestSize example: rTotal 800x600 with MaxSize 25 gives 200x150. Docked
				// horizontally, the layout area is the full available width by 150; docked
				// vertically it is 200 by the available height; otherwise it is the whole
				// available size.
				s=(BarBestSize)pParam;
                bHorz=((s.nDockPos&Docked.Horizontal)!=0);
                bVert=((s.nDockPos&Docked.Vertical)!=0);
				nDesiredWidth=s.rTotal.Width;
				nDesiredHeight=s.rTotal.Height;
				//
				if(m_nMaxSize!=0)
				{
					nDesiredWidth=((nDesiredWidth*m_nMaxSize)/100);
					nDesiredHeight=((nDesiredHeight*m_nMaxSize)/100);
				}
				//
				if(bHorz)
                    rArea=new Rectangle(0,0,s.sizeAvail.Width,nDesiredHeight);
                else
					if(bVert)
                    rArea=new Rectangle(0,0,nDesiredWidth,s.sizeAvail.Height);
                else
                    rArea=new Rectangle(0,0,s.sizeAvail.Width,s.sizeAvail.Height);
				//
                BarRecalc(s.gx,ref rArea,s.bPrint);
				//
				s.size.Width= m_nHeaderWidth + m_nBestCellWidth * m_nShownColumns;
				s.size.Height= m_bShowHeader ? m_nCellHeight * (m_nShownRows + 1) : m_nCellHeight * m_nShownRows;
				//
				if (BarDrawBottomHorzScrollbar()) s.size.Height += 8;
				if (BarDrawRightVertScrollbar()) s.size.Width += 8;
				//
				m_invalidateBarSize=true;
				break;
			case SysaVo.ChartFX.Base.BarEvent.GetExternalGap:
				return m_bar.ExternalGap;
			}
			return 0;
		}

		IBarImpl IBarClient.Bar
		{
			get{ return m_bar;}
		}

		/// <summary>
		/// Called for a Compact bar (alignment other than Spread). It shrinks rArea to the grid's
		/// natural length along the docking side and places it. If the grid does not fit, rArea is
		/// left unchanged.
		/// </summary>
		void IBarClient.GetCompactDisplay(IGraphicsEx gx,Docked DockPos,ref Rectangle rArea,ref Size sizeAvail,ref Size sizeTotal)
		{
			int nSize,nEnd;
			//
			if ((DockPos & Docked.Horizontal) !=0)
			{
				nSize=m_nHeaderWidth+m_nBestCellWidth*m_nShownColumns;
				if (nSize>rArea.Width) return;
				//
				nEnd=rArea.Right;
				rArea.Width=nSize;
			}
			else
			{
				// Along a vertical side the length counts one header row plus the shown rows.
				nSize=m_nCellHeight*(m_nShownRows+1);
				if (nSize>rArea.Height) return;
				nEnd=rArea.Bottom;
				rArea.Height=nSize;
			}
			//
			switch (m_toolAlignment)
			{
			// Near moves past the space already taken, sizeAvail.
			case ToolAlignment.Near:
				if ((DockPos & Docked.Horizontal) !=0)
					rArea.X+= (sizeAvail.Width);
				else
					rArea.Y+= (sizeAvail.Height);
				break;
			// Center example: X=0, Right=500, size 260 gives X += (500-0-260)/2 = 120.
			case ToolAlignment.Center:
				if ((DockPos & Docked.Horizontal) !=0)
					rArea.X+=(nEnd-rArea.X-nSize)/2;
				else
					rArea.Y+=(nEnd-rArea.Y-nSize)/2;
				break;
			// Far places the grid so it ends sizeTotal before the area's end.
			case ToolAlignment.Far:
				if ((DockPos & Docked.Horizontal) !=0)
					rArea.X=nEnd - nSize-sizeTotal.Width;
				else
					rArea.Y=nEnd-nSize-sizeTotal.Height;
				break;
			}
			//
			if (BarDrawRightVertScrollbar()) rArea.Width+=8;
			if (BarDrawBottomHorzScrollbar()) rArea.Height+=8;
		}

		/// <summary>
		/// Draws the grid in three passes sharing the layout fields: row headers with horizontal
		/// lines, then column headers with vertical lines and the highlight border, then the
		/// values. Cells outside info.rClient are skipped, and a cell past the clip's far edge ends
		/// its loop. Font and text color may be swapped for a highlighted cell and are restored
		/// right after it.
		/// </summary>
		bool IBarClient.PaintClient(PaintBar states,ref PaintInfo info)
		{
			#region private variables
			IGraphicsEx		gx=info.gx;
			bool			bPrint;
			int				nRow,nColumn,nFirstRowIndex,nFirstColumnIndex,nMaxRow,nMaxColumn,nLabelIndex,nMarginX,nMarginY,nWidth,nHeight;
			string			str;
			Brush			gridBrush,alternateBrush;
			Rectangle		rcMain,rcSave,rcLine,rClip,rClient;
			double			val;
			bool			hasLabels,xValueLines,gantt;
			Chart			ch;
			Axis			axis;
			RenderContext	ctx;
			DrawText		drawText,drawTextAlternate;
			int				highlightRow,highlightColumn;
			bool			highlighted=false;
			HighlightStyle	highlightStyle=null;
			Rectangle		rcHighlight=Rectangle.Empty;
			Color			textColor=Color.Empty;
			Font			font=CurrentFont;
			Font			normalFont=font;
			//
			HighlightModes	modes=m_highlightGridSetup.GetHighlight(out highlightRow,out highlightColumn);
			bool			highlight=((modes & HighlightModes.Enabled)!=0);
			if(highlight)
			{
				highlightStyle=new HighlightStyle();
				highlightStyle.font=font;
				m_highlightGridSetup.FillStyle(highlightStyle);
				if(m_bTransposed)
					RenderHelpers.SwapInts(ref highlightRow,ref highlightColumn);
			}
			//
			RenderHelpers.SetSmoothing(gx,chartDisplay.OwnerChart.m_GlobalAttributes.m_nSmoothFlags & (SmoothFlags.Text|SmoothFlags.Lines));
			// Print and print preview force a fresh layout after drawing (see the end of the
			// method).
			bPrint=((states & (PaintBar.Print|PaintBar.PrintPreview))!=0);
			rClient=info.rClient;
			//
			if(m_invalidateBarSize)
				RecalcLayout(gx,ref rClient,bPrint,ref info.rMain);
			//
			m_rClient=m_rShown=rClient;
            //
            if(m_bShowHeader)
                m_rShown.Y+=m_nCellHeight;
            //
            m_rShown.Height=m_nShownRows * m_nCellHeight + m_nHeightRemainder;
            m_rShown.X+=m_nHeaderWidth;
            m_rShown.Width=m_nShownColumns * m_nCellWidth + m_nWidthRemainder;
            //
            if(chartDisplay==null)return false;
            ch=chartDisplay.OwnerChart;
            //
            gantt=ch.HasTypeFlag(ChartTypeEx.Gantt);
            rClip=info.rClient;
			// Text margins of 2 and 1 screen pixels, converted to printer units when printing.
			nMarginY=chartDisplay.XScrToPrn(2);
			nMarginX=chartDisplay.XScrToPrn(1);
            //
            if(gantt)
            {
                gx.DrawLine(Pens.Black,m_rShown.X,rClient.Y,m_rShown.Right,rClient.Y);
            }
            else
            {
                if(m_bShowHeader)
                {
                    SolidBrush	br=new SolidBrush(BackColorHeader);
                    Rectangle r=new Rectangle(m_rShown.X,rClient.Y,m_rShown.Width,m_nCellHeight);
                    gx.FillRectangle(br,r);
                    br.Dispose();
                }
                //
                SolidBrush		brc=new SolidBrush(BackColorData);
                //
                gx.FillRectangle(brc,rClient.X,m_rShown.Y,m_rShown.Width + m_nHeaderWidth,m_rShown.Height);
                brc.Dispose();
            }
            // The last row and column drawn are clamped so a start index near the end never reads
            // past the data.
            nMaxColumn=m_nStartColumn + m_nShownColumns;
            nMaxColumn=Math.Min(nMaxColumn,m_nColumnCount);
            nMaxRow=m_nStartRow + m_nShownRows;
            nMaxRow=Math.Min(nMaxRow,m_nRowCount);
            // Turn the first visible positions into actual indexes, skipping hidden series on the
            // series side.
            nFirstRowIndex=GetIndex(m_nStartRow,true);
            nFirstColumnIndex=GetIndex(m_nStartColumn,false);
            //
            ctx=new RenderContext(chartDisplay.OwnerChart,false,true);
            ctx.m_gx=gx;
            ctx.BeginPaint(false);
            ctx.m_flags|=PaintMarkFlags.Legend;
            ctx.m_modeHighlight&=~HighlightModes.Dim;
            //
            nWidth=m_rShown.Width;
            nHeight=m_rShown.Height;
			#endregion
			//
            #region Row headers
            hasLabels=(m_labelsY!=null && m_labelsY.Count!=0);
            rcMain=m_rShown;
            rcMain.X=rClient.X;
            rcMain.Width=m_rShown.X-rClient.X;
            rcLine=new Rectangle(rClient.X,0,m_rShown.Width + (m_rShown.X-rClient.X),1);
            //
            alternateBrush=null;
            if(m_interlaced==Interlaced.Horizontal)
                alternateBrush=new SolidBrush(gantt ? Color.LightGray : BackColorDataAlternate);
            gridBrush=new SolidBrush(gantt ? Color.Black : HorizontalGridColor);
            //
            DrawTextFlags align=RenderHelpers.IsRightToLeft(chartDisplay.OwnerChart.Culture) ? DrawTextFlags.RIGHT : DrawTextFlags.LEFT;
            drawTextAlternate=drawText=DrawText.FromDT(gantt ? Color.Black : TextColorData,align|DrawTextFlags.VCENTER|DrawTextFlags.SINGLELINE);
            if(m_interlaced==Interlaced.Horizontal)
                drawTextAlternate=DrawText.FromDT(gantt ? Color.Black : TextColorDataAlternate,align|DrawTextFlags.VCENTER|DrawTextFlags.SINGLELINE);
            //
            xValueLines=m_bShowXValues && !m_bTransposed;
            // With X values shown and not transposed, each series takes two rows: X on the even
            // row, Y on the odd row. The label index is therefore half the row index; rows 6 and 7
            // both label series 3.
            nLabelIndex=xValueLines ? nFirstRowIndex/2 : nFirstRowIndex;
            nRow=m_nStartRow;
            while(nRow<nMaxRow)
            {
                // Row bottoms come from a proportional split of the data height, so the remainder
                // pixels spread over the rows instead of piling into the last one.
                rcMain.Height=m_rShown.Y + RenderHelpers.MulDiv(nRow-m_nStartRow+1,nHeight,m_nShownRows) - rcMain.Y;
                //
                if(!m_bShowHiddenSeries && !m_bTransposed && ch.AnySeriesHasOwn(null,MultiFlag.Visibility))
                {
                    while(!ch.GetSeriesAttributes(null,nLabelIndex,MultiFlag.Visibility).Visible)
                        nLabelIndex++;
                }
                //
                if(rcMain.Bottom>=rClip.Y)
                {
                    if(rcMain.Y>rClip.Bottom)break;
                    //
                    rcLine.Y=rcMain.Y;
                    // Odd rows get the alternate background, inset by one pixel inside the grid
                    // lines.
                    if(m_interlaced==Interlaced.Horizontal && nRow%2==1)
                        gx.FillRectangle(alternateBrush,rcLine.X+1,rcLine.Y+1,rcLine.Width-1,m_nCellHeight);
                    //
                    gx.FillRectangle(gridBrush,rcLine);
                    //
                    if(highlight && nLabelIndex==highlightRow && highlightColumn==-1)
                    {
                        highlighted=PrepareSelectedItem(gx,nLabelIndex,-1,rcMain,ref font,ref textColor,highlightStyle);
                        rcHighlight=rcMain;
                    }
                    //
                    if(!xValueLines || (nRow & 1)==0)
                    {
                        if(hasLabels)
                            str=m_labelsY[nLabelIndex];
                        else
                            str=String.Format(ctx.m_cultureInfo,"{0}",nLabelIndex+1);
                        //
                        if(!m_bTransposed)
                            ctx.SetCurrentSeries(nLabelIndex);
                        else
                            ctx.SetCurrentPoint(nLabelIndex);
                        //
                        rcSave=rcMain;
                        // Text sits inside the margins, after the space reserved for the marker.
                        rcMain.Inflate(-nMarginX,-nMarginY);
                        rcMain.X+=m_nOffset1;
                        rcMain.Width-=m_nOffset1;
                        //
                        if(nRow%2==0)
                            drawText.DrawString(gx,font,str,ref rcMain,textColor);
                        else
                            drawTextAlternate.DrawString(gx,font,str,ref rcMain,textColor);
                        //
                        rcMain=rcSave;
                        // The marker is drawn in the reserved space, sized from the cell height.
                        if(m_nOffset1!=0)DrawDataEditorMarks(ctx,nLabelIndex,ref rcMain,m_nCellHeight,nMarginX);
                        //
                        ctx.m_gx.CurrentObject=null;
                    }
                    //
                    if(highlighted)
                    {
                        // Undo the highlight font and color so the next row draws normally.
                        textColor=Color.Empty;
                        font=normalFont;
                        highlighted=false;
                    }
                }
                //
                if(!xValueLines || (nRow & 1)!=0)
                    nLabelIndex++;
                //
                nRow++;
                rcMain.Y=rcMain.Bottom;
            }
            //
            rcLine.Y=m_rShown.Bottom;
            gx.FillRectangle(gridBrush,rcLine);
            // The two text drawers may be the same object, so the alternate one is disposed only
            // when it is distinct.
            if(drawTextAlternate!=drawText)drawTextAlternate.Dispose();
            drawText.Dispose();
            gridBrush.Dispose();
            if(alternateBrush!=null)alternateBrush.Dispose();
            #endregion
            //
            #region Column headers
            hasLabels=(m_labelsX!=null && m_labelsX.Count!=0);
            rcMain=m_rShown;
            rcMain.Y=rClient.Y;
            rcMain.Height=m_rShown.Y-rClient.Y;
            //
            if(m_interlaced==Interlaced.Vertical)
                alternateBrush=new SolidBrush(gantt ? Color.LightGray : BackColorDataAlternate);
            gridBrush=new SolidBrush(gantt ? Color.Black : VerticalGridColor);
            //
            rcLine.X=rClient.X;
            rcLine.Y=m_rShown.Y;
            rcLine.Width=1;
            rcLine.Height=m_rShown.Height+1;
            gx.FillRectangle(gridBrush,rcLine);
            // From here on, each column separator also runs through the header row.
            rcLine.Y=rClient.Y;
            rcLine.Height=m_rShown.Height + (m_rShown.Y-rClient.Y);
            //
            drawText=DrawText.FromDT(gantt ? Color.Black : TextColorHeader,DrawTextFlags.CENTER|DrawTextFlags.VCENTER|DrawTextFlags.SINGLELINE);
            // Transposed with X values, columns come in X/Y pairs per series, mirroring the row
            // logic above.
            xValueLines=m_bShowXValues && m_bTransposed;
            nLabelIndex=xValueLines ? nFirstColumnIndex/2 : nFirstColumnIndex;
            nColumn=m_nStartColumn;
            while(nColumn<nMaxColumn)
            {
                rcMain.Width=m_rShown.X + RenderHelpers.MulDiv(nColumn-m_nStartColumn+1,nWidth,m_nShownColumns) - rcMain.X;
                //
                if(!m_bShowHiddenSeries && m_bTransposed && ch.AnySeriesHasOwn(null,MultiFlag.Visibility))
                {
                    while(!ch.GetSeriesAttributes(null,nLabelIndex,MultiFlag.Visibility).Visible)
                        nLabelIndex++;
                }
                //
                if(rcMain.Right>=rClip.X)
                {
                    if(rcMain.X>rClip.Right)break;
                    //
                    rcLine.X=rcMain.X;
                    // Odd columns get the alternate background inside the data area only.
                    if(m_interlaced==Interlaced.Vertical && nColumn%2==1)
                        gx.FillRectangle(alternateBrush,rcLine.X+1,m_rShown.Y+1,m_nCellWidth,m_rShown.Height-1);
                    //
                    gx.FillRectangle(gridBrush,rcLine);
                    //
                    if(highlight && nLabelIndex==highlightColumn && highlightRow==-1)
                    {
                        highlighted=PrepareSelectedItem(gx,-1,nLabelIndex,rcMain,ref font,ref textColor,highlightStyle);
                        rcHighlight=rcMain;
                    }
                    //
                    if(m_bShowHeader)
                    {
                        if(!xValueLines || (nColumn & 1)==0)
                        {
                            if(hasLabels)
                                str=m_labelsX[nLabelIndex];
                            else
                                str=String.Format(ctx.m_cultureInfo,"{0}",nLabelIndex+1);
                            //
                            if(m_bTransposed)
                                ctx.SetCurrentSeries(nLabelIndex);
                            else
                                ctx.SetCurrentPoint(nLabelIndex);
                            //
                            rcSave=rcMain;
                            rcMain.Inflate(-nMarginX,-nMarginY);
                            // Column text starts after the column-marker offset.
                            rcMain.X+=m_nOffset2-1;
                            rcMain.Width-=m_nOffset2;
                            //
                            drawText.DrawString(gx,font,str,ref rcMain,textColor);
                            //
                            rcMain=rcSave;
                            if(m_nOffset2!=0)DrawDataEditorMarks(ctx,nLabelIndex,ref rcMain,m_nCellHeight,nMarginX);
                            //
                            ctx.m_gx.CurrentObject=null;
                        }
                    }
                    //
                    if(highlighted)
                    {
                        textColor=Color.Empty;
                        font=normalFont;
                        highlighted=false;
                    }
                }
                //
                if(!xValueLines || (nColumn & 1)!=0)
                    nLabelIndex++;
                //
                nColumn++;
                rcMain.X=rcMain.Right;
            }
            //
            if(m_nStartColumn+m_nShownColumns>m_nColumnCount)
            {
                rcLine.X=rcMain.X;
                gx.FillRectangle(gridBrush,rcLine);
            }
            //
            rcLine.X=m_rShown.Right;
            rcLine.Height+=1;
            gx.FillRectangle(gridBrush,rcLine);
            drawText.Dispose();
            gridBrush.Dispose();
            if(alternateBrush!=null)alternateBrush.Dispose();
            //
            if(highlight)
                gx.DrawRectangle(highlightStyle.border,rcHighlight);
            //
            ctx.m_px3D.EndPaint(gx);
            ctx.EndPaint();
            ctx.Restore();
            #endregion
            //
            #region Data
            rcMain.X=m_rShown.X;
            // Numbers are right-aligned. An alternate text color is set up for either interlace
            // direction.
            drawTextAlternate=drawText=DrawText.FromDT(gantt ? Color.Black : TextColorData,DrawTextFlags.RIGHT|DrawTextFlags.VCENTER|DrawTextFlags.SINGLELINE);
            if(m_interlaced!=Interlaced.NoInterlace)
                drawTextAlternate=DrawText.FromDT(gantt ? Color.Black : TextColorDataAlternate,DrawTextFlags.RIGHT|DrawTextFlags.VCENTER|DrawTextFlags.SINGLELINE);
            //
            int nValueColumn=nFirstColumnIndex;
            // Puts the highlight back into series/point terms, since GetValue reports series and
            // point and they are compared directly.
            if(m_bTransposed)
                RenderHelpers.SwapInts(ref highlightRow,ref highlightColumn);
            //
            nColumn=m_nStartColumn;
            while(nColumn<nMaxColumn)
            {
                rcMain.Width=m_rShown.X + RenderHelpers.MulDiv(nColumn-m_nStartColumn+1,nWidth,m_nShownColumns) - rcMain.X;
                if(rcMain.Right>=rClip.X)
                {
                    if(rcMain.X>rClip.Right)break;
                    //
                    if(!m_bShowHiddenSeries && m_bTransposed && ch.AnySeriesHasOwn(null,MultiFlag.Visibility))
                    {
                        int nStep=m_bShowXValues ? 2 : 1;
                        while(!ch.GetSeriesAttributes(null,nValueColumn/nStep,MultiFlag.Visibility).Visible)
                            nValueColumn+=nStep;
                    }
                    //
                    rcMain.Y=m_rShown.Y;
                    rcMain.Inflate(-nMarginX,0);
                    //
                    int nValueRow=nFirstRowIndex;
                    nRow=m_nStartRow;
                    while(nRow<nMaxRow)
                    {
                        // The extra pixel puts each cell's bottom one pixel past its row boundary.
                        // The next row starts at that bottom, so later rows are shifted down by
                        // one pixel as well.
                        rcMain.Height=m_rShown.Y + RenderHelpers.MulDiv(nRow-m_nStartRow+1,nHeight,m_nShownRows) - rcMain.Y + 1;
                        if(rcMain.Bottom>=rClip.Y)
                        {
                            if(rcMain.Y>rClip.Bottom)break;
                            //
                            if(!m_bShowHiddenSeries && !m_bTransposed && ch.AnySeriesHasOwn(null,MultiFlag.Visibility))
                            {
                                // When not transposed, rows are series. The same skip as for
                                // columns is done on the row index, in steps of two when X rows
                                // are present.
                                int nStep=m_bShowXValues ? 2 : 1;
                                while(!ch.GetSeriesAttributes(null,nValueRow/nStep,MultiFlag.Visibility).Visible)
                                    nValueRow+=nStep;
                            }
                            //
                            int nSeries,nPoint;
                            // The indexes are already actual indexes, so no visible-to-actual
                            // conversion is asked for.
                            val=GetValue(nValueRow,nValueColumn,out axis,out nSeries,out nPoint,false);
                            //
                            if(highlight)
                            {
                                // A data cell is highlighted when its series and point match, with
                                // -1 acting as "any".
                                if(nSeries==highlightRow || highlightRow==-1)
                                {
                                    if(nPoint==highlightColumn || highlightColumn==-1)
                                        highlighted=PrepareSelectedItem(gx,nSeries,nPoint,rcMain,ref font,ref textColor,highlightStyle);
                                }
                            }
                            //
                            if(!ChartData.IsHiddenValue(val))
                            {
                                rcMain.Inflate(0,-nMarginY);
                                str=axis.GetValueFormat(true).FormatNumber(val/axis.scaleUnit);
                                //
                                if((m_interlaced==Interlaced.Horizontal && nRow%2==0) || (m_interlaced==Interlaced.Vertical && nColumn%2==0))
                                    drawText.DrawString(gx,font,str,ref rcMain,textColor);
                                else
                                    drawTextAlternate.DrawString(gx,font,str,ref rcMain,textColor);
                                rcMain.Inflate(0,nMarginY);
                            }
                            //
                            if(highlighted)
                            {
                                textColor=Color.Empty;
                                font=normalFont;
                                highlighted=false;
                            }
                        }
                        //
                        nRow++;
                        nValueRow++;
                        rcMain.Y=rcMain.Bottom;
                    }
                    //
                    rcMain.Inflate(nMarginX,0);
                }
                //
                nColumn++;
                nValueColumn++;
                rcMain.X=rcMain.Right;
            }
            //
            drawText.Dispose();
            drawTextAlternate.Dispose();
            //
            if(highlight)
                highlightStyle.Release();
            //
            if(bPrint)
                m_invalidateBarSize=true;
            #endregion
            return true;
		}

		bool IBarClient.ShowToolTips()
		{
			return false;
		}

		bool IBarClient.GetToolTipText(Point pt,ref string text)
		{
			return false;
		}

		/// <summary>
		/// Every point inside the bar reports a DataEditor hit with this editor as the object.
		/// </summary>
		object IBarClient.HitTest(bool bClick,int x,int y,ref object obj,ref HitType hit)
		{
			hit=HitType.DataEditor;
			return this;
		}
		#endregion
		//
		#region Layout
		private int GetIndex(int nIndex,bool bRows)
		{
			// Rows hold series unless transposed, so equal values mean the index is on the point
			// side.
			if(bRows==m_bTransposed)
				return nIndex;
			//
			if(m_bShowHiddenSeries || !chartDisplay.OwnerChart.AnySeriesHasOwn(null,MultiFlag.Visibility))
				return nIndex;
			//
			int nCount=0;
			int nSeries=-1;
			int nStep=m_bShowXValues ? 2 : 1;
			while(nCount<=nIndex)
			{
				nSeries++;
				if(chartDisplay.OwnerChart.GetSeriesAttributes(null,nSeries,MultiFlag.Visibility).Visible)
					nCount+=nStep;
			}
			return nSeries*nStep + nIndex%nStep;
		}

		private bool BarDrawBottomHorzScrollbar()
		{
			return false;
		}

		private bool BarDrawRightVertScrollbar()
		{
			return false;
		}

		/// <summary>
		/// Switches the caller's font and text color to the highlight style, then fills and
		/// outlines the cell. A data cell (both indexes set) grows by a pixel on the left and right
		/// and moves up one. rc is a copy, so the caller's rectangle is unchanged. The return value
		/// tells the caller to restore font and color afterwards.
		/// </summary>
		private bool PrepareSelectedItem(IGraphicsEx gx,int nRow,int nColumn,Rectangle rc,ref Font font,ref Color textColor,HighlightStyle style)
		{
			font=style.font;
			textColor=style.textColor;
			//
			if(nColumn!=-1 && nRow!=-1)
			{
				rc.Width+=2;
				rc.X-=1;
				rc.Y-=1;
			}
			//
			gx.FillRectangle(style.fill,rc);
			gx.DrawRectangle(style.border,rc);
			return true;
		}

		private void DrawDataEditorMarks(RenderContext ctx,int nIndex,ref Rectangle rc,int nSize,int nMargin)
		{
			// Uses the same rule as RecalcLayout's marker offsets: point markers for point legends
			// or multi-color charts, series markers otherwise.
			if((chartDisplay.m_dwTypeProp & TypeProp.PointLegend)!=0 || chartDisplay.OwnerChart.m_GlobalAttributes.IsType(ChartType.MultipleColors))
			{
				ctx.m_nCurVal=nIndex;
				ctx.SelectPoint(0,nIndex,false);
			}
			else
			{
				ctx.m_nCurSer=nIndex;
				ctx.SelectSeries(nIndex);
			}
			//
			ctx.m_attributesThis.m_nMarkerSize=(short)(nSize/3);
			ctx.SelectObjects(true);
			ctx.DrawMarkerAsLegend(rc.Left+nMargin+nSize/2,(rc.Top+rc.Bottom)/2,nSize/3,0,true);
		}

		/// <summary>
		/// Overload for callers that need only the value and its axis.
		/// </summary>
		private double GetValue(int nRow,int nColumn,out Axis axis,bool bVisibleIndexes)
		{
			int nSeries,nPoint;
			return GetValue(nRow,nColumn,out axis,out nSeries,out nPoint,bVisibleIndexes);
		}

		/// <summary>
		/// Maps a grid cell to series and point, swapping them when transposed. With X values the
		/// series-side index is halved and its parity picks the array: row 5, column 3 gives series
		/// 2, point 3, odd so a Y value. Row 4 gives the X value of series 2, taken from xArray
		/// with the primary X axis.
		/// </summary>
		private double GetValue(int nRow,int nColumn,out Axis axis,out int nSeries,out int nPoint,bool bVisibleIndexes)
		{
			if(bVisibleIndexes)
			{
				nRow=GetIndex(nRow,true);
				nColumn=GetIndex(nColumn,false);
			}
			//
			nSeries=nRow;
			nPoint=nColumn;
			if(m_bTransposed)
				RenderHelpers.SwapInts(ref nSeries,ref nPoint);
			//
			bool bXValue;
			if(m_bShowXValues)
			{
				bXValue=((nSeries & 1)==0);
				nSeries=nSeries/2;
			}
			else
				bXValue=false;
			//
			if(m_bShowXValues)
			{
				if(bXValue)
				{
					axis=chartDisplay.OwnerChart.PrimaryXAxis;
					return ((IDataArray)seriesData.xArray)[nSeries,nPoint];
				}
			}
			//
			axis=chartDisplay.OwnerChart.m_Axes[chartDisplay.OwnerChart.GetSeriesAttributes(null,nSeries,MultiFlag.YAxis).YAxis];
			return ((IDataArray)seriesData.valueArray)[nSeries,nPoint];
		}

		/// <summary>
		/// Layout without a main rectangle, so the chart updates its ordinary layout.
		/// </summary>
		private void BarRecalc(IGraphicsEx gx,ref Rectangle rArea,bool bPrint)
		{
			Rectangle rMain=Rectangle.Empty;
			RecalcLayout(gx,ref rArea,bPrint,ref rMain);
		}

		/// <summary>
		/// Rebuilds every layout field from the current chart, font and dock. It refreshes the
		/// chart layout, measures value and label text, chooses label sources, applies
		/// transposition, decides on compact layout, and ends by computing the visible window in
		/// CalculateVisibleCells.
		/// </summary>
		private void RecalcLayout(IGraphicsEx gx,ref Rectangle rArea,bool bPrint,ref Rectangle rMain)
		{
			if(chartDisplay==null)
				return;
			//
			seriesData=m_bUseRawData ? chartDisplay.OwnerChart.m_ChartData : chartDisplay.OwnerChart.m_VisualData;
			//
			int				nFontHeight;
			Size			size;
			string			str;
			int				nMarginY,nMarginX,nSeries,nPoints;
			Chart			ch;
			Font			font;
			bool			customLabel,disposeGraphics;
			Docked			docked=m_bar.Docked;
			//
			m_invalidateBarSize=false;
			ch=chartDisplay.OwnerChart;
			CultureInfo		culture=ch.WF;
			font=CurrentFont;
			//
			if(bPrint && !rMain.IsEmpty)
				ch.UpdateLayout(gx,bPrint,ref rMain);
			else
				ch.UpdateLayout(gx,bPrint);
			//
			if(gx==null)
			{
				gx=new GraphicsEx(m_bar.CreateGraphics());
				disposeGraphics=true;
			}
			else
				disposeGraphics=false;
			//
			nSeries=m_bShowHiddenSeries ? seriesData.seriesCount : chartDisplay.m_nVisibleSeries;
			nPoints=seriesData.pointCount;
			m_nPointCount=nPoints;
			m_bShowXValues=seriesData.XValues.HasData && !m_hideXValues;
			m_bTransposed=((docked & Docked.Vertical)!=0);
			nMarginY=chartDisplay.XScrToPrn(2);
			nMarginX=chartDisplay.XScrToPrn(1);
			nFontHeight=(int)gx.GetFontHeight(font);
			size=new Size(0,0);
			//
			Size extent;
			// The cell must fit the widest formatted value of any axis in use. Non-value axes
			// count only when X values are shown.
			foreach(Axis axis in ch.m_Axes)
			{
				if(axis!=null && axis.inUse>0)
				{
					if(axis.isValueAxis || m_bShowXValues)
					{
						extent=axis.MeasureValueSize(gx,font,true);
						if(extent.Width>size.Width)
							size.Width=extent.Width;
						if(extent.Height>size.Height)
							size.Height=extent.Height;
					}
				}
			}
			//
			m_nCellWidth=size.Width+nMarginX*2+1;
			m_nCellHeight=nFontHeight+nMarginY*2+1;
			//
			if(m_bShowMarkers)
			{
				// Markers go beside point headers for point legends or multi-color charts,
				// otherwise beside series headers. The reserved width is one cell height plus a
				// margin, room for a square marker.
				bool pointMarkers=((chartDisplay.m_dwTypeProp & TypeProp.PointLegend)!=0) || ch.m_GlobalAttributes.IsType(ChartType.MultipleColors);
				m_nOffset1=!pointMarkers ? m_nCellHeight+nMarginX : 0;
				m_nOffset2=pointMarkers ? m_nCellHeight+nMarginX : 0;
			}
			else
			{
				m_nOffset2=m_nOffset1=0;
			}
			//
			m_labelsY=(ch.ExistingSeriesKey!=null && ch.ExistingSeriesKey.Count!=0) ? ch.ExistingSeriesKey : ch.ExistingSeriesLegend;
			m_labelsX=(ch.PrimaryXAxis.keyLabels!=null && ch.PrimaryXAxis.keyLabels.Count!=0) ? ch.PrimaryXAxis.keyLabels : ch.PrimaryXAxis.labels;
			m_bLabelsGenerated=false;
			//
			if(m_labelsY==null)
				m_labelsY=LabelList.CreateEmpty();
			//
			if(m_labelsX==null)
			{
				// Without X-axis labels, X values can serve as column headers. Their separate rows
				// are then dropped below.
				if(m_bXValuesAsHeaders && m_bShowXValues)
				{
					m_labelsX=new SeriesLabelList(ch.PrimaryXAxis,seriesData);
					m_bLabelsGenerated=true;
				}
				else
					m_labelsX=LabelList.CreateEmpty();
			}
			//
			m_bShowXValues=m_bShowXValues && !m_bLabelsGenerated;
			m_nRowCount=nSeries;
			if(m_bShowXValues)
				m_nRowCount*=2;
			//
			m_nColumnCount=nPoints;
			//
			if(m_bTransposed)
			{
				RenderHelpers.SwapInts(ref m_nOffset2,ref m_nOffset1);
				RenderHelpers.SwapInts(ref m_nColumnCount,ref m_nRowCount);
				ILabelList labels=m_labelsY;
				m_labelsY=m_labelsX;
				m_labelsX=labels;
			}
			//
			if(m_labelsX.Count!=0)
				size=m_labelsX.GetTextExtent(gx,font,false,out customLabel);
			else
			{
				int nCount=m_bTransposed ? m_nRowCount : m_nColumnCount;
				str=String.Format(culture,"{0} ",nCount);
				size=gx.MeasureString(str,font).ToSize();
			}
			//
			m_nLabelWidth=size.Width;
			//
			if(m_labelsY.Count!=0)
				size=m_labelsY.GetTextExtent(gx,font,false,out customLabel);
			else
			{
				int nCount=m_bTransposed ? m_nRowCount : m_nColumnCount;
				str=String.Format(culture,"{0} ",nCount);
				size=gx.MeasureString(str,font).ToSize();
			}
			//
			m_nHeaderWidth=size.Width;
			// Header widths include the marker space and four horizontal margins, and data cells
			// are never narrower than the column labels.
			m_nLabelWidth+=m_nOffset2+nMarginX*4;
			m_nHeaderWidth+=m_nOffset1+nMarginX*4;
			m_nCellWidth=Math.Max(m_nLabelWidth,m_nCellWidth);
			m_nBestCellWidth=m_nCellWidth;
			m_nHeightRemainder=m_nWidthRemainder=0;
			//
			if(seriesData!=chartDisplay.OwnerChart.m_ChartData && m_bUseRawData)
				compactLayout=false;
			else if(m_toolAlignment==ToolAlignment.Spread && (chartDisplay.m_dwTypeProp & TypeProp.Categorical)!=0 && !chartDisplay.m_bUseXData)
			{
				compactLayout=((int)docked & DockedFloatingFlag)==0 && !m_bTransposed &&
					!chartDisplay.m_bHorizontal && !(m_nHeaderWidth>(chartDisplay.m_rcChart.left - chartDisplay.m_rcControl.left));
			}
			else
				compactLayout=false;
			//
			if(compactLayout)
			{
				// Columns line up with categories only if the category spacing can hold a cell.
				// The header then spans exactly to the plot's left edge, and the chart's remainder
				// becomes the width remainder.
				if(chartDisplay.m_xyDist<m_nCellWidth)
					compactLayout=false;
				else
				{
					m_nWidthRemainder=chartDisplay.m_nRemainder;
					m_nHeaderWidth=chartDisplay.m_rcChart.left - chartDisplay.m_rcControl.left + 1;
					m_nCellWidth=chartDisplay.m_xyDist;
				}
			}
			//
			if(disposeGraphics)
				gx.Dispose();
			//
			CalculateVisibleCells(ref rArea);
		}

		/// <summary>
		/// Finds how many rows and columns fit in rArea and clamps the start indexes so the view
		/// never runs past the end. Example: 10 columns of 40 plus a header of 60 need 460; in 300
		/// pixels (460-300)/40=4, so 4 columns are hidden, 6 shown, and the start column is at most
		/// 4.
		/// </summary>
		private void CalculateVisibleCells(ref Rectangle rArea)
		{
			double	dColumns,dRows;
			int		nWidth,nHeight,nRows;
			bool	bRecalc=false;
			//
			nWidth=rArea.Width;
			nHeight=rArea.Height;
			do
			{
				// The header row takes vertical space but is not a data row.
				nRows=m_bShowHeader ? m_nRowCount+1 : m_nRowCount;
				dColumns=((double)(m_nColumnCount*m_nCellWidth+m_nHeaderWidth)-nWidth)/m_nCellWidth;
				dRows=((double)(nRows*m_nCellHeight)-nHeight)/m_nCellHeight;
				dColumns=Math.Max(dColumns,0d);
				dRows=Math.Max(dRows,0d);
				//
				int nHiddenColumns=(int)Math.Ceiling(dColumns);
				m_nStartColumn=Math.Min(nHiddenColumns,m_nStartColumn);
				m_nShownColumns=m_nColumnCount-nHiddenColumns;
				//
				int nHiddenRows=(int)Math.Ceiling(dRows);
				m_nStartRow=Math.Min(nHiddenRows,m_nStartRow);
				m_nShownRows=m_nRowCount-nHiddenRows;
				//
				if(compactLayout)
				{
					if(m_bTransposed)
					{
						m_nShownRows=chartDisplay.m_nNumMark;
						m_nStartRow=chartDisplay.m_nScrollPos;
						break;
					}
					m_nShownColumns=chartDisplay.m_nNumMark;
					m_nStartColumn=chartDisplay.m_nScrollPos;
					break;
				}
				//
				if(bRecalc)
					break;
				//
				bRecalc=true;
				if(BarDrawBottomHorzScrollbar())
				{
					nHeight-=8;
					bRecalc=true;
				}
				if(BarDrawRightVertScrollbar())
				{
					nWidth-=8;
					bRecalc=true;
				}
			} while(bRecalc);
			//
			m_nShownRows=Math.Max(1,m_nShownRows);
			m_nShownColumns=Math.Max(1,m_nShownColumns);
			//
			if(!compactLayout && m_toolAlignment==ToolAlignment.Spread)
			{
				// Spread stretches cells to fill the width and keeps the leftover. Continuing the
				// example, (300-60-1)/6=39, so the cell stays 40, and the remainder is 239%6=5.
				m_nCellWidth=Math.Max(m_nCellWidth,(nWidth-m_nHeaderWidth-1)/m_nShownColumns);
				m_nWidthRemainder=(nWidth-m_nHeaderWidth-1)%m_nShownColumns;
			}
		}

		private Font CurrentFont
		{
			// Order: the editor's own font, else the chart's font, else a default font.
			get
			{
				if(m_font!=null)
					return m_font;
				if(chartDisplay!=null)
					return chartDisplay.OwnerChart.XA;
				return RenderHelpers.CreateDefaultFont();
			}
		}

		internal bool IsCompact
		{
			get{return compactLayout;}
		}

		/// <summary>
		/// Non-Spread alignments make the bar compact, so the host positions it through
		/// GetCompactDisplay.
		/// </summary>
		private void BarModeAdorn()
		{
			m_bar.Compact=(m_toolAlignment!=ToolAlignment.Spread);
		}
		#endregion
		//
		#region Properties
		/// <summary>
		/// Indicates the font used by the DataEditor
		/// </summary>
		[Browsable(false)]
		public Font Font
		{
			get{return CurrentFont;}
			set
			{
				// The previous own font is released before the new one is stored, then the bar
				// frame is laid out again.
				RenderHelpers.DisposeFont(ref m_font,false);
				m_font=value;
				m_bar.RecalcFrameLayout(true);
			}
		}

		/// <summary>
		/// Indicates the background color of the data cells
		/// </summary>
		[NotifyParentProperty(true)]
		[EldevexDescription("DataEditor.BackColorData")]
		public Color BackColorData
		{
			// All color getters dereference chartDisplay, so they need display info first. Setting
			// one only repaints, because colors do not change the layout.
			get{return chartDisplay.GetElementColor(ElementColor.DataBack,m_colorBackgroundData);}
			set{m_colorBackgroundData=value;Invalidate();}
		}

		/// <summary>
		/// Indicates the text color of the data cells
		/// </summary>
		[NotifyParentProperty(true)]
		[EldevexDescription("DataEditor.TextColorData")]
		public Color TextColorData
		{
			get{return chartDisplay.GetElementColor(ElementColor.DataText,m_colorTextData);}
			set{m_colorTextData=value;Invalidate();}
		}

		/// <summary>
		/// Indicates the background color of the alternate data cells
		/// </summary>
		[NotifyParentProperty(true)]
		[EldevexDescription("DataEditor.BackColorDataAlternate")]
		public Color BackColorDataAlternate
		{
			get{return chartDisplay.GetElementColor(ElementColor.DataBackAlternate,m_colorBackgroundDataAlternate);}
			set{m_colorBackgroundDataAlternate=value;Invalidate();}
		}

		/// <summary>
		/// Indicates the text color of the alternate data cells
		/// </summary>
		[NotifyParentProperty(true)]
		[EldevexDescription("DataEditor.TextColorDataAlternate")]
		public Color TextColorDataAlternate
		{
			get{return chartDisplay.GetElementColor(ElementColor.DataTextAlternate,m_colorTextDataAlternate);}
			set{m_colorTextDataAlternate=value;Invalidate();}
		}

		/// <summary>
		/// Indicates the background color of the header
		/// </summary>
		[EldevexDescription("DataEditor.BackColorHeader")]
		[NotifyParentProperty(true)]
		public Color BackColorHeader
		{
			get{return chartDisplay.GetElementColor(ElementColor.HeaderBack,m_backColorHeader);}
			set{m_backColorHeader=value;Invalidate();}
		}

		/// <summary>
		/// Indicates the text color of the header
		/// </summary>
		[NotifyParentProperty(true)]
		[EldevexDescription("DataEditor.TextColorHeader")]
		public Color TextColorHeader
		{
			get{return chartDisplay.GetElementColor(ElementColor.HeaderText,m_textColorHeader);}
			set{m_textColorHeader=value;Invalidate();}
		}

		/// <summary>
		/// Indicates the color of the vertical grid lines
		/// </summary>
		[NotifyParentProperty(true)]
		[EldevexDescription("DataEditor.VerticalGridColor")]
		public Color VerticalGridColor
		{
			get{return chartDisplay.GetElementColor(ElementColor.DataGrid,m_colorGridVert);}
			set{m_colorGridVert=value;Invalidate();}
		}

		/// <summary>
		/// Indicates the color of the horizontal grid lines
		/// </summary>
		[NotifyParentProperty(true)]
		[EldevexDescription("DataEditor.HorizontalGridColor")]
		public Color HorizontalGridColor
		{
			// Horizontal and vertical grid colors fall back to the same chart element, DataGrid.
			get{return chartDisplay.GetElementColor(ElementColor.DataGrid,m_colorGridHorz);}
			set{m_colorGridHorz=value;Invalidate();}
		}

		/// <summary>
		/// Indicates the alignment of the DataEditor in its docked position
		/// </summary>
		[EldevexDescription("DataEditor.Alignment")]
		[DefaultValue(ToolAlignment.Spread)]
		[NotifyParentProperty(true)]
		public ToolAlignment Alignment
		{
			get{return m_toolAlignment;}
			set
			{
				// Alignment changes both the bar's Compact mode and the layout, so both are
				// refreshed.
				m_toolAlignment=value;
				BarModeAdorn();
				m_invalidateBarSize=true;
				Invalidate();
			}
		}

		/// <summary>
		/// Indicates the border style of the DataEditor
		/// </summary>
		[NotifyParentProperty(true)]
		[EldevexDescription("DataEditor.ToolBorder")]
		[DefaultValue(ToolBorder.NoBorder)]
		public ToolBorder ToolBorder
		{
			get{return m_bar.ToolBorder;}
			set
			{
				m_bar.ToolBorder=value;
				m_bar.RecalcFrameLayout(true);
			}
		}

		/// <summary>
		/// Indicates how rows or columns alternate their colors
		/// </summary>
		[NotifyParentProperty(true)]
		[DefaultValue(Interlaced.NoInterlace)]
		[EldevexDescription("DataEditor.Interlaced")]
		public Interlaced Interlaced
		{
			get{return m_interlaced;}
			set{m_interlaced=value;Invalidate();}
		}

		/// <summary>
		/// Indicates whether markers are drawn beside the headers
		/// </summary>
		[DefaultValue(true)]
		[NotifyParentProperty(true)]
		[EldevexDescription("DataEditor.ShowMarkers")]
		public bool ShowMarkers
		{
			get{return m_bShowMarkers;}
			set
			{
				// Markers change the header offsets, so the layout is flagged for recalculation.
				m_bShowMarkers=value;
				m_invalidateBarSize=true;
				Invalidate();
			}
		}

		/// <summary>
		/// Indicates whether the header is shown
		/// </summary>
		[NotifyParentProperty(true)]
		[DefaultValue(true)]
		[EldevexDescription("DataEditor.ShowHeader")]
		public bool ShowHeader
		{
			get{return m_bShowHeader;}
			set
			{
				m_bShowHeader=value;
				m_bar.RecalcFrameLayout(true);
			}
		}

		/// <summary>
		/// Indicates whether hidden series are shown
		/// </summary>
		[DefaultValue(false)]
		[NotifyParentProperty(true)]
		[EldevexDescription("DataEditor.ShowHiddenSeries")]
		public bool ShowHiddenSeries
		{
			get{return m_bShowHiddenSeries;}
			set
			{
				m_bShowHiddenSeries=value;
				m_bar.RecalcFrameLayout(true);
			}
		}

		/// <summary>
		/// Indicates the first visible column or row
		/// </summary>
		[EldevexDescription("DataEditor.ScrollPosition")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int ScrollPosition
		{
			get
			{
				// The scroll axis runs along points: columns normally, rows when transposed. A
				// value set here is clamped when the layout next runs.
				if(!m_bTransposed)
					return m_nStartColumn;
				return m_nStartRow;
			}
			set
			{
				if(m_bTransposed)
					m_nStartRow=value;
				else
					m_nStartColumn=value;
				Invalidate();
			}
		}

		/// <summary>
		/// Indicates how many columns or rows are not visible
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EldevexDescription("DataEditor.ScrollSize")]
		public int ScrollSize
		{
			get
			{
				// Number of points out of view along the scroll axis.
				if(!m_bTransposed)
					return m_nColumnCount-m_nShownColumns;
				return m_nRowCount-m_nShownRows;
			}
		}

		/// <summary>
		/// Indicates the maximum size of the DataEditor as a percentage of the chart
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EldevexDescription("DataEditor.MaxSizePercentage")]
		[Browsable(false)]
		public short MaxSizePercentage
		{
			get{return m_nMaxSize;}
			set{m_nMaxSize=value;Invalidate();}
		}

		/// <summary>
		/// Indicates whether the X values are hidden
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EldevexDescription("DataEditor.HideXValues")]
		public bool HideXValues
		{
			get{return m_hideXValues;}
			set
			{
				m_hideXValues=value;
				m_bar.RecalcFrameLayout(true);
			}
		}

		/// <summary>
		/// Indicates whether the X values are used as headers
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EldevexDescription("DataEditor.XValuesAsHeaders")]
		public bool XValuesAsHeaders
		{
			get{return m_bXValuesAsHeaders;}
			set
			{
				m_bXValuesAsHeaders=value;
				m_bar.RecalcFrameLayout(true);
			}
		}

		/// <summary>
		/// Gets the highlight settings of the DataEditor
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public HighlightGridSettings Highlight
		{
			get{return m_highlightGridSetup;}
		}

		/// <summary>
		/// Indicates whether the raw data is shown
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public bool UseRawData
		{
			get{return m_bUseRawData;}
			set
			{
				m_bUseRawData=value;
				m_bar.RecalcFrameLayout(true);
			}
		}
		#endregion
		//
		#region ShouldSerialize
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeWidth()
		{
			// Width and height are worth storing only when the bar does not size itself.
			return !m_bar.AutoSize;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeHeight()
		{
			return !m_bar.AutoSize;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeBackColor()
		{
			// Colors and the font are stored only when set on the editor, not taken from the
			// chart.
			return !m_colorBackground.IsEmpty;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeFont()
		{
			return m_font!=null;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeBackColorData()
		{
			return !m_colorBackgroundData.IsEmpty;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeTextColorData()
		{
			return !m_colorTextData.IsEmpty;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeBackColorDataAlternate()
		{
			return !m_colorBackgroundDataAlternate.IsEmpty;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeTextColorDataAlternate()
		{
			return !m_colorTextDataAlternate.IsEmpty;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeBackColorHeader()
		{
			return !m_backColorHeader.IsEmpty;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeTextColorHeader()
		{
			return !m_textColorHeader.IsEmpty;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeVerticalGridColor()
		{
			return !m_colorGridVert.IsEmpty;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeHorizontalGridColor()
		{
			return !m_colorGridHorz.IsEmpty;
		}
		#endregion
	}
	#endregion
}
