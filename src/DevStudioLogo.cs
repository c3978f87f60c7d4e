/*
 * Draws a branded background for a chart in place of its normal back adornment. When painted, it
 * fills the area, picks a logo and a side image to suit the width and height available, and draws
 * a radial glow. It can also render a small preview of the chart itself, exported once with this
 * adornment removed and then cached. Finally it centres a title and a message. Attach swaps this
 * object into the frame and keeps the previous back adornment; Detach disposes the cached preview
 * and hands that adornment back. Image loading and drawing share one static mutex, and the product
 * name and upgrade link come from key=value settings with fallback defaults.
 */
namespace SysaVo.ChartFX.Internet.Server
{
    /// <summary>
    /// Besides drawing, it acts as a UI object that reports no hit type and answers only one value
    /// request, with a lazily built link.
    /// </summary>
    internal sealed class DevStudioLogo : SysaVo.ChartFX.Base.IAdornment, System.IDisposable, SysaVo.ChartFX.Base.IUIObject
    {
        private SysaVo.ChartFX.Base.IAdornmentHost host;
        /// <summary>
        /// Set by Attach and handed back by Detach. Draw also puts it back into the frame briefly
        /// while exporting the preview, so the preview shows the chart without this overlay.
        /// </summary>
        private SysaVo.ChartFX.Base.IAdornment previousBackAdornment;

        private ChartCore chart;

        /// <summary>
        /// Preview of the chart, exported on the first paint that has room for one and reused on
        /// later paints. Detach disposes it.
        /// </summary>
        private System.Drawing.Image chartImage;

        private Link upgradeLink;

        /// <summary>
        /// Static, so one mutex serialises image loading and drawing across every instance and
        /// thread. It is created once in the static constructor.
        /// </summary>
        private static System.Threading.Mutex imageMutex;

        public DevStudioLogo( ChartCore chart )
        {
            this.chart = chart;
        }

        static DevStudioLogo()
        {
            DevStudioLogo.imageMutex = new System.Threading.Mutex();
        }

        internal void Attach()
        {
            ListFrame frame;
            frame = this.chart.XH;
            // Kept before it is overwritten so that Detach and the preview export can put it back.
            this.previousBackAdornment = frame.BackAdornmentObject;
            frame.BackAdornmentObject = this;
            this.OnAttach(frame);
            this.chart.m_ImageMapFlags |= (ImgMap)16;
        }

        internal void Detach()
        {
            // No preview may have been exported yet, so the image is disposed only when present.
            if (this.chartImage != null)
            {
                this.chartImage.Dispose();
            }
            this.ResetState();
            this.chart.RestoreBackAdornment(this.previousBackAdornment, false);
        }

        internal void PrepareForExport( ListFrame frame )
        {
        }

        internal void RestoreAfterExport( ListFrame frame )
        {
        }

        internal void OnAttach( ListFrame frame )
        {
        }

        internal void ResetState()
        {
        }

        void SysaVo.ChartFX.Base.IAdornment.RecalcLayout( SysaVo.ChartFX.Base.AdornmentItem dataType, ref System.Drawing.Rectangle ptBounds, ref System.Drawing.Rectangle rc, int iData )
        {
        }

        void SysaVo.ChartFX.Base.IAdornment.GetInternalOffset( SysaVo.ChartFX.Base.IAdornment target, SysaVo.ChartFX.Base.InternalBorder dataType, out int x, out int y )
        {
            x = 0;
            y = 0;
        }

        SysaVo.ChartFX.Base.AdornmentFlags SysaVo.ChartFX.Base.IAdornment.Flags
        {
            get
            {
                return (SysaVo.ChartFX.Base.AdornmentFlags)0;
            }
        }

        SysaVo.ChartFX.Base.IAdornmentHost SysaVo.ChartFX.Base.IAdornment.Host
        {
            get
            {
                return this.host;
            }
            set
            {
                this.host = value;
            }
        }

        System.Drawing.Color SysaVo.ChartFX.Base.IAdornment.Color
        {
            get
            {
                return System.Drawing.Color.Empty;
            }
            set
            {
            }
        }

        void SysaVo.ChartFX.Base.IAdornment.Draw( System.Drawing.Graphics g, System.Drawing.Rectangle rc, System.Drawing.Color backColor )
        {
        }

