/*
 * Converts classic search filters into carbon filter containers, one output per input, and
 * translates each field into the values the carbon side expects. The list overload calls the
 * single-filter overload in input order. That overload links the two containers to each other,
 * then maps brand, models, categories, ranges, radius, fuel, colour, gear, vehicle type, feature
 * flags, equipment list, seller, accident handling, country, mail flag and free text, and names
 * the filter last. The only state is the naming switch fixed in the constructor. It chooses
 * between a name that BuildCarbonStandardFiltername builds from the converted fields and the
 * classic filter's own name.
 */
using ClassicFilterConverter.DataModels;
using System;
using System.Collections.Generic;

namespace ClassicFilterConverter
{
    public class ClassicToCarbonFilterConverter
    {
        /// <summary>
        /// Set once by the constructor. When true, every converted filter gets a generated name
        /// instead of the classic one.
        /// </summary>
        private readonly bool useDefaultCarbonFilterName;
        public ClassicToCarbonFilterConverter(bool useDefaultCarbonFilterName) 
        {
            this.useDefaultCarbonFilterName = useDefaultCarbonFilterName;
        }

        /// <summary>
        /// Returns a new list with one converted container per input, in input order, so an empty
        /// input gives an empty list. Each input filter is also changed, because the single-filter
        /// overload stores a back-reference on it.
        /// </summary>
        public List<CarbonFilterContainer> Convert(List<ClassicFilterContainer> classicFilters)
        {
            List<CarbonFilterContainer> carbonFilters = new List<CarbonFilterContainer>();

            foreach (ClassicFilterContainer filter in classicFilters)
            {
                carbonFilters.Add(Convert(filter));
            }

            return carbonFilters;
        }

