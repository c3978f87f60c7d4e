/*
 * Three chart gallery types are implemented here, each drawing through the shared PaintMarkBase
 * state that the caller fills in before calling Paint. Radar first draws a polygonal plane of
 * triangular facets with spokes and category labels, then value rings, then each series as closed
 * segments built by PaintSegment. Pyramid stacks one 3D cylinder slice per data point, with the
 * depth of each slice derived from the cumulative share of the total. Scatter draws one marker at
 * the position already computed in the paint state. During a detection pass (m_bDetecting) the
 * same code runs as a hit test: it records the hit series and value and returns all and cat as
 * zero.
 */
namespace SysaVo.ChartFX.Internet.Server.GalleryObj {
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.ComponentModel.Design.Serialization;
	using SysaVo.ChartFX.Base;
	using SysaVo.ChartFX.Internet.Server;
	using SysaVo.ChartFX.Internet.Server.Design;

	[DesignerSerializer("SysaVo.ChartFX.Designer.GalleryObjSerializer,ChartFX.Designer, Version=6.2.1342.0", typeof(CodeDomSerializer))]
	public sealed class Radar : SysaVo.ChartFX.Base.IGalleryType, SysaVo.ChartFX.Base.IRequiresDisplayInfo, SysaVo.ChartFX.Base.IPersistable {

		/// <summary>Radar classic chart</summary>
		public Radar() {
			ResetFlags();
		}
		/// <summary>
		/// Defaults are lines shown and area not filled; this is called by the constructor and by
		/// GetAttr when it is asked for GalleryAttribute.Reset.
		/// </summary>
		private void ResetFlags() {
			radarFlags = RadarFlags.ShowLinesFlag;
		}

		#region IPersistable implementation
		/// <summary>
		/// The result is assigned back to radarFlags in both branches, so one path serves saving
		/// and loading. The back-compatible format stores each bit as a named boolean ("ShowLines"
		/// defaults to true, "FillArea" to false), while the current format stores the whole enum
		/// as "Flags".
		/// </summary>
		void SysaVo.ChartFX.Base.IPersistable.Serialize(bool isSaving, SysaVo.ChartFX.Base.IPersistBase writeTo){
			if ((writeTo.Flags&ChartSerFlags.SaveBackCompat)!=0){
				uint flags = (uint)radarFlags;
				flags = RenderHelpers.SerializeFlagBit(writeTo,"ShowLines",flags,(uint)RadarFlags.ShowLinesFlag,true ,true);
				flags = RenderHelpers.SerializeFlagBit(writeTo,"FillArea"  ,flags,(uint)RadarFlags.FillAreaFlag,false,true);
				radarFlags = (RadarFlags)flags;
			}
			else
				radarFlags = (RadarFlags)writeTo.Serialize("Flags",radarFlags,RadarFlags.ShowLinesFlag);
		}
		#endregion

		void SysaVo.ChartFX.Base.IGalleryType.Reset() {}
		int SysaVo.ChartFX.Base.IGalleryType.GetNumSeries(int index) {
			return 1;
		}
		GalleryProp SysaVo.ChartFX.Base.IGalleryType.GetProperties(int index) {
			return GalleryProp.HasLineStyle | GalleryProp.Filled | GalleryProp.NeedsAllPoints | GalleryProp.Legend;
		}
		/// <summary>
		/// SubType requests are answered with the Lines gallery subtype, and Reset restores the
		/// default flags; every case returns null except SubType.
		/// </summary>
		object SysaVo.ChartFX.Base.IGalleryType.GetAttr(int index,GalleryAttribute attr,int subtype,PaintMarkBase paint) {
			switch (attr) {
			case GalleryAttribute.SubType:
				return Chart.GetGallerySubType(Gallery.Lines,subtype);
			case GalleryAttribute.Reset:ResetFlags();break;
			default:break;
			}

			return null;
		}


