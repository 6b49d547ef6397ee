/*
 * Holds one vehicle search filter as a flat set of settings and hands out copies of it through
 * ICloneable. Most settings sit in a private field behind a property. Most string setters trim the
 * incoming value, and the two model-list setters also strip trailing commas, so those fields never
 * hold surrounding whitespace. The constructor gives every field a defined starting value: empty
 * strings, false equipment flags and all five site flags switched on. It also draws a random
 * filterindex. Clone builds a fresh instance through that constructor and then copies values back
 * through the public setters, so any normalisation in a setter runs again on the copy.
 */
using System;

/// <summary>
/// KarbonFilterContainer fasst einen Filter zusammen und stellt die Möglichkeit bereit, diesen an die GUI zu übergeben.
/// </summary>
namespace ClassicFilterConverter.DataModels
{
    /// <summary>
    /// KarbonFilterContainer fasst einen Filter zusammen und stellt die Möglichkeit bereit, diesen an die GUI zu
    /// übergeben.
    /// </summary>
    public class CarbonFilterContainer : ICloneable
    {
        #region Constants

        /// <summary>
        /// Standardfarbe für Filter
        /// </summary>
        public static readonly System.Drawing.Color DEFAULT_FILTER_COLOR = System.Drawing.Color.White;

        #endregion

        #region Variables

        /// <summary>
        /// interner Index des Filters (zufällige Zahl)
        /// </summary>
        private int _filterindex;

        /// <summary>
        /// Filter ist aktiv!
        /// </summary>
        private bool _isactive;

        /// <summary>
        /// Farbe des Filters
        /// </summary>
        private System.Drawing.Color _filterColor;

        /// <summary>
        /// Pfad zur Audiodatei.
        /// </summary>
        private string _filterSound;

        /// <summary>
        /// Filter suche auf autobild.de
        /// </summary>
        private bool _filter_autobild;

        /// <summary>
        /// Filter sucht auf autoscout24.de
        /// </summary>
        private bool _filter_autoscout;

        /// <summary>
        /// Filter sucht auf mobile.de
        /// </summary>
        private bool _filter_mobile;

        /// <summary>
        /// Filter sucht auf truck-scout24.de
        /// </summary>
        private bool _filter_truckscout;

        /// <summary>
        /// Filter sucht auf webmobil.de
        /// </summary>
        private bool _filter_webmobil;

        /// <summary>
        /// Name des Filters
        /// </summary>
        private string _filtername;

        /// <summary>
        /// Filter Markenname
        /// </summary>
        private string _marke;

        /// <summary>
        /// Filter Modellname
        /// </summary>
        private string _modelle;

        /// <summary>
        /// Filter Modell Ausschluss
        /// </summary>
        private string _modellausschluss;

        /// <summary>
        /// Filter Kategorien
        /// </summary>
        private string _kategorien;

        /// <summary>
        /// Filter Preis von
        /// </summary>
        private string _preisvon;

        /// <summary>
        /// Filter Preis bis
        /// </summary>
        private string _preisbis;

        /// <summary>
        /// Filter mit oder ohne MwSt (AutoBild only)
        /// </summary>
        private bool _brutto;

        /// <summary>
        /// Filter Erstzulassung von
        /// </summary>
        private string _ezmonatvon;

        /// <summary>
        /// Filter Erstzulassung bis
        /// </summary>
        private string _ezmonatbis;

        /// <summary>
        /// Filter Erstzulassung von
        /// </summary>
        private string _ezjahrvon;

        /// <summary>
        /// Filter Erstzulassung bis
        /// </summary>
        private string _ezjahrbis;

        /// <summary>
        /// Filter Kilometer von
        /// </summary>
        private string _kilometervon;

        /// <summary>
        /// Filter Kilometer bis
        /// </summary>
        private string _kilometerbis;

        /// <summary>
        /// Filter Hubraum von
        /// </summary>
        private string _hubraumvon;

        /// <summary>
        /// Filter Hubraum bis
        /// </summary>
        private string _hubraumbis;

        /// <summary>
        /// Filter Leistung von
        /// </summary>
        private string _kwvon;

        /// <summary>
        /// Filter Leistung bis
        /// </summary>
        private string _kwbis;

        /// <summary>
        /// Filter Anbieter
        /// </summary>
        private string _anbieter;

        /// <summary>
        /// Filter Klimatisierung
        /// </summary>
        private string _klimatisierung;

        /// <summary>
        /// Filter Kraftstoffart
        /// </summary>
        private string _kraftstoffart;

        /// <summary>
        /// Filter Schadstoffklasse
        /// </summary>
        private string _schadstoffklasse;

        /// <summary>
        /// Umweltplakette
        /// </summary>
        private string _umweltplakette;

        /// <summary>
        /// Filter Getriebeart
        /// </summary>
        private string _getriebeart;

        /// <summary>
        /// Filter Karosserieform
        /// </summary>
        private string _fahrzeugart;

        /// <summary>
        /// Filter Unfall
        /// </summary>
        private string _unfallfahrzeug;

        /// <summary>
        /// Filter Farbe
        /// </summary>
        private string _farbe;

        /// <summary>
        /// Filter Metallic
        /// </summary>
        private bool _metallic;

        /// <summary>
        /// Filter PLZ
        /// </summary>
        private string _postleitzahlen;

        /// <summary>
        /// Filter Umkreis
        /// </summary>
        private string _umkreis;

        /// <summary>
        /// Filter Land
        /// </summary>
        private string _land;