        /// <summary>
        /// A null name yields null, which Draw treats as "no image in this layout". Otherwise it
        /// loads the resource named name plus ".png", so "Logo" becomes "Logo.png".
        /// </summary>
        private System.Drawing.Image LoadImage( string strName )
        {
            if (strName == null)
            {
                return null;
            }
            return ( System.Drawing.Image ) RenderHelpers.GetResourceObject( ( strName + ".png" ), true );
        }

        /// <summary>
        /// Works in stages: background fill, a layout tier chosen from rc's size, image loading,
        /// centring, then a glow. When content is enabled it also draws the images, an optional
        /// chart preview, the title and the message. The clip is set to the original rc before
        /// drawing starts and reset at the end.
        /// </summary>
        SysaVo.ChartFX.Base.AdornmentFlags SysaVo.ChartFX.Base.IAdornment.Draw( SysaVo.ChartFX.Base.AdornmentItem dataType, SysaVo.ChartFX.Base.IGraphicsEx graphicsex, ref System.Drawing.Rectangle rc, ref SysaVo.ChartFX.Base.AdornmentInfo adornmentInfo, ref SysaVo.ChartFX.Base.PaintInfo paint )
        {
            System.Drawing.Point offset;
            System.Drawing.Color backColor;
            bool drawContent;
            System.Drawing.Rectangle clipRect;
            System.Drawing.Rectangle textRect;
            System.Drawing.SolidBrush backBrush;
            System.Drawing.Point sideImagePos;
            System.Drawing.Point logoPos;
            string logoName;
            string sideImageName;
            int titleFontSize;
            int messageFontSize;
            int logoHeight;
            System.Drawing.Color textColor;
            string message;
            string title;
            int messageHeight;
            int titleHeight;
            int titleTop;
            int contentBottom;
            System.Drawing.Imaging.ImageAttributes imageAttributes;
            System.Drawing.Image logoImage;
            System.Drawing.Image sideImage;
            int logoWidth;
            System.Drawing.Size sideImageSize;
            System.Drawing.Rectangle glowCenter;
            System.Drawing.Imaging.ColorMatrix colorMatrix;
            int totalWidth;
            System.Drawing.Rectangle glowBounds;
            System.Drawing.Drawing2D.GraphicsPath glowPath;
            System.Drawing.Drawing2D.PathGradientBrush glowBrush;
            System.Drawing.Size previewSize;
            int freeSpace;
            System.Drawing.Rectangle sideImageRect;
            SysaVo.ChartFX.Base.IAdornment savedFrontAdornment;
            System.Drawing.Color savedBackColor;
            ListFrame frame;
            bool exporting;
            int previewX;
            System.Drawing.RectangleF previewRect;
            offset = new System.Drawing.Point( 0, 0 );
            backColor = adornmentInfo.clrBack;
            drawContent = true;
            clipRect = rc;
            textRect = rc;
            // Fills with the colour from adornmentInfo before rc can be replaced, so the incoming
            // rectangle is always covered.
            backBrush = new System.Drawing.SolidBrush( backColor );
            graphicsex.CurrentObject = this;
            graphicsex.FillRectangle( backBrush, rc );
            graphicsex.CurrentObject = null;
            backBrush.Dispose();
            // With bit 8 set, layout uses the control rectangle. With bit 4096 set, only the
            // background and glow are drawn, moved by an offset. Otherwise the chart's own back
            // colour drives the text colour and the glow.
            if (((int) paint.paintBar & 8) != 0)
            {
                rc = ( System.Drawing.Rectangle ) this.chart.WP.m_rcControl;
                textRect = rc;
            }
            else if (((int) paint.paintBar & 4096) != 0)
            {
                if (((int) paint.paintBar & 1024) != 0)
                {
                    // With bit 1024 also set, the offset is the anchor point measured from rc's
                    // top-left corner; otherwise it is the control rectangle's top-left.
                    offset.X = this.chart.XH.AnchorPoint.X - rc.Left;
                    offset.Y = this.chart.XH.AnchorPoint.Y - rc.Top;
                }
                else
                {
                    offset.X = this.chart.WP.m_rcControl.left;
                    offset.Y = this.chart.WP.m_rcControl.top;
                }
                drawContent = false;
            }
            else
            {
                backColor = this.chart.BackColor;
            }
            sideImagePos = new System.Drawing.Point( 0, 0 );
            logoPos = new System.Drawing.Point( 0, 0 );
            logoName = "LogoSmall";
            sideImageName = null;
            messageFontSize = 8;
            // Text is black on light backgrounds and white on dark ones. A white background has
            // brightness 1.0 and gets black text.
            if (backColor.GetBrightness() > 0.5)
            {
                textColor = System.Drawing.Color.Black;
            }
            else
            {
                textColor = System.Drawing.Color.White;
            }
            // The localized string from ic is used as a format string, with the product name as
            // {0}.
            message = string.Format( this.chart.ic( "DevStudioMsg" ), DevStudioLogo.GetProductName( this.chart ) );
            title = this.chart.ic( "DevStudioUse" );
            messageHeight = this.MeasureTextHeight( graphicsex, messageFontSize, message, rc );
            logoPos.Y = ( ( rc.Top + 10 ) + offset.Y );
            logoHeight = 54;
            // Width tiers: below 200 uses the large "Logo" (82 high) with no side image and a 10pt
            // title. Below 600 uses side image "DevStudioSmall" and 12pt. Otherwise it uses
            // "DevStudio" and 14pt. For example, a width of 450 gives "DevStudioSmall" at 12pt.
            if (rc.Width < 200)
            {
                logoName = "Logo";
                logoHeight = 82;
                titleFontSize = 10;
            }
            else if (rc.Width < 600)
            {
                sideImageName = "DevStudioSmall";
                titleFontSize = 12;
            }
            else
            {
                sideImageName = "DevStudio";
                titleFontSize = 14;
            }
            titleHeight = this.MeasureTextHeight( graphicsex, titleFontSize, title, rc );
            titleTop = ( logoPos.Y + logoHeight );
            contentBottom = titleTop + titleHeight;
            // If logo plus title overflow the height, it falls back to the small logo flush with
            // the top. If that still overflows, the logo is dropped, and the side image is dropped
            // in either case. Example with rc.Top 0, height 80 and title 20: the large logo needs
            // 10+82+20=112, which overflows, while the small one needs 0+54+20=74, which fits.
            if (rc.Height < contentBottom)
            {
                logoName = "LogoSmall";
                logoHeight = 54;
                logoPos.Y = ( rc.Top + offset.Y );
                titleTop = ( logoPos.Y + logoHeight );
                contentBottom = titleTop + titleHeight;
                if (rc.Height < contentBottom)
                {
                    logoName = null;
                    logoHeight = 0;
                    titleTop = logoPos.Y;
                    contentBottom = titleTop + titleHeight;
                }
                sideImageName = null;
            }
            imageAttributes = null;
            // Held only while loading images and reading their sizes; drawing takes the mutex
            // again later.
            DevStudioLogo.imageMutex.WaitOne();
            logoImage = this.LoadImage( logoName );
            sideImage = this.LoadImage( sideImageName );
            if (logoImage != null)
            {
                logoWidth = logoImage.Width;
            }
            else
            {
                logoWidth = 0;
            }
            if (sideImage != null)
            {
                sideImageSize = sideImage.Size;
            }
            else
            {
                sideImageSize = System.Drawing.Size.Empty;
            }
            DevStudioLogo.imageMutex.ReleaseMutex();
            glowCenter = clipRect;
            glowCenter.Offset( offset );
            // The side image is tinted to the text colour by scaling R, G and B, leaving alpha
            // alone. White text keeps the image unchanged, while black text makes every channel 0
            // and draws it as a black shape.
            if (sideImage != null)
            {
                imageAttributes = new System.Drawing.Imaging.ImageAttributes();
                if (textColor != System.Drawing.Color.White)
                {
                    colorMatrix = new System.Drawing.Imaging.ColorMatrix();
                    colorMatrix.Matrix00 = ( textColor.R / 255f );
                    colorMatrix.Matrix11 = ( textColor.G / 255f );
                    colorMatrix.Matrix22 = ( textColor.B / 255f );
                    imageAttributes.SetColorMatrix( colorMatrix, System.Drawing.Imaging.ColorMatrixFlag.Default, System.Drawing.Imaging.ColorAdjustType.Bitmap );
                }
                totalWidth = logoWidth;
                totalWidth += sideImageSize.Width;
                // Logo and side image are centred as one pair. With rc.Left 0, width 500, a
                // 60-wide logo and a 300-wide side image, the logo sits at X 70 and the side image
                // at 130. The side image is centred vertically against the logo height.
                logoPos.X = ( ( ( rc.Left + ( ( rc.Width - totalWidth ) / 2 ) ) + offset.X ) );
                sideImagePos.X = ( logoPos.X + logoWidth );
                sideImagePos.Y = ( logoPos.Y + ( ( logoHeight - sideImageSize.Height ) / 2 ) );
            }
            else
            {
                // With no side image, the logo alone is centred between rc's left and right edges.
                logoPos.X = ( ( rc.Left + rc.Right - logoWidth ) / 2 );
            }
            graphicsex.Graphics.SetClip( clipRect );
            // A 400 by 400 ellipse centred on the clip rectangle's top-left corner (shifted by the
            // offset). It fades from a contrasting colour at its centre to the back colour, and
            // the clip keeps it inside rc.
            glowBounds = new System.Drawing.Rectangle( ( glowCenter.Left - 200 ), ( glowCenter.Top - 200 ), 400, 400 );
            glowPath = new System.Drawing.Drawing2D.GraphicsPath();
            glowPath.AddEllipse( glowBounds );
            glowBrush = new System.Drawing.Drawing2D.PathGradientBrush( glowPath );
            glowBrush.CenterColor = RenderHelpers.FindContrastingColor( backColor, 0.2f );
            glowBrush.SurroundColors = new System.Drawing.Color[] { backColor };
            glowBrush.SetBlendTriangularShape( 1f, 1f );
            graphicsex.FillEllipse( glowBrush, glowBounds.X, glowBounds.Y, glowBounds.Width, glowBounds.Height );
            glowBrush.Dispose();
            glowPath.Dispose();
            if (drawContent)
            {
                // If the message does not fit below the title, size 0 makes DrawText skip it.
                if (rc.Height < ( contentBottom + messageHeight ))
                {
                    messageHeight = 0;
                    messageFontSize = 0;
                }
                previewSize = System.Drawing.Size.Empty;
                // A preview is only tried with a side image and width over 200. It is as wide as
                // logo plus side image and 3/5 as tall. If it does not fit but more than 80 pixels
                // are free, it shrinks to the free height minus 10 at a 5:3 ratio; for example,
                // 100 free gives 90 by 150. Otherwise there is no preview.
                if ((sideImage != null) && (rc.Width > 200))
                {
                    previewSize.Width = ( logoWidth + sideImageSize.Width );
                    previewSize.Height = ( ( previewSize.Width * 3 ) / 5 );
                    freeSpace = ( rc.Height - ( contentBottom + messageHeight ) );
                    if ((freeSpace - previewSize.Height) < 0)
                    {
                        if (freeSpace > 80)
                        {
                            previewSize.Height = ( freeSpace - 10 );
                            previewSize.Width = ( ( previewSize.Height * 5 ) / 3 );
                        }
                        else
                        {
                            previewSize = System.Drawing.Size.Empty;
                        }
                    }
                    // The space left after the preview is split in half and logo, side image and
                    // title move down by that amount, centring the block vertically. The message
                    // stays bottom-aligned.
                    if (!previewSize.IsEmpty)
                    {
                        freeSpace -= previewSize.Height;
                        freeSpace /= 2;
                        logoPos.Y += freeSpace;
                        sideImagePos.Y += freeSpace;
                        titleTop += freeSpace;
                        contentBottom += freeSpace;
                    }
                }
                DevStudioLogo.imageMutex.WaitOne();
                if (logoImage != null)
                {
                    graphicsex.DrawImage( logoImage, logoPos.X, logoPos.Y );
                }
                if (sideImage != null)
                {
                    if (imageAttributes == null)
                    {
                        graphicsex.DrawImage( sideImage, sideImagePos.X, sideImagePos.Y );
                    }
                    else
                    {
                        sideImageRect = new System.Drawing.Rectangle( sideImagePos, sideImageSize );
                        graphicsex.DrawImage( sideImage, sideImageRect, 0, 0, sideImageSize.Width, sideImageSize.Height, System.Drawing.GraphicsUnit.Pixel, imageAttributes );
                        // The attributes are disposed here after use; the branch at the end
                        // disposes them when no content is drawn.
                        imageAttributes.Dispose();
                    }
                }
                DevStudioLogo.imageMutex.ReleaseMutex();
                if (!previewSize.IsEmpty)
                {
                    savedFrontAdornment = null;
                    savedBackColor = System.Drawing.Color.Empty;
                    frame = this.chart.XH;
                    exporting = false;
                    // Exports only when nothing is cached. This adornment and the front adornment
                    // are taken out, and the chart is exported at four times the preview size on a
                    // transparent background. If that throws, it retries as an opaque image at
                    // twice the size with the original back colour. WL.N1 and WL.N0 bracket the
                    // export.
                    if (this.chartImage == null)
                    {
                        exporting = true;
                        savedFrontAdornment = frame.FrontAdornment;
                        savedBackColor = this.chart.ChartBackColor;
                        frame.BackAdornmentObject = this.previousBackAdornment;
                        frame.FrontAdornment = null;
                        this.PrepareForExport( frame );
                        this.chart.WL.N1();
                        try
                        {
                            this.chart.ChartBackColor = System.Drawing.Color.Transparent;
                            this.chart.ExportSize = new System.Drawing.Size( ( previewSize.Width * 4 ), ( previewSize.Height * 4 ) );
                            this.chartImage = this.chart.ExportImage( null );
                        }
                        catch
                        {
                            this.chart.ChartBackColor = savedBackColor;
                            this.chart.ExportSize = new System.Drawing.Size( ( previewSize.Width * 2 ), ( previewSize.Height * 2 ) );
                            this.chartImage = this.chart.ExportOpaqueImage( null );
                        }
                        this.chart.WL.N0();
                    }
                    // The preview is centred under the logo and side-image pair, and its top sits
                    // at contentBottom just below the title.
                    previewX = logoWidth;
                    previewX += sideImageSize.Width;
                    previewX -= previewSize.Width;
                    previewX /= 2;
                    previewX += logoPos.X;
                    previewRect = new System.Drawing.RectangleF( previewX, contentBottom, previewSize.Width, previewSize.Height );
                    graphicsex.DrawImage( this.chartImage, previewRect );
                    // State is restored only on the paint that exported. This adornment goes back
                    // into the frame, the export size is cleared and the frame layout is
                    // recalculated.
                    if (exporting)
                    {
                        frame.BackAdornmentObject = this;
                        frame.FrontAdornment = savedFrontAdornment;
                        this.RestoreAfterExport( frame );
                        this.chart.ChartBackColor = savedBackColor;
                        this.chart.ExportSize = System.Drawing.Size.Empty;
                        this.chart.XH.RecalcLayout( null, ( SysaVo.ChartFX.Base.LayoutFlag ) 3 );
                    }
                }
                this.DrawText( graphicsex, textRect, titleTop, titleFontSize, title, textColor, offset );
                // Passing -1 bottom-aligns the message inside textRect instead of placing it at a
                // given Y.
                this.DrawText( graphicsex, textRect, -1, messageFontSize, message, textColor, offset );
            }
            else if (imageAttributes != null)
            {
                imageAttributes.Dispose();
            }
            graphicsex.Graphics.ResetClip();
            return SysaVo.ChartFX.Base.AdornmentFlag.Default;
        }

