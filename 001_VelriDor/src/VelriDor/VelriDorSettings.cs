/*
 * Three shared static colours built from RGB components: two near-grey shades and one blue shade.
 */
namespace VelriDor
{
    public class VelriDorSettings
    {
        public static Android.Graphics.Color RensanixGrey = Android.Graphics.Color.Rgb(227, 228, 228);
        public static Android.Graphics.Color RensanixGreySelected = Android.Graphics.Color.Rgb(202, 204, 203);
        public static Android.Graphics.Color RensanixBlueSelected = Android.Graphics.Color.Rgb(123, 155, 227);
    }
}
