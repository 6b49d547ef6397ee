using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using ClassicFilterConverter.DataModels;

namespace ClassicFilterConverter.XML
{
    /// <summary>
    /// Reads a classic filter XML file into ClassicFilterContainer objects. Every element below the
    /// root is one filter, and each of its child elements is named exactly as the container member
    /// it fills.
    /// </summary>
    public class ClassicFiltersXmlReader
    {
        private readonly string path;

        /// <summary>
        /// The path is only stored here; a missing file or folder surfaces as an exception from
        /// Read.
        /// </summary>
        public ClassicFiltersXmlReader(string path)
        {
            this.path = path;
        }

        /// <summary>
        /// Exceptions from loading and parsing are not caught, so the caller can report them. A
        /// root without filter elements gives an empty list.
        /// </summary>
        public List<ClassicFilterContainer> Read()
        {
            List<ClassicFilterContainer> classicFilters = new List<ClassicFilterContainer>();
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(this.path);

            foreach (XmlNode filter in xmlDoc.DocumentElement.ChildNodes)
            {
                if (filter.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                // A missing element keeps the default the container's constructor set.
                // CarbonFilterContainerReference is not read; the converter sets it.
                ClassicFilterContainer classicFilter = new ClassicFilterContainer();

                classicFilter.filtername = readText(filter, "filtername", classicFilter.filtername);
                classicFilter.marke = readText(filter, "marke", classicFilter.marke);
                classicFilter.modell = readText(filter, "modell", classicFilter.modell);
                classicFilter.kategorie = readText(filter, "kategorie", classicFilter.kategorie);
                classicFilter.land = readText(filter, "land", classicFilter.land);
                classicFilter.preisvon = readText(filter, "preisvon", classicFilter.preisvon);
                classicFilter.preisbis = readText(filter, "preisbis", classicFilter.preisbis);
                classicFilter.ezvonmonat = readText(filter, "ezvonmonat", classicFilter.ezvonmonat);
                classicFilter.ezbismonat = readText(filter, "ezbismonat", classicFilter.ezbismonat);
                classicFilter.ezvonjahr = readText(filter, "ezvonjahr", classicFilter.ezvonjahr);
                classicFilter.ezbisjahr = readText(filter, "ezbisjahr", classicFilter.ezbisjahr);
                classicFilter.kmvon = readText(filter, "kmvon", classicFilter.kmvon);
                classicFilter.kmbis = readText(filter, "kmbis", classicFilter.kmbis);
                classicFilter.kwvon = readText(filter, "kwvon", classicFilter.kwvon);
                classicFilter.kwbis = readText(filter, "kwbis", classicFilter.kwbis);
                classicFilter.farbe = readText(filter, "farbe", classicFilter.farbe);
                classicFilter.plz = readText(filter, "plz", classicFilter.plz);
                classicFilter.umkreis = readText(filter, "umkreis", classicFilter.umkreis);
                classicFilter.nichtInSeite = readText(filter, "nichtInSeite", classicFilter.nichtInSeite);
                classicFilter.besonderheiten = readText(filter, "besonderheiten", classicFilter.besonderheiten);
                classicFilter.mailbenachrichtigung = readText(filter, "mailbenachrichtigung", classicFilter.mailbenachrichtigung);
                classicFilter.Fuel = readText(filter, "Fuel", classicFilter.Fuel);
                classicFilter.Gear = readText(filter, "Gear", classicFilter.Gear);
                classicFilter.SellerType = readText(filter, "SellerType", classicFilter.SellerType);
                classicFilter.Freetext = readText(filter, "Freetext", classicFilter.Freetext);
                classicFilter.Accident = readText(filter, "Accident", classicFilter.Accident);
                classicFilter.DoorCount = readText(filter, "DoorCount", classicFilter.DoorCount);
                classicFilter.ModelVariant = readText(filter, "ModelVariant", classicFilter.ModelVariant);

                // IsActive is the text true or false; FilterColor is an HTML colour such as
                // "#FF8000" or "Red", the form ColorTranslator.ToHtml writes.
                classicFilter.IsActive = Boolean.Parse(readText(filter, "IsActive", classicFilter.IsActive.ToString()));

                if (filter["FilterColor"] != null)
                {
                    classicFilter.FilterColor = ColorTranslator.FromHtml(filter["FilterColor"].InnerText);
                }

                classicFilters.Add(classicFilter);
            }

            return classicFilters;
        }

        private string readText(XmlNode filter, string name, string defaultValue)
        {
            XmlElement element = filter[name];

            return element != null ? element.InnerText : defaultValue;
        }
    }
}
