/*
 * Tests ClassicFiltersXmlReader against ClassicFilters.xml and temporary files. They check field
 * values and the defaults kept for missing elements. They also check the exceptions for a missing
 * file, a missing folder and malformed XML, and the empty result for a root without filters. One
 * test chains read, convert and write and inspects the written XML.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;
using ClassicFilterConverter;
using ClassicFilterConverter.DataModels;
using ClassicFilterConverter.XML;
using Xunit;

namespace Tests
{
    public class ClassicFiltersXmlReaderTests
    {
        [Fact]
        public void ReadGivesEveryFilterWithItsValues()
        {
            List<ClassicFilterContainer> classicFilters = new ClassicFiltersXmlReader(MainFormTests.ClassicFiltersPath).Read();

            Assert.Equal(2, classicFilters.Count);
            Assert.Equal("Golf günstig", classicFilters[0].filtername);
            Assert.Equal("Volkswagen", classicFilters[0].marke);
            Assert.Equal("9000", classicFilters[0].preisbis);
            Assert.Equal("KEIN UNFALLFAHRZEUG", classicFilters[0].Accident);
            Assert.True(classicFilters[0].IsActive);
            Assert.Equal(ColorTranslator.FromHtml("#FF8000"), classicFilters[0].FilterColor);

            // Missing elements keep the container's defaults.
            Assert.Equal("Kombi", classicFilters[1].kategorie);
            Assert.Equal(String.Empty, classicFilters[1].modell);
            Assert.Equal("false", classicFilters[1].mailbenachrichtigung);
            // IsActive goes through Boolean.Parse, so the text read, or its default's ToString,
            // must be true or false in any letter case.
            Assert.False(classicFilters[1].IsActive);
            Assert.Equal(ClassicFilterContainer.DEFAULT_FILTER_COLOR, classicFilters[1].FilterColor);
        }

        [Fact]
        public void MissingOrBrokenFilesThrowWhatMainFormCatchesAndAFileWithoutFiltersGivesNone()
        {
            // A new GUID-named folder means filter.xml and the fehlt subfolder surely don't exist.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            try
            {
                // A missing file in an existing folder gives FileNotFoundException, and a missing
                // folder on the path gives DirectoryNotFoundException.
                Assert.Throws<FileNotFoundException>(() => new ClassicFiltersXmlReader(Path.Combine(folder, "filter.xml")).Read());
                Assert.Throws<DirectoryNotFoundException>(() => new ClassicFiltersXmlReader(Path.Combine(folder, "fehlt", "filter.xml")).Read());

                string broken = Path.Combine(folder, "broken.xml");
                // The marke element is never closed, so XmlDocument.Load throws XmlException
                // before any filter is read.
                File.WriteAllText(broken, "<filters><filter><marke>VW</filter>");
                Assert.Throws<XmlException>(() => new ClassicFiltersXmlReader(broken).Read());

                string empty = Path.Combine(folder, "empty.xml");
                File.WriteAllText(empty, "<filters></filters>");
                // The root has no child elements, so the loop adds nothing and the list is empty
                // rather than null.
                Assert.Empty(new ClassicFiltersXmlReader(empty).Read());
            }
            finally
            {
                // A recursive delete removes the written files too, even after a failed assertion.
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ReadFiltersConvertedAndWrittenGiveACarbonFileWithTheMappedValues()
        {
            // GetTempFileName already creates the file, so the finally block always has one to
            // delete.
            string path = Path.GetTempFileName();
            try
            {
                List<ClassicFilterContainer> classicFilters = new ClassicFiltersXmlReader(MainFormTests.ClassicFiltersPath).Read();
                // With false, FilterName is expected to stay equal to the classic filtername, as
                // asserted below.
                List<CarbonFilterContainer> carbonFilters = new ClassicToCarbonFilterConverter(false).Convert(classicFilters);
                new CarbonFiltersXmlWriter(path).Write(carbonFilters);

                XmlDocument carbonFile = new XmlDocument();
                carbonFile.Load(path);
                // The relative name selects only filter elements directly under the root.
                XmlNodeList filters = carbonFile.DocumentElement.SelectNodes("filter");

                Assert.Equal("DraromexClassicNetFilter", carbonFile.DocumentElement.Name);
                Assert.Equal(2, filters.Count);
                Assert.Equal("Golf günstig", filters[0]["FilterName"].InnerText);
                // Values are mapped rather than copied. Volkswagen becomes VW, true becomes Ja,
                // and the second filter's Kombi becomes Kombi / Van.
                Assert.Equal("VW", filters[0]["Marke"].InnerText);
                Assert.Equal("Golf", filters[0]["Modelle"].InnerText);
                Assert.Equal("Ja", filters[0]["IsActive"].InnerText);
                // The colour is written in the same HTML form the reader parsed, so #FF8000
                // survives the round trip.
                Assert.Equal("#FF8000", filters[0]["FilterColor"].InnerText);
                Assert.Equal("Alle Marken", filters[1]["Marke"].InnerText);
                Assert.Equal("Kombi / Van", filters[1]["Kategorien"].InnerText);
                Assert.Equal("Nein", filters[1]["IsActive"].InnerText);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
