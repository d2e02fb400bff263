/*
 * Generates palettes of random solid brushes and picks, from a set of brushes, the one whose RGB
 * value is farthest from a given brush. The merge graph converter combines the two to assign
 * separate colors to graph columns.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace com.ibm.team.scm.ui.merges
{
    public class ColorUtil
    {
        public static Brush[] chooseContrastingColors(Brush originalColor, int numberOfDesiredColors)
        {
            // With lightenUp false, every generated brush is fully opaque.
            return chooseContrastingColors(originalColor, numberOfDesiredColors, false);
        }

        public static Brush[] chooseContrastingColors(Brush originalColor, int numberOfDesiredColors, bool lightenUp)
        {
            Brush[] colors = new Brush[numberOfDesiredColors];

            // The generator always uses seed 2, so two calls with the same count return the same
            // sequence of colors.
            System.Random random = new System.Random(2);

            // whether or not we are going to lighten up the colors we generate
            Byte alpha = 255;
            // A lightened palette keeps the random RGB values but sets alpha to 100 instead of
            // 255, so the colors render partly transparent.
            if (lightenUp)
            {
                alpha = 100;
            }

            for (int i = 0; i < numberOfDesiredColors; i++)
            {
                byte[] rgb = new byte[3];
                random.NextBytes(rgb);

                Color colour = Color.FromArgb(alpha, rgb[0], rgb[1], rgb[2]);

                colors[i] = new SolidColorBrush(colour);

                // Freezing makes each brush read-only, which lets the same brush be shared across
                // many drawn shapes.
                if (colors[i].CanFreeze)
                {
                    colors[i].Freeze();
                }
            }

            return colors;
        }

        /// <summary>
        /// Picks the farthest color in terms of distance from a set of candidate colors
        /// </summary>
        /// <param name="unselectedColors"></param>
        /// <param name="currentColor"></param>
        /// <returns></returns>
        public static Brush pickFarthestColor(HashSet<Brush> unselectedColors, Brush currentColor)
        {
            // An empty set returns currentColor unchanged. Because minDist starts at 0 and the
            // test is >=, any candidate replaces currentColor, including one of identical color,
            // and the last candidate among equals wins.
            Brush minColor = currentColor;
            double minDist = 0;

            foreach (Brush brush in unselectedColors)
            {
                // Both brushes are cast to SolidColorBrush, so any other brush type in the set, or
                // as currentColor, throws InvalidCastException.
                Color color1 = ((SolidColorBrush)currentColor).Color;
                Color color2 = ((SolidColorBrush)brush).Color;

                // Squared Euclidean distance in RGB space, ignoring alpha; for example, black
                // against (255, 0, 0) gives 255² = 65025.
                double dist = Math.Pow(color1.R - color2.R, 2) + Math.Pow(color1.G - color2.G, 2) + Math.Pow(color1.B - color2.B, 2);

                if (dist >= minDist)
                {
                    minDist = dist;
                    minColor = brush;
                }
            }

            return minColor;
        }
    }
}
