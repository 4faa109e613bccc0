/*
 * Creates the application's LightInject container. The static constructor runs once before the
 * first Register call and sets up error and info logging and serializer settings. Register then
 * wires validators and statistics calculators, the loaded configuration, and the data, reporting,
 * update, theme, feedback and log-sending services. Most use one instance per container.
 */
using System;
using System.Linq;
using System.IO;
using System.Reflection;

using LightInject;

using Mnk.Library.Common.AutoUpdate;
using Mnk.Library.Common.Log;
using Mnk.Library.Common.SaveLoad;
using Mnk.Library.CodePlex;
using Mnk.Library.WpfControls;
using Mnk.Library.WpfControls.Code.Log;

using HappyBa.Code.AutoUpdate;
using HappyBa.Code.Data;
using HappyBa.Code.Interfaces;
using HappyBa.Code.Reporting;
using HappyBa.Localization;

namespace HappyBa.Code
{
	static class ServicesRegistrar
	{
		#region Properties


		/// <summary>
		/// Shared by the error log and LogsSender, which sends this same file.
		/// </summary>
		private static readonly string ErrorsLogsPath;

		#endregion
		#region ServicesRegistrar


		static ServicesRegistrar()
		{
			ErrorsLogsPath = Path.Combine(Folders.UserLogsFolder, "HappyBa.Errors.log");

			// Logger should be inited once per lifetime,
			// it doing it here for all future wups
			LogManager.Init(new MultiplyLog(new FileLog(ErrorsLogsPath), new MessageBoxLog()), new FileLog(Path.Combine(Folders.UserLogsFolder, "HappyBa.Info.log")));

			// The warning files are read back as ValidationResult[], whose entities are written
			// without type names: ServiceStack.Text reads no runtime type that is not whitelisted.
			ServiceStack.Text.JsConfig.ExcludeTypeInfo = true;
		}
		/// <summary>
		/// Each call builds a fresh container, so per-container instances are not shared between
		/// calls.
		/// </summary>
		public static IServiceContainer Register(ConfigurationSerializer<Config> serializer)
		{
			var container = new ServiceContainer();

			RegisterCollection<IValidator>(container);
			RegisterCollection<IStatisticsCalculator>(container);

			container.RegisterInstance(serializer.Load(new Config()));

			container.Register<IDataReceiver, DataReceiver>(new PerContainerLifetime());
			container.Register<IDataCache, DataCache>(new PerContainerLifetime());
			container.Register<IValidationFacade, ValidationFacade>(new PerContainerLifetime());
			container.Register<IStatisticsFacade, StatisticsFacade>(new PerContainerLifetime());
			container.Register<IDataCollector, DataCollector>(new PerContainerLifetime());

			container.Register<IValidationReportGenerator, ExcelValidationReportGenerator>(new PerContainerLifetime());

			container.RegisterInstance<IApplicationUpdater>(new CodePlexApplicationUpdater("HappyBa"));
			container.Register<IAutoUpdater, ApplicationUpdater>(new PerContainerLifetime());

			container.Register<IThemesManager, ThemesManager>(new PerContainerLifetime());


			container.RegisterInstance<IFeedbackSender>(new FeedbackSender(HappyBaLang.Caption, "http://feedback.example:61234"));
			container.RegisterInstance<ILogsSender>(new LogsSender(ErrorsLogsPath, container.GetInstance<IFeedbackSender>()));

			return container;
		}

		/// <summary>
		/// Every type in T's assembly implementing T is registered under its class name, giving
		/// several implementations of one service distinct names.
		/// </summary>
		private static void RegisterCollection<T>(ServiceContainer container)
		{
			foreach(var type in typeof(T).Assembly.GetTypes().Where(x => x.GetInterfaces().Contains(typeof(T))))
			{
				container.Register(typeof(T), type, type.Name, new PerContainerLifetime());
			}
		}

		#endregion
	}
}
