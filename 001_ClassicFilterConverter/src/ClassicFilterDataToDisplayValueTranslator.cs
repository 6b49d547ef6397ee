/*
 * Turns short codes from classic filter data into German display texts: country codes become
 * country names and feature keywords become feature labels. Both methods are static lookups with
 * exact, case-sensitive matching and no shared state, and they differ mainly in how they treat a
 * value they do not know.
 */
using System;

namespace ClassicFilterConverter
{
    public static class ClassicFilterDataToDisplayValueTranslator
    {
        /// <summary>
        /// Maps a classic country code to its German name by exact, case-sensitive match, so "d" or
        /// "Uk" is not recognised. Any unmatched value, including null and the empty string, falls
        /// to the default and yields "Alle Länder", meaning no country restriction.
        /// </summary>
        public static string TranslateCountry(string classicCountry)
        {
            switch (classicCountry)
            {
                case "B":   return  "Belgien";
                case "D":   return "Deutschland";
                case "UK":  return "England";
                case "EST": return "Estland";
                case "F":   return "Frankreich";
                case "I":   return "Italien";
                case "HR":  return "Kroatien";
                case "LV":  return "Lettland";
                case "LT":  return "Litauen";
                case "L":   return "Luxemburg";
                case "NL":  return "Niederlande";
                case "PL":  return "Polen";
                case "RU":  return "Rußland";
                case "S":   return "Schweden";
                case "SL":  return "Slowenien";
                case "E":   return "Spanien";
                case "CH":  return "Schweiz";
                case "A":   return "Österreich";
                default:    return "Alle Länder";
            }
        }

        /// <summary>
        /// Maps a classic feature keyword to its German label. Keys are exact and case-sensitive,
        /// so "Klima" would not match "klima". The two accident keys "accident" and "KEIN
        /// UNFALLFAHRZEUG" are the same values the converter compares its Accident field against.
        /// </summary>
        public static string TranslateParticularity(string classicParticularity)
        {
            switch (classicParticularity)
            {
                case "alarm":           return "Alarmanlage"; 
                case "alufelgen":       return "Alufelgen"; 
                case "tempomat":        return "Tempomat";
                case "allrad":          return "Allradantrieb";
                case "klima":           return "Klima"; // Klimaanlage / Klimaautomatik
                case "scheckheft":      return "Scheckheftgepflegt";
                case "behindert":       return "behindertengerecht"; 
                case "umwelt":          return "Umweltplakette";
                case "bordcomputer":    return "Bordcomputer"; 
                case "standheizung":    return "Standheizung";
                case "mwst":            return "MwSt. ausweisbar";
                case "sportsitze":      return "Sportsitze";
                case "xenon":           return "Xenonscheinwerfer";
                case "servo":           return "Servolenkung"; 
                case "zentral":         return "Zentralverriegelung";
                case "taxi":            return "Taxi";
                // A second key that yields the same label as "alufelgen", so either spelling in
                // stored data displays as Alufelgen.
                case "aluflegen":       return "Alufelgen";
                case "sitzheizung":     return "Sitzheizung";
                case "anhängerkupplung": return "Anhängerkupplung"; 
                case "leder":             return "Lederausstattung";
                case "nebel":            return "Nebelscheinwerfer"; 
                case "tuning":          return "Tuning"; 
                case "schiebedach":     return "Schiebedach"; 
                case "airbag":          return "Airbag"; 
                case "einparkhilfe":    return "Einparkhilfe"; 
                case "wegfahrsperre":   return "Wegfahrsperre"; 
                case "navi":            return "Navigationssystem"; 
                case "fensterheber":    return "Fensterheber"; 
                case "traktion":            return "Traktionskontrolle";
                case "partikel":            return "Partikelfilter"; 
                case "accident":            return "Unfallfahrzeug"; 
                case "KEIN UNFALLFAHRZEUG": return "unfallfrei"; 
                // An unknown keyword is written to the console and then returned unchanged, so the
                // caller still gets a displayable string and a null input comes back as null.
                default:            
                    Console.WriteLine("TranslateParticularity: Konnte die Besonderheit \"{0}\" nicht übersetzen!", classicParticularity);
                    return classicParticularity;
            }
        }
    }
}
