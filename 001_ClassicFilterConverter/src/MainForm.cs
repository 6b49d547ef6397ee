/*
 * Runs the converter's main window. The user opens a classic filter XML file, which is read into
 * ClassicFilterContainer objects and shown one row per filter. A BackgroundWorker then converts
 * these into CarbonFilterContainer objects, which can be saved as XML. Loading replaces both the
 * classicFilters list and the list view and starts the conversion at once; the Datei and Extras
 * menus stay disabled until the worker's completion handler enables them again. Each row keeps its
 * container in Tag, so checkbox changes, activation toggles and deletions act on that container
 * and, through CarbonFilterContainerReference, on its carbon filter. Two flags control the list
 * view's check events during bulk changes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using ClassicFilterConverter.DataModels;
using ClassicFilterConverter.XML;

namespace ClassicFilterConverter
{
	/// <summary>
	/// Holds the loaded classic filters and their converted carbon filters, and keeps the list view
	/// rows, the containers' IsActive values and the carbon filters' isactive values in step.
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
	    /// <summary>
	    /// The filterindex of each carbon filter from the last successful conversion, as text, in
	    /// converted order; it is cleared and refilled together with carbonFilters.
	    /// </summary>
	    private List<String> filterContainerListFilterIndexList;

	    /// <summary>
	    /// The classic filters currently loaded; each list view row's Tag points to one of these
	    /// objects, and the worker converts this whole list.
	    /// </summary>
	    private List<ClassicFilterContainer> classicFilters;
        /// <summary>
        /// The result of the last conversion and the data that gets saved; the Datei menu enables
        /// saving only while this list is non-empty.
        /// </summary>
        private List<CarbonFilterContainer> carbonFilters;

        /// <summary>
        /// Created once and reused for every load; RunWorkerAsync throws if the worker is still
        /// busy, which the disabled menus prevent.
        /// </summary>
        private BackgroundWorker filterConverterBackgroundWorker;
        
        /// <summary>
        /// Starts false, may be changed only through the settings dialog, and is handed to each new
        /// converter, so a change affects only the next conversion.
        /// </summary>
        private Boolean useDefaultCarbonFilterName;
        /// <summary>
        /// Cleared while rows are inserted, so that any ItemChecked raised by inserting an already
        /// checked row is not written back into the container.
        /// </summary>
        private Boolean handleListViewItemChecked;
        /// <summary>
        /// Set only while the context menu toggles several selected rows, so that the
        /// multi-selection guard in OnFilterListViewItemCheck lets those changes through.
        /// </summary>
        private Boolean handleListViewItemCheck;

        /// <summary>
        /// Full path of the last opened file; its folder becomes the next open dialog's starting
        /// directory.
        /// </summary>
        private String lastSelectedClassicFiltersReadPath;
        /// <summary>
        /// Full path of the last chosen save file; its folder becomes the next save dialog's
        /// starting directory.
        /// </summary>
        private String lastSelectedCarbonFiltersSavePath;

        private IContainer components;
        private MenuStrip mainMenuStrip;
        private ToolStripMenuItem dataToolStripMenuItem;
        private ToolStripMenuItem loadClassicFiltersToolStripMenuItem;
        private StatusStrip mainStatusStrip;
        private ToolStripStatusLabel toolStripStatusLabel;
        private ListView classicFilterListView;
        private ToolStripMenuItem saveCarbonFilterToolStripMenuItem;
        private ToolStripSeparator mainMenuStripSeparator;
        private ToolStripMenuItem closeApplicationToolStripMenuItem;
        private ToolStripMenuItem extrasToolStripMenuItem;
        private ToolStripMenuItem settingsToolStripMenuItem;
        private ContextMenuStrip classicfilterListViewContextMenuStrip;
        private ToolStripMenuItem setFilterIsActiveToolStripMenuItem;
        private ToolStripSeparator filterContextMenuSeparator;
        private ToolStripMenuItem removeFilterToolStripMenuItem;
        
        #region Initialize\Destroy
        
        /// <summary>
        /// The order matters: InitializeComponent must create the controls before they are
        /// configured, and the worker must exist before HookEvents subscribes to its events.
        /// </summary>
        public MainForm()
		{
            this.InitializeComponent();
            
            this.useDefaultCarbonFilterName = false;

            this.classicFilters = new List<ClassicFilterContainer>();
            this.carbonFilters = new List<CarbonFilterContainer>();

            this.filterContainerListFilterIndexList = new List<String>();

            this.handleListViewItemChecked = true;
            this.handleListViewItemCheck = false;

            // Clears the designer's placeholder status text.
            this.toolStripStatusLabel.Text = String.Empty;
            this.lastSelectedClassicFiltersReadPath = String.Empty;
            this.lastSelectedCarbonFiltersSavePath = String.Empty;

            this.filterConverterBackgroundWorker = this.CreateFilterConverterBackgroundWorker();

            this.Text = this.GetTitle();

            this.InitalizeClassicFilterListViewColumns();

            this.HookEvents();
        }

        /// <summary>
        /// Enables cancellation so that OnMainFormClosing can call CancelAsync; CancelAsync throws
        /// on a worker that does not support cancellation.
        /// </summary>
        private BackgroundWorker CreateFilterConverterBackgroundWorker()
        {
            BackgroundWorker backgroundWorker = new BackgroundWorker();

            backgroundWorker.WorkerSupportsCancellation = true;

            return backgroundWorker;
        }

        /// <summary>
        /// Appends the executing assembly's four-part version string to the fixed window title.
        /// </summary>
        private String GetTitle()
        {
            String title;

            Version version = Assembly.GetExecutingAssembly().GetName().Version;

            title = "Draromex Classic -> Draromex Carbon Filter Converter " + version.ToString();

            return title;
        }

        /// <summary>
        /// Fills the whole client area with the list, replacing the designer's small size. The 29
        /// columns here must stay in the same order as the sub-items that CreateListViewItemBy
        /// adds, or values appear under the wrong headers.
        /// </summary>
        private void InitalizeClassicFilterListViewColumns()
        {
            this.classicFilterListView.Dock = System.Windows.Forms.DockStyle.Fill;

            // With CheckBoxes on, each row's checkbox and its colour swatch appear in this first
            // column.
            this.classicFilterListView.Columns.Add("Aktiv", 56, HorizontalAlignment.Left);
            this.classicFilterListView.Columns.Add("Filtername", 165, HorizontalAlignment.Left);
            this.classicFilterListView.Columns.Add("Marke", 86, HorizontalAlignment.Left);
            this.classicFilterListView.Columns.Add("Modell", 56, HorizontalAlignment.Left);
            this.classicFilterListView.Columns.Add("Modellvariante", 102, HorizontalAlignment.Left);
            this.classicFilterListView.Columns.Add("Modellausschluss", 104, HorizontalAlignment.Left);
            this.classicFilterListView.Columns.Add("Kategorie", 60, HorizontalAlignment.Left);
            this.classicFilterListView.Columns.Add("Land", 93, HorizontalAlignment.Left);
            this.classicFilterListView.Columns.Add("Preis von", 59, HorizontalAlignment.Right);
            this.classicFilterListView.Columns.Add("Preis bis", 54, HorizontalAlignment.Right);
            this.classicFilterListView.Columns.Add("EZ Monat von", 83, HorizontalAlignment.Right);
            this.classicFilterListView.Columns.Add("EZ Monat bis", 78, HorizontalAlignment.Right);
            this.classicFilterListView.Columns.Add("EZ von", 50, HorizontalAlignment.Right);
            this.classicFilterListView.Columns.Add("EZ bis", 45, HorizontalAlignment.Right);
            this.classicFilterListView.Columns.Add("Kraftstoffart", 67, HorizontalAlignment.Left);
            this.classicFilterListView.Columns.Add("Getriebeart", 66, HorizontalAlignment.Left);
            this.classicFilterListView.Columns.Add("kW von", 53, HorizontalAlignment.Right);
            this.classicFilterListView.Columns.Add("kW bis", 48, HorizontalAlignment.Right);
            this.classicFilterListView.Columns.Add("km von", 50, HorizontalAlignment.Right);
            this.classicFilterListView.Columns.Add("km bis", 48, HorizontalAlignment.Right);
            this.classicFilterListView.Columns.Add("Privat- und Händlerinserate", 140, HorizontalAlignment.Left);
            this.classicFilterListView.Columns.Add("Türen", 40, HorizontalAlignment.Right);
            this.classicFilterListView.Columns.Add("Farbe", 39, HorizontalAlignment.Left);
            this.classicFilterListView.Columns.Add("PLZ", 55, HorizontalAlignment.Right);
            this.classicFilterListView.Columns.Add("Umkreis", 73, HorizontalAlignment.Right);
            this.classicFilterListView.Columns.Add("Besonderheiten", 250, HorizontalAlignment.Left);
            this.classicFilterListView.Columns.Add("Fahrzeugzustand", 93, HorizontalAlignment.Left);
            this.classicFilterListView.Columns.Add("Volltextsuche", 132, HorizontalAlignment.Left);
            this.classicFilterListView.Columns.Add("Mailbenachrichtigung", 118, HorizontalAlignment.Left);
        }

        /// <summary>
        /// Connects the worker, list view and menu handlers that the designer code leaves out; the
        /// designer wires the load, save, close, settings, Shown and FormClosing handlers itself.
        /// </summary>
        private void HookEvents()
        {
            this.filterConverterBackgroundWorker.DoWork += OnFilterConverterDoWork;
            this.filterConverterBackgroundWorker.RunWorkerCompleted += OnFilterConverterCompleted;
            this.classicFilterListView.ItemChecked += OnClassicListViewItemChecked;
            this.classicFilterListView.ItemCheck += OnFilterListViewItemCheck;
            this.classicfilterListViewContextMenuStrip.Opening += OnFilterListViewContextMenuStripOpening;
            this.setFilterIsActiveToolStripMenuItem.Click += OnSetFilterIsActiveMenuItemClick;
            this.removeFilterToolStripMenuItem.Click += OnRemoveFilterToolStripMenuItemClick;
            this.dataToolStripMenuItem.DropDownOpening += OnDataToolStripMenuItemDropDownOpening;
        }

        /// <summary>
        /// components owns the context menu strip, because that strip is constructed with
        /// this.components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the menus, status strip, list view and context menu. The save item starts
        /// disabled, and the list view uses checkboxes, full-row selection and details view.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.mainMenuStrip = new System.Windows.Forms.MenuStrip();
            this.dataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadClassicFiltersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveCarbonFilterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mainMenuStripSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.closeApplicationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.extrasToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.settingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mainStatusStrip = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.classicFilterListView = new System.Windows.Forms.ListView();
            this.classicfilterListViewContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.setFilterIsActiveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.filterContextMenuSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.removeFilterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mainMenuStrip.SuspendLayout();
            this.mainStatusStrip.SuspendLayout();
            this.classicfilterListViewContextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenuStrip
            // 
            this.mainMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.dataToolStripMenuItem,
            this.extrasToolStripMenuItem});
            this.mainMenuStrip.Location = new System.Drawing.Point(0, 0);
            this.mainMenuStrip.Name = "mainMenuStrip";
            this.mainMenuStrip.Size = new System.Drawing.Size(866, 24);
            this.mainMenuStrip.TabIndex = 0;
            this.mainMenuStrip.Text = "mainMenuStrip";
            // 
            // dataToolStripMenuItem
            // 
            this.dataToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.loadClassicFiltersToolStripMenuItem,
            this.saveCarbonFilterToolStripMenuItem,
            this.mainMenuStripSeparator,
            this.closeApplicationToolStripMenuItem});
            this.dataToolStripMenuItem.Name = "dataToolStripMenuItem";
            this.dataToolStripMenuItem.Size = new System.Drawing.Size(46, 20);
            this.dataToolStripMenuItem.Text = "Datei";
            // 
            // loadClassicFiltersToolStripMenuItem
            // 
            this.loadClassicFiltersToolStripMenuItem.Name = "loadClassicFiltersToolStripMenuItem";
            this.loadClassicFiltersToolStripMenuItem.Size = new System.Drawing.Size(298, 22);
            this.loadClassicFiltersToolStripMenuItem.Text = "Draromex Classic Filter öffnen...";
            this.loadClassicFiltersToolStripMenuItem.Click += new System.EventHandler(this.OnLoadClassicFilterToolStripMenuItemClick);
            // 
            // saveCarbonFilterToolStripMenuItem
            // 
            this.saveCarbonFilterToolStripMenuItem.Enabled = false;
            this.saveCarbonFilterToolStripMenuItem.Name = "saveCarbonFilterToolStripMenuItem";
            this.saveCarbonFilterToolStripMenuItem.Size = new System.Drawing.Size(298, 22);
            this.saveCarbonFilterToolStripMenuItem.Text = "Draromex Carbon Filter speichern unter...";
            this.saveCarbonFilterToolStripMenuItem.Click += new System.EventHandler(this.OnSaveCarbonFilterToolStripMenuItemClick);
            // 
            // mainMenuStripSeparator
            // 
            this.mainMenuStripSeparator.Name = "mainMenuStripSeparator";
            this.mainMenuStripSeparator.Size = new System.Drawing.Size(295, 6);
            // 
            // closeApplicationToolStripMenuItem
            // 
            this.closeApplicationToolStripMenuItem.Name = "closeApplicationToolStripMenuItem";
            this.closeApplicationToolStripMenuItem.Size = new System.Drawing.Size(298, 22);
            this.closeApplicationToolStripMenuItem.Text = "Beenden";
            this.closeApplicationToolStripMenuItem.Click += new System.EventHandler(this.OnCloseApplicationToolStripMenuItem);
            // 
            // extrasToolStripMenuItem
            // 
            this.extrasToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.settingsToolStripMenuItem});
            this.extrasToolStripMenuItem.Name = "extrasToolStripMenuItem";
            this.extrasToolStripMenuItem.Size = new System.Drawing.Size(49, 20);
            this.extrasToolStripMenuItem.Text = "Extras";
            // 
            // settingsToolStripMenuItem
            // 
            this.settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
            this.settingsToolStripMenuItem.Size = new System.Drawing.Size(133, 22);
            this.settingsToolStripMenuItem.Text = "Optionen...";
            this.settingsToolStripMenuItem.Click += new System.EventHandler(this.OnSettingsToolStripMenuItemClick);
            // 
            // mainStatusStrip
            // 
            this.mainStatusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel});
            this.mainStatusStrip.Location = new System.Drawing.Point(0, 451);
            this.mainStatusStrip.Name = "mainStatusStrip";
            this.mainStatusStrip.Size = new System.Drawing.Size(866, 22);
            this.mainStatusStrip.TabIndex = 1;
            this.mainStatusStrip.Text = "mainStatusStrip";
            // 
            // toolStripStatusLabel
            // 
            this.toolStripStatusLabel.Name = "toolStripStatusLabel";
            this.toolStripStatusLabel.Size = new System.Drawing.Size(118, 17);
            this.toolStripStatusLabel.Text = "toolStripStatusLabel1";
            // 
            // classicFilterListView
            // 
            this.classicFilterListView.CheckBoxes = true;
            this.classicFilterListView.ContextMenuStrip = this.classicfilterListViewContextMenuStrip;
            this.classicFilterListView.FullRowSelect = true;
            this.classicFilterListView.HideSelection = false;
            this.classicFilterListView.Location = new System.Drawing.Point(11, 44);
            this.classicFilterListView.Name = "classicFilterListView";
            this.classicFilterListView.ShowItemToolTips = true;
            this.classicFilterListView.Size = new System.Drawing.Size(121, 97);
            this.classicFilterListView.TabIndex = 2;
            this.classicFilterListView.UseCompatibleStateImageBehavior = false;
            this.classicFilterListView.View = System.Windows.Forms.View.Details;
            // 
            // classicfilterListViewContextMenuStrip
            // 
            this.classicfilterListViewContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.setFilterIsActiveToolStripMenuItem,
            this.filterContextMenuSeparator,
            this.removeFilterToolStripMenuItem});
            this.classicfilterListViewContextMenuStrip.Name = "filterListViewContextMenuStrip";
            this.classicfilterListViewContextMenuStrip.Size = new System.Drawing.Size(152, 54);
            // 
            // setFilterIsActiveToolStripMenuItem
            // 
            this.setFilterIsActiveToolStripMenuItem.Name = "setFilterIsActiveToolStripMenuItem";
            this.setFilterIsActiveToolStripMenuItem.Size = new System.Drawing.Size(151, 22);
            this.setFilterIsActiveToolStripMenuItem.Text = "SET_IS_ACTIVE";
            // 
            // filterContextMenuSeparator
            // 
            this.filterContextMenuSeparator.Name = "filterContextMenuSeparator";
            this.filterContextMenuSeparator.Size = new System.Drawing.Size(148, 6);
            // 
            // removeFilterToolStripMenuItem
            // 
            this.removeFilterToolStripMenuItem.Name = "removeFilterToolStripMenuItem";
            this.removeFilterToolStripMenuItem.Size = new System.Drawing.Size(151, 22);
            this.removeFilterToolStripMenuItem.Text = "Löschen";
            // 
            // MainForm
            // 
            this.ClientSize = new System.Drawing.Size(866, 473);
            this.Controls.Add(this.classicFilterListView);
            this.Controls.Add(this.mainStatusStrip);
            this.Controls.Add(this.mainMenuStrip);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.mainMenuStrip;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnMainFormClosing);
            this.Shown += new System.EventHandler(this.OnMainFormShown);
            this.mainMenuStrip.ResumeLayout(false);
            this.mainMenuStrip.PerformLayout();
            this.mainStatusStrip.ResumeLayout(false);
            this.mainStatusStrip.PerformLayout();
            this.classicfilterListViewContextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region Show SettingsFormDialog
        /// <summary>
        /// The new setting is taken only when the dialog returns OK; cancelling keeps the current
        /// value. The dialog is disposed either way.
        /// </summary>
        private void ShowSettingsFormDialog()
        {
            SettingsForm settingsForm = new SettingsForm(this.useDefaultCarbonFilterName);

            if(settingsForm.ShowDialog() == DialogResult.OK)
            {
                this.useDefaultCarbonFilterName = settingsForm.UseCarbonDefaultFilterNames;
            }

            settingsForm.Dispose();
        }
        #endregion

        #region TryReadClassicFilters
        /// <summary>
        /// Does nothing if the user cancels the file dialog. The catch clauses run from specific to
        /// general, so file, directory and XML errors each get their own message, and any other
        /// exception still gets a message box. If LoadClassicFilter throws at any point, including
        /// while it lists filters or starts the worker, the finally block sets the error status.
        /// </summary>
        private void TryReadClassicFilters()
        {
            String filename = this.GetClassicFiltersPath();

            if(String.IsNullOrEmpty(filename) == false)
            {
                Boolean loaded = false;

                try
                {
                    this.LoadClassicFilter(filename); 
                    // Reached only when LoadClassicFilter returns normally; this includes the case
                    // where the reader returned no filters, which leaves the status at the loading
                    // message.
                    loaded = true;
                }
                catch (FileNotFoundException fileNotFoundException)
                {
                    MessageBox.Show("Datei nicht gefunden: " + fileNotFoundException.Message);
                }
                catch (DirectoryNotFoundException directoryNotFoundException)
                {
                    MessageBox.Show("Verzeichnis nicht gefunden: " + directoryNotFoundException.Message);
                }
                catch (XmlException xmlException)
                {
                    MessageBox.Show("Fehler: " + xmlException.Message);
                }
                catch (Exception exception)
                {
                    MessageBox.Show("Unerwartete Ausnahme: " + exception.Message);
                }
                finally
                {
                    if (loaded == false)
                    {
                        this.UpdateStatus("Fehler beim Laden der Classic Filter.");
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the dialog is cancelled. The remembered path changes only on OK.
        /// </summary>
        private String GetClassicFiltersPath()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            String classicFilterPath = null;

            openFileDialog.Title = "Draromex Classic Filter öffnen";
            openFileDialog.DefaultExt = "xml";
            openFileDialog.Filter = "XML Dateien (*.xml)|*.xml";
            openFileDialog.FileName = "filter.xml";
            openFileDialog.InitialDirectory = this.GetClassicFiltersInitialDirectory();

            DialogResult result = openFileDialog.ShowDialog();

            if (result == DialogResult.OK)
            {
                classicFilterPath = openFileDialog.FileName;
                this.lastSelectedClassicFiltersReadPath = openFileDialog.FileName;
            }

            return classicFilterPath;
        }

        private String GetClassicFiltersInitialDirectory()
        {
            String initialDirectory = String.Empty;

            // Order of preference: the folder of the last chosen file, the Classic program data
            // folder, then the general program data folder. An empty string leaves the dialog's own
            // default.
            if (String.IsNullOrEmpty(this.lastSelectedClassicFiltersReadPath) == false)
            {
                // For example, a last path of C:\x\filter.xml starts the dialog in C:\x.
                initialDirectory = Path.GetDirectoryName(this.lastSelectedClassicFiltersReadPath);
            }
            else if (Directory.Exists(DraromexDirectories.ClassicProgramData))
            {
                initialDirectory = DraromexDirectories.ClassicProgramData;
            }
            else if (Directory.Exists(DraromexDirectories.ProgramData))
            {
                initialDirectory = DraromexDirectories.ProgramData;
            }

            return initialDirectory;
        }

        /// <summary>
        /// The current filters are replaced only when the reader returns at least one filter. A
        /// null or empty result leaves the old list, the rows and the carbon filters unchanged.
        /// After the rows are rebuilt, the conversion starts in the background and this method
        /// returns before it finishes.
        /// </summary>
        private void LoadClassicFilter(String filename)
        {
            this.UpdateStatus("Filter werden geladen...");

            ClassicFiltersXmlReader classicFiltersXmlReader = new ClassicFiltersXmlReader(filename);
            List<ClassicFilterContainer> loadedClassicFilters = classicFiltersXmlReader.Read();
            if (loadedClassicFilters != null && loadedClassicFilters.Count > 0)
            {
                // Clear and AddRange keep the same list instance, so the converter and the row
                // Tags keep working with this.classicFilters.
                this.classicFilters.Clear();
                this.classicFilters.AddRange(loadedClassicFilters);

                this.UpdateStatus("Filter erfolgreich geladen.");
                this.UpdateClassicFilterListView();

                this.UpdateStatus("Bitte warten. Filter werden konvertiert. Dies kann einige Sekunden dauern.");
                this.StartFilterConverterBackgroundWorker();
            }
        }

        /// <summary>
        /// Sets the single status-bar label; each message replaces the one before.
        /// </summary>
        private void UpdateStatus(String statusMessage)
        {
            this.toolStripStatusLabel.Text = statusMessage;
        }

        /// <summary>
        /// Rebuilds all rows from classicFilters in list order, so each row's Tag matches one
        /// container.
        /// </summary>
        private void UpdateClassicFilterListView()
        {
            ListViewItem listViewItem;

            this.classicFilterListView.Items.Clear();

            foreach (ClassicFilterContainer classicFilterContainer in this.classicFilters)
            {
                listViewItem = this.CreateListViewItemBy(classicFilterContainer);

                // Turned off for each insertion and back on afterwards, so user clicks after
                // loading are handled again.
                this.handleListViewItemChecked = false;
                this.classicFilterListView.Items.Add(listViewItem);
                this.handleListViewItemChecked = true;
            }
        }

        /// <summary>
        /// Builds one row. Tag holds the container and the checkbox reflects IsActive. The first
        /// cell is an empty cell coloured with the filter colour, and the other cells follow the
        /// column order set in InitalizeClassicFilterListViewColumns. The country, particularity,
        /// accident and mail values are turned into display text; the other fields are shown as
        /// stored.
        /// </summary>
        private ListViewItem CreateListViewItemBy(ClassicFilterContainer classicFilter)
        {
            ListViewItem listViewItem = new ListViewItem();
            ListViewItem.ListViewSubItem particularitySubItem, colorSubItem, accidentSubItem;
            String besonderheitenDisplayValue = String.Empty;

            // Needed for the colour cell's BackColor to show; otherwise every cell takes the row's
            // style.
            listViewItem.UseItemStyleForSubItems = false;
            listViewItem.Tag = classicFilter;
            listViewItem.Checked = classicFilter.IsActive;
            listViewItem.ToolTipText = classicFilter.filtername;

            colorSubItem = new ListViewItem.ListViewSubItem();

            // A filter that still has ClassicFilterContainer.DEFAULT_FILTER_COLOR is shown with a
            // white swatch instead.
            if (classicFilter.FilterColor != ClassicFilterContainer.DEFAULT_FILTER_COLOR)
            {
                colorSubItem.BackColor = classicFilter.FilterColor;
            }
            else
            {
                colorSubItem.BackColor = Color.White;
            }

            // Replaces the automatically created first cell, so the colour cell sits under the
            // "Aktiv" column next to the checkbox.
            listViewItem.SubItems[0] = colorSubItem;
            listViewItem.SubItems.Add(classicFilter.filtername);
            listViewItem.SubItems.Add(classicFilter.marke);
            listViewItem.SubItems.Add(classicFilter.modell);
            listViewItem.SubItems.Add(classicFilter.ModelVariant);
            listViewItem.SubItems.Add(classicFilter.nichtInSeite);
            listViewItem.SubItems.Add(classicFilter.kategorie);
            // Shows the translated country name followed by the raw code in brackets, for example
            // "<name> (code)".
            listViewItem.SubItems.Add(String.Format("{0} ({1})", ClassicFilterDataToDisplayValueTranslator.TranslateCountry(classicFilter.land), classicFilter.land));
            listViewItem.SubItems.Add(classicFilter.preisvon);
            listViewItem.SubItems.Add(classicFilter.preisbis);
            listViewItem.SubItems.Add(classicFilter.ezvonmonat);
            listViewItem.SubItems.Add(classicFilter.ezbismonat);
            listViewItem.SubItems.Add(classicFilter.ezvonjahr);
            listViewItem.SubItems.Add(classicFilter.ezbisjahr);
            listViewItem.SubItems.Add(classicFilter.Fuel);
            listViewItem.SubItems.Add(classicFilter.Gear);
            listViewItem.SubItems.Add(classicFilter.kwvon);
            listViewItem.SubItems.Add(classicFilter.kwbis);
            listViewItem.SubItems.Add(classicFilter.kmvon);
            listViewItem.SubItems.Add(classicFilter.kmbis);
            listViewItem.SubItems.Add(classicFilter.SellerType);
            listViewItem.SubItems.Add(classicFilter.DoorCount);
            listViewItem.SubItems.Add(classicFilter.farbe);
            listViewItem.SubItems.Add(classicFilter.plz);
            listViewItem.SubItems.Add(classicFilter.umkreis);

            if (String.IsNullOrEmpty(classicFilter.besonderheiten) == false)
            {
                // Splits the stored comma list and drops empty parts, so "a,,b," gives two
                // entries.
                String[] dataList = classicFilter.besonderheiten.Split(new char[] { ',' },StringSplitOptions.RemoveEmptyEntries);

                if (dataList != null)
                {
                    foreach (String data in dataList)
                    {
                        // Each part is trimmed, translated and followed by ", "; for example "a,
                        // b" becomes "A, B, " before the trailing separator is cut off.
                        besonderheitenDisplayValue += ClassicFilterDataToDisplayValueTranslator.TranslateParticularity((data.Trim())) + ", ";
                    }

                    if (String.IsNullOrEmpty(besonderheitenDisplayValue) == false)
                    {
                        // TrimEnd removes every trailing comma and space, so "A, B, " becomes "A,
                        // B".
                        besonderheitenDisplayValue = besonderheitenDisplayValue.TrimEnd(new char[] { ',',' '});
                    }
                }
            }

            particularitySubItem = new ListViewItem.ListViewSubItem();
            particularitySubItem.Text = besonderheitenDisplayValue;
            listViewItem.SubItems.Add(particularitySubItem);

            accidentSubItem = new ListViewItem.ListViewSubItem();

            // Only these two stored values are mapped to text; any other value leaves the accident
            // cell empty.
            if (classicFilter.Accident == "accident")
            {
                accidentSubItem.Text = "Unfallfahrzeug";
            }
            else if (classicFilter.Accident == "KEIN UNFALLFAHRZEUG")
            {
                accidentSubItem.Text = "unfallfrei";
            }

            listViewItem.SubItems.Add(accidentSubItem);
            listViewItem.SubItems.Add(classicFilter.Freetext);

            // Only the exact string "false" shows "Nein"; any other value, including null or
            // empty, shows "Ja".
            if (classicFilter.mailbenachrichtigung == "false")
            {
                listViewItem.SubItems.Add("Nein");
            }
            else
            {
                listViewItem.SubItems.Add("Ja");
            }

            return listViewItem;
        }
        #endregion

        #region StartFilterConverterBackgroundWorker
        /// <summary>
        /// Disables both menus before starting, so neither a second load nor a settings change can
        /// start or affect a conversion while it runs; OnFilterConverterCompleted enables them
        /// again.
        /// </summary>
        private void StartFilterConverterBackgroundWorker()
        {
            this.dataToolStripMenuItem.Enabled = false;
            this.extrasToolStripMenuItem.Enabled = false;
            this.filterConverterBackgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Called from DoWork on the worker thread. It builds a new converter with the naming flag
        /// as it is at that moment and converts the whole classicFilters list.
        /// </summary>
        private List<CarbonFilterContainer> ConvertFilters()
        {
            ClassicToCarbonFilterConverter classicToCarbonFilterConverter = new ClassicToCarbonFilterConverter(this.useDefaultCarbonFilterName);
            List<CarbonFilterContainer> carbonFilterList = classicToCarbonFilterConverter.Convert(this.classicFilters);

            return carbonFilterList;
        }
        #endregion

        #region TrySaveCarbonFilters
        /// <summary>
        /// Returns null when the save dialog is cancelled, false when writing throws (after a
        /// message box), and true on success; the save handler turns these three results into a
        /// status message.
        /// </summary>
        private Boolean? TrySaveCarbonFilters()
        {
            CarbonFiltersXmlWriter carbonFiltersXmlWriter;
            String filename;
            Boolean? saved = null;

            filename = this.GetCarbonFiltersSavePath();

            if (String.IsNullOrEmpty(filename) == false)
            {
                // Created outside the try block, so an exception from the constructor is not
                // turned into false here.
                carbonFiltersXmlWriter = new CarbonFiltersXmlWriter(filename);
                try
                {
                    carbonFiltersXmlWriter.Write(this.carbonFilters);
                    saved = true;
                }
                catch (Exception exception)
                {
                    saved = false;
                    MessageBox.Show("Unerwartete Ausnahme: " + exception.Message);
                }
            }

            return saved;
        }

        /// <summary>
        /// Returns an empty string when the dialog is cancelled. The remembered save path changes
        /// only on OK.
        /// </summary>
        private String GetCarbonFiltersSavePath()
        {
            DialogResult result;
            String carbonFilterPath = String.Empty;
            SaveFileDialog saveFileDialog = new SaveFileDialog();

            saveFileDialog.Title = "Draromex Carbon Filter speichern";
            saveFileDialog.FileName = "filter.xml";
            saveFileDialog.DefaultExt = "xml";
            saveFileDialog.Filter = "XML Dateien (*.xml)|*.xml";
            saveFileDialog.InitialDirectory = this.GetCarbonFiltersInitialDirectory();
            result = saveFileDialog.ShowDialog();

            if (result == DialogResult.OK)
            {
                carbonFilterPath = saveFileDialog.FileName;
                this.lastSelectedCarbonFiltersSavePath = saveFileDialog.FileName;
            }

            return carbonFilterPath;            
        }

        /// <summary>
        /// Order of preference: the folder of the last save, the carbon filter folder, the carbon
        /// program data folder, then the general program data folder. An empty string leaves the
        /// dialog's own default.
        /// </summary>
        private String GetCarbonFiltersInitialDirectory()
        {
            String initialDirectory = String.Empty;

            if (String.IsNullOrEmpty(this.lastSelectedCarbonFiltersSavePath) == false)
            {
                initialDirectory = Path.GetDirectoryName(this.lastSelectedCarbonFiltersSavePath);
            }
            else if (Directory.Exists(DraromexDirectories.CarbonProgramDataFilter))
            {
                initialDirectory = DraromexDirectories.CarbonProgramDataFilter; 
            }
            else if (Directory.Exists(DraromexDirectories.CarbonProgramData))
            {
                initialDirectory = DraromexDirectories.CarbonProgramData;
            }
            else if (Directory.Exists(DraromexDirectories.ProgramData))
            {
                initialDirectory = DraromexDirectories.ProgramData;
            }

            return initialDirectory;
        }
        #endregion

        #region Get|RemoveClassicFilters
        /// <summary>
        /// Returns the containers behind the selected rows in selection order; rows whose Tag is
        /// not a ClassicFilterContainer are skipped. With nothing selected the list is empty, not
        /// null.
        /// </summary>
        private List<ClassicFilterContainer> GetSelectedClassicFilterContainers()
        {
            List<ClassicFilterContainer> classicFilterContainers = null;
            ClassicFilterContainer classicFilterContainer;

            if (this.classicFilterListView.SelectedItems != null)
            {
                classicFilterContainers = new List<ClassicFilterContainer>();

                foreach (ListViewItem listViewItem in this.classicFilterListView.SelectedItems)
                {
                    classicFilterContainer = this.GetClassicFilterContainerFrom(listViewItem);

                    if (classicFilterContainer != null)
                    {
                        classicFilterContainers.Add(classicFilterContainer);
                    }
                }
            }

            return classicFilterContainers;
        }

        /// <summary>
        /// Returns null for a null row or a Tag of another type, so callers only need one null
        /// check.
        /// </summary>
        private ClassicFilterContainer GetClassicFilterContainerFrom(ListViewItem classicFilterListViewItem)
        {
            ClassicFilterContainer classicFilterContainer = null;

            if (classicFilterListViewItem != null && classicFilterListViewItem.Tag is ClassicFilterContainer)
            {
                classicFilterContainer = classicFilterListViewItem.Tag as ClassicFilterContainer;
            }

            return classicFilterContainer;
        }

        /// <summary>
        /// Removes each selected row together with its classic filter and the carbon filter linked
        /// to it.
        /// </summary>
        private void RemoveFilters(ListView.SelectedListViewItemCollection classicFiltersListViewItems)
        {
            foreach (ListViewItem classicFilterListViewItem in classicFiltersListViewItems)
            {
                this.RemoveFilter(classicFilterListViewItem);
            }
        }

        /// <summary>
        /// The carbon reference is read before the classic container is removed from the list. The
        /// row is removed even when its Tag holds no container.
        /// </summary>
        private void RemoveFilter(ListViewItem classicFilterListViewItem)
        {
            ClassicFilterContainer classicFilterContainer = this.GetClassicFilterContainerFrom(classicFilterListViewItem);

            if (classicFilterContainer != null)
            {
                CarbonFilterContainer referencedCarbonFilterContainer = classicFilterContainer.CarbonFilterContainerReference;

                this.classicFilters.Remove(classicFilterContainer);

                if (referencedCarbonFilterContainer != null)
                {
                    this.carbonFilters.Remove(referencedCarbonFilterContainer);
                }
            }

            this.classicFilterListView.Items.Remove(classicFilterListViewItem);
        }
        #endregion

        #region Events

        #region MainForm
        /// <summary>
        /// Shows the settings dialog once the window first appears, so the naming option is set
        /// before the first file is loaded.
        /// </summary>
        private void OnMainFormShown(object sender, EventArgs e)
        {
            this.ShowSettingsFormDialog();
        }

        /// <summary>
        /// Only asks a running conversion to stop and lets the form close anyway; any exception
        /// from that request is ignored so closing is never blocked.
        /// </summary>
        private void OnMainFormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                if (this.filterConverterBackgroundWorker != null && this.filterConverterBackgroundWorker.IsBusy)
                {
                    this.filterConverterBackgroundWorker.CancelAsync();
                }
            }
            catch(Exception)
            {
                
            }
        }
        #endregion

        #region MenuStrip
        /// <summary>
        /// Checked each time the Datei menu opens, so saving is offered only after a conversion
        /// produced at least one carbon filter.
        /// </summary>
        private void OnDataToolStripMenuItemDropDownOpening(object sender, EventArgs e)
        {
            this.saveCarbonFilterToolStripMenuItem.Enabled =  this.carbonFilters != null && this.carbonFilters.Count > 0;
        }

        private void OnLoadClassicFilterToolStripMenuItemClick(object sender, EventArgs e)
        {
            this.TryReadClassicFilters();
        }

        /// <summary>
        /// Runs on the worker thread. An exception thrown here reaches OnFilterConverterCompleted
        /// through e.Error. A null result keeps the previous carbon filters and index list
        /// unchanged; otherwise both are rebuilt in converted order.
        /// </summary>
        private void OnFilterConverterDoWork(object sender, DoWorkEventArgs e)
        {
            List<CarbonFilterContainer> carbonFilterList  =  this.ConvertFilters();

            if (carbonFilterList != null)
            {
                this.carbonFilters.Clear();
                this.filterContainerListFilterIndexList.Clear();

                foreach (CarbonFilterContainer carbonFilter in carbonFilterList)
                {
                    this.carbonFilters.Add(carbonFilter);
                    this.filterContainerListFilterIndexList.Add(carbonFilter.filterindex.ToString());
                }
            }
        }

        /// <summary>
        /// Raised on the UI thread, so controls can be touched here. The menus are re-enabled
        /// whether or not the conversion threw.
        /// </summary>
        private void OnFilterConverterCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.dataToolStripMenuItem.Enabled = true;
            this.extrasToolStripMenuItem.Enabled = true;

            if (e.Error != null)
            {
                // The carbon filters of an earlier conversion no longer match the loaded filters,
                // so they are not left to be saved.
                this.carbonFilters.Clear();
                this.UpdateStatus("Fehler beim Konvertieren der Filter.");
                MessageBox.Show("Fehler: " + e.Error.Message);
            }
            else
            {
                this.toolStripStatusLabel.Text = "Filter erfolgreich konvertiert. Fertig zum Speichern.";
            }
        }

        /// <summary>
        /// Maps the three results of TrySaveCarbonFilters to a status message; the else-if chain
        /// covers null, false and true in turn.
        /// </summary>
        private void OnSaveCarbonFilterToolStripMenuItemClick(object sender, EventArgs e)
        {
            String message = String.Empty;
            Boolean? saved = this.TrySaveCarbonFilters();

            if (!saved.HasValue)
            {
                message = "Das Speichern der Carbon Filter wurde vom Benutzer abgebrochen";
            }
            else if (saved == false)
            {
                message = "Eine Ausnahme ist beim Speichern der Carbon Filter aufgetreten";
            }
            else if (saved == true)
            {
                message = "Das Speichern der Carbon Filter war erfolgreich";
            }

            this.UpdateStatus(message);
        }

        /// <summary>
        /// Ends the message loop; the FormClosing handler still runs, so a running conversion is
        /// asked to stop.
        /// </summary>
        private void OnCloseApplicationToolStripMenuItem(object sender, EventArgs e)
        {
            Application.Exit();
        }
        #endregion

        #region SettingsMenuStrip
        /// <summary>
        /// Reachable only while no conversion runs, because the Extras menu is disabled during one.
        /// </summary>
        private void OnSettingsToolStripMenuItemClick(object sender, EventArgs e)
        {
            this.ShowSettingsFormDialog();
        }
        #endregion
        #region ContextMenuStrip
        /// <summary>
        /// The menu text follows the first selected filter, matching the toggle applied by
        /// OnSetFilterIsActiveMenuItemClick. When no filter row is selected, the menu is not opened
        /// at all.
        /// </summary>
        private void OnFilterListViewContextMenuStripOpening(object sender, CancelEventArgs e)
        {
            List<ClassicFilterContainer> classicFilterContainers = this.GetSelectedClassicFilterContainers();

            if (classicFilterContainers != null && classicFilterContainers.Count > 0)
            {
                Boolean isActive = classicFilterContainers[0].IsActive;
                string menuItemText = isActive == true ? "Deaktivieren" : "Aktivieren";

                this.setFilterIsActiveToolStripMenuItem.Text = menuItemText;
                // The running conversion reads and refills the filter lists, so nothing is deleted
                // from them until it has finished.
                this.removeFilterToolStripMenuItem.Enabled = this.filterConverterBackgroundWorker.IsBusy == false;
            }
            else
            {
                // Cancelling the Opening event keeps an empty selection from showing a menu whose
                // actions would have nothing to act on.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// The new state is the opposite of the first selected filter's state and is applied to
        /// every selected row. For example, with A active and B inactive selected, both become
        /// inactive. Each Checked change raises ItemChecked, which updates the containers.
        /// </summary>
        private void OnSetFilterIsActiveMenuItemClick(object sender, EventArgs e)
        {
            if (this.classicFilterListView.SelectedItems != null && this.classicFilterListView.SelectedItems.Count > 0)
            {
                ClassicFilterContainer classicFilterContainer = this.GetClassicFilterContainerFrom(this.classicFilterListView.SelectedItems[0]);

                if (classicFilterContainer != null)
                {
                    Boolean isActive = !classicFilterContainer.IsActive;

                    // Lets OnFilterListViewItemCheck accept these changes even though more than
                    // one row is selected.
                    this.handleListViewItemCheck = true;

                    foreach (ListViewItem listViewItem in this.classicFilterListView.SelectedItems)
                    {
                        listViewItem.Checked = isActive;
                    }

                    this.handleListViewItemCheck = false;
                }
            }
        }

        /// <summary>
        /// Removes every selected row along with its classic and carbon filter.
        /// </summary>
        private void OnRemoveFilterToolStripMenuItemClick(object sender, EventArgs e)
        {
            if (this.classicFilterListView.SelectedItems != null && this.classicFilterListView.SelectedItems.Count > 0)
            {
                this.RemoveFilters(this.classicFilterListView.SelectedItems);
            }
        }
        #endregion
        #region ClassicFilterListView
        /// <summary>
        /// When more than one row is selected, a checkbox click outside the context menu is undone
        /// by keeping the current value, so the user cannot accidentally change one row of a
        /// multiple selection; the context menu toggle is the way to change several rows.
        /// </summary>
        private void OnFilterListViewItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
        {
            if (this.classicFilterListView.SelectedItems != null && this.classicFilterListView.SelectedItems.Count > 1 && this.handleListViewItemCheck == false)
            {
                e.NewValue = e.CurrentValue;
            }
        }

        /// <summary>
        /// Writes the row's checked state into the container's IsActive and, if the filter has been
        /// converted and linked, into the carbon filter's isactive, so a later save includes the
        /// change without converting again.
        /// </summary>
        private void OnClassicListViewItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (this.handleListViewItemChecked && e.Item.Tag is ClassicFilterContainer)
            {
                ClassicFilterContainer classicFilterContainer = e.Item.Tag as ClassicFilterContainer;
                classicFilterContainer.IsActive = e.Item.Checked;

                if (classicFilterContainer.CarbonFilterContainerReference != null)
                {
                    classicFilterContainer.CarbonFilterContainerReference.isactive = e.Item.Checked;
                }
            }
        }
        #endregion
        #endregion
    }
}
