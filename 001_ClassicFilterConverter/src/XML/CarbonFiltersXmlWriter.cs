/*
 * Turns a list of CarbonFilterContainer objects into one XML file at a path fixed by the
 * constructor. Write builds the whole XmlDocument in memory: a single root element with a Version
 * attribute, then one filter element per list entry, each holding the same fixed sequence of child
 * elements with one text node apiece. Flags pass through boolToString to become Ja or Nein, the
 * color goes through ColorTranslator.ToHtml, index and priority go through ToString, and the
 * remaining string fields are written unchanged. Nothing reaches the disk until the final Save,
 * which writes the finished document to the stored path in one step.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using ClassicFilterConverter.DataModels;

namespace ClassicFilterConverter.XML
{
    /// <summary>
    /// The class keeps only the output path as state, and each Write call starts a fresh
    /// XmlDocument. One instance can therefore be reused, and every call replaces the file's
    /// contents instead of adding to them.
    /// </summary>
    public class CarbonFiltersXmlWriter
    {
        public const string VERSION = "0.1";
        /// <summary>
        /// Set once in the constructor and read only by the Save at the end of Write, so every
        /// Write on this instance targets the same file.
        /// </summary>
        private readonly string path;

        /// <summary>
        /// The path is stored without any checks. An empty, malformed or unwritable path only fails
        /// when Write reaches Save, after the full document has been built.
        /// </summary>
        public CarbonFiltersXmlWriter(string path)
        {
            this.path = path;
        }

        /// <summary>
        /// Builds the complete document and then saves it. Any exception inside the loop, such as a
        /// null list entry, stops Write before Save runs, so no partial file is produced by this
        /// method. A null list fails right away when Count is read. An empty list still writes a
        /// file containing just the root element and its Version attribute.
        /// </summary>
        public void Write(List<CarbonFilterContainer> carbonFilters)
        {
            // A new document is created on each call, so nodes from an earlier Write never carry
            // over into the next file.
            XmlDocument xmlDoc = new XmlDocument();
            // The root's name is the outermost tag readers look for. Changing this literal changes
            // the file format, while renaming the local variable has no effect on the output.
            XmlNode draromexClassicNetFilter = xmlDoc.CreateElement("DraromexClassicNetFilter");
            XmlAttribute version = xmlDoc.CreateAttribute("Version");
            // The attribute value is a fixed literal and is the same in every file this method
            // writes, whatever the list contains.
            version.Value = "0.8";
            draromexClassicNetFilter.Attributes.Append(version);
            // The root is attached before any filters exist. An XmlDocument allows only one
            // element child, so all filter elements are appended under this root and never
            // directly to the document.
            xmlDoc.AppendChild(draromexClassicNetFilter);

            // The count is read once into l, so the loop visits indexes 0 to Count minus 1 in list
            // order. The filter elements appear in the file in that same order. For example, a
            // list of three containers gives three filter elements, the first built from
            // carbonFilters[0].
            for (int i = 0, l = carbonFilters.Count; i < l; i++)
            {
                // The element name is lowercase "filter", unlike its PascalCase children. Readers
                // match tag names exactly, including case.
                XmlNode filter = xmlDoc.CreateElement("filter");
                // The filter node is attached to the root before it gets any children. Nodes are
                // held by reference, so everything appended to filter afterwards still ends up
                // inside the root when the document is saved.
                draromexClassicNetFilter.AppendChild(filter);

                // Every filter receives the same 107 child elements in the fixed order of the
                // appends below, whatever the container's values are, even when they are empty or
                // false. Inserting, removing or reordering a block changes that layout for every
                // file written.
                XmlNode filterindex = xmlDoc.CreateElement("FilterIndex");
                // The index is converted with ToString on its own type, and no format or culture
                // is given.
                filterindex.AppendChild(xmlDoc.CreateTextNode(carbonFilters[i].filterindex.ToString()));
                filter.AppendChild(filterindex);

                XmlNode filterprio = xmlDoc.CreateElement("FilterPriority");
                // Like the index, the priority is written with a plain ToString call and no
                // explicit format.
                filterprio.AppendChild(xmlDoc.CreateTextNode(carbonFilters[i].FilterPriority.ToString()));
                filter.AppendChild(filterprio);

                XmlNode isactive = xmlDoc.CreateElement("IsActive");
                // Every flag goes through boolToString, so a true isactive is written as
                // <IsActive>Ja</IsActive> and false as <IsActive>Nein</IsActive>, never as true or
                // false.
                isactive.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].isactive)));
                filter.AppendChild(isactive);

                // This starts the five Filter_ flag elements. Each one is written from its own
                // boolean field as Ja or Nein, independently of the others, so any combination of
                // the five can appear in the output.
                XmlNode filter_autobild = xmlDoc.CreateElement("Filter_Autobild");
                filter_autobild.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].filter_autobild)));
                filter.AppendChild(filter_autobild);

                XmlNode filter_autoscout = xmlDoc.CreateElement("Filter_Autoscout");
                filter_autoscout.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].filter_autoscout)));
                filter.AppendChild(filter_autoscout);

                XmlNode filter_mobile = xmlDoc.CreateElement("Filter_Mobile");
                filter_mobile.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].filter_mobile)));
                filter.AppendChild(filter_mobile);

                XmlNode filter_truckscout = xmlDoc.CreateElement("Filter_Truckscout");
                filter_truckscout.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].filter_truckscout)));
                filter.AppendChild(filter_truckscout);

                XmlNode filter_webmobil = xmlDoc.CreateElement("Filter_Webmobil");
                filter_webmobil.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].filter_webmobil)));
                filter.AppendChild(filter_webmobil);

                XmlNode filtername = xmlDoc.CreateElement("FilterName");
                // FilterName and the other string fields are placed into text nodes unchanged.
                // Characters such as & or < are escaped by the XML writer when the file is saved,
                // not by this code.
                filtername.AppendChild(xmlDoc.CreateTextNode(carbonFilters[i].filtername));
                filter.AppendChild(filtername);

                XmlNode filtercolor = xmlDoc.CreateElement("FilterColor");
                // ColorTranslator.ToHtml gives a color name for named or system colors and #RRGGBB
                // for all other colors, and the alpha channel is dropped. For example,
                // Color.FromArgb(255, 0, 128) becomes "#FF0080", while an empty Color becomes an
                // empty string.
                filtercolor.AppendChild(xmlDoc.CreateTextNode(ColorTranslator.ToHtml(carbonFilters[i].filterColor)));
                filter.AppendChild(filtercolor);

                XmlNode filtersound = xmlDoc.CreateElement("FilterSound");
                // The sound value is stored as whatever string the container holds, with no check
                // that it refers to anything.
                filtersound.AppendChild(xmlDoc.CreateTextNode(carbonFilters[i].filterSound));
                filter.AppendChild(filtersound);

                // Marke, Modelle, Modellausschluss and Kategorien are written verbatim. Any
                // separators or lists inside those strings stay as the caller formatted them,
                // because this writer never splits or joins them.
                XmlNode marke = xmlDoc.CreateElement("Marke");
                marke.AppendChild(xmlDoc.CreateTextNode(carbonFilters[i].marke));
                filter.AppendChild(marke);

                XmlNode modelle = xmlDoc.CreateElement("Modelle");
                modelle.AppendChild(xmlDoc.CreateTextNode(carbonFilters[i].modelle));
                filter.AppendChild(modelle);

                XmlNode modellausschluss = xmlDoc.CreateElement("Modellausschluss");
                modellausschluss.AppendChild(xmlDoc.CreateTextNode(carbonFilters[i].modellausschluss));
                filter.AppendChild(modellausschluss);

                XmlNode kategorien = xmlDoc.CreateElement("Kategorien");
                kategorien.AppendChild(xmlDoc.CreateTextNode(carbonFilters[i].kategorien));
                filter.AppendChild(kategorien);

                // The von/bis pairs from here down to KwBis are written as two separate text
                // elements each. No comparison between them is made, so a von greater than its
                // bis, or either one empty, goes into the file exactly as given.
                XmlNode preisvon = xmlDoc.CreateElement("PreisVon");
                preisvon.AppendChild(xmlDoc.CreateTextNode(carbonFilters[i].preisvon));
                filter.AppendChild(preisvon);

                XmlNode preisbis = xmlDoc.CreateElement("PreisBis");
                preisbis.AppendChild(xmlDoc.CreateTextNode(carbonFilters[i].preisbis));
                filter.AppendChild(preisbis);

                XmlNode brutto = xmlDoc.CreateElement("Brutto");
                // Brutto is the only boolean among the price and range fields, and it sits between
                // the price pair and the first-registration pairs.
                brutto.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].brutto)));
                filter.AppendChild(brutto);

                // Month and year bounds are four independent string elements. No date is built or
                // checked, so a month outside 1 to 12 would be written unchanged.
                XmlNode ezmonatvon = xmlDoc.CreateElement("EzMonatVon");
                ezmonatvon.AppendChild(xmlDoc.CreateTextNode(carbonFilters[i].ezmonatvon));
                filter.AppendChild(ezmonatvon);

                XmlNode ezmonatbis = xmlDoc.CreateElement("EzMonatBis");
                ezmonatbis.AppendChild(xmlDoc.CreateTextNode(carbonFilters[i].ezmonatbis));
                filter.AppendChild(ezmonatbis);

                XmlNode ezjahrvon = xmlDoc.CreateElement("EzJahrVon");
                ezjahrvon.AppendChild(xmlDoc.CreateTextNode(carbonFilters[i].ezjahrvon));
                filter.AppendChild(ezjahrvon);

                XmlNode ezjahrbis = xmlDoc.CreateElement("EzJahrBis");
                ezjahrbis.AppendChild(xmlDoc.CreateTextNode(carbonFilters[i].ezjahrbis));
                filter.AppendChild(ezjahrbis);

                XmlNode kilometervon = xmlDoc.CreateElement("KilometerVon");
                kilometervon.AppendChild(xmlDoc.CreateTextNode(carbonFilters[i].kilometervon));
                filter.AppendChild(kilometervon);

                XmlNode kilometerbis = xmlDoc.CreateElement("KilometerBis");
                kilometerbis.AppendChild(xmlDoc.CreateTextNode(carbonFilters[i].kilometerbis));
                filter.AppendChild(kilometerbis);

                XmlNode hubraumvon = xmlDoc.CreateElement("HubraumVon");
                hubraumvon.AppendChild(xmlDoc.CreateTextNode(carbonFilters[i].hubraumvon));
                filter.AppendChild(hubraumvon);

                XmlNode hubraumbis = xmlDoc.CreateElement("HubraumBis");
                hubraumbis.AppendChild(xmlDoc.CreateTextNode(carbonFilters[i].hubraumbis));
                filter.AppendChild(hubraumbis);

                XmlNode kwvon = xmlDoc.CreateElement("KwVon");
                kwvon.AppendChild(xmlDoc.CreateTextNode(carbonFilters[i].kwvon));
                filter.AppendChild(kwvon);

                XmlNode kwbis = xmlDoc.CreateElement("KwBis");
                kwbis.AppendChild(xmlDoc.CreateTextNode(carbonFilters[i].kwbis));
                filter.AppendChild(kwbis);

                // Anbieter through Farbe are string fields written unchanged. Unfallfahrzeug is
                // also a string here and does not go through boolToString, so it is never forced
                // into Ja or Nein.
                XmlNode anbieter = xmlDoc.CreateElement("Anbieter");
                anbieter.AppendChild(xmlDoc.CreateTextNode(carbonFilters[i].anbieter));
                filter.AppendChild(anbieter);

                XmlNode klimatisierung = xmlDoc.CreateElement("Klimatisierung");
                klimatisierung.AppendChild(xmlDoc.CreateTextNode(carbonFilters[i].klimatisierung));
                filter.AppendChild(klimatisierung);

                XmlNode kraftstoffart = xmlDoc.CreateElement("Kraftstoffart");
                kraftstoffart.AppendChild(xmlDoc.CreateTextNode(carbonFilters[i].kraftstoffart));
                filter.AppendChild(kraftstoffart);

                // The element name Tueren differs from the source member DoorCount, so renaming
                // either side has no effect on the other. Changing only the element name changes
                // the file format.
                XmlNode tueren = xmlDoc.CreateElement("Tueren");
                tueren.AppendChild(xmlDoc.CreateTextNode(carbonFilters[i].DoorCount));
                filter.AppendChild(tueren);

                XmlNode schadstoffklasse = xmlDoc.CreateElement("Schadstoffklasse");
                schadstoffklasse.AppendChild(xmlDoc.CreateTextNode(carbonFilters[i].schadstoffklasse));
                filter.AppendChild(schadstoffklasse);

                XmlNode umweltplakette = xmlDoc.CreateElement("Umweltplakette");
                umweltplakette.AppendChild(xmlDoc.CreateTextNode(carbonFilters[i].umweltplakette));
                filter.AppendChild(umweltplakette);

                XmlNode getriebeart = xmlDoc.CreateElement("Getriebeart");
                getriebeart.AppendChild(xmlDoc.CreateTextNode(carbonFilters[i].getriebeart));
                filter.AppendChild(getriebeart);

                XmlNode fahrzeugart = xmlDoc.CreateElement("Fahrzeugart");
                fahrzeugart.AppendChild(xmlDoc.CreateTextNode(carbonFilters[i].fahrzeugart));
                filter.AppendChild(fahrzeugart);

                XmlNode unfallfahrzeug = xmlDoc.CreateElement("Unfallfahrzeug");
                unfallfahrzeug.AppendChild(xmlDoc.CreateTextNode(carbonFilters[i].unfallfahrzeug));
                filter.AppendChild(unfallfahrzeug);

                XmlNode farbe = xmlDoc.CreateElement("Farbe");
                farbe.AppendChild(xmlDoc.CreateTextNode(carbonFilters[i].farbe));
                filter.AppendChild(farbe);

                // The element is named "metallic" in lowercase, unlike the capitalized names
                // around it, and its value is a Ja/Nein flag.
                XmlNode metallic = xmlDoc.CreateElement("metallic");
                metallic.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].metallic)));
                filter.AppendChild(metallic);

                XmlNode plz = xmlDoc.CreateElement("Plz");
                // The output tag Plz is filled from postleitzahlen. The element name is fixed by
                // this literal, not by the member name.
                plz.AppendChild(xmlDoc.CreateTextNode(carbonFilters[i].postleitzahlen));
                filter.AppendChild(plz);

                // Umkreis and Land are plain strings, each in its own element, with no link
                // checked between them or to Plz.
                XmlNode umkreis = xmlDoc.CreateElement("Umkreis");
                umkreis.AppendChild(xmlDoc.CreateTextNode(carbonFilters[i].umkreis));
                filter.AppendChild(umkreis);

                XmlNode land = xmlDoc.CreateElement("Land");
                land.AppendChild(xmlDoc.CreateTextNode(carbonFilters[i].land));
                filter.AppendChild(land);

                XmlNode ausstattung = xmlDoc.CreateElement("Ausstattung");
                // Ausstattung is a free string written unchanged, separate from the Bes_ flag
                // elements that follow.
                ausstattung.AppendChild(xmlDoc.CreateTextNode(carbonFilters[i].Ausstattung));
                filter.AppendChild(ausstattung);

                // This starts the 17 general equipment flags. Each element name drops the "alle"
                // part of its field name, so bes_alle_abs becomes Bes_Abs. All of them are written
                // as Ja or Nein.
                XmlNode bes_alle_abs = xmlDoc.CreateElement("Bes_Abs");
                bes_alle_abs.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].bes_alle_abs)));
                filter.AppendChild(bes_alle_abs);

                XmlNode bes_alle_allrad = xmlDoc.CreateElement("Bes_Allrad");
                bes_alle_allrad.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].bes_alle_allrad)));
                filter.AppendChild(bes_alle_allrad);

                XmlNode bes_alle_alufelgen = xmlDoc.CreateElement("Bes_Alufelgen");
                bes_alle_alufelgen.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].bes_alle_alufelgen)));
                filter.AppendChild(bes_alle_alufelgen);

                XmlNode bes_alle_anhaengerkupplung = xmlDoc.CreateElement("Bes_Anhaengerkupplung");
                bes_alle_anhaengerkupplung.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].bes_alle_anhaengerkupplung)));
                filter.AppendChild(bes_alle_anhaengerkupplung);

                XmlNode bes_alle_einparkhilfe = xmlDoc.CreateElement("Bes_Einparkhilfe");
                bes_alle_einparkhilfe.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].bes_alle_einparkhilfe)));
                filter.AppendChild(bes_alle_einparkhilfe);

                XmlNode bes_alle_elfensterheber = xmlDoc.CreateElement("Bes_Elfensterheber");
                bes_alle_elfensterheber.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].bes_alle_elfensterheber)));
                filter.AppendChild(bes_alle_elfensterheber);

                XmlNode bes_alle_esp = xmlDoc.CreateElement("Bes_Esp");
                bes_alle_esp.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].bes_alle_esp)));
                filter.AppendChild(bes_alle_esp);

                XmlNode bes_alle_leder = xmlDoc.CreateElement("Bes_Leder");
                bes_alle_leder.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].bes_alle_leder)));
                filter.AppendChild(bes_alle_leder);

                XmlNode bes_alle_mwstausweisbar = xmlDoc.CreateElement("Bes_Mwstausweisbar");
                bes_alle_mwstausweisbar.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].bes_alle_mwstausweisbar)));
                filter.AppendChild(bes_alle_mwstausweisbar);

                XmlNode bes_alle_navi = xmlDoc.CreateElement("Bes_Navi");
                bes_alle_navi.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].bes_alle_navi)));
                filter.AppendChild(bes_alle_navi);

                XmlNode bes_alle_schiebedach = xmlDoc.CreateElement("Bes_Schiebedach");
                bes_alle_schiebedach.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].bes_alle_schiebedach)));
                filter.AppendChild(bes_alle_schiebedach);

                XmlNode bes_alle_servolenkung = xmlDoc.CreateElement("Bes_Servolenkung");
                bes_alle_servolenkung.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].bes_alle_servolenkung)));
                filter.AppendChild(bes_alle_servolenkung);

                XmlNode bes_alle_sitzheizung = xmlDoc.CreateElement("Bes_Sitzheizung");
                bes_alle_sitzheizung.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].bes_alle_sitzheizung)));
                filter.AppendChild(bes_alle_sitzheizung);

                XmlNode bes_alle_tempomat = xmlDoc.CreateElement("Bes_Tempomat");
                bes_alle_tempomat.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].bes_alle_tempomat)));
                filter.AppendChild(bes_alle_tempomat);

                XmlNode bes_alle_wegfahrsperre = xmlDoc.CreateElement("Bes_Wegfahrsperre");
                bes_alle_wegfahrsperre.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].bes_alle_wegfahrsperre)));
                filter.AppendChild(bes_alle_wegfahrsperre);

                XmlNode bes_alle_xenon = xmlDoc.CreateElement("Bes_Xenon");
                bes_alle_xenon.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].bes_alle_xenon)));
                filter.AppendChild(bes_alle_xenon);

                XmlNode bes_alle_zentralverriegelung = xmlDoc.CreateElement("Bes_Zentralverriegelung");
                bes_alle_zentralverriegelung.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].bes_alle_zentralverriegelung)));
                filter.AppendChild(bes_alle_zentralverriegelung);

                // This starts a block of 12 flags whose element names carry a second prefix after
                // Bes_. Some names, such as Bordcomputer and Nebelscheinwerfer, appear again in
                // the next block. Each block reads its own field, so the two values are written
                // separately and can differ.
                XmlNode bes_autobild_airbagbeifahrer = xmlDoc.CreateElement("Bes_Autobild_Airbagbeifahrer");
                bes_autobild_airbagbeifahrer.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].bes_autobild_airbagbeifahrer)));
                filter.AppendChild(bes_autobild_airbagbeifahrer);

                XmlNode bes_autobild_airbagfahrer = xmlDoc.CreateElement("Bes_Autobild_Airbagfahrer");
                bes_autobild_airbagfahrer.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].bes_autobild_airbagfahrer)));
                filter.AppendChild(bes_autobild_airbagfahrer);

                XmlNode bes_autobild_airbagseite = xmlDoc.CreateElement("Bes_Autobild_Airbagseite");
                bes_autobild_airbagseite.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].bes_autobild_airbagseite)));
                filter.AppendChild(bes_autobild_airbagseite);

                XmlNode bes_autobild_asr = xmlDoc.CreateElement("Bes_Autobild_Asr");
                bes_autobild_asr.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].bes_autobild_asr)));
                filter.AppendChild(bes_autobild_asr);

                XmlNode bes_autobild_bordcomputer = xmlDoc.CreateElement("Bes_Autobild_Bordcomputer");
                bes_autobild_bordcomputer.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].bes_autobild_bordcomputer)));
                filter.AppendChild(bes_autobild_bordcomputer);

                XmlNode bes_autobild_elaussenspiegel = xmlDoc.CreateElement("Bes_Autobild_Elaussenspiegel");
                bes_autobild_elaussenspiegel.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].bes_autobild_elaussenspiegel)));
                filter.AppendChild(bes_autobild_elaussenspiegel);

                XmlNode bes_autobild_nebelscheinwerfer = xmlDoc.CreateElement("Bes_Autobild_Nebelscheinwerfer");
                bes_autobild_nebelscheinwerfer.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].bes_autobild_nebelscheinwerfer)));
                filter.AppendChild(bes_autobild_nebelscheinwerfer);

                XmlNode bes_autobild_radiocassette = xmlDoc.CreateElement("Bes_Autobild_Radiocassette");
                bes_autobild_radiocassette.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].bes_autobild_radiocassette)));
                filter.AppendChild(bes_autobild_radiocassette);

                XmlNode bes_autobild_radiocd = xmlDoc.CreateElement("Bes_Autobild_Radiocd");
                bes_autobild_radiocd.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].bes_autobild_radiocd)));
                filter.AppendChild(bes_autobild_radiocd);

                XmlNode bes_autobild_sportsitze = xmlDoc.CreateElement("Bes_Autobild_Sportsitze");
                bes_autobild_sportsitze.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].bes_autobild_sportsitze)));
                filter.AppendChild(bes_autobild_sportsitze);

                XmlNode bes_autobild_tuning = xmlDoc.CreateElement("Bes_Autobild_Tuning");
                bes_autobild_tuning.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].bes_autobild_tuning)));
                filter.AppendChild(bes_autobild_tuning);

                XmlNode bes_autobild_winterreifen = xmlDoc.CreateElement("Bes_Autobild_Winterreifen");
                bes_autobild_winterreifen.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].bes_autobild_winterreifen)));
                filter.AppendChild(bes_autobild_winterreifen);

                // This starts the second prefixed block of 15 flags. It uses fields separate from
                // the previous block even where the feature name repeats, so setting one field
                // does not affect the other element.
                XmlNode bes_autoscout_airbag = xmlDoc.CreateElement("Bes_Autoscout_Airbag");
                bes_autoscout_airbag.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].bes_autoscout_airbag)));
                filter.AppendChild(bes_autoscout_airbag);

                XmlNode bes_autoscout_alarmanlage = xmlDoc.CreateElement("Bes_Autoscout_Alarmanlage");
                bes_autoscout_alarmanlage.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].bes_autoscout_alarmanlage)));
                filter.AppendChild(bes_autoscout_alarmanlage);

                XmlNode bes_autoscout_behindertengerecht = xmlDoc.CreateElement("Bes_Autoscout_Behindertengerecht");
                bes_autoscout_behindertengerecht.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].bes_autoscout_behindertengerecht)));
                filter.AppendChild(bes_autoscout_behindertengerecht);

                XmlNode bes_autoscout_beifahrerairbag = xmlDoc.CreateElement("Bes_Autoscout_Beifahrerairbag");
                bes_autoscout_beifahrerairbag.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].bes_autoscout_beifahrerairbag)));
                filter.AppendChild(bes_autoscout_beifahrerairbag);

                XmlNode bes_autoscout_bordcomputer = xmlDoc.CreateElement("Bes_Autoscout_Bordcomputer");
                bes_autoscout_bordcomputer.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].bes_autoscout_bordcomputer)));
                filter.AppendChild(bes_autoscout_bordcomputer);

                XmlNode bes_autoscout_cd = xmlDoc.CreateElement("Bes_Autoscout_Cd");
                bes_autoscout_cd.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].bes_autoscout_cd)));
                filter.AppendChild(bes_autoscout_cd);

                XmlNode bes_autoscout_dachtraeger = xmlDoc.CreateElement("Bes_Autoscout_Dachtraeger");
                bes_autoscout_dachtraeger.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].bes_autoscout_dachtraeger)));
                filter.AppendChild(bes_autoscout_dachtraeger);

                XmlNode bes_autoscout_el_sitze = xmlDoc.CreateElement("Bes_Autoscout_El_Sitze");
                bes_autoscout_el_sitze.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].bes_autoscout_el_sitze)));
                filter.AppendChild(bes_autoscout_el_sitze);

                XmlNode bes_autoscout_garantie = xmlDoc.CreateElement("Bes_Autoscout_Garantie");
                bes_autoscout_garantie.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].bes_autoscout_garantie)));
                filter.AppendChild(bes_autoscout_garantie);

                XmlNode bes_autoscout_nebelscheinwerfer = xmlDoc.CreateElement("Bes_Autoscout_Nebelscheinwerfer");
                bes_autoscout_nebelscheinwerfer.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].bes_autoscout_nebelscheinwerfer)));
                filter.AppendChild(bes_autoscout_nebelscheinwerfer);

                XmlNode bes_autoscout_radiocassette = xmlDoc.CreateElement("Bes_Autoscout_Radiocassette");
                bes_autoscout_radiocassette.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].bes_autoscout_radiocassette)));
                filter.AppendChild(bes_autoscout_radiocassette);

                XmlNode bes_autoscout_russpartikelfilter = xmlDoc.CreateElement("Bes_Autoscout_Russpartikelfilter");
                bes_autoscout_russpartikelfilter.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].bes_autoscout_russpartikelfilter)));
                filter.AppendChild(bes_autoscout_russpartikelfilter);

                XmlNode bes_autoscout_seitenairbags = xmlDoc.CreateElement("Bes_Autoscout_Seitenairbags");
                bes_autoscout_seitenairbags.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].bes_autoscout_seitenairbags)));
                filter.AppendChild(bes_autoscout_seitenairbags);

                XmlNode bes_autoscout_traktionskontrolle = xmlDoc.CreateElement("Bes_Autoscout_Traktionskontrolle");
                bes_autoscout_traktionskontrolle.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].bes_autoscout_traktionskontrolle)));
                filter.AppendChild(bes_autoscout_traktionskontrolle);

                XmlNode bes_autoscout_tuning = xmlDoc.CreateElement("Bes_Autoscout_Tuning");
                bes_autoscout_tuning.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].bes_autoscout_tuning)));
                filter.AppendChild(bes_autoscout_tuning);

                // This starts the last prefixed block, which has 4 flags and the same Ja/Nein
                // encoding as the blocks before it.
                XmlNode bes_mobile_behindertengerecht = xmlDoc.CreateElement("Bes_Mobile_Behindertengerecht");
                bes_mobile_behindertengerecht.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].bes_mobile_behindertengerecht)));
                filter.AppendChild(bes_mobile_behindertengerecht);

                XmlNode bes_mobile_partikelfilter = xmlDoc.CreateElement("Bes_Mobile_Partikelfilter");
                bes_mobile_partikelfilter.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].bes_mobile_partikelfilter)));
                filter.AppendChild(bes_mobile_partikelfilter);

                XmlNode bes_mobile_scheckheftgepflegt = xmlDoc.CreateElement("Bes_Mobile_Scheckheftgepflegt");
                bes_mobile_scheckheftgepflegt.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].bes_mobile_scheckheftgepflegt)));
                filter.AppendChild(bes_mobile_scheckheftgepflegt);

                XmlNode bes_mobile_taxi = xmlDoc.CreateElement("Bes_Mobile_Taxi");
                bes_mobile_taxi.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].bes_mobile_taxi)));
                filter.AppendChild(bes_mobile_taxi);

                // SendMailNotification is a single per-filter Ja/Nein flag written after all of
                // the Bes_ blocks.
                XmlNode sendMailNotification = xmlDoc.CreateElement("SendMailNotification");
                sendMailNotification.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].sendMailNotification)));
                filter.AppendChild(sendMailNotification);

                // This starts the 13 IgnoreLeer flags, each written as Ja or Nein from its own
                // field. The writer does not tie these flags to whether the related field above is
                // empty.
                XmlNode ignore_leer_erstzulassung = xmlDoc.CreateElement("IgnoreLeerErstzulassung");
                ignore_leer_erstzulassung.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].ignoreLeerErstzulassung)));
                filter.AppendChild(ignore_leer_erstzulassung);

                XmlNode ignore_leer_farbe = xmlDoc.CreateElement("IgnoreLeerFarbe");
                ignore_leer_farbe.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].ignoreLeerFarbe)));
                filter.AppendChild(ignore_leer_farbe);

                XmlNode ignore_leer_freitext = xmlDoc.CreateElement("IgnoreLeerFreitext");
                ignore_leer_freitext.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].ignoreLeerFreitext)));
                filter.AppendChild(ignore_leer_freitext);

                XmlNode ignore_leer_getriebe = xmlDoc.CreateElement("IgnoreLeerGetriebe");
                ignore_leer_getriebe.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].ignoreLeerGetriebe)));
                filter.AppendChild(ignore_leer_getriebe);

                XmlNode ignore_leer_hubraum = xmlDoc.CreateElement("IgnoreLeerHubraum");
                ignore_leer_hubraum.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].ignoreLeerHubraum)));
                filter.AppendChild(ignore_leer_hubraum);

                XmlNode ignore_leer_kategorie = xmlDoc.CreateElement("IgnoreLeerKategorie");
                ignore_leer_kategorie.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].ignoreLeerKategorie)));
                filter.AppendChild(ignore_leer_kategorie);

                XmlNode ignore_leer_kilometerstand = xmlDoc.CreateElement("IgnoreLeerKilometerstand");
                ignore_leer_kilometerstand.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].ignoreLeerKilometerstand)));
                filter.AppendChild(ignore_leer_kilometerstand);

                XmlNode ignore_leer_klima = xmlDoc.CreateElement("IgnoreLeerKlima");
                ignore_leer_klima.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].ignoreLeerKlima)));
                filter.AppendChild(ignore_leer_klima);

                XmlNode ignore_leer_kw = xmlDoc.CreateElement("IgnoreLeerKw");
                ignore_leer_kw.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].ignoreLeerKw)));
                filter.AppendChild(ignore_leer_kw);

                XmlNode ignore_leer_plzundland = xmlDoc.CreateElement("IgnoreLeerPlzUndLand");
                ignore_leer_plzundland.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].ignoreLeerPlzUndLand)));
                filter.AppendChild(ignore_leer_plzundland);

                XmlNode ignore_leer_preis = xmlDoc.CreateElement("IgnoreLeerPreis");
                ignore_leer_preis.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].ignoreLeerPreis)));
                filter.AppendChild(ignore_leer_preis);

                XmlNode ignore_leer_schadstoff = xmlDoc.CreateElement("IgnoreLeerSchadstoff");
                ignore_leer_schadstoff.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].ignoreLeerSchadstoff)));
                filter.AppendChild(ignore_leer_schadstoff);

                XmlNode ignore_leer_umweltplakette = xmlDoc.CreateElement("IgnoreLeerUmweltplakette");
                ignore_leer_umweltplakette.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].ignoreLeerUmweltplakette)));
                filter.AppendChild(ignore_leer_umweltplakette);

                // This flag is written as Ja or Nein like the others, and it comes just before the
                // free-text element that closes each filter.
                XmlNode active_exact_market_equipment_search = xmlDoc.CreateElement("ActiveExactMarketEquipmentSearch");
                active_exact_market_equipment_search.AppendChild(xmlDoc.CreateTextNode(boolToString(carbonFilters[i].activeExactMarketEquipmentSearch)));
                filter.AppendChild(active_exact_market_equipment_search);

                XmlNode volltext = xmlDoc.CreateElement("Volltext");
                // Volltext is the last child of every filter. Like the other strings it is written
                // unchanged, and any markup characters are escaped when the file is saved.
                volltext.AppendChild(xmlDoc.CreateTextNode(carbonFilters[i].volltext));
                filter.AppendChild(volltext);
            }

            // The only disk access happens here, after all filters are built. Saving to an
            // existing path replaces that file. I/O or access errors are not caught, so they
            // propagate to the caller of Write.
            xmlDoc.Save(path);
        }

        /// <summary>
        /// Converts a bool to a string as used by the carbon XML schema: Ja/Nein
        /// </summary>
        /// <param name="value">The bool value</param>
        private string boolToString(bool value)
        {
            // The mapping uses the exact literals "Ja" for true and "Nein" for false. Anything
            // reading these files has to compare against those strings, including their case.
            if (value) return "Ja";
            return "Nein";
        }
    }
}