        /// <summary>
        /// First equipment group: eighteen on/off flags, from here through _bes_alle_wegfahrsperre.
        /// The constructor sets each to false and Clone copies each one to one. Nothing in this
        /// class links them to the site flags above.
        /// </summary>
        private bool _bes_alle_abs; //Classic filter uses radios
        private bool _bes_alle_allrad; //Classic filter uses radios
        private bool _bes_alle_anhaengerkupplung; //Classic filter uses radios
        private bool _bes_alle_einparkhilfe; //Classic filter uses radios
        private bool _bes_alle_elfensterheber; //Classic filter uses radios
        private bool _bes_alle_leder; //Classic filter uses radios
        private bool _bes_alle_alufelgen; //Classic filter uses radios
        private bool _bes_alle_mwstausweisbar; //Classic filter uses radios
        private bool _bes_alle_navi; //Classic filter uses radios
        private bool _bes_alle_schiebedach; //Classic filter uses radios
        private bool _bes_alle_servolenkung; //Classic filter uses radios
        private bool _bes_alle_sitzheizung; //Classic filter uses radios
        private bool _bes_alle_esp; //Classic filter uses radios
        private bool _bes_alle_standheizung; //Classic filter uses radios
        private bool _bes_alle_tempomat; //Classic filter uses radios
        private bool _bes_alle_xenon; //Classic filter uses radios
        private bool _bes_alle_zentralverriegelung; //Classic filter uses radios
        private bool _bes_alle_wegfahrsperre;

        /// <summary>
        /// Second equipment group: fourteen flags. Like the first group they are only stored, start
        /// false and are copied by Clone. Any meaning tied to one search site is applied by
        /// whatever code reads them, not here.
        /// </summary>
        private bool _bes_autobild_airbagbeifahrer;
        private bool _bes_autobild_airbagfahrer;
        private bool _bes_autobild_airbagseite;
        private bool _bes_autobild_asr;
        private bool _bes_autobild_bordcomputer;
        private bool _bes_autobild_elaussenspiegel;
        private bool _bes_autobild_nebelscheinwerfer;
        private bool _bes_autobild_radiocassette;
        private bool _bes_autobild_radiocd;
        private bool _bes_autobild_servolenkung;
        private bool _bes_autobild_sportsitze;
        private bool _bes_autobild_standheizung;
        private bool _bes_autobild_tuning;
        private bool _bes_autobild_winterreifen;

        /// <summary>
        /// Third equipment group: sixteen flags. Each is a plain bool that starts false and is
        /// copied by Clone, whatever kind of control the existing trailing comments describe for
        /// the other side.
        /// </summary>
        private bool _bes_autoscout_airbag; //Classic filter uses radios
        private bool _bes_autoscout_alarmanlage; //Classic filter uses radios
        private bool _bes_autoscout_behindertengerecht; //Classic filter uses radios
        private bool _bes_autoscout_beifahrerairbag; //Classic filter uses radios
        private bool _bes_autoscout_bordcomputer; //Classic filter uses radios
        private bool _bes_autoscout_cd; //Classic filter uses radios
        private bool _bes_autoscout_dachtraeger; //Classic filter uses radios
        private bool _bes_autoscout_el_sitze; //Classic filter uses radios
        private bool _bes_autoscout_garantie; //Classic filter uses combobox (3 choices "nein", "ja", "1 Jahr")
        private bool _bes_autoscout_nebelscheinwerfer; //Classic filter uses radios
        private bool _bes_autoscout_radiocassette; //Classic filter uses radios
        private bool _bes_autoscout_russpartikelfilter; //Classic filter uses radios
        private bool _bes_autoscout_seitenairbags; //Classic filter uses radios
        private bool _bes_autoscout_servolenkung; //Classic filter uses radios
        private bool _bes_autoscout_traktionskontrolle; //Classic filter uses radios
        private bool _bes_autoscout_tuning; //Classic filter uses radios

        /// <summary>
        /// Fourth equipment group: five flags, handled exactly like the three groups above: false
        /// by default and copied one to one.
        /// </summary>
        private bool _bes_mobile_behindertengerecht;
        private bool _bes_mobile_partikelfilter;
        private bool _bes_mobile_scheckheftgepflegt;
        private bool _bes_mobile_standheizung;
        private bool _bes_mobile_taxi;

        /// <summary>
        /// Filter Zusatzausstattung
        /// </summary>
        private string _Ausstattung;

        /// <summary>
        /// Mailbenachrichtigung beim alten Filtersystem
        /// </summary>
        private bool _sendMailNotification;

        /// <summary>
        /// Empty field handling Erstzulassung
        /// </summary>
        private bool _ignoreLeerErstzulassung;

        /// <summary>
        /// Empty field handling Farbe
        /// </summary>
        private bool _ignoreLeerFarbe;

        /// <summary>
        /// Empty field handling Getriebe
        /// </summary>
        private bool _ignoreLeerGetriebe;

        /// <summary>
        /// Empty field handling Hubraum
        /// </summary>
        private bool _ignoreLeerHubraum;

        /// <summary>
        /// Empty field handling Kategorie
        /// </summary>
        private bool _ignoreLeerKategorie;

        /// <summary>
        /// Empty field handling Kilometerstand
        /// </summary>
        private bool _ignoreLeerKilometerstand;

        /// <summary>
        /// Empty field handling Klima
        /// </summary>
        private bool _ignoreLeerKlima;

        /// <summary>
        /// Empty field handling KW
        /// </summary>
        private bool _ignoreLeerKw;

        /// <summary>
        /// Empty field handling PLZ+Land
        /// </summary>
        private bool _ignoreLeerPlzUndLand;

        /// <summary>
        /// Empty field handling Preis
        /// </summary>
        private bool _ignoreLeerPreis;

        /// <summary>
        /// Empty field handling Freitext
        /// </summary>
        private bool _ignoreLeerFreitext;

        /// <summary>
        /// Empty field handling Schadstoffklasse
        /// </summary>
        private bool _ignoreLeerSchadstoff;

        /// <summary>
        /// Empty field handling Umweltplakette
        /// </summary>
        private bool _ignoreLeerUmweltplakette;

        /// <summary>
        /// Active exact search for market and equipment
        /// </summary>
        private bool _activeExactMarketEquipmentSearch;

        /// <summary>
        /// Filter Freitext
        /// </summary>
        private string _volltext;

        #endregion

        #region Properties

        /// <summary>
        /// Holds a random non-negative int drawn in the constructor. The setter accepts any value,
        /// negative or repeated. Clone uses it to overwrite the clone's freshly drawn index with
        /// the source's.
        /// </summary>
        public int filterindex
        {
            get { return _filterindex; }
            set { _filterindex = value; }
        }

