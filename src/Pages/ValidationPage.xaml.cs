/*
 * Validates the cached metrics against the current configuration and shows the results and the
 * error and warning counts on the page. A run starts when the data context changes, when the data
 * collector reports new data, or when Validate is clicked. Each run fetches the cache, config and
 * facade from the main window's container again. Each run's warnings are saved to a per-day .warn
 * file. When old warnings are hidden, warnings already present in the oldest other saved file are
 * dropped. The filtered results are kept for the Excel report button.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using HappyBa.Code;
using HappyBa.Code.Data;
using HappyBa.Code.Interfaces;
using HappyBa.Code.Reporting;
using HappyBa.Localization;
using Mnk.Library.Common.Log;
using Mnk.Library.WpfControls;
using Mnk.Library.WpfControls.Tools;
using LightInject;
using ServiceStack.Text;
using Config = HappyBa.Code.Interfaces.Config;

namespace HappyBa.Pages
{
    /// <summary>
    ///     Interaction logic for ValidationPage.xaml
    /// </summary>
    public partial class ValidationPage
    {
        private readonly ILog log = LogManager.GetLogger<ValidationPage>();
        private IValidationFacade validationFacade;
        private IDataCache dataCache;
        private Config config;
        private readonly IServiceContainer container;
        private readonly IValidationReportGenerator reportGenerator;

        /// <summary>
        /// This is reset to null at the start of each run and set only once filtering finishes, so
        /// the report uses the latest completed results.
        /// </summary>
        private IList<ValidationResult> lastResults;

        public ValidationPage()
        {
            InitializeComponent();
            container = ((MainWindow)Application.Current.MainWindow).Container;
            // The collector's event carries no dependency property arguments, so a default value
            // is passed; the handler reads neither argument.
            container.GetInstance<IDataCollector>().OnDataChanged += (o, e) => OnDataContextChanged(o, default(DependencyPropertyChangedEventArgs));
            reportGenerator = container.GetInstance<IValidationReportGenerator>();
            DataContextChanged += OnDataContextChanged;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            dataCache = container.GetInstance<IDataCache>();
            config = container.GetInstance<Config>();
            validationFacade = container.GetInstance<IValidationFacade>();
            lastResults = null;

            // Without a selected configuration nothing is validated, and the page keeps the text
            // it already showed.
            if (config.Current == null)
            {
                return;
            }

            try
            {
                var ms = new MetricsSearch(config.Current.Search, null);
                var metrics = new Metrics(dataCache.Metrics.Data, ms);
                // The keys of the configured inactive employees become the ignore list for
                // validation.
                var context = new ValidationContext
                              {
                                  Metrics = metrics,
                                  IgnoreEmployees =
                                      config.Current.Validation.InactiveEmployees.Select(x => x.Key).ToArray()
                              };


                // Sorting by type before filtering makes the text below list results grouped by
                // type.
                lastResults =
                    FilterWarnings(validationFacade.Validate(context)
                                                   .OrderBy(x => x.Type)
                                                   .ToArray());

                Results.Text = String.Join(Environment.NewLine, lastResults);
                Info.Text = String.Format("Erros: {0}, Warnings: {1}",
                                          lastResults.Count(x => x.Type == ValidationResultType.Error),
                                          lastResults.Count(x => x.Type == ValidationResultType.Warning));

                // Rebinds the inactive-employee editor to the configured list, giving it the user
                // names found in these metrics.
                this.InactiveEmployees.ConfigureInputTextList(HappyBaLang.ManageEmployees,
                                                              config.Current.Validation.InactiveEmployees,
                                                              metrics.Users.Select(x => x.ToString()).ToArray(),
                                                              (Templates)null,
                                                              null,
                                                              true);
            }
            catch (Exception ex)
            {
                // Any failure is logged, and the page keeps whatever text it already showed.
                log.Write(ex, "Can't validate data");
            }
        }

        private IList<ValidationResult> FilterWarnings(IList<ValidationResult> results)
        {
            // There is one file per calendar day, named from the local date with the current
            // culture's month name.
            var currentFile = DateTime.Now.ToString("yyyy MMMM dd") + ".warn";
            var folder = Path.Combine(Folders.UserProfilesFolder, this.config.UserFolderName);
            var path = Path.Combine(folder, currentFile);

            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // Today's file is replaced, so it holds only this run's warnings.
            if (File.Exists(path))
            {
                File.Delete(path);
            }

            // Warnings are saved before filtering, so the file holds the full set for later
            // comparison.
            File.WriteAllText(path, JsonSerializer.SerializeToString(results.Where(x => x.Type == ValidationResultType.Warning)));

            if (config.Current.Validation.HideOldWarnings == false)
            {
                return results;
            }

            // These are the other .warn files, oldest first by creation time; today's file is
            // excluded by name.
            var files = new DirectoryInfo(folder).GetFiles("*.warn").OrderBy(x => x.CreationTime).Where(x => !String.Equals(x.Name, currentFile)).ToArray();
            if (files.Any() == false)
            {
                return results;
            }

            // Only the oldest file serves as the baseline, and every newer file except today's is
            // deleted, so the baseline stays fixed over the following days.
            var oldWarnings = JsonSerializer.DeserializeFromString<ValidationResult[]>(File.ReadAllText(files.First().FullName));
            foreach (var file in files.Skip(1))
            {
                file.Delete();
            }

            // Errors are always kept, and a warning stays only if no baseline warning has exactly
            // the same message. Example: if the baseline holds A and this run warns A and B, only
            // B is shown.
            return results.Where(x => x.Type == ValidationResultType.Error 
                                     || (oldWarnings.Any(w => String.Equals(x.Message, w.Message)) == false)).ToArray();
        }

        private void ValidateClick(object sender, RoutedEventArgs e)
        {
            // Reruns validation through the data context handler.
            OnDataContextChanged(sender, default(DependencyPropertyChangedEventArgs));
        }

        private void ExcelReportClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Nothing happens until a run has produced results, and generator failures are
                // logged rather than rethrown.
                if (lastResults != null)
                {
                    reportGenerator.Generate(lastResults);
                }
            }
            catch (Exception ex)
            {
                log.Write(ex, "Can't generate report");
            }
        }
    }
}
