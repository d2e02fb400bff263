/*
 * Converts a hue in degrees, with saturation and luminosity from 0 to 1, into 0–255 RGB integers.
 * The hue picks one of six 60-degree sectors. Within that sector one channel gets the chroma, one
 * gets the intermediate value and one gets zero, and then all three are shifted up by luminosity
 * minus half the chroma. Hues of 360 or more fall to the last branch, which gives all three
 * channels the same value, a gray.
 */
namespace com.ibm.team.foundation.core.utils
{
    public class HSLColorUtil
    {
        /*
         * This method converts HSL color values to RGB
         * References:
         * http://en.wikipedia.org/wiki/HSL_and_HSV
         */
        public static void GetRGBFromHSLColor(int hue, float saturation, float luminosity, out int R, out int G, out int B)
        {
            float magic1, magic2;
            float magicHelper = (hue / 60f);
            // magic2 is the chroma. Both branches multiply by saturation.
            if (luminosity < 0.5) magic2 = 2 * luminosity * saturation;
            else magic2 = ((2 - 2 * luminosity) * saturation);
            magic1 = 2 * luminosity - magic2;
            float Rf, Gf, Bf;
            // Intermediate value X = C·(1 − |H′ mod 2 − 1|); e.g. hue 90, s 1, l 0.5 gives H′ 1.5,
            // C 1 and X 0.5, so sector 1 yields R 0.5, G 1, B 0.
            float magicHelperMod = magic2 * (1 - System.Math.Abs(magicHelper % 2 - 1));
            if (magicHelper < 1)
            {
                Rf = magic2;
                Gf = magicHelperMod;
                Bf = 0;
            }
            else if (magicHelper < 2)
            {
                Rf = magicHelperMod;
                Gf = magic2;
                Bf = 0;
            }
            else if (magicHelper < 3)
            {
                Rf = 0;
                Gf = magic2;
                Bf = magicHelperMod;
            }
            else if (magicHelper < 4)
            {
                Rf = 0;
                Gf = magicHelperMod;
                Bf = magic2;
            }
            else if (magicHelper < 5)
            {
                Rf = magicHelperMod;
                Gf = 0;
                Bf = magic2;
            }
            else if (magicHelper < 6)
            {
                Rf = magic2;
                Gf = 0;
                Bf = magicHelperMod;
            }
            else
            {
                Rf = 0;
                Gf = 0;
                Bf = 0;
            }
            float magic = luminosity - (magic2 / 2);
            // Casting truncates: with offset 0 the 0.5 above becomes 127.5, which gives 127 and a
            // result of (127, 255, 0).
            R = (int)((Rf + magic) * 255);
            G = (int)((Gf + magic) * 255);
            B = (int)((Bf + magic) * 255);
        }
    }
}