        /// <summary>
        /// A new filter starts active (true) until a caller clears this.
        /// </summary>
        public bool isactive
        {
            get { return _isactive; }
            set { _isactive = value; }
        }

        /// <summary>
        /// Color is a value type, so reading or assigning it copies the value. A clone therefore
        /// gets its own colour rather than a shared object. It starts as DEFAULT_FILTER_COLOR.
        /// </summary>
        public System.Drawing.Color filterColor
        {
            get { return _filterColor; }
            set { this._filterColor = value; }
        }

        /// <summary>
        /// Stored as given, with no trimming and no null check. The constructor starts it as an
        /// empty string, so it is null only if a caller assigns null.
        /// </summary>
        public string filterSound
        {
            get { return _filterSound; }
            set { _filterSound = value; }
        }

        /// <summary>
        /// The five site flags, from here through filter_webmobil, all start true in the
        /// constructor. A fresh filter therefore covers every site until a caller switches one off.
        /// </summary>
        public bool filter_autobild
        {
            get { return _filter_autobild; }
            set { _filter_autobild = value; }
        }

        public bool filter_autoscout
        {
            get { return _filter_autoscout; }
            set { _filter_autoscout = value; }
        }

        public bool filter_mobile
        {
            get { return _filter_mobile; }
            set { _filter_mobile = value; }
        }

        public bool filter_truckscout
        {
            get { return _filter_truckscout; }
            set { _filter_truckscout = value; }
        }

        public bool filter_webmobil
        {
            get { return _filter_webmobil; }
            set { _filter_webmobil = value; }
        }

        /// <summary>
        /// Trims on assignment. Because the setter calls value.Trim(), assigning null throws a
        /// NullReferenceException instead of storing null. The same holds for every trimming setter
        /// in this class, so those fields are never null.
        /// </summary>
        public string filtername
        {
            get { return _filtername; }
            set { _filtername = value.Trim(); }
        }

        public string marke
        {
            get { return _marke; }
            set { _marke = value.Trim(); }
        }

        /// <summary>
        /// Trims whitespace first, then removes every trailing comma. For example "A, B,, " becomes
        /// "A, B,," after Trim and "A, B" after TrimEnd(','). Whitespace uncovered by the comma
        /// removal stays: " A , " trims to "A ," and then to "A ". An all-comma value such as ",,,"
        /// ends up as an empty string.
        /// </summary>
        public string modelle
        {
            get { return _modelle; }
            set
            {
                _modelle = value.Trim();
                if (_modelle.EndsWith(","))
                {
                    _modelle = _modelle.TrimEnd(',');
                }
            }
        }

        /// <summary>
        /// Same normalisation as modelle. For example " X,Y, " trims to "X,Y," and then loses the
        /// trailing comma to become "X,Y".
        /// </summary>
        public string modellausschluss
        {
            get { return _modellausschluss; }
            set
            {
                _modellausschluss = value.Trim();
                if (_modellausschluss.EndsWith(","))
                {
                    _modellausschluss = _modellausschluss.TrimEnd(',');
                }
            }
        }

        /// <summary>
        /// Unlike most string properties, this setter neither trims nor rejects null, so the field
        /// can hold null or padded text. Clone copies it through unchanged.
        /// </summary>
        public string kategorien
        {
            get { return _kategorien; }
            set { _kategorien = value; }
        }

        /// <summary>
        /// Price bounds are kept as text and not parsed. An empty string is the constructor
        /// default. Nothing here checks that the value is numeric or that preisvon is not above
        /// preisbis.
        /// </summary>
        public string preisvon
        {
            get { return _preisvon; }
            set { _preisvon = value.Trim(); }
        }

        public string preisbis
        {
            get { return _preisbis; }
            set { _preisbis = value.Trim(); }
        }

        /// <summary>
        /// Starts true in the constructor, unlike the other plain bool settings in this class,
        /// which start false.
        /// </summary>
        public bool brutto
        {
            get { return _brutto; }
            set { _brutto = value; }
        }

        /// <summary>
        /// The first-registration bounds are four separate trimmed strings: month and year, each
        /// with a from and a to value. They are not parsed, and nothing checks them against each
        /// other. An empty string stands for no bound.
        /// </summary>
        public string ezmonatvon
        {
            get { return _ezmonatvon; }
            set { _ezmonatvon = value.Trim(); }
        }

        public string ezmonatbis
        {
            get { return _ezmonatbis; }
            set { _ezmonatbis = value.Trim(); }
        }

        public string ezjahrvon
        {
            get { return _ezjahrvon; }
            set { _ezjahrvon = value.Trim(); }
        }

        public string ezjahrbis
        {
            get { return _ezjahrbis; }
            set { _ezjahrbis = value.Trim(); }
        }

        /// <summary>
        /// Mileage bounds follow the same text-only range handling as the price pair. The hubraum
        /// and kw pairs below work the same way.
        /// </summary>
        public string kilometervon
        {
            get { return _kilometervon; }
            set { _kilometervon = value.Trim(); }
        }

        public string kilometerbis
        {
            get { return _kilometerbis; }
            set { _kilometerbis = value.Trim(); }
        }

        public string hubraumvon
        {
            get { return _hubraumvon; }
            set { _hubraumvon = value.Trim(); }
        }

        public string hubraumbis
        {
            get { return _hubraumbis; }
            set { _hubraumbis = value.Trim(); }
        }

        public string kwvon
        {
            get { return _kwvon; }
            set { _kwvon = value.Trim(); }
        }

        public string kwbis
        {
            get { return _kwbis; }
            set { _kwbis = value.Trim(); }
        }

        /// <summary>
        /// Trimmed like the other text settings. The constructor default is an empty string, and
        /// nothing checks the value against a list of allowed entries.
        /// </summary>
        public string anbieter
        {
            get { return _anbieter; }
            set { _anbieter = value.Trim(); }
        }

        public string klimatisierung
        {
            get { return _klimatisierung; }
            set { _klimatisierung = value.Trim(); }
        }

        public string kraftstoffart
        {
            get { return _kraftstoffart; }
            set { _kraftstoffart = value.Trim(); }
        }