        public CarbonFilterContainer Convert(ClassicFilterContainer classicFilter)
        {
            CarbonFilterContainer carbonFilter = new CarbonFilterContainer();

            // The two containers are linked in both directions, so after conversion the classic
            // filter points to its carbon counterpart and the carbon filter points back to it.
            carbonFilter.ClassicFilterReference = classicFilter;
            classicFilter.CarbonFilterContainerReference = carbonFilter;

            // Brand names are normalised to the carbon spelling. The two "any" markers become
            // "Alle Marken" and a handful of spellings are rewritten, while every other brand
            // passes through as it is.
            if ((classicFilter.marke == "Alle") || (classicFilter.marke == "(beliebig)"))
                carbonFilter.marke = "Alle Marken";
            else if (classicFilter.marke == "Bugati")
                carbonFilter.marke = "Bugatti";
            else if (classicFilter.marke == "Citroén")
                carbonFilter.marke = "Citroen";
            else if (classicFilter.marke == "JEEP")
                carbonFilter.marke = "Jeep";
            else if (classicFilter.marke == "Mini")
                carbonFilter.marke = "MINI";
            else if (classicFilter.marke == "Volkswagen")
                carbonFilter.marke = "VW";
            else
                carbonFilter.marke = classicFilter.marke; // Alfa-Romeo, Saab, ...

            // Contains runs before IsNullOrEmpty, so modell must be non-null here. A value
            // containing "beliebig", or an empty value, leaves modelle untouched.
            if (!classicFilter.modell.Contains("beliebig") && !String.IsNullOrEmpty(classicFilter.modell))
            {
                carbonFilter.modelle = classicFilter.modell;
            }

            // The variant is appended to a copied model, e.g. modell "Golf" and ModelVariant "GTI"
            // give "Golf, GTI". With no model copied, the variant stands alone. That depends on
            // modelle equalling String.Empty when nothing was copied, because the check compares
            // against String.Empty and not against null.
            if (!String.IsNullOrEmpty(classicFilter.ModelVariant))
            {
                if(carbonFilter.modelle == String.Empty)
                    carbonFilter.modelle = classicFilter.ModelVariant;
                else
                    carbonFilter.modelle = carbonFilter.modelle + ", " + classicFilter.ModelVariant;
            }

            carbonFilter.modellausschluss = classicFilter.nichtInSeite;

            #region kategorien

            // Categories are matched by substring and collected as a comma-separated list. The
            // whole block is skipped for "Alle", for an empty value, or for anything containing
            // "beliebig", and kategorien then keeps its existing value.
            if ((classicFilter.kategorie != "Alle") && !(classicFilter.kategorie == String.Empty) && !classicFilter.kategorie.Contains("beliebig"))
            {
                if (classicFilter.kategorie.Contains("2/3"))
                    carbonFilter.kategorien += "2/3-Türer, ";
                if (classicFilter.kategorie.Contains("4/5"))
                    carbonFilter.kategorien += "4/5-Türer, ";
                if (classicFilter.kategorie.Contains("Cabrio"))
                    carbonFilter.kategorien += "Cabrio, ";
                if (classicFilter.kategorie.Contains("Coupe"))
                    carbonFilter.kategorien += "Coupe, ";
                if (classicFilter.kategorie.Contains("Pickup"))
                    carbonFilter.kategorien += "Geländewagen/Pickup, ";
                if (classicFilter.kategorie.Contains("Kleinwagen"))
                    carbonFilter.kategorien += "Kleinwagen, ";
                if (classicFilter.kategorie.Contains("Kombi"))
                    carbonFilter.kategorien += "Kombi / Van, ";
                if (classicFilter.kategorie.Contains("Lieferwagen"))
                    carbonFilter.kategorien += "Lieferwagen, ";
                if (classicFilter.kategorie.Contains("Limousine"))
                    carbonFilter.kategorien += "Limousine, ";
                // This check runs after the Kombi check on purpose. If "Kombi / Van" is already
                // listed, the plain "Van" is not added, but "Van / (Klein-)Bus" always is.
                // Example: kategorie "Kombi, Van" yields "Kombi / Van, Van / (Klein-)Bus".
                if (classicFilter.kategorie.Contains("Van"))
                {
                    if(!carbonFilter.kategorien.Contains("Kombi / Van"))
                        carbonFilter.kategorien += "Van, ";

                    carbonFilter.kategorien += "Van / (Klein-)Bus, ";
                }
                if (classicFilter.kategorie.Contains("Andere") && !carbonFilter.kategorien.Contains("Andere PKW"))
                    carbonFilter.kategorien += "Andere PKW, ";

                // TrimEnd strips every trailing comma and space, e.g. "Cabrio, Coupe, " becomes
                // "Cabrio, Coupe".
                if(carbonFilter.kategorien.EndsWith(", "))
                    carbonFilter.kategorien = carbonFilter.kategorien.TrimEnd(',',' ');
            }
            #endregion

            carbonFilter.isactive = classicFilter.IsActive;

            carbonFilter.preisvon = classicFilter.preisvon;
            carbonFilter.preisbis = classicFilter.preisbis;

            carbonFilter.ezjahrvon = classicFilter.ezvonjahr;
            carbonFilter.ezjahrbis = classicFilter.ezbisjahr;

            carbonFilter.ezmonatvon = classicFilter.ezvonmonat;
            carbonFilter.ezmonatbis = classicFilter.ezbismonat;

            carbonFilter.kwvon = classicFilter.kwvon;
            carbonFilter.kwbis = classicFilter.kwbis;

            carbonFilter.kilometervon = classicFilter.kmvon;
            carbonFilter.kilometerbis = classicFilter.kmbis;

            carbonFilter.DoorCount = ClassicToCarbonFilterContainerDataTranslator.TranslateDoorCount(classicFilter.DoorCount); 

            carbonFilter.postleitzahlen = classicFilter.plz;

            // A classic colour is copied only when it differs from the default. Otherwise the
            // carbon container keeps the filterColor it already had.
            if (classicFilter.FilterColor != ClassicFilterContainer.DEFAULT_FILTER_COLOR)
                carbonFilter.filterColor = classicFilter.FilterColor;

            // This must be set before the country block below, which reads carbonFilter.umkreis.
            // "alle" maps to "unbegrenzt", and every other radius value is copied unchanged.
            if (classicFilter.umkreis == "kein Umkreis")
                carbonFilter.umkreis = "kein Umkreis";
            else if (classicFilter.umkreis == "alle")
                carbonFilter.umkreis = "unbegrenzt";
            else
                carbonFilter.umkreis = classicFilter.umkreis;

            // Kraftstoffart
            carbonFilter.kraftstoffart = "beliebig";
            // Fuel starts as "beliebig" and is narrowed only on an exact match. The three gas
            // spellings all collapse to "Gas", and an unrecognised fuel stays "beliebig".
            if (classicFilter.Fuel == "Benzin")
                carbonFilter.kraftstoffart = "Benzin";
            else if (classicFilter.Fuel == "Diesel")
                carbonFilter.kraftstoffart = "Diesel";
            else if (classicFilter.Fuel == "Elektro")
                carbonFilter.kraftstoffart = "Elektro";
            else if ((classicFilter.Fuel == "Gas") || (classicFilter.Fuel == "Autogas (LPG)") || (classicFilter.Fuel == "Erdgas (CNG)"))
                carbonFilter.kraftstoffart = "Gas";
            else if (classicFilter.Fuel == "Wasserstoff")
                carbonFilter.kraftstoffart = "Wasserstoff";

            // farbe must be non-null for ToLower. Lower-casing first lets the checks below match
            // any capitalisation, e.g. "Beliebig" becomes "beliebig" and then the empty string,
            // meaning no colour restriction.
            carbonFilter.farbe = classicFilter.farbe.ToLower();
            if (carbonFilter.farbe == "violet")
                carbonFilter.farbe = "violett";

            if (carbonFilter.farbe == "beliebig")
                carbonFilter.farbe = "";

            // metallic is only ever set to true here and never reset. When the keyword is absent,
            // the container keeps its existing value.
            if (classicFilter.besonderheiten.Contains("metallic"))
                carbonFilter.metallic = true;
                
            carbonFilter.getriebeart = "beliebig";
            // Only the two exact gear values are carried over, and anything else leaves
            // "beliebig".
            if (classicFilter.Gear == "Automatik")
                carbonFilter.getriebeart = "Automatik";
            else if (classicFilter.Gear == "Schaltgetriebe")
                carbonFilter.getriebeart = "Schaltgetriebe";

            // Emission class and environment sticker are always set to "beliebig", and no classic
            // field feeds them.
            carbonFilter.schadstoffklasse = "beliebig";

            carbonFilter.umweltplakette = "beliebig";

            // The first matching vehicle type wins, checked in this order. So besonderheiten
            // holding both "Gebrauchtwagen" and "Oldtimer" yields "Gebrauchtwagen". "Neufahrzeug"
            // is renamed "Neuwagen".
            if (classicFilter.besonderheiten.Contains("Gebrauchtwagen"))
                carbonFilter.fahrzeugart = "Gebrauchtwagen";
            else if (classicFilter.besonderheiten.Contains("Jahreswagen"))
                carbonFilter.fahrzeugart = "Jahreswagen";
            else if (classicFilter.besonderheiten.Contains("Neufahrzeug"))
                carbonFilter.fahrzeugart = "Neuwagen";
            else if (classicFilter.besonderheiten.Contains("Oldtimer"))
                carbonFilter.fahrzeugart = "Oldtimer";
            else if (classicFilter.besonderheiten.Contains("Vorführwagen"))
                carbonFilter.fahrzeugart = "Vorführwagen";
            else
                carbonFilter.fahrzeugart = "beliebig";

            // Each flag from here on is only switched on when its keyword is present, and none is
            // set to false in this method. Leder and Schiebedach are checked under both a
            // capitalised and a lower-case keyword, so either form enables them.
            if (classicFilter.besonderheiten.Contains("ABS"))
                carbonFilter.bes_alle_abs = true;

            if (classicFilter.besonderheiten.Contains("Allradantrieb"))
                carbonFilter.bes_alle_allrad = true;

            if (classicFilter.besonderheiten.Contains("Anhängerkupplung"))
                carbonFilter.bes_alle_anhaengerkupplung = true;

            // One keyword enables both behindertengerecht flags, the mobile_ one and the
            // autoscout_ one.
            if (classicFilter.besonderheiten.Contains("behindertengerecht"))
            {
                carbonFilter.bes_mobile_behindertengerecht = true;
                carbonFilter.bes_autoscout_behindertengerecht = true;
            }

            if (classicFilter.besonderheiten.Contains("el. Fensterheber"))
                carbonFilter.bes_alle_elfensterheber = true;

            if (classicFilter.besonderheiten.Contains("el. Wegfahrsperre"))
                carbonFilter.bes_alle_wegfahrsperre = true;

            if (classicFilter.besonderheiten.Contains("Garantie"))
                carbonFilter.bes_autoscout_garantie = true;

            // Either keyword gives the same climate value. Without one of them, klimatisierung is
            // "beliebig".
            if (classicFilter.besonderheiten.Contains("Klimaanlage"))
                carbonFilter.klimatisierung = "Klimaanlage / Klimaautomatik";
            else if (classicFilter.besonderheiten.Contains("klima"))
                carbonFilter.klimatisierung = "Klimaanlage / Klimaautomatik";
            else
                carbonFilter.klimatisierung = "beliebig";

            if (classicFilter.besonderheiten.Contains("Lederausstattung"))
                carbonFilter.bes_alle_leder = true;

            if (classicFilter.besonderheiten.Contains("leder"))
                carbonFilter.bes_alle_leder = true;

            if (classicFilter.besonderheiten.Contains("Leichtmetallfelgen"))
                carbonFilter.bes_alle_alufelgen = true;

            if (classicFilter.besonderheiten.Contains("MwSt. ausweisbar"))
                carbonFilter.bes_alle_mwstausweisbar = true;

            if (classicFilter.besonderheiten.Contains("Navigationssystem"))
                carbonFilter.bes_alle_navi = true;

            if (classicFilter.besonderheiten.Contains("Schiebedach"))
                carbonFilter.bes_alle_schiebedach = true;

            if (classicFilter.besonderheiten.Contains("schiebedach"))
                carbonFilter.bes_alle_schiebedach = true;

            if (classicFilter.besonderheiten.Contains("Stabilitätskontrolle"))
                carbonFilter.bes_alle_esp = true;

            if (classicFilter.besonderheiten.Contains("Taxi"))
                carbonFilter.bes_mobile_taxi = true;

            if (classicFilter.besonderheiten.Contains("Zentralverriegelung"))
                carbonFilter.bes_alle_zentralverriegelung = true;


            #region Ausstattungen

            // Equipment labels are appended as ", "-separated text in the fixed order of these
            // checks, not in input order, and the trailing separator is trimmed after the last
            // check. Example: keywords "navi" and "airbag" give "Airbag, Navigationssystem".
            if (classicFilter.besonderheiten.Contains("airbag"))
                carbonFilter.Ausstattung += "Airbag, ";

            if (classicFilter.besonderheiten.Contains("alarm"))
                carbonFilter.Ausstattung += "Alarmanlage, ";

            if (classicFilter.besonderheiten.Contains("allrad"))
                carbonFilter.Ausstattung += "Allrad, ";

            if (classicFilter.besonderheiten.Contains("alufelgen"))
                carbonFilter.Ausstattung += "Alufelgen, ";

            if (classicFilter.besonderheiten.Contains("anhängerkupplung"))
                carbonFilter.Ausstattung += "Anhängerkupplung, ";

            if (classicFilter.besonderheiten.Contains("behindert"))
                carbonFilter.Ausstattung += "Behindertengerecht, ";

            if (classicFilter.besonderheiten.Contains("bordcomputer"))
                carbonFilter.Ausstattung += "Bordcomputer, ";

            // Two keywords feed one label. If both are present the label is still added only once,
            // because both sit in a single condition.
            if (classicFilter.besonderheiten.Contains("einparkhilfe") || classicFilter.besonderheiten.Contains("distance"))
                carbonFilter.Ausstattung += "Einparkhilfe, ";

            if (classicFilter.besonderheiten.Contains("fensterheber"))
                carbonFilter.Ausstattung += "el. Fensterheber, ";

            if (classicFilter.besonderheiten.Contains("klima"))
                carbonFilter.klimatisierung = "Klimaanlage / Klimaautomatik";

            if (classicFilter.besonderheiten.Contains("leder"))
                carbonFilter.Ausstattung += "Lederausstattung, ";

            if (classicFilter.besonderheiten.Contains("mwst"))
                carbonFilter.Ausstattung += "MwSt. ausweisbar, ";

            if (classicFilter.besonderheiten.Contains("navi"))
                carbonFilter.Ausstattung += "Navigationssystem, ";

            if (classicFilter.besonderheiten.Contains("nebel"))
                carbonFilter.Ausstattung += "Nebelscheinwerfer, ";

            if (classicFilter.besonderheiten.Contains("partikel"))
                carbonFilter.Ausstattung += "Partikelfilter, ";

            if (classicFilter.besonderheiten.Contains("scheckheft"))
                carbonFilter.Ausstattung += "Scheckheftgepflegt, ";

            if (classicFilter.besonderheiten.Contains("schiebedach"))
                carbonFilter.Ausstattung += "Schiebedach, ";

            if (classicFilter.besonderheiten.Contains("servo"))
                carbonFilter.Ausstattung += "Servolenkung, ";

            if (classicFilter.besonderheiten.Contains("sitzheizung"))
                carbonFilter.Ausstattung += "Sitzheizung, ";

            if (classicFilter.besonderheiten.Contains("sportsitze"))
                carbonFilter.Ausstattung += "Sportsitze, ";

            if (classicFilter.besonderheiten.Contains("standheizung"))
                carbonFilter.Ausstattung += "Standheizung, ";

            if (classicFilter.besonderheiten.Contains("taxi"))
                carbonFilter.Ausstattung += "Taxi, ";

            if (classicFilter.besonderheiten.Contains("tempomat"))
                carbonFilter.Ausstattung += "Tempomat, ";

            if (classicFilter.besonderheiten.Contains("traktion"))
                carbonFilter.Ausstattung += "Traktionskontrolle, ";

            if (classicFilter.besonderheiten.Contains("tuning"))
                carbonFilter.Ausstattung += "Tuning, ";

            if (classicFilter.besonderheiten.Contains("wegfahrsperre"))
                carbonFilter.Ausstattung += "Wegfahrsperre, ";

            if (classicFilter.besonderheiten.Contains("xenon"))
                carbonFilter.Ausstattung += "Xenonscheinwerfer, ";

            if (classicFilter.besonderheiten.Contains("zentral"))
                carbonFilter.Ausstattung += "Zentralverriegelung, ";

            // Trim Ausstattungen komplett
            if (carbonFilter.Ausstattung.EndsWith(", "))
                carbonFilter.Ausstattung = carbonFilter.Ausstattung.TrimEnd(',', ' ');

            #endregion

            // Anbieter
            if (classicFilter.SellerType == "Privat")
                carbonFilter.anbieter = "nur Privatinserate";
            else if(classicFilter.SellerType == "Händler")
                carbonFilter.anbieter = "nur Händlerinserate";
            else
                carbonFilter.anbieter = "Händler- und Privatinserate";

            // Unfall
            carbonFilter.unfallfahrzeug = "Auch anzeigen";
            // Accident handling defaults to also showing accident cars. The two keys switch the
            // filter to either excluding accident cars or showing only them.
            if (classicFilter.Accident == "KEIN UNFALLFAHRZEUG")
                carbonFilter.unfallfahrzeug = "Nicht anzeigen";
            else if (classicFilter.Accident == "accident")
                carbonFilter.unfallfahrzeug = "Nur anzeigen";

            #region Land

            // The code-to-name table here matches TranslateCountry, and unknown codes become "Alle
            // Länder". The mapped name is used only when umkreis is "kein Umkreis". Any radius,
            // including "unbegrenzt", forces land to "Deutschland".
            string landAsShort = classicFilter.land;
            string landAsLong = "";

            if (landAsShort == "B")
                landAsLong = "Belgien";
            else if (landAsShort == "D")
                landAsLong = "Deutschland";
            else if (landAsShort == "UK")
                landAsLong = "England";
            else if (landAsShort == "EST")
                landAsLong = "Estland";
            else if (landAsShort == "F")
                landAsLong = "Frankreich";
            else if (landAsShort == "I")
                landAsLong = "Italien";
            else if (landAsShort == "HR")
                landAsLong = "Kroatien";
            else if (landAsShort == "LV")
                landAsLong = "Lettland";
            else if (landAsShort == "LT")
                landAsLong = "Litauen";
            else if (landAsShort == "L")
                landAsLong = "Luxemburg";
            else if (landAsShort == "NL")
                landAsLong = "Niederlande";
            else if (landAsShort == "PL")
                landAsLong = "Polen";
            else if (landAsShort == "RU")
                landAsLong = "Rußland";
            else if (landAsShort == "S")
                landAsLong = "Schweden";
            else if (landAsShort == "SL")
                landAsLong = "Slowenien";
            else if (landAsShort == "E")
                landAsLong = "Spanien";
            else if (landAsShort == "CH")
                landAsLong = "Schweiz";
            else if (landAsShort == "A")
                landAsLong = "Österreich";
            else
                landAsLong = "Alle Länder";

            // entscheidend ist nur, ob bei CarbonFilter "ganz Deutschland" oder "Ausland" ausgewählt ist
            if (carbonFilter.umkreis != "kein Umkreis")
                carbonFilter.land = "Deutschland";
            else
                carbonFilter.land = landAsLong; 
            #endregion

            // Only the exact lower-case string "true" enables mail notification. "True" or "1"
            // leave the flag as it was.
            if (classicFilter.mailbenachrichtigung == "true")
                carbonFilter.sendMailNotification = true;

            // get volltext, split by ',' 
            string[] volltextWords = classicFilter.Freetext.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            // Each comma-separated term becomes a "3;0;term;0;" group. For example, Freetext
            // "Cabrio, autom. Getriebe" builds "3;0;Cabrio;0;3;0;autom. Getriebe;0;".
            // RemoveEmptyEntries drops the empty pieces from doubled commas, but a whitespace-only
            // piece survives and becomes "3;0;;0;".
            string volltextString = String.Empty;

            foreach (string word in volltextWords)
            {
                // build carbon search-syntax string
                // Beispiel: 3;0;Cabrio;0;3;0;autom. Getriebe;0;
                volltextString += ("3;0;" + word.Trim() + ";0;");
            }

            // When there are no terms, volltext is not assigned and keeps its existing value.
            // TrimEnd removes every trailing semicolon, so the example above ends in "Getriebe;0".
            if (!String.IsNullOrEmpty(volltextString))
                carbonFilter.volltext = volltextString.TrimEnd(';');

            // Set Filtername
            if (useDefaultCarbonFilterName)
            {
                // Naming comes last because the generated name is built from the already converted
                // marke, modelle and price fields.
                carbonFilter.filtername = this.BuildCarbonStandardFiltername(carbonFilter);
            }
            else
            {
                carbonFilter.filtername = classicFilter.filtername;
            }
            return carbonFilter;
        }

