/*
 * Holds fixed UI metrics shared by the activities: Margin always reads as 20, FontSizeLarge as 28,
 * and FontSize comes from RensanixSettings.FontSizeAndroid.
 */
namespace VelriDor.Activities
{
    public static class MkUi
    {
        public static int _margin;
        public static int Margin
        {
            get { return 20; }
            set
            {
                _margin = value;
            }
        }

        public static int FontSizeLarge
        {
            get { return 28; }
        }

        public static int FontSize
        {
            get { return RENSANIX.Core.RensanixSettings.FontSizeAndroid; }
        }
    }
}