        /// <summary>
        /// Stored without Trim, so null or padded text is accepted here. umweltplakette below
        /// behaves the same.
        /// </summary>
        public string schadstoffklasse
        {
            get { return _schadstoffklasse; }
            set { _schadstoffklasse = value; }
        }

        public string umweltplakette
        {
            get { return _umweltplakette; }
            set { _umweltplakette = value; }
        }

        public string getriebeart
        {
            get { return _getriebeart; }
            set { _getriebeart = value.Trim(); }
        }

        public string fahrzeugart
        {
            get { return _fahrzeugart; }
            set { _fahrzeugart = value.Trim(); }
        }

        public string unfallfahrzeug
        {
            get { return _unfallfahrzeug; }
            set { _unfallfahrzeug = value.Trim(); }
        }

        public string farbe
        {
            get { return _farbe; }
            set { _farbe = value.Trim(); }
        }

        /// <summary>
        /// Plain flag that starts false and is copied by Clone.
        /// </summary>
        public bool metallic
        {
            get { return _metallic; }
            set { _metallic = value; }
        }

        /// <summary>
        /// Postal codes are kept as one trimmed string. Any splitting into separate codes is left
        /// to the code that reads the filter.
        /// </summary>
        public string postleitzahlen
        {
            get { return _postleitzahlen; }
            set { _postleitzahlen = value.Trim(); }
        }

        /// <summary>
        /// Defaults to the literal "kein Umkreis" rather than an empty string, so a fresh filter's
        /// radius holds that text. Any replacement is trimmed, and null throws.
        /// </summary>
        public string umkreis
        {
            get { return _umkreis; }
            set { _umkreis = value.Trim(); }
        }

        public string land
        {
            get { return _land; }
            set { _land = value.Trim(); }
        }

        /// <summary>
        /// Auto-property without trimming that starts as String.Empty. Clone never assigns it, so a
        /// clone always has an empty DoorCount whatever the source holds.
        /// </summary>
        public string DoorCount { get; set; }

        /// <summary>
        /// Starts null in the constructor. Clone does not copy it, so a clone always starts with
        /// null here.
        /// </summary>
        public ClassicFilterContainer ClassicFilterReference { get; set; }
        /// <summary>
        /// Starts at 5, and no range is enforced. Clone does not copy it, so every clone has
        /// priority 5 regardless of the source.
        /// </summary>
        public int FilterPriority { get; set; }


        /// <summary>
        /// The equipment properties from here through bes_mobile_taxi are plain pass-throughs with
        /// no validation. Each reads and writes the field of the same name with a leading
        /// underscore.
        /// </summary>
        public bool bes_alle_abs
        {
            get { return _bes_alle_abs; }
            set { _bes_alle_abs = value; }
        }

        public bool bes_alle_allrad
        {
            get { return _bes_alle_allrad; }
            set { _bes_alle_allrad = value; }
        }

        public bool bes_alle_anhaengerkupplung
        {
            get { return _bes_alle_anhaengerkupplung; }
            set { _bes_alle_anhaengerkupplung = value; }
        }

        public bool bes_alle_einparkhilfe
        {
            get { return _bes_alle_einparkhilfe; }
            set { _bes_alle_einparkhilfe = value; }
        }

        public bool bes_alle_elfensterheber
        {
            get { return _bes_alle_elfensterheber; }
            set { _bes_alle_elfensterheber = value; }
        }

        public bool bes_alle_leder
        {
            get { return _bes_alle_leder; }
            set { _bes_alle_leder = value; }
        }

        public bool bes_alle_alufelgen
        {
            get { return _bes_alle_alufelgen; }
            set { _bes_alle_alufelgen = value; }
        }

        public bool bes_alle_mwstausweisbar
        {
            get { return _bes_alle_mwstausweisbar; }
            set { _bes_alle_mwstausweisbar = value; }
        }

        public bool bes_alle_navi
        {
            get { return _bes_alle_navi; }
            set { _bes_alle_navi = value; }
        }

        public bool bes_alle_schiebedach
        {
            get { return _bes_alle_schiebedach; }
            set { _bes_alle_schiebedach = value; }
        }

        public bool bes_alle_servolenkung
        {
            get { return _bes_alle_servolenkung; }
            set { _bes_alle_servolenkung = value; }
        }

        public bool bes_alle_sitzheizung
        {
            get { return _bes_alle_sitzheizung; }
            set { _bes_alle_sitzheizung = value; }
        }

        public bool bes_alle_esp
        {
            get { return _bes_alle_esp; }
            set { _bes_alle_esp = value; }
        }

        public bool bes_alle_standheizung
        {
            get { return _bes_alle_standheizung; }
            set { _bes_alle_standheizung = value; }
        }

        public bool bes_alle_tempomat
        {
            get { return _bes_alle_tempomat; }
            set { _bes_alle_tempomat = value; }
        }

        public bool bes_alle_xenon
        {
            get { return _bes_alle_xenon; }
            set { _bes_alle_xenon = value; }
        }

        public bool bes_alle_zentralverriegelung
        {
            get { return _bes_alle_zentralverriegelung; }
            set { _bes_alle_zentralverriegelung = value; }
        }

        public bool bes_alle_wegfahrsperre
        {
            get { return _bes_alle_wegfahrsperre; }
            set { _bes_alle_wegfahrsperre = value; }
        }

        /// <summary>
        /// Start of the second group's properties; like the first group they only store and return
        /// the flag.
        /// </summary>
        public bool bes_autobild_airbagbeifahrer
        {
            get { return _bes_autobild_airbagbeifahrer; }
            set { _bes_autobild_airbagbeifahrer = value; }
        }

        public bool bes_autobild_airbagfahrer
        {
            get { return _bes_autobild_airbagfahrer; }
            set { _bes_autobild_airbagfahrer = value; }
        }

        public bool bes_autobild_airbagseite
        {
            get { return _bes_autobild_airbagseite; }
            set { _bes_autobild_airbagseite = value; }
        }

        public bool bes_autobild_asr
        {
            get { return _bes_autobild_asr; }
            set { _bes_autobild_asr = value; }
        }

        public bool bes_autobild_bordcomputer
        {
            get { return _bes_autobild_bordcomputer; }
            set { _bes_autobild_bordcomputer = value; }
        }