		/// <summary>
		/// The order is fixed: plane facets and spokes, then value rings, then series. The facet
		/// visibility array is filled by the plane loop and read by both later stages. On a
		/// detection hit all and cat come back as zero and the hit point is left in m_nCurSer and
		/// m_nCurVal.
		/// </summary>
		void SysaVo.ChartFX.Base.IGalleryType.Paint(int index,PaintMarkBase paint,out int all,out int cat) {
			all = 1;
			cat = 0;

			#region Memory
			IAxisBase valueAxis  = paint.m_axis;					// value axis
			IAxisBase catAxis    = paint.m_axisX;					// category axis

			// With the PPie type the facet shading is suppressed and all axis text is forced to
			// black.
			bool is2D  = paint.IsTypeEx(ChartTypeEx.PPie);

			// When detecting, no plane, labels or rings are drawn, but series geometry is still
			// computed so PaintSegment can hit-test it.
			bool isDesigning     = paint.m_bDetecting;
			bool deselected      = false;
			int calloutSer       = 0;
			int calloutVal       = 0;

			IData data = paint.m_data;
			int   dataPoints   = data.Points;					// Number of data values

			// Value axis
			IValueFormat valFmt    = valueAxis.GetValueFormat(false); // Number format
			bool valGridlines      = valueAxis.Gridlines;		// Display axis gridlines?
			double valStep         = valueAxis.StepBase;		// axis step (labels and grid)
			AxisStyle valAxisStyle = valueAxis.Style;			// axis style
			LineInfo valGridInfo   = valueAxis.GridInfo;		// axis gridlines pen info

			// Category axis
			bool catGridlines    = catAxis.Gridlines;			// Display category gridlines?
			double catStep       = catAxis.StepBase;			// category axis step (labels and grid)
			int firstLabel       = catAxis.FirstLabel;			// first series to display label
			LineInfo catGridInfo = catAxis.GridInfo;			// category gridlines pen info
			int catLabels;										// Number of category labels
			ILabelList catLabelDataList = catAxis.GetILabelList(out catLabels); // Category label data list
			Font catFont         = catAxis.MyFont;
			Font valFont         = valueAxis.MyFont;

			// The height of the formatted maximum value is used to shift labels up by half a line,
			// both for the first category label and for the value labels.
			Size sizeText = paint.m_gx.MeasureString(valFmt.FormatNumber(paint.m_dMax),valFont).ToSize();

			Point3D[] poligono     = new Point3D[4];		// puntos para polígonos

			#endregion
			#region Initialization

			bool show3D = paint.m_px3D.Show3DView;

			// calculate a base rectangle and a square in which we will draw the chart
			Rectangle rc = paint.m_rcChart;
			// Room for category labels is reserved by shrinking the chart on every side by the
			// label extent. Without a label list, the point count formatted as text (for example
			// "12") stands in for the widest numeric label.
			if (catAxis.Visible) {
				Size catTextSize;
				if (catLabels != 0) {
					bool dummy;
					catTextSize = catLabelDataList.GetTextExtent(paint.m_gx,catFont,false,out dummy);
				}
				else {
					string t = string.Format(paint.m_cultureInfo,"{0}",dataPoints);
					SizeF szt = paint.m_gx.MeasureString(t,catFont);
					catTextSize = szt.ToSize();
				}
				rc.Inflate(-catTextSize.Width,-catTextSize.Height);
			}

			int cx, cy, lado, py;
			RenderHelpers.SquareAndAlignRect(ref rc, false , out cx, out cy, out lado, out py ,true);
			// The radius is clamped to at least 1 so fact and the z scaling (which divides by
			// lado) have a nonzero length.
			lado = Math.Max(lado, 1);
			py = Math.Max(py, 1);

			int zMax  = paint.m_scaleInfo.m_zMax;

			paint.XScrToPrn(5);
			// Combined 2D charts are shifted by zMax times 0.7071 (about 1/√2). For example, zMax
			// 20 gives dif 14: the width shrinks by 14, and the center moves 14 left and 14 down.
			int dif = paint.IsType(ChartType.Combined) && (!show3D)? (int) (zMax*0.7071) : 0;
			rc.Width  -= dif;
			rc.Y      += dif;
			cx -= dif;
			cy += dif;

			double max = paint.m_dMax;
			double min = paint.m_dMin;
			I3DX px3D = paint.m_px3D;

			double BaseAngle = 270;
			// Each category gets an equal slice of the circle; with 6 points each step is 60
			// degrees, starting from 270.
			double angulo = 360.0/dataPoints;
			// Value units map to radius pixels. For example, min 0, max 50 and lado 100 give 2
			// pixels per unit. It is only used after the min >= max early return.
			double fact = lado / (max-min);
			Point3D p = new Point3D();
			Point3D planeNormal;
			int x, y;
			int px3data;

			// Ejes ortogonales.
			if (show3D) {
				p.x = cx;
				p.y = cy;
				p.z = 0;
				Point pyo = px3D.Proyect(ref p);
				y = pyo.Y;
				p.y = cy-py;
				p.z = zMax;
				pyo = px3D.Proyect(ref p);
				px3data = Math.Abs(y - pyo.Y);
			}
			else
				px3data = py;

			p.z = zMax;

			// TM3509 - For 3D charts, make sure that the plane is always paint in the right order,
			// depending on the 3D view angle, from back to front.
			poligono[0].x = cx;
			poligono[0].y = cy;
			poligono[0].z = 0;
			poligono[1].z = poligono[2].z = zMax;

			Color c = paint.AreaColor;
			Color ac = c;
			int rInc = 0;
			int gInc = 0;
			int bInc = 0;
			bool is3DRadar = false;
			// TM3309 - add shadow effects to radar plane, by changing the color of each facet of the plane by a certain amount
			// to create the shadow effect;
			// TM3527 - remove the shadow for 2D pie effect
			if (px3D.Shadow != 0 && c.A == 255 && (!is2D)){
				is3DRadar = true;
				rInc = c.R/(dataPoints+1);
				gInc = c.G/(dataPoints+1);
				bInc = c.B/(dataPoints+1);
			}

			Brush br = new SolidBrush(c);
			Brush brush = br;

			// One extra slot holds a copy of the first facet's flag, so the ring loop, which runs
			// j up to dataPoints to close the ring, can index it.
			bool[] isFacetVisible = new bool[dataPoints+1];
			Point3D[] poligono3D = null;
			// For view angles between 90 and 270 the rim points are collected into a cap polygon,
			// which is drawn over the facets after the loop.
			if (show3D && (px3D.AngleY>90 && px3D.AngleY<270)) {
				poligono3D = new Point3D[dataPoints];
			}

			int labelStep = catStep > 0 ? (int)catStep : 1;

			// Ejes horizontales (radios).
			x = cx;
			y = cy-py;

			px3D.SelectColor(paint.m_gx,br,c,BorderEffect.None);
			px3D.SelectMarker(paint.m_gx,null);

			Pen pl = catGridlines ? paint.CreatePen(ref catGridInfo, ElementColor.YNormal) : null;

			Color textColor = is2D ? Color.Black : catAxis.TextColor;

			// Bordes exteriores (perímetro) y página.
			bool disposePenp;
			Pen penp = paint.CreateBorderPen(paint.AreaColor, BorderEffect.GridFlat, out disposePenp);

			// Each pass labels the current rim point, advances the angle to the next rim point,
			// and draws the facet and border between them. It then draws the spoke to the point it
			// just labeled.
			for (int nVal=0; nVal < dataPoints ; nVal++) {
				// TM3377
				if (poligono3D != null) {
					poligono3D[nVal].x = x;
					poligono3D[nVal].y = y;
					poligono3D[nVal].z = zMax;
				}

				// A label is drawn when (nVal+1+labelStep-firstLabel) is divisible by labelStep.
				// For example, step 2 with firstLabel 0 labels nVal 1, 3, 5, and firstLabel 1
				// labels nVal 0, 2, 4.
				bool catLabel = !isDesigning && catAxis.Visible && ((nVal+1+(labelStep-firstLabel))%labelStep == 0);

				// Draw labels (every catStep)
				if (catLabel) {
					StringAlignment vAlign, hAlign = vAlign = StringAlignment.Near;
					// The angle here is still that of the current point. Points at index 0 and
					// exactly half way round (possible only for an even count) are centered.
					// Points on the left half are right-aligned, and points at 180 degrees or more
					// hang below their anchor.
					if (nVal == 0 || nVal == dataPoints / 2.0)
						hAlign = StringAlignment.Center;
					else if (BaseAngle >= 90 && BaseAngle <= 270)
						hAlign = StringAlignment.Far;

					vAlign = (BaseAngle>=180 ? StringAlignment.Far : StringAlignment.Near);

					string szLabel;
					if (catLabels != 0) {
						szLabel = catLabelDataList[nVal];
					}
					else {
						// because this is just a temporaty value, we do not use GetValueFormat
						szLabel = string.Format(paint.m_cultureInfo,"{0}",nVal+1);
					}
					szLabel = catAxis.GetAxisLabel(szLabel);

					p.x = x;
					p.y = (nVal==0) ? y - sizeText.Height/2 : y;

					Point ps = paint.m_px3D.Proyect(ref p);
					DrawText dt = new DrawText( textColor, hAlign, vAlign);
					dt.DrawString( paint.m_gx , catFont, szLabel, ps );
					dt.Dispose();
				}

				// calculate next segments points for drawing
				BaseAngle +=angulo;
				RenderHelpers.NormalizeAngle(ref BaseAngle);
				int lxo = x, lyo = y;

				RenderHelpers.GetPolarPointRounded(BaseAngle, lado, py, cx, cy, out x, out y);

				//Basic procedure to draw the chart, we have to take into account the
				//seg mentation for the plane, so we have to recalulate the colour for
				//some dots.
				if (is3DRadar) {
					// The facet brush is made from the color before the adjustment, so facet 0
					// uses the base color. The first (dataPoints+1)/2 facets then darken step by
					// step and the rest lighten; for example, with 7 points nVal 0-3 darken and
					// 4-6 lighten.
					brush = new SolidBrush(ac);
					if (nVal >= (dataPoints+1)/2){
						if (nVal == dataPoints)
							ac = c;
						else
							ac = RenderHelpers.MakeColorArgb(c.A,ac.R+rInc,ac.G+gInc,ac.B+bInc);
					}
					else
						ac = RenderHelpers.MakeColorArgb(c.A,ac.R-rInc,ac.G-gInc,ac.B-bInc);
				}

				Brush fillBrush=brush;
				poligono[1].x = lxo;
				poligono[1].y = lyo;
				poligono[2].x = x;
				poligono[2].y = y;

				// TM3509 - For 3D charts, make sure that the plane is always paint in the right order,
				// depending on the 3D view angle, from back to front.
				isFacetVisible[nVal] = px3D.IsPlaneVisible(ref poligono, out planeNormal);

				if (isFacetVisible[nVal] && !isDesigning) {
					px3D.Polygon3D(paint.m_gx,poligono,3,fillBrush , null);
					px3D.MoveTo3D(paint.m_gx,lxo,lyo,zMax);
					px3D.LineTo3D(paint.m_gx,penp,x,y,zMax);
				}

				// Per-facet brushes are disposed here; otherwise brush is br, which is disposed
				// once after the cap polygon.
				if (is3DRadar) {
					fillBrush.Dispose();
				}

				//Draw Grid
				if (catGridlines) {
					// Spokes run from the center to the point just labeled, so gridlines follow
					// the label step.
					if (catLabel) {
						px3D.MoveTo3D(paint.m_gx,cx,cy, 0);
						px3D.LineTo3D(paint.m_gx,pl,lxo,lyo,zMax);
					}
				}

			}

			if (disposePenp) {
				penp.Dispose();
				penp = null;
			}

			// Cerramos el plano
			isFacetVisible[dataPoints] = isFacetVisible[0];

			if (pl != null) {
				pl.Dispose();
			}

			// TM3309
			if (poligono3D != null && !isDesigning) {
				px3D.Polygon3D(paint.m_gx,poligono3D,dataPoints,br,null);
				poligono3D = null;
			}
			br.Dispose();

			// A flat or inverted value range leaves only the plane drawn: no rings and no series.
			if (min >= max)
				return;

			// Numero de labels, se obtiene un puntero a la tabla y número de labels si
			// se están utilizando labels de datos en lugar de labels numéricos.
			catLabelDataList = valueAxis.GetILabelList(out catLabels);
			textColor = is2D ? Color.Black : valueAxis.TextColor;

			// Rings and value labels are skipped in detection and when bit 64 of the value axis
			// style is set.
			if (((int)valAxisStyle&64) == 0 && (!isDesigning)) {
				if (valStep <= 0)
				{ // if the user didn't especify the step then
					// calculate for 10 lines high
					valueAxis.CalculateStep(paint,px3data);
					valStep = valueAxis.StepBase;
				}

				double minStep = Math.Abs(valStep);
				if (minStep > 0)
				{
					Pen pen = paint.CreatePen(ref valGridInfo, ElementColor.YNormal);
					DrawText dt = new DrawText(textColor, StringAlignment.Near, StringAlignment.Near);
					double start = min;

					int before, toplot;

					// Draw labels
					for (double current = start+minStep; current <= max; current+=minStep)
					{
						BaseAngle = 270;

						// Calculate the point in the outer border
						toplot = before = (int)((current-min)*fact);
						int z = before * zMax / lado;
						p.z = z;

						// The walk covers dataPoints+1 angles so the last line returns to the
						// start. At j 0 it draws the label and a 4-pixel tick and moves to the
						// point. Later points draw only when gridlines are on, and hidden facets
						// are crossed by moving without drawing.
						for (int j= 0; j <= dataPoints; j++)
						{
							RenderHelpers.GetPolarPointRounded(BaseAngle, before, toplot, cx, cy, out x, out y);
							if (isFacetVisible[j]) {
								if (j != 0) {
									if (!valGridlines)
										break;
									px3D.LineTo3D(paint.m_gx,pen,x,y,z);
								}
								else {
									p.x = x+4;
									p.y = y-sizeText.Height/2;
									Point ps = px3D.Proyect(ref p);
									string szTemp;
									if (catLabels != 0) {
										// Adding 0.1 before flooring absorbs rounding; for
										// example, current 30, min 0 and LabelValue 10 give 3.1,
										// which selects label 3.
										int nLabel = (int)RenderHelpers.FloorWithTolerance((((current-min)/valueAxis.LabelValue)+0.1));
										szTemp = catLabelDataList[nLabel];
									}
									else {
										szTemp = valFmt.FormatNumber(current);
									}
									szTemp = valueAxis.GetAxisLabel(szTemp);
									dt.DrawString(paint.m_gx, valFont, szTemp, ps);

									px3D.MoveTo3D(paint.m_gx,x-2,y,z);
									px3D.LineTo3D(paint.m_gx,pen,x+2,y,z);
									if (valGridlines)
										px3D.MoveTo3D(paint.m_gx,x,y,z);
								}
							}
							else
								px3D.MoveTo3D(paint.m_gx,x,y,z);
							BaseAngle += angulo;
						}
					}
					dt.Dispose();
					pen.Dispose();
				}
			}

			//Ahora las ordenadas.
			#endregion

			BaseAngle = -90;

			for (int nSer=paint.m_nFirstSer; nSer<=paint.m_nLastSer; nSer++)	// for each data series
			{
				paint.m_nCurSer = nSer;
				paint.SelectSeries(nSer);

				if (!paint.IsType(ChartType.Scatter))
				{
					// initialX/Y/Z hold the first point, used to close the polygon; last,
					// lastX/Y/Z hold the previous point.
					bool initialIsNull = false;
					bool lastDesel = false;

					double value = 0;
					double last = 0;
					int before;
					int toplot=0;

					int lastX=0, lastY=0;
					int lastZ=0;
					int z=0;
					int initialX=0, initialY=0;
					int initialZ=0;

					// Calculates the point dim and max value
					min	 = paint.m_dMin;
					max	 = paint.m_dMax;
					fact = lado/(max-min);

					for (int nVal=0; nVal < dataPoints ; nVal++)
					{
						paint.m_nCurVal = nVal;
						paint.BeginLoop();
						paint.SelectObjects(true);

						lastDesel = deselected;
						value = paint.m_dValue;

						// If the value read is invalid...
						if (ChartData.IsHiddenValue(value))
						{
							// First point of the series?
							if (nVal == 0)
								initialIsNull = true;
							else if (!ChartData.IsHiddenValue(last) && !PaintSegment(paint,lastX,lastY,lastZ,x,y,z,nSer,nVal,nVal-1,true,cx,cy,ref calloutSer,ref calloutVal))
							{
								// A line or fill hit sets HighlightSlice and keeps going for one
								// more point, since lastDesel takes deselected at the next
								// iteration's start, so a marker hit can still override it. A
								// marker hit clears the flag and stops at once.
								deselected = true;
								if ((paint.m_flags&PaintMarkFlags.HighlightSlice)==0)
									lastDesel = true;

								if (lastDesel)
									break;
							}
						}
						else
						{
							// If the value falls inside the axis range, calculate the position
							// of the marker and plot the line connecting last point
							if (value <= max  && value >= min)
							{
								value -= min;

								// For example, value 25, min 0, fact 2 give radius 50, and with
								// lado 100 and zMax 20 a depth of 10.
								toplot = before = (int)(value*fact);
								z = before * zMax / lado;

								RenderHelpers.GetPolarPointRounded(BaseAngle, before, toplot, cx, cy, out x, out y);

								// Each segment runs from the previous point to this one and
								// carries the previous point's index, so PaintSegment draws the
								// marker at the segment's start.
								if (nVal != 0 && isFacetVisible[nVal-1] && !ChartData.IsHiddenValue(last))
								{
									if (!PaintSegment(paint,lastX,lastY,lastZ,x,y,z,nSer,nVal,nVal-1,false,cx,cy,ref calloutSer,ref calloutVal))
									{
										deselected = true;
										if ((paint.m_flags&PaintMarkFlags.HighlightSlice)==0)
											lastDesel = true;

										if (lastDesel)
											break;
									}
								}
								else if (nVal == 0) {
									// First valid point saved for future reference
									initialX=x;initialY=y;
									initialZ = z;
								}
							}

							lastX = x;
							lastY = y;
							lastZ = z;

							markerShape = paint.m_attributesThis.m_nMarkerShape;
							markerSize = paint.m_attributesThis.m_nMarkerSize;

							if (lastDesel)
								break;
						}
						last = value;

						// The angle advances even for hidden values so later points stay on their
						// own spokes.
						BaseAngle +=angulo;
						paint.EndLoop(0,0);
					}	// for (int nVal=0; nVal < dataPoints ; nVal++)

					if (lastDesel)
						break;

					// The closing segment runs from the last point back to the first. When the
					// first value was hidden, lastVal is true and only the last point's marker is
					// drawn.
					if (isFacetVisible[dataPoints-1] && !ChartData.IsHiddenValue(last)) // The last point.
					{
						paint.BeginLoop();
						paint.SelectObjects(true);

						if (!PaintSegment(paint,x,y,z,initialX,initialY,initialZ,nSer,dataPoints,dataPoints-1,initialIsNull,cx,cy,ref calloutSer,ref calloutVal)) {
							deselected=true;
							break;
						}

						paint.EndLoop(0,0);

						// The first point's marker is drawn again after the closing line, so it
						// lies on top of it. Index -1 skips the percent label, and nVal 0 always
						// passes the marker-step test.
						if (!initialIsNull && !isDesigning) {
							// Connecting with first point
							paint.m_nCurVal = 0;
							paint.SelectPoint(nSer,0,true);
							paint.BeginLoop();
							paint.SelectObjects(true);
							PaintSegment(paint,initialX,initialY,initialZ,initialX,initialY,initialZ,nSer,0,-1,true,cx,cy,ref calloutSer,ref calloutVal);
							paint.EndLoop(0,0);
						}
					}

				}// if - not scatter
			}// for-loop - for each series

			isFacetVisible = null;

			// The hit series and value found by PaintSegment are handed back through the paint
			// state.
			if (deselected){
				paint.m_nCurSer = calloutSer;
				paint.m_nCurVal = calloutVal;
				all=0;
				cat=0;
				return;
			}

			// m_nValues is lowered by dataPoints-1, and the current value jumps to the last one.
			paint.m_nValues    -= dataPoints-1;
			paint.m_nCurVal    =  paint.m_nLastVal;
		}