        void System.IDisposable.Dispose()
        {
        }

        HitType SysaVo.ChartFX.Base.IUIObject.HitType
        {
            get
            {
                return HitType.None;
            }
        }

        object SysaVo.ChartFX.Base.IUIObject.GetValue( SysaVo.ChartFX.Base.UIValue value )
        {
            if ( value == ( SysaVo.ChartFX.Base.UIValue ) 2 )
            {
                if ( this.upgradeLink == null )
                {
                    this.upgradeLink = new Link();
                    this.upgradeLink.Url = ( "http://" + DevStudioLogo.GetUpgradeUrl( this.chart ) );
                }
                return this.upgradeLink;
            }
            return null;
        }

        bool SysaVo.ChartFX.Base.IUIObject.MouseTrack( int x, int y )
        {
            return false;
        }

        int SysaVo.ChartFX.Base.IUIObject.GetCommandMenu( object item, int x, int y )
        {
            return -1;
        }

        void SysaVo.ChartFX.Base.IUIObject.OnCommandEvent( object item, SysaVo.ChartFX.Base.CommandsEventArgs args )
        {
        }

        string SysaVo.ChartFX.Base.IUIObject.GetString( SysaVo.ChartFX.Base.UIString value )
        {
            return null;
        }

        /// <summary>
        /// Finds the first occurrence of "key=" anywhere in the settings string and returns the
        /// text after it up to the next ';' or the end. For example, "A=1;DSN=Charts" with key
        /// "DSN" gives "Charts". A null settings string or an absent key returns the default.
        /// </summary>
        private static string GetSetting( ChartCore chart2, string strKey, string strDefValue )
        {
            string settings;
            string prefix;
            int prefixLength;
            int start;
            int end;
            settings = chart2.WL.aoz;
            prefix = string.Format( "{0}=", strKey );
            prefixLength = prefix.Length;
            if ( settings != null )
            {
                start = settings.IndexOf( prefix );
            }
            else
            {
                start = -1;
            }
            if ( start == -1 )
            {
                return strDefValue;
            }
            start += prefixLength;
            end = settings.IndexOf( ';', start );
            if ( end == -1 )
            {
                end = settings.Length;
            }
            return settings.Substring( start, ( end - start ) );
        }