        public bool bes_autobild_elaussenspiegel
        {
            get { return _bes_autobild_elaussenspiegel; }
            set { _bes_autobild_elaussenspiegel = value; }
        }

        public bool bes_autobild_nebelscheinwerfer
        {
            get { return _bes_autobild_nebelscheinwerfer; }
            set { _bes_autobild_nebelscheinwerfer = value; }
        }

        public bool bes_autobild_radiocassette
        {
            get { return _bes_autobild_radiocassette; }
            set { _bes_autobild_radiocassette = value; }
        }

        public bool bes_autobild_radiocd
        {
            get { return _bes_autobild_radiocd; }
            set { _bes_autobild_radiocd = value; }
        }

        public bool bes_autobild_servolenkung
        {
            get { return _bes_autobild_servolenkung; }
            set { _bes_autobild_servolenkung = value; }
        }

        public bool bes_autobild_sportsitze
        {
            get { return _bes_autobild_sportsitze; }
            set { _bes_autobild_sportsitze = value; }
        }

        public bool bes_autobild_standheizung
        {
            get { return _bes_autobild_standheizung; }
            set { _bes_autobild_standheizung = value; }
        }

        public bool bes_autobild_tuning
        {
            get { return _bes_autobild_tuning; }
            set { _bes_autobild_tuning = value; }
        }

        public bool bes_autobild_winterreifen
        {
            get { return _bes_autobild_winterreifen; }
            set { _bes_autobild_winterreifen = value; }
        }

        /// <summary>
        /// Start of the third group's properties. bes_autoscout_garantie among them is a plain bool
        /// like the rest.
        /// </summary>
        public bool bes_autoscout_airbag
        {
            get { return _bes_autoscout_airbag; }
            set { _bes_autoscout_airbag = value; }
        }

        public bool bes_autoscout_alarmanlage
        {
            get { return _bes_autoscout_alarmanlage; }
            set { _bes_autoscout_alarmanlage = value; }
        }

        public bool bes_autoscout_behindertengerecht
        {
            get { return _bes_autoscout_behindertengerecht; }
            set { _bes_autoscout_behindertengerecht = value; }
        }

        public bool bes_autoscout_beifahrerairbag
        {
            get { return _bes_autoscout_beifahrerairbag; }
            set { _bes_autoscout_beifahrerairbag = value; }
        }

        public bool bes_autoscout_bordcomputer
        {
            get { return _bes_autoscout_bordcomputer; }
            set { _bes_autoscout_bordcomputer = value; }
        }

        public bool bes_autoscout_cd
        {
            get { return _bes_autoscout_cd; }
            set { _bes_autoscout_cd = value; }
        }

        public bool bes_autoscout_dachtraeger
        {
            get { return _bes_autoscout_dachtraeger; }
            set { _bes_autoscout_dachtraeger = value; }
        }

        public bool bes_autoscout_el_sitze
        {
            get { return _bes_autoscout_el_sitze; }
            set { _bes_autoscout_el_sitze = value; }
        }

        public bool bes_autoscout_garantie
        {
            get { return _bes_autoscout_garantie; }
            set { _bes_autoscout_garantie = value; }
        }

        public bool bes_autoscout_nebelscheinwerfer
        {
            get { return _bes_autoscout_nebelscheinwerfer; }
            set { _bes_autoscout_nebelscheinwerfer = value; }
        }

        public bool bes_autoscout_radiocassette
        {
            get { return _bes_autoscout_radiocassette; }
            set { _bes_autoscout_radiocassette = value; }
        }

        public bool bes_autoscout_russpartikelfilter
        {
            get { return _bes_autoscout_russpartikelfilter; }
            set { _bes_autoscout_russpartikelfilter = value; }
        }

        public bool bes_autoscout_seitenairbags
        {
            get { return _bes_autoscout_seitenairbags; }
            set { _bes_autoscout_seitenairbags = value; }
        }

        public bool bes_autoscout_servolenkung
        {
            get { return _bes_autoscout_servolenkung; }
            set { _bes_autoscout_servolenkung = value; }
        }

        public bool bes_autoscout_traktionskontrolle
        {
            get { return _bes_autoscout_traktionskontrolle; }
            set { _bes_autoscout_traktionskontrolle = value; }
        }

        public bool bes_autoscout_tuning
        {
            get { return _bes_autoscout_tuning; }
            set { _bes_autoscout_tuning = value; }
        }

        /// <summary>
        /// Start of the fourth group's properties, the last equipment flags before the free-text
        /// and switch settings.
        /// </summary>
        public bool bes_mobile_behindertengerecht
        {
            get { return _bes_mobile_behindertengerecht; }
            set { _bes_mobile_behindertengerecht = value; }
        }

        public bool bes_mobile_partikelfilter
        {
            get { return _bes_mobile_partikelfilter; }
            set { _bes_mobile_partikelfilter = value; }
        }

        public bool bes_mobile_scheckheftgepflegt
        {
            get { return _bes_mobile_scheckheftgepflegt; }
            set { _bes_mobile_scheckheftgepflegt = value; }
        }

        public bool bes_mobile_standheizung
        {
            get { return _bes_mobile_standheizung; }
            set { _bes_mobile_standheizung = value; }
        }

        public bool bes_mobile_taxi
        {
            get { return _bes_mobile_taxi; }
            set { _bes_mobile_taxi = value; }
        }

        /// <summary>
        /// Stores the value untouched, including null or padded text. The constructor starts it as
        /// an empty string.
        /// </summary>
        public string Ausstattung
        {
            get { return _Ausstattung; }
            set { _Ausstattung = value; }
        }

        /// <summary>
        /// Starts false, and Clone copies it. This class only stores the value and sends nothing
        /// itself.
        /// </summary>
        public bool sendMailNotification
        {
            get { return _sendMailNotification; }
            set { _sendMailNotification = value; }
        }

        /// <summary>
        /// There are thirteen ignoreLeer switches, from here through ignoreLeerUmweltplakette. They
        /// are independent and all start false. This class only stores them and never applies them
        /// to the matching text fields.
        /// </summary>
        public bool ignoreLeerErstzulassung
        {
            get { return _ignoreLeerErstzulassung; }
            set { _ignoreLeerErstzulassung = value; }
        }