        /// <summary>
        /// Builds "marke - modelle", or "marke - Alle Modelle" when modelle is empty, then adds the
        /// price range. Example: VW, Golf, 5000 and 10000 give "VW - Golf - von 5000 € bis 10000
        /// €". With only preisbis 10000 the result is "VW - Alle Modelle - bis 10000 €". On any
        /// exception it falls back to the filtername the container currently holds.
        /// </summary>
        private string BuildCarbonStandardFiltername(CarbonFilterContainer filterContainer)
        {
            try
            {
                string filtername = filterContainer.marke;

                if (filterContainer.modelle != "")
                    filtername = filtername + " - " + filterContainer.modelle;
                else
                    filtername += " - Alle Modelle";

                if (filterContainer.preisvon != "")
                    filtername = filtername + " - von " + filterContainer.preisvon + " €";

                if (filterContainer.preisbis != "")
                {
                    // The " - von " check decides whether the bis part continues the from-part or
                    // starts a segment of its own.
                    if (filtername.Contains(" - von "))
                        filtername = filtername + " bis " + filterContainer.preisbis + " €";
                    else
                        filtername = filtername + " - bis " + filterContainer.preisbis + " €";
                }

                return filtername;
            }
            catch (Exception)
            {
                return filterContainer.filtername;
            }
        }
    }
}