		/// <summary>
		/// When lastVal is false, this draws the fill triangle to the center and the border line as
		/// the flags allow, and a hit on these marks HighlightSlice. It then draws the marker at
		/// the from point. A marker hit clears HighlightSlice and returns false at once, while a
		/// line hit returns false only at the detection exit.
		/// </summary>
		private bool PaintSegment(PaintMarkBase paint,
			int fromX, int fromY, int fromZ, int toX, int toY, int toZ, int nSer, int nVal, int index, bool lastVal,
			int centerX, int centerY, ref int calloutSer, ref int calloutVal)
		{
			bool	invalid = false;
			bool check = paint.m_bDetecting;

			if (!lastVal) {
				paint.m_px3D.SelectMarker(paint.m_gx,nSer,-nVal);
				if ((radarFlags&RadarFlags.FillAreaFlag)!=0) {
					Point3D[] p3d = new Point3D[3];
					p3d[0].x = fromX;
					p3d[0].y = fromY;
					p3d[0].z = fromZ;

					p3d[1].x = toX;
					p3d[1].y = toY;
					p3d[1].z = toZ;

					p3d[2].x = centerX;
					p3d[2].y = centerY;
					p3d[2].z = 0;
					paint.m_px3D.Polygon3D(paint.m_gx, p3d, 3, paint.m_brushFill, null);
				}

				if ((radarFlags&RadarFlags.ShowLinesFlag)!=0) {
					paint.m_px3D.MoveTo3D(paint.m_gx,fromX,fromY,fromZ);
					paint.m_px3D.LineTo3D(paint.m_gx,paint.m_penBorder,toX,toY,toZ);
				}

				if (check && paint.DetectCheck()) {
					calloutSer = nSer;
					calloutVal = index;
					paint.m_flags |= PaintMarkFlags.HighlightSlice;
					invalid = true;
					paint.ResetDetect();
				}
			}

			// Overlapping marker steps condition
			int sz = nVal;
			int _step;
			if (paint.m_attributesThis.m_nMarkerStep < 0) {
				_step = -paint.m_attributesThis.m_nMarkerStep;
				sz += _step - 1;
			}
			else
				_step = Math.Max(paint.m_attributesThis.m_nMarkerStep,(short)1);

			if (paint.m_attributesThis.m_nMarkerShape!=MarkerShape.None && sz%_step == 0) {

				if ((paint.m_modeHighlight&(HighlightMode.Points|HighlightMode.User))!=0)
					if (paint.SelectPoint(paint.m_nCurSer,index,false))
						paint.SelectObjects(false);

				paint.m_px3D.SelectMarker(paint.m_gx,nSer,index);
				paint.DrawMarker(fromX, fromY, fromZ);

				if (check && paint.DetectCheck()){
					paint.m_flags &= ~PaintMarkFlags.HighlightSlice;
					calloutSer = nSer;
					calloutVal = index;
					return false;
				}

			}

			if (check)
				return !invalid;

			paint.m_px3D.SelectMarker(paint.m_gx,null);

			// TM2147
			if (paint.IsType(ChartType.ShowPercent) && (index != -1))
			{
				Point3D p;
				p.x = fromX;
				p.y = fromY;
				p.z = fromZ;
				Point ps = paint.m_px3D.Proyect(ref p);
				paint.ShowPointLabel(ref ps, index != nVal);
			}

			return true;
		}

