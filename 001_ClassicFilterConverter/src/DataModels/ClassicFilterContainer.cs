/*
 * Holds one classic filter's settings, almost all of them as strings. Only FilterColor and
 * IsActive have typed values, and CarbonFilterContainerReference points to a
 * CarbonFilterContainer. The constructor gives every string member a non-null value, so readers
 * can compare or concatenate without null checks. Each new instance starts out inactive, uses the
 * shared default color, and has no linked carbon container.
 */
using System;
using System.Drawing;

namespace ClassicFilterConverter.DataModels
{
    public class ClassicFilterContainer
    {
        public string filtername;
        public string marke;
        public string modell;
        public string kategorie;
        public string land;
        /// <summary>
        /// The von/bis fields come in pairs, and each pair is kept as text rather than numbers, so
        /// nothing here checks that a value parses or that the lower bound is not above the upper
        /// one.
        /// </summary>
        public string preisvon;
        public string preisbis;
        public string ezvonmonat;
        public string ezbismonat;
        public string ezvonjahr;
        public string ezbisjahr;
        public string kmvon;
        public string kmbis;
        public string kwvon;
        public string kwbis;
        public string farbe;
        public string plz;
        public string umkreis;
        public string nichtInSeite;
        public string besonderheiten;
        public string mailbenachrichtigung;
        public string Fuel { get; set; }
        public string Gear { get; set; }
        public string SellerType { get; set; }
        public string Freetext { get; set; }
        public string Accident { get; set; }
        /// <summary>
        /// TranslateDoorCount maps only "2", "4" and "6" to ranges; the empty default and every
        /// other value become "beliebig".
        /// </summary>
        public string DoorCount { get; set; }
        public Color FilterColor { get; set; }
        public bool IsActive { get; set; }
        public string ModelVariant { get; set; }
        /// <summary>
        /// FromArgb with three arguments sets alpha to 255, so this is an opaque light gray that
        /// every instance starts with.
        /// </summary>
        public static readonly Color DEFAULT_FILTER_COLOR = Color.FromArgb(225, 225, 225);
        /// <summary>
        /// Stays null until a caller links a carbon container; nothing here sets it.
        /// </summary>
        public CarbonFilterContainer CarbonFilterContainerReference { get; set; }

        public ClassicFilterContainer()
        {
            IsActive = false;
            filtername = String.Empty;
            marke = String.Empty;
            modell = String.Empty;
            kategorie = String.Empty;
            land = String.Empty;
            preisvon = String.Empty;
            preisbis = String.Empty;
            ezvonmonat = String.Empty;
            ezbismonat = String.Empty;
            ezvonjahr = String.Empty;
            ezbisjahr = String.Empty;
            kmvon = String.Empty;
            kmbis = String.Empty;
            kwvon = String.Empty;
            kwbis = String.Empty;
            farbe = String.Empty;
            nichtInSeite = String.Empty;
            besonderheiten = String.Empty;
            plz = String.Empty;
            umkreis = String.Empty;
            // This is the one string that starts with text instead of empty, so the mail flag
            // reads as the literal "false" until it is changed.
            mailbenachrichtigung = "false";
            Fuel = String.Empty;
            Gear = String.Empty;
            SellerType = String.Empty;
            Freetext = String.Empty;
            Accident = String.Empty;
            DoorCount = String.Empty;
            FilterColor = DEFAULT_FILTER_COLOR;
            CarbonFilterContainerReference = null;
            ModelVariant = String.Empty;
        }
    }
}