        public bool ignoreLeerFarbe
        {
            get { return _ignoreLeerFarbe; }
            set { _ignoreLeerFarbe = value; }
        }

        public bool ignoreLeerGetriebe
        {
            get { return _ignoreLeerGetriebe; }
            set { _ignoreLeerGetriebe = value; }
        }

        public bool ignoreLeerHubraum
        {
            get { return _ignoreLeerHubraum; }
            set { _ignoreLeerHubraum = value; }
        }

        public bool ignoreLeerKategorie
        {
            get { return _ignoreLeerKategorie; }
            set { _ignoreLeerKategorie = value; }
        }

        public bool ignoreLeerKilometerstand
        {
            get { return _ignoreLeerKilometerstand; }
            set { _ignoreLeerKilometerstand = value; }
        }

        public bool ignoreLeerKlima
        {
            get { return _ignoreLeerKlima; }
            set { _ignoreLeerKlima = value; }
        }

        public bool ignoreLeerKw
        {
            get { return _ignoreLeerKw; }
            set { _ignoreLeerKw = value; }
        }

        public bool ignoreLeerPlzUndLand
        {
            get { return _ignoreLeerPlzUndLand; }
            set { _ignoreLeerPlzUndLand = value; }
        }

        public bool ignoreLeerPreis
        {
            get { return _ignoreLeerPreis; }
            set { _ignoreLeerPreis = value; }
        }

        public bool ignoreLeerFreitext
        {
            get { return _ignoreLeerFreitext; }
            set { _ignoreLeerFreitext = value; }
        }

        public bool ignoreLeerSchadstoff
        {
            get { return _ignoreLeerSchadstoff; }
            set { _ignoreLeerSchadstoff = value; }
        }

        public bool ignoreLeerUmweltplakette
        {
            get { return _ignoreLeerUmweltplakette; }
            set { _ignoreLeerUmweltplakette = value; }
        }

        /// <summary>
        /// Starts false and is copied by Clone. Like the other switches, it is only stored here.
        /// </summary>
        public bool activeExactMarketEquipmentSearch
        {
            get { return this._activeExactMarketEquipmentSearch; }
            set { this._activeExactMarketEquipmentSearch = value; }
        }

