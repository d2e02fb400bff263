/*
 * Holds the display data for one feed item in a viewer. This covers title, description, link, two
 * optional images with tooltips, colour, date, read state and font settings, plus a CSS dictionary
 * from the caller. Font name and height start from FontData's default font with a normal style.
 * The font weight is derived from the read flag rather than stored.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.feeds.resources;
using System.Windows;
using Color = System.Drawing.Color;
namespace com.ibm.team.feeds.view.javascript
{
    public class ItemViewerLabel
    {
        private String fTitle;
        private String fDescription;
        private String fLink;
        /// <summary>
        /// Tooltips start empty rather than null.
        /// </summary>
        private String fImageTooltip = String.Empty;
        private String fSecondaryImageTooltip = String.Empty;
        private Uri fImage;
        private Uri fSecondaryImage;
        /// <summary>
        /// Defaults to black. Through the alias above this is System.Drawing.Color, not the WPF
        /// colour type.
        /// </summary>
        private Color fColor = Color.Black;
        private DateTime fDate;
        private bool isRead;
        /// <summary>
        /// Kept as the reference the caller passed in; the label does not copy it.
        /// </summary>
        private Dictionary<String, String> fCSS;
        private FontStyle fFontStyle;
        private String fFontName;
        private int fFontHeight;

        /// <summary>
        /// Font defaults are set here, so setters called afterwards override them.
        /// </summary>
        public ItemViewerLabel(Dictionary<String, String> css)
        {
            fCSS = css;
            initDefaults();
        }

        private void initDefaults()
        {
            FontData defaultMessageArgumentStyleData = FontData.GetDefaultFont();
            fFontName = defaultMessageArgumentStyleData.FontName;
            fFontHeight = defaultMessageArgumentStyleData.Height;
            fFontStyle = FontStyles.Normal;
        }

        public DateTime Date
        {
            get { return fDate; }
            set { fDate = value; }
        }

        public String Description
        {
            get { return fDescription; }
            set { fDescription = value; }
        }

        public Uri Image
        {
            get { return fImage; }
            set { fImage = value; }
        }

        public String Title
        {
            get { return fTitle; }
            set { fTitle = value; }
        }

        public String Link
        {
            get { return fLink; }
            set { fLink = value; }
        }

        public Dictionary<String, String> CSS { get { return fCSS; } }

        public bool IsRead
        {
            get { return isRead; }
            set { isRead = value; }
        }

        public String ImageToolTip
        {
            get { return fImageTooltip; }
            set { fImageTooltip = value; }
        }

        public Color Color
        {
            get { return fColor; }
            set { fColor = value; }
        }

        public FontStyle FontStyle
        {
            get { return fFontStyle; }
            set { fFontStyle = value; }
        }

        /// <summary>
        /// Unread items are bold and read ones normal. There is no setter, so changing IsRead is
        /// the only way to change the weight.
        /// </summary>
        public FontWeight FontWeight
        {
            get
            {
                if (isRead)
                {
                    return FontWeights.Normal;
                }
                else
                {
                    return FontWeights.Bold;
                }
            }
        }

        public String FontName
        {
            get { return fFontName; }
            set { fFontName = value; }
        }

        public int FontHeight
        {
            get { return fFontHeight; }
            set { fFontHeight = value; }
        }

        public Uri SecondaryImage
        {
            get { return fSecondaryImage; }
            set { fSecondaryImage = value; }
        }

        public String SecondaryImageTooltip
        {
            get { return fSecondaryImageTooltip; }
            set { fSecondaryImageTooltip = value; }
        }

        /// <summary>
        /// Name made from the image URI's local path with every slash removed: a LocalPath of
        /// /img/a.png gives imga.png. Empty when no image is set.
        /// </summary>
        public String ImageName {
            get {
                if (Image != null)
                {
                    return Image.LocalPath.Replace("/", "");
                }
                return String.Empty;
            }
        }

        /// <summary>
        /// Same rule as ImageName, applied to the secondary image.
        /// </summary>
        public String SecondaryImageName {
            get {
                if (SecondaryImage != null)
                {
                    return SecondaryImage.LocalPath.Replace("/", "");
                }
                return String.Empty;
            }
        }
    }
}
