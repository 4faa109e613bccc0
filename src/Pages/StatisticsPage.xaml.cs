/*
 * Computes statistics for the current profile and shows them as text in Results. Cached metrics
 * data is filtered by the profile's search settings, passed to the statistics facade, and each
 * returned item becomes one line. The calculation runs on DataContextChanged, on the data
 * collector's OnDataChanged event and on the Calculate button.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using HappyBa.Code;
using HappyBa.Code.Data;
using HappyBa.Code.Interfaces;
using Mnk.Library.Common.Log;
using Mnk.Library.WpfControls.Components.Units;
using System.Linq;
using LightInject;

namespace HappyBa.Pages
{
   public partial class StatisticsPage
   {
      private readonly ILog log = LogManager.GetLogger<StatisticsPage>();
      private IDataCache dataCache;
      private Config config;
      private IStatisticsFacade statisticsFacade;
      private readonly IServiceContainer container;

      public StatisticsPage()
      {
         InitializeComponent();

         container = ((MainWindow) (Application.Current.MainWindow)).Container;

         var dataCollector = container.GetInstance<IDataCollector>();
         dataCollector.OnDataChanged   += (o, e) => OnDataContextChanged( o, default(DependencyPropertyChangedEventArgs) );
         DataContextChanged            += OnDataContextChanged;
      }

      private void OnDataContextChanged( object sender, DependencyPropertyChangedEventArgs e )
      {
         // These services are fetched from the container again on every refresh, so the fields are
         // reassigned each time.
         dataCache = container.GetInstance<IDataCache>();
         config = container.GetInstance<Config>();
         // With no profile selected, Results keeps its previous text.
         if (config.Current == null)
            return;
         statisticsFacade = container.GetInstance<IStatisticsFacade>();

         try
         {
            var filter = new MetricsSearch( config.Current.Search, null );
            var data = new Metrics( dataCache.Metrics.Data, filter );
            // Each result becomes one line, so results "A" and "B" display as "A" and "B" on
            // separate lines.
            Results.Text = string.Join( Environment.NewLine, statisticsFacade.Calculate( data ) ); 
         }
         catch (Exception ex)
         {
            // A failed calculation is only logged, and Results keeps its previous text.
            log.Write(ex, "Can't calculate statistics");
         }         
      }

      private void CalculateClick( object sender, RoutedEventArgs e )
      {
         OnDataContextChanged( sender, default(DependencyPropertyChangedEventArgs) );
      }
   }
}