        /// <summary>
        /// The free-text term is trimmed on assignment, and assigning null throws. Its default is
        /// an empty string.
        /// </summary>
        public string volltext
        {
            get { return _volltext; }
            set { _volltext = value.Trim(); }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Gives every field a defined value. As a result, no string read through a trimming
        /// property is ever null, which Clone relies on when it copies through those setters.
        /// </summary>
        public CarbonFilterContainer()
        {
            // Seeds Random from the current time: DateTime.Now.GetHashCode() plus the hash of the
            // millisecond. An Int32's hash is the number itself, so the second term is 0 to 999.
            // Unless the project enables overflow checking, a sum past Int32.MaxValue wraps around
            // instead of throwing. Next() then yields a value from 0 up to Int32.MaxValue - 1.
            Random rand = new Random(DateTime.Now.GetHashCode() + DateTime.Now.Millisecond.GetHashCode());
            _filterindex = rand.Next();

            // New filters are active by default.
            _isactive = true;

            _filterColor = DEFAULT_FILTER_COLOR;

            // Empty string, not null, so callers can read the sound path without a null check.
            _filterSound = "";

            // All five site flags start on, so a new filter covers every site.
            _filter_autobild = true;
            _filter_autoscout = true;
            _filter_mobile = true;
            _filter_truckscout = true;
            _filter_webmobil = true;

            // These text fields start as empty strings, which the rest of the class treats as "no
            // value". Assigning them directly here bypasses the trimming setters, which makes no
            // difference for an empty literal.
            _filtername = "";

            _marke = "";
            _modelle = "";
            _modellausschluss = "";

            _kategorien = "";

            _preisvon = "";
            _preisbis = "";

            // brutto is the one plain bool setting that starts true.
            _brutto = true;

            _ezmonatvon = "";
            _ezmonatbis = "";

            _ezjahrvon = "";
            _ezjahrbis = "";

            _kilometervon = "";
            _kilometerbis = "";

            _hubraumvon = "";
            _hubraumbis = "";

            _kwvon = "";
            _kwbis = "";

            _anbieter = "";
            _klimatisierung = "";
            _kraftstoffart = "";
            _schadstoffklasse = "";
            _umweltplakette = "";
            _getriebeart = "";
            _fahrzeugart = "";
            _unfallfahrzeug = "";
            _farbe = "";
            _metallic = false;
            _postleitzahlen = "";
            // The radius default is a fixed text rather than an empty string; see the umkreis
            // property.
            _umkreis = "kein Umkreis";
            _land = "";
            // DoorCount is an auto-property, so it is set through its property instead of a
            // backing field.
            DoorCount = String.Empty;

            _Ausstattung = "";

            // Bool fields already default to false, so these 53 assignments spell out the starting
            // state rather than change it. They cover all four equipment groups in the same order
            // as Clone.
            this._bes_alle_abs = false;
            this._bes_alle_allrad = false;
            this._bes_alle_alufelgen = false;
            this._bes_alle_anhaengerkupplung = false;
            this._bes_alle_einparkhilfe = false;
            this._bes_alle_elfensterheber = false;
            this._bes_alle_esp = false;
            this._bes_alle_leder = false;
            this._bes_alle_mwstausweisbar = false;
            this._bes_alle_navi = false;
            this._bes_alle_schiebedach = false;
            this._bes_alle_servolenkung = false;
            this._bes_alle_sitzheizung = false;
            this._bes_alle_standheizung = false;
            this._bes_alle_tempomat = false;
            this._bes_alle_wegfahrsperre = false;
            this._bes_alle_xenon = false;
            this._bes_alle_zentralverriegelung = false;

            this._bes_autobild_airbagbeifahrer = false;
            this._bes_autobild_airbagfahrer = false;
            this._bes_autobild_airbagseite = false;
            this._bes_autobild_asr = false;
            this._bes_autobild_bordcomputer = false;
            this._bes_autobild_elaussenspiegel = false;
            this._bes_autobild_nebelscheinwerfer = false;
            this._bes_autobild_radiocassette = false;
            this._bes_autobild_radiocd = false;
            this._bes_autobild_servolenkung = false;
            this._bes_autobild_sportsitze = false;
            this._bes_autobild_standheizung = false;
            this._bes_autobild_tuning = false;
            this._bes_autobild_winterreifen = false;

            this._bes_autoscout_airbag = false;
            this._bes_autoscout_alarmanlage = false;
            this._bes_autoscout_behindertengerecht = false;
            this._bes_autoscout_beifahrerairbag = false;
            this._bes_autoscout_bordcomputer = false;
            this._bes_autoscout_cd = false;
            this._bes_autoscout_dachtraeger = false;
            this._bes_autoscout_el_sitze = false;
            this._bes_autoscout_garantie = false;
            this._bes_autoscout_nebelscheinwerfer = false;
            this._bes_autoscout_radiocassette = false;
            this._bes_autoscout_russpartikelfilter = false;
            this._bes_autoscout_seitenairbags = false;
            this._bes_autoscout_servolenkung = false;
            this._bes_autoscout_traktionskontrolle = false;
            this._bes_autoscout_tuning = false;

            this._bes_mobile_behindertengerecht = false;
            this._bes_mobile_partikelfilter = false;
            this._bes_mobile_scheckheftgepflegt = false;
            this._bes_mobile_standheizung = false;
            this._bes_mobile_taxi = false;

            // The mail flag and the thirteen ignoreLeer switches below all start false.
            _sendMailNotification = false;

            _ignoreLeerErstzulassung = false;
            _ignoreLeerFarbe = false;
            _ignoreLeerFreitext = false;
            _ignoreLeerGetriebe = false;
            _ignoreLeerHubraum = false;
            _ignoreLeerKategorie = false;
            _ignoreLeerKilometerstand = false;
            _ignoreLeerKlima = false;
            _ignoreLeerKw = false;
            _ignoreLeerPlzUndLand = false;
            _ignoreLeerPreis = false;
            _ignoreLeerSchadstoff = false;
            _ignoreLeerUmweltplakette = false;

            // Exact search starts switched off.
            _activeExactMarketEquipmentSearch = false;

            // Empty free text, so the trimming setter has nothing to normalise on first use.
            _volltext = "";

            // The classic-filter reference starts unset and the priority at 5. These are the
            // values every clone ends up with, because Clone does not copy either one.
            ClassicFilterReference = null;
            FilterPriority = 5;
        }
        #endregion

        #region Publc Methods

        /// <summary>
        /// Builds the copy through the public constructor and setters rather than MemberwiseClone.
        /// The constructor supplies its own random index and defaults, and each assignment below
        /// overwrites one of them. Strings are immutable and Color is a value type, so the clone
        /// shares no mutable state with the source. DoorCount, ClassicFilterReference and
        /// FilterPriority are not assigned and keep their constructor values.
        /// </summary>
        public object Clone()
        {
            // The constructor also draws a new random index here. The filterindex assignment
            // further down replaces it, so the clone ends up with the same index as the source.
            CarbonFilterContainer clone = new CarbonFilterContainer();

            // Values pass back through the setters, so the trimming ones run again. For most
            // fields this changes nothing, because the stored text was already trimmed. For
            // modelle and modellausschluss, though, a stored "A " left by comma removal is trimmed
            // again to "A". None of the trimmed fields can be null, so these calls cannot throw.
            clone.filterColor = filterColor;
            clone.filterSound = filterSound;
            clone.filter_autobild = filter_autobild;
            clone.filter_autoscout = filter_autoscout;
            clone.filter_mobile = filter_mobile;
            clone.filter_truckscout = filter_truckscout;
            clone.filter_webmobil = filter_webmobil;
            clone.anbieter = anbieter;
            clone.brutto = brutto;
            clone.ezjahrbis = ezjahrbis;
            clone.ezjahrvon = ezjahrvon;
            clone.ezmonatbis = ezmonatbis;
            clone.ezmonatvon = ezmonatvon;
            clone.fahrzeugart = fahrzeugart;
            clone.farbe = farbe;
            // Copies the source's index over the one drawn in the constructor, so the source and
            // the clone carry the same filterindex.
            clone.filterindex = filterindex;
            clone.filtername = filtername;
            clone.getriebeart = getriebeart;
            clone.hubraumbis = hubraumbis;
            clone.hubraumvon = hubraumvon;
            clone.isactive = isactive;
            // kategorien goes through its non-trimming setter, so null or padded text is copied
            // exactly as stored.
            clone.kategorien = kategorien;
            clone.kilometerbis = kilometerbis;
            clone.kilometervon = kilometervon;
            clone.klimatisierung = klimatisierung;
            clone.kraftstoffart = kraftstoffart;
            // schadstoffklasse and umweltplakette also copy without trimming, so null survives
            // into the clone.
            clone.schadstoffklasse = schadstoffklasse;
            clone.umweltplakette = umweltplakette;
            clone.kwbis = kwbis;
            clone.kwvon = kwvon;
            clone.land = land;
            clone.marke = marke;
            clone.metallic = metallic;
            clone.modellausschluss = modellausschluss;
            clone.modelle = modelle;
            clone.postleitzahlen = postleitzahlen;
            clone.preisbis = preisbis;
            clone.preisvon = preisvon;
            clone.unfallfahrzeug = unfallfahrzeug;
            // The clone's "kein Umkreis" default is replaced by the source's radius text. This is
            // trimmed again, which leaves already trimmed text unchanged.
            clone.umkreis = umkreis;

            // Ausstattung has a non-trimming setter, so null is copied as null. The equipment
            // flags follow in the same grouping as the fields. A flag added to the class must also
            // be copied here, or the clone silently keeps its false default.
            clone.Ausstattung = this.Ausstattung;
            clone.bes_alle_abs = this.bes_alle_abs;
            clone.bes_alle_allrad = this.bes_alle_allrad;
            clone.bes_alle_alufelgen = this.bes_alle_alufelgen;
            clone.bes_alle_anhaengerkupplung = this.bes_alle_anhaengerkupplung;
            clone.bes_alle_einparkhilfe = this.bes_alle_einparkhilfe;
            clone.bes_alle_elfensterheber = this.bes_alle_elfensterheber;
            clone.bes_alle_esp = this.bes_alle_esp;
            clone.bes_alle_leder = this.bes_alle_leder;
            clone.bes_alle_mwstausweisbar = this.bes_alle_mwstausweisbar;
            clone.bes_alle_navi = this.bes_alle_navi;
            clone.bes_alle_schiebedach = this.bes_alle_schiebedach;
            clone.bes_alle_servolenkung = this.bes_alle_servolenkung;
            clone.bes_alle_sitzheizung = this.bes_alle_sitzheizung;
            clone.bes_alle_standheizung = this.bes_alle_standheizung;
            clone.bes_alle_tempomat = this.bes_alle_tempomat;
            clone.bes_alle_wegfahrsperre = this.bes_alle_wegfahrsperre;
            clone.bes_alle_xenon = this.bes_alle_xenon;
            clone.bes_alle_zentralverriegelung = this.bes_alle_zentralverriegelung;

            // Second equipment group, fourteen flags, copied one to one.
            clone.bes_autobild_airbagbeifahrer = this.bes_autobild_airbagbeifahrer;
            clone.bes_autobild_airbagfahrer = this.bes_autobild_airbagfahrer;
            clone.bes_autobild_airbagseite = this.bes_autobild_airbagseite;
            clone.bes_autobild_asr = this.bes_autobild_asr;
            clone.bes_autobild_bordcomputer = this.bes_autobild_bordcomputer;
            clone.bes_autobild_elaussenspiegel = this.bes_autobild_elaussenspiegel;
            clone.bes_autobild_nebelscheinwerfer = this.bes_autobild_nebelscheinwerfer;
            clone.bes_autobild_radiocassette = this.bes_autobild_radiocassette;
            clone.bes_autobild_radiocd = this.bes_autobild_radiocd;
            clone.bes_autobild_servolenkung = this.bes_autobild_servolenkung;
            clone.bes_autobild_sportsitze = this.bes_autobild_sportsitze;
            clone.bes_autobild_standheizung = this.bes_autobild_standheizung;
            clone.bes_autobild_tuning = this.bes_autobild_tuning;
            clone.bes_autobild_winterreifen = this.bes_autobild_winterreifen;

            // Third equipment group, sixteen flags, copied one to one.
            clone.bes_autoscout_airbag = this.bes_autoscout_airbag;
            clone.bes_autoscout_alarmanlage = this.bes_autoscout_alarmanlage;
            clone.bes_autoscout_behindertengerecht = this.bes_autoscout_behindertengerecht;
            clone.bes_autoscout_beifahrerairbag = this.bes_autoscout_beifahrerairbag;
            clone.bes_autoscout_bordcomputer = this.bes_autoscout_bordcomputer;
            clone.bes_autoscout_cd = this.bes_autoscout_cd;
            clone.bes_autoscout_dachtraeger = this.bes_autoscout_dachtraeger;
            clone.bes_autoscout_el_sitze = this.bes_autoscout_el_sitze;
            clone.bes_autoscout_garantie = this.bes_autoscout_garantie;
            clone.bes_autoscout_nebelscheinwerfer = this.bes_autoscout_nebelscheinwerfer;
            clone.bes_autoscout_radiocassette = this.bes_autoscout_radiocassette;
            clone.bes_autoscout_russpartikelfilter = this.bes_autoscout_russpartikelfilter;
            clone.bes_autoscout_seitenairbags = this.bes_autoscout_seitenairbags;
            clone.bes_autoscout_servolenkung = this.bes_autoscout_servolenkung;
            clone.bes_autoscout_traktionskontrolle = this.bes_autoscout_traktionskontrolle;
            clone.bes_autoscout_tuning = this.bes_autoscout_tuning;

            // Fourth equipment group, five flags, copied one to one.
            clone.bes_mobile_behindertengerecht = this.bes_mobile_behindertengerecht;
            clone.bes_mobile_partikelfilter = this.bes_mobile_partikelfilter;
            clone.bes_mobile_scheckheftgepflegt = this.bes_mobile_scheckheftgepflegt;
            clone.bes_mobile_standheizung = this.bes_mobile_standheizung;
            clone.bes_mobile_taxi = this.bes_mobile_taxi;

            // The mail flag and the thirteen ignoreLeer switches follow, each copied one to one
            // through its pass-through setter.
            clone.sendMailNotification = this.sendMailNotification;

            clone.ignoreLeerErstzulassung = this.ignoreLeerErstzulassung;
            clone.ignoreLeerFarbe = this.ignoreLeerFarbe;
            clone.ignoreLeerFreitext = this.ignoreLeerFreitext;
            clone.ignoreLeerGetriebe = this.ignoreLeerGetriebe;
            clone.ignoreLeerHubraum = this.ignoreLeerHubraum;
            clone.ignoreLeerKategorie = this.ignoreLeerKategorie;
            clone.ignoreLeerKilometerstand = this.ignoreLeerKilometerstand;
            clone.ignoreLeerKlima = this.ignoreLeerKlima;
            clone.ignoreLeerKw = this.ignoreLeerKw;
            clone.ignoreLeerPlzUndLand = this.ignoreLeerPlzUndLand;
            clone.ignoreLeerPreis = this.ignoreLeerPreis;
            clone.ignoreLeerSchadstoff = this.ignoreLeerSchadstoff;
            clone.ignoreLeerUmweltplakette = this.ignoreLeerUmweltplakette;

            // The exact-search switch is copied like the other flags.
            clone.activeExactMarketEquipmentSearch = this.activeExactMarketEquipmentSearch;

            // The free text goes through the trimming setter. The stored value is already trimmed
            // and never null, so it arrives unchanged.
            clone.volltext = this.volltext;

            // Returned as object to satisfy ICloneable, so callers must cast the result back to
            // CarbonFilterContainer.
            return clone;
        }
        #endregion
    }
}