        internal static string GetUpgradeUrl( ChartCore chart2 )
        {
            return DevStudioLogo.GetSetting( chart2, "DSU", "www.contoso.example/upgradedevstudio/" );
        }

        internal static string GetProductName( ChartCore chart2 )
        {
            return DevStudioLogo.GetSetting( chart2, "DSN", "Contoso Tools" );
        }

        /// <summary>
        /// Size 0 returns 0, which lets the caller hide the message. Null text gives one line's
        /// height in Verdana at that size. Otherwise it returns the height of the text wrapped to
        /// rc's width, and the font is disposed afterwards.
        /// </summary>
        private int MeasureTextHeight( SysaVo.ChartFX.Base.IGraphicsEx gr, int iSize, string strText, System.Drawing.Rectangle rc )
        {
            System.Drawing.Font font;
            int height;
            if ( iSize == 0 )
            {
                return 0;
            }
            font = new System.Drawing.Font( "Verdana", iSize );
            if ( strText == null )
            {
                height = ( int ) font.GetHeight( gr.Graphics );
            }
            else
            {
                height = ( int ) gr.Graphics.MeasureString( strText, font, rc.Width ).Height;
            }
            font.Dispose();
            return height;
        }

        /// <summary>
        /// Size 0 draws nothing. Text is centred horizontally. A negative iY aligns it to the
        /// bottom of rc; otherwise rc's top moves to iY with its height kept, and text wider than
        /// rc on one line is aligned left instead.
        /// </summary>
        internal void DrawText( SysaVo.ChartFX.Base.IGraphicsEx gr, System.Drawing.Rectangle rc, int iY, int iSize, string strText, System.Drawing.Color clr, System.Drawing.Point offset )
        {
            System.Drawing.Font font;
            System.Drawing.Brush brush;
            System.Drawing.StringFormat format;
            System.Drawing.Size textSize;
            if ( iSize == 0 )
            {
                return;
            }
            font = new System.Drawing.Font( "Verdana", iSize );
            brush = new System.Drawing.SolidBrush( clr );
            format = new System.Drawing.StringFormat();
            textSize = gr.MeasureString( strText, font ).ToSize();
            format.Alignment = System.Drawing.StringAlignment.Center;
            if ( iY < 0 )
            {
                format.LineAlignment = System.Drawing.StringAlignment.Far;
            }
            else
            {
                rc.Y = iY;
                if ( textSize.Width > rc.Width )
                {
                    format.Alignment = System.Drawing.StringAlignment.Near;
                }
            }
            gr.DrawString( strText, font, brush, rc, format );
            format.Dispose();
            brush.Dispose();
            font.Dispose();
        }
    }
}
