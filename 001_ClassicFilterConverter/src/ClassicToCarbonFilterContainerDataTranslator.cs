/*
 * Maps a classic door-count value to a German door-range label: "2", "4" and "6" each become a
 * two-value range, and any other input becomes "beliebig".
 */
namespace ClassicFilterConverter
{
    public static class ClassicToCarbonFilterContainerDataTranslator
    {
        public static string TranslateDoorCount(string classicDoorCount)
        {
            switch (classicDoorCount)
            {
                case "2":
                    return "2 bis 3 Türen";
                case "4":
                    return "4 bis 5 Türen";
                case "6":
                    return "6 bis 7 Türen";
                // Null, empty and unlisted counts such as "3" or "5" all end up here.
                default:
                    return "beliebig";
            }
        }
    }
}