		/// <summary>
		/// The stored display info lets SetFlag request a repaint when an option changes.
		/// </summary>
		void SysaVo.ChartFX.Base.IRequiresDisplayInfo.SetDisplayInfo(IDisplayInfo displayInfo){
			this.displayInfo = displayInfo;
		}
		// members

		private enum RadarFlags {
			ShowLinesFlag = 1,
			FillAreaFlag = 2,
			ShowLinesAlias = 1,
		}

		private MarkerShape markerShape;
		private int markerSize;
		private RadarFlags radarFlags;
		private IDisplayInfo displayInfo;

		/// <summary>
		/// The repaint is requested only after SetDisplayInfo has supplied a display.
		/// </summary>
		private void SetFlag(RadarFlags flags,bool enable){
			if (enable)
				this.radarFlags |= flags;
			else
				this.radarFlags = this.radarFlags & ~flags;

			if (displayInfo != null){
				displayInfo.Repaint();
			}
		}
		/// <summary>
		/// The DefaultValue of true matches the bit that ResetFlags sets.
		/// </summary>
		[
		EldevexDescription("Radar.ShowLines"),
		DefaultValue(true),
		NotifyParentProperty(true)
		]
		public bool ShowLines{
			get{
				return (this.radarFlags & RadarFlags.ShowLinesFlag) != 0;
			}
			set{
				this.SetFlag(RadarFlags.ShowLinesFlag,value);
			}
		}

