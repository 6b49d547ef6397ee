/*
 * Drives MainForm through the same Application.Run loop Program uses, on one shared STA thread fed
 * by a blocking queue. Each test hands Run a list of steps built from the new form. A 50 ms timer
 * calls the current step until it returns true, and once all steps are done it cancels any open
 * options dialog and then closes the main window. Private fields, controls and methods are reached
 * by reflection by their names. Failures inside a tick are stored and rethrown on the test thread
 * after the loop ends.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ClassicFilterConverter;
using ClassicFilterConverter.DataModels;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Runs MainForm with Application.Run, as Program does, and works through the user's steps from
    /// a timer on the form's thread. A step returns true once it is done and false to be polled
    /// again.
    /// </summary>
    public class MainFormTests
    {
        /// <summary>
        /// Resolved against the test assembly's folder, not the working directory, so
        /// ClassicFilters.xml must sit next to the built tests.
        /// </summary>
        public static readonly string ClassicFiltersPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ClassicFilters.xml");
        /// <summary>
        /// Converted polls for exactly this status text. Any difference from MainForm's text makes
        /// those steps wait until the 30-second timeout.
        /// </summary>
        const string CONVERTED = "Filter erfolgreich konvertiert. Fertig zum Speichern.";

        /// <summary>
        /// Every test runs on this one UI thread: Mono's Windows Forms posts BackgroundWorker
        /// completions to the first thread that ran a message loop.
        /// </summary>
        static readonly BlockingCollection<Action> UiWork = StartUiThread();

        /// <summary>
        /// Starts one background STA thread that runs the queued actions one after another; being a
        /// background thread, it does not keep the test process alive.
        /// </summary>
        static BlockingCollection<Action> StartUiThread()
        {
            BlockingCollection<Action> work = new BlockingCollection<Action>();
            Thread thread = new Thread(() =>
            {
                // GetConsumingEnumerable blocks while the queue is empty, so the thread waits for
                // the next test instead of ending.
                foreach (Action action in work.GetConsumingEnumerable())
                {
                    action();
                }
            });
            // Windows Forms expects an STA thread, and the apartment can only be set before Start.
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            return work;
        }

        /// <summary>
        /// Queues one test onto the UI thread and blocks the calling test thread until that loop
        /// ends or 60 seconds pass.
        /// </summary>
        static void Run(Func<MainForm, Func<bool>[]> stepsOf)
        {
            // failure and step are captured by the tick handler and written on the UI thread. The
            // test thread reads failure only after ended is set.
            Exception failure = null;
            int step = 0;
            ManualResetEvent ended = new ManualResetEvent(false);
            UiWork.Add(() =>
            {
                // Created on the thread that runs it, as Program does.
                MainForm mainForm = new MainForm();
                // The steps are built after the form exists but before it is shown, so they can
                // capture its lists and controls up front.
                Func<bool>[] steps = stepsOf(mainForm);
                Stopwatch stopwatch = Stopwatch.StartNew();
                // A Windows Forms timer ticks on the thread running the loop, so steps can touch
                // controls directly without Invoke.
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
                timer.Tick += (sender, e) =>
                {
                    try
                    {
                        // Reached when every step is done, or when a failure has set step to the
                        // end.
                        if (step == steps.Length)
                        {
                            // The main window is closed only once no dialog's loop is left running.
                            SettingsForm settingsForm = OpenSettingsForm();
                            if (settingsForm != null)
                            {
                                // Setting DialogResult closes the modal dialog. A later tick then
                                // finds none and closes the main window.
                                settingsForm.DialogResult = DialogResult.Cancel;
                                return;
                            }
                            // Stopped before Close so that no further tick runs against the
                            // closing form.
                            timer.Stop();
                            mainForm.Close();
                            return;
                        }
                        // The stopwatch starts once per test, so the 30 seconds cover all steps
                        // together, not each step.
                        if (stopwatch.Elapsed > TimeSpan.FromSeconds(30))
                        {
                            throw new TimeoutException("Schritt " + step + " wurde nicht fertig.");
                        }
                        // False leaves step unchanged, so the same step runs again on the next
                        // tick, about 50 ms later.
                        if (steps[step]())
                        {
                            step++;
                        }
                    }
                    catch (Exception exception)
                    {
                        // The step index tells which lambda failed. For example, Schritt 2 means
                        // the third entry in the array.
                        failure = new Exception("Schritt " + step + ": " + exception.Message, exception);
                        // Jumping to the end makes the next tick take the closing path instead of
                        // running later steps.
                        step = steps.Length;
                    }
                };
                timer.Start();
                // Blocks until the main form closes or Application.Exit ends the loop. All ticks
                // run inside this call.
                Application.Run(mainForm);
                timer.Dispose();
                ended.Set();
            });

            // The 60 seconds leave room beyond the 30-second step budget for the ticks that cancel
            // the dialog and close the form.
            Assert.True(ended.WaitOne(TimeSpan.FromSeconds(60)), "Application.Run endete nicht.");
            if (failure != null)
            {
                // Rethrown here so the test thread reports it; the exception was caught on the UI
                // thread.
                throw failure;
            }
        }

        /// <summary>
        /// Reads a private instance field by name. A renamed field makes GetField return null, and
        /// the call then throws NullReferenceException.
        /// </summary>
        static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        static SettingsForm OpenSettingsForm()
        {
            // Visible excludes forms that are listed but not shown. Null means no options dialog
            // is up at the moment.
            return Application.OpenForms.OfType<SettingsForm>().FirstOrDefault(form => form.Visible);
        }

        static Button ButtonOf(Form form, string text)
        {
            // Single throws when no button, or more than one, has this exact text, so a changed
            // label fails here.
            return form.Controls.OfType<Button>().Single(button => button.Text == text);
        }

        /// <summary>The options dialog that MainForm shows at start, answered with Abbrechen.</summary>
        static bool CancelStartDialog()
        {
            SettingsForm settingsForm = OpenSettingsForm();
            if (settingsForm == null)
            {
                // False makes Run poll again until MainForm has shown its start dialog.
                return false;
            }

            // PerformClick goes through the button, so its DialogResult closes the dialog as a
            // user's click would.
            ButtonOf(settingsForm, "Abbrechen").PerformClick();
            return true;
        }

        /// <summary>What Datei > Draromex Classic Filter öffnen... does once the file is chosen.</summary>
        static Func<bool> Load(MainForm mainForm, string path)
        {
            return () =>
            {
                // Calls the private loader directly, without the file dialog. An exception inside
                // it arrives wrapped in TargetInvocationException. The step is done at once,
                // because the conversion continues in the background and Converted waits for it.
                typeof(MainForm).GetMethod("LoadClassicFilter", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(mainForm, new object[] { path });
                return true;
            };
        }

        static Func<bool> Converted(MainForm mainForm)
        {
            // Stays false until the conversion's completion text appears in the status bar.
            return () => Field<ToolStripStatusLabel>(mainForm, "toolStripStatusLabel").Text == CONVERTED;
        }

        static bool SaveEnabled(MainForm mainForm)
        {
            ToolStripMenuItem dataMenu = Field<ToolStripMenuItem>(mainForm, "dataToolStripMenuItem");
            // The drop-down is shown first, as a user would open it, so Enabled is read in the
            // state the open menu gives it. It is hidden again so that no menu stays open for
            // later steps.
            dataMenu.ShowDropDown();
            bool enabled = Field<ToolStripMenuItem>(mainForm, "saveCarbonFilterToolStripMenuItem").Enabled;
            dataMenu.HideDropDown();
            return enabled;
        }

        [Fact]
        public void StartShowsTheMainWindowWithTheOptionsDialogOnTop()
        {
            Run(mainForm =>
            {
                return new Func<bool>[]
                {
                    () =>
                    {
                        // The dialog appears only after the main window is up, so the step waits
                        // for it.
                        if (OpenSettingsForm() == null)
                        {
                            return false;
                        }

                        Assert.True(mainForm.Visible);
                        // The title must end with a space and the assembly version.
                        Assert.EndsWith(" " + typeof(MainForm).Assembly.GetName().Version, mainForm.Text);
                        // The list has a fixed 29 columns, and the subitem indexes asserted in
                        // other tests depend on that order.
                        Assert.Equal(29, Field<ListView>(mainForm, "classicFilterListView").Columns.Count);
                        return CancelStartDialog();
                    }
                };
            });
        }

        [Fact]
        public void OptionsOkAppliesDefaultNamesAndAbbrechenKeepsThem()
        {
            Run(mainForm =>
            {
                // Fetched once before any step, so the later check holds only while MainForm fills
                // this same list rather than assigning a new one.
                List<CarbonFilterContainer> carbonFilters = Field<List<CarbonFilterContainer>>(mainForm, "carbonFilters");

                return new Func<bool>[]
                {
                    () =>
                    {
                        SettingsForm settingsForm = OpenSettingsForm();
                        if (settingsForm == null)
                        {
                            return false;
                        }

                        CheckBox checkBox = settingsForm.Controls.OfType<CheckBox>().Single();
                        // Off at start, so MainForm passes false into the dialog's constructor.
                        Assert.False(checkBox.Checked);
                        checkBox.Checked = true;
                        // The property reads the checkbox directly, so it changes before OK is
                        // pressed.
                        Assert.True(settingsForm.UseCarbonDefaultFilterNames);
                        ButtonOf(settingsForm, "OK").PerformClick();
                        return true;
                    },
                    () =>
                    {
                        // OK copied the checkbox value into MainForm's field.
                        Assert.True(Field<bool>(mainForm, "useDefaultCarbonFilterName"));
                        // Extras > Optionen..., opened after this tick, as a click would.
                        mainForm.BeginInvoke(new Action(() => Field<ToolStripMenuItem>(mainForm, "settingsToolStripMenuItem").PerformClick()));
                        return true;
                    },
                    () =>
                    {
                        SettingsForm settingsForm = OpenSettingsForm();
                        if (settingsForm == null)
                        {
                            return false;
                        }

                        CheckBox checkBox = settingsForm.Controls.OfType<CheckBox>().Single();
                        Assert.True(checkBox.Checked);
                        checkBox.Checked = false;
                        // Unchecked, then cancelled: the change must not reach MainForm.
                        ButtonOf(settingsForm, "Abbrechen").PerformClick();
                        return true;
                    },
                    () =>
                    {
                        // Abbrechen kept the earlier true.
                        Assert.True(Field<bool>(mainForm, "useDefaultCarbonFilterName"));
                        return true;
                    },
                    Load(mainForm, ClassicFiltersPath),
                    Converted(mainForm),
                    () =>
                    {
                        // With default names on, the name is built from make, model and price
                        // range, here VW, Golf, 5000 and 9000 rather than Golf günstig.
                        Assert.Equal("VW - Golf - von 5000 € bis 9000 €", carbonFilters[0].filtername);
                        return true;
                    }
                };
            });
        }

        [Fact]
        public void LoadShowsEveryFilterAsARowAndConvertsThem()
        {
            Run(mainForm =>
            {
                ListView listView = Field<ListView>(mainForm, "classicFilterListView");
                List<ClassicFilterContainer> classicFilters = Field<List<ClassicFilterContainer>>(mainForm, "classicFilters");
                List<CarbonFilterContainer> carbonFilters = Field<List<CarbonFilterContainer>>(mainForm, "carbonFilters");

                return new Func<bool>[]
                {
                    CancelStartDialog,
                    () =>
                    {
                        // Nothing has been converted yet, so Speichern is disabled.
                        Assert.False(SaveEnabled(mainForm));
                        return true;
                    },
                    Load(mainForm, ClassicFiltersPath),
                    () =>
                    {
                        Assert.Equal(2, listView.Items.Count);

                        ListViewItem golf = listView.Items[0];
                        // A row's checkbox mirrors the filter's IsActive.
                        Assert.True(golf.Checked);
                        // Subitem 0 shows FilterColor as its back colour. The second row's white
                        // is the container default.
                        Assert.Equal(ColorTranslator.FromHtml("#FF8000"), golf.SubItems[0].BackColor);
                        Assert.Equal("Golf günstig", golf.SubItems[1].Text);
                        Assert.Equal("Deutschland (D)", golf.SubItems[7].Text);
                        Assert.Equal("Klima, Alarmanlage", golf.SubItems[25].Text);
                        // The Accident text from the file, KEIN UNFALLFAHRZEUG, is shown in a
                        // readable form.
                        Assert.Equal("unfallfrei", golf.SubItems[26].Text);
                        Assert.Equal("Ja", golf.SubItems[28].Text);

                        ListViewItem kombis = listView.Items[1];
                        Assert.False(kombis.Checked);
                        Assert.Equal(Color.White, kombis.SubItems[0].BackColor);
                        Assert.Equal("Österreich (A)", kombis.SubItems[7].Text);
                        Assert.Equal("Unfallfahrzeug", kombis.SubItems[26].Text);
                        Assert.Equal("Nein", kombis.SubItems[28].Text);
                        return true;
                    },
                    Converted(mainForm),
                    () =>
                    {
                        Assert.Equal(2, carbonFilters.Count);
                        // Each classic filter points to its own converted container. Toggling and
                        // deleting rely on this link.
                        Assert.Same(carbonFilters[0], classicFilters[0].CarbonFilterContainerReference);
                        Assert.Equal("Golf günstig", carbonFilters[0].filtername);
                        Assert.True(SaveEnabled(mainForm));

                        // A conversion that throws: a filter without modell.
                        classicFilters.Add(new ClassicFilterContainer { modell = null });
                        // Starts a new conversion directly, without loading a file again.
                        typeof(MainForm).GetMethod("StartFilterConverterBackgroundWorker", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(mainForm, null);
                        return true;
                    },
                    () =>
                    {
                        // The error message box is found by the name of its form type.
                        Form messageBox = Application.OpenForms.OfType<Form>().FirstOrDefault(form => form.Visible && form.GetType().Name == "MessageBoxForm");
                        if (messageBox == null)
                        {
                            return false;
                        }

                        messageBox.Close();
                        return true;
                    },
                    () =>
                    {
                        // The menus work again, and nothing from an earlier conversion is saved.
                        Assert.True(Field<ToolStripMenuItem>(mainForm, "dataToolStripMenuItem").Enabled);
                        Assert.True(Field<ToolStripMenuItem>(mainForm, "extrasToolStripMenuItem").Enabled);
                        Assert.False(SaveEnabled(mainForm));
                        return true;
                    }
                };
            });
        }

        [Fact]
        public void ToggleSetsIsActiveOnTheClassicAndTheCarbonFilter()
        {
            Run(mainForm =>
            {
                ListView listView = Field<ListView>(mainForm, "classicFilterListView");
                List<ClassicFilterContainer> classicFilters = Field<List<ClassicFilterContainer>>(mainForm, "classicFilters");

                return new Func<bool>[]
                {
                    CancelStartDialog,
                    Load(mainForm, ClassicFiltersPath),
                    Converted(mainForm),
                    () =>
                    {
                        // One row's checkbox.
                        listView.Items[0].Checked = false;
                        Assert.False(classicFilters[0].IsActive);
                        Assert.False(classicFilters[0].CarbonFilterContainerReference.isactive);

                        // The context menu on two rows follows the first selected row.
                        listView.Items[0].Selected = true;
                        listView.Items[1].Selected = true;
                        ContextMenuStrip contextMenu = Field<ContextMenuStrip>(mainForm, "classicfilterListViewContextMenuStrip");
                        // Showing the menu sets the item text from the first selected row. Golf
                        // was just deactivated, so the text reads Aktivieren.
                        contextMenu.Show(listView, new Point(5, 5));
                        ToolStripMenuItem setFilterIsActive = Field<ToolStripMenuItem>(mainForm, "setFilterIsActiveToolStripMenuItem");
                        Assert.Equal("Aktivieren", setFilterIsActive.Text);
                        contextMenu.Close();
                        // The click applies to every selected row and activates both, including
                        // the second filter, which was inactive.
                        setFilterIsActive.PerformClick();
                        Assert.All(classicFilters, classicFilter => Assert.True(classicFilter.IsActive));
                        Assert.All(classicFilters, classicFilter => Assert.True(classicFilter.CarbonFilterContainerReference.isactive));
                        return true;
                    }
                };
            });
        }

        [Fact]
        public void DeleteRemovesTheRowsWithTheirClassicAndCarbonFilters()
        {
            Run(mainForm =>
            {
                ListView listView = Field<ListView>(mainForm, "classicFilterListView");
                List<ClassicFilterContainer> classicFilters = Field<List<ClassicFilterContainer>>(mainForm, "classicFilters");
                List<CarbonFilterContainer> carbonFilters = Field<List<CarbonFilterContainer>>(mainForm, "carbonFilters");
                ToolStripMenuItem removeFilter = Field<ToolStripMenuItem>(mainForm, "removeFilterToolStripMenuItem");

                ContextMenuStrip contextMenu = Field<ContextMenuStrip>(mainForm, "classicfilterListViewContextMenuStrip");

                return new Func<bool>[]
                {
                    CancelStartDialog,
                    () =>
                    {
                        // Called inline, so the delete attempt comes before the background
                        // conversion can finish.
                        Load(mainForm, ClassicFiltersPath)();
                        // The conversion is still running: Löschen is disabled and removes nothing.
                        listView.Items[0].Selected = true;
                        contextMenu.Show(listView, new Point(5, 5));
                        Assert.False(removeFilter.Enabled);
                        contextMenu.Close();
                        removeFilter.PerformClick();
                        // The count stays 2: the click on the disabled item removed nothing.
                        Assert.Equal(2, classicFilters.Count);
                        return true;
                    },
                    Converted(mainForm),
                    () =>
                    {
                        // Row 0 is still selected from the previous step.
                        ClassicFilterContainer golf = classicFilters[0];
                        // Opening the menu again after the conversion enables Löschen.
                        contextMenu.Show(listView, new Point(5, 5));
                        contextMenu.Close();
                        removeFilter.PerformClick();

                        Assert.Single(listView.Items);
                        Assert.DoesNotContain(golf, classicFilters);
                        Assert.DoesNotContain(golf.CarbonFilterContainerReference, carbonFilters);
                        Assert.Single(carbonFilters);

                        // The remaining row is the former second filter. Deleting it empties the
                        // carbon list, which disables Speichern.
                        listView.Items[0].Selected = true;
                        // No menu is shown this time. The item is still enabled from the last
                        // opening.
                        removeFilter.PerformClick();
                        Assert.Empty(carbonFilters);
                        Assert.False(SaveEnabled(mainForm));
                        return true;
                    }
                };
            });
        }

        [Fact]
        public void BeendenEndsTheApplication()
        {
            Run(mainForm =>
            {
                return new Func<bool>[]
                {
                    CancelStartDialog,
                    () =>
                    {
                        // Beenden must end Application.Run itself; otherwise the last step keeps
                        // returning false until the 30-second timeout.
                        Field<ToolStripMenuItem>(mainForm, "closeApplicationToolStripMenuItem").PerformClick();
                        return true;
                    },
                    // Only Application.Exit ends the run before this step times out.
                    () => false
                };
            });
        }
    }
}