		/// <summary>
		/// The DefaultValue of false matches ResetFlags, which leaves this bit clear.
		/// </summary>
		[
		EldevexDescription("Radar.FillArea"),
		DefaultValue(false),
		NotifyParentProperty(true)
		]
		public bool FillArea{
			get{
				return (this.radarFlags & RadarFlags.FillAreaFlag) != 0;
			}
			set{
				this.SetFlag(RadarFlags.FillAreaFlag,value);
			}
		}
	}

	/// <summary>
	/// Each data point becomes one pyramid slice drawn with Cylinder, from the top down.
	/// </summary>
	public sealed class Pyramid : SysaVo.ChartFX.Base.IGalleryType {
		void SysaVo.ChartFX.Base.IGalleryType.Reset() {}
		int SysaVo.ChartFX.Base.IGalleryType.GetNumSeries(int index) {
			return 1;
		}
		GalleryProp SysaVo.ChartFX.Base.IGalleryType.GetProperties(int index) {
			return GalleryProp.Expression | GalleryProp.Faces | GalleryProp.Points3D | GalleryProp.MultiColor | GalleryProp.Allows3D | GalleryProp.InnerMarkers | GalleryProp.Borders;
		}
		object SysaVo.ChartFX.Base.IGalleryType.GetAttr(int index,GalleryAttribute attr,int subtype,PaintMarkBase paint) {
			switch (attr) {
			case GalleryAttribute.SubType:
				return Chart.GetGallerySubType(Gallery.Pie,subtype);
			}
			return null;
		}
		void SysaVo.ChartFX.Base.IGalleryType.Paint(int index,PaintMarkBase paint,out int all,out int cat) {
			all = 1;
			cat = 0;

			PercLabelInfo li;
			paint.InitPercentageLabel(out li);

			IData data = paint.m_data;
			int dataPoints   = data.Points;			// Number of data values

			// This is the same offset Radar uses for combined 2D charts, also trimmed from the
			// height here.
			int dif = paint.IsType(ChartType.Combined) && (!paint.m_px3D.Show3DView)? (int) (paint.m_scaleInfo.m_zMax*0.7071) : 0;

			int nSer;

			Rectangle rect;

			// calculate a base rectangle in which we will draw the pyramid
			rect  = paint.m_rcChart;
			rect.Width  -= dif;
			rect.Y      += dif;
			rect.Height -= dif;

			// llado is the triangle area, and apect converts area to depth. A slice area A at
			// depth h satisfies A = h²/(2·apect), which gives h = sqrt(2·A·apect). For example, a
			// 200×100 rectangle holding a quarter of the total has an area of 2500 and a depth of
			// 50.
			double   llado		= (double)rect.Height*(double)rect.Width/2;
			double   apect		= (double)rect.Height/(double)rect.Width;

			int y0     	= rect.Top;
			int y      	= 0;

			Face face = Face.Border|paint.m_attributesThis.m_nBorderEffect;

			int lastPlotY = rect.Height, lastPlotX = rect.Width;
			int paX  = (rect.Right + rect.Left)/2;

			DrawText dt = new DrawText(paint.m_attributesThis.m_clrLabel,StringAlignment.Near,StringAlignment.Center);

			Point3D p = new Point3D(), x0y0z0= new Point3D();
			Flag3D flags3D = 0;
			bool deselected = false;


			// Shadow is turned off for non-combined pyramids and restored after the loop.
			Shadow shadow = paint.m_px3D.Shadow;
			if (!paint.IsType(ChartType.Combined))
				paint.m_px3D.Shadow = 0;

			for (nSer=0; nSer < dataPoints; nSer++)
			{
				//
				// Setup variables needed to calculate the area of the porciones of the
				// border rectangle of the data.
				//

				p.x = rect.Left;
				// p.y still holds the previous y0, so each slice spans from the previous depth
				// down to the new one.
				p.y = y0;
				p.z = 0;

				//Saco el valor de las business entities y las clipping regions
				paint.m_nCurVal = nSer;
				paint.BeginLoop();

				// A zero value draws no slice and leaves y0 unchanged.
				if (paint.m_dMarkerValue != 0) {
					double markerValue = paint.m_dMarkerValue / paint.m_dTotalSeries;

					//Altura en funcion del area
					double angle =  paint.m_dAcumMax * llado / paint.m_dTotalSeries;

					//Abcisa Final de la tapa inferior
					int xfin = (int)Math.Sqrt(2*angle*apect);

					//Ordenada de altura de la figura (arriba menos abajo).
					y0 = rect.Top + xfin;
					y  = lastPlotY-xfin;

					// we can calculate the higher edge of the piramid from this point
					x0y0z0.x = rect.Right;
					x0y0z0.y = y0;
					x0y0z0.z = paint.m_scaleInfo.m_zMax;

					if (paint.IsType(ChartType.Lines3d))
						flags3D |= Flag3D.Lineal3d;
					else flags3D &= ~Flag3D.Lineal3d;

					paint.SelectPoint(paint.m_nCurSer,nSer,false);
					paint.SelectObjects(true);

					paint.m_px3D.SelectMarker(paint.m_gx,paint.m_nCurSer,nSer);
					paint.m_px3D.Cylinder(paint.m_gx, p, x0y0z0, paint.m_brushFill, paint.m_penBorder , null,
						Math.Max(Math.Abs(paint.m_attributesThis.m_nCylSides) ,4),
						(nSer<dataPoints-1? face:face|Face.Top),flags3D,lastPlotY, y);

					// detection code
					if (paint.m_bDetecting) {
						// On a detection hit the loop stops and all and cat are returned as zero.
						if (paint.DetectCheck()){
							deselected = true;
							break;
						}
					}
					else if (paint.IsType(ChartType.ShowPercent) || li.m_nLabelCount != 0) {
						// The label sits at the slice's vertical midpoint and half depth. x is
						// offset from the center in proportion along the slanted edge.
						p.x = paX + RenderHelpers.MulDiv(lastPlotY-(y + (x0y0z0.y-p.y-paint.m_cyLabel)/2),lastPlotX/2,lastPlotY);
						p.y = (p.y+x0y0z0.y)/2;
						p.z = paint.m_scaleInfo.m_zMax/2;

						Point ps = paint.m_px3D.Proyect(ref p);
						string lbl = paint.GetPercentageLabel(li,markerValue);

						// append any axis unit if needed
						lbl = paint.m_attributesThis.m_axis.GetAxisLabel(lbl);
						dt.Color = paint.m_attributesThis.m_clrLabel;
						dt.DrawString( paint.m_gx , paint.m_fontLabels, lbl, ps );
					}
				}

				paint.EndLoop(0, 0);
			}
			if (!paint.IsType(ChartType.Combined))
				paint.m_px3D.Shadow = shadow;

			dt.Dispose();

			if (deselected){
				all = 0;
				cat = 0;
				return;
			}


			// m_nValues is lowered by dataPoints-1, and the current value jumps to the last one,
			// as in Radar.
			paint.m_nValues -= dataPoints-1;
			paint.m_nCurVal = paint.m_nLastVal;
		}
	}
	/// <summary>
	/// Markers are drawn one point at a time, at the 3D position the caller already placed in
	/// m_p3DMarker.
	/// </summary>
	public sealed class Scatter : IGalleryType {
		#region IGalleryType members
		void IGalleryType.Reset(){}
		int IGalleryType.GetNumSeries(int index){
			return 1;
		}
		GalleryProp IGalleryType.GetProperties(int index){
			return GalleryProp.XAxis | GalleryProp.Legend | GalleryProp.YAxis | GalleryProp.HasMarker | GalleryProp.HasXYData;
		}
		object IGalleryType.GetAttr(int index,GalleryAttribute attr,int subtype,PaintMarkBase paint){
			switch (attr) {
			case GalleryAttribute.SubType :
				return Chart.GetGallerySubType(Gallery.Lines,subtype);
			}
			return null;
		}

		void IGalleryType.Paint(int index,PaintMarkBase paint,out int all,out int cat) {
			// Nothing is drawn unless the paint flag is on and the point is not clipped; all and
			// cat are returned as 0 and 1 either way.
			if (paint.m_bPaint && paint.m_nClipped == Outside.NotOutside) {
				paint.DrawMarker(paint.m_p3DMarker.x, paint.m_p3DMarker.y, paint.m_p3DMarker.z);
			}
			all = 0;
			cat = 1;
		}
		#endregion
	}
}
