using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;

namespace HappyBa.Localization
{
    /// <summary>
    ///   Strongly typed access to the strings of HappyBaLang.resx.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [DebuggerNonUserCode]
    [CompilerGenerated]
    public class HappyBaLang
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal HappyBaLang()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        public static ResourceManager ResourceManager
        {
            get
            {
                if (ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new ResourceManager("HappyBa.Localization.HappyBaLang", typeof(HappyBaLang).Assembly);
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        public static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string Caption => ResourceManager.GetString("Caption", resourceCulture);
        public static string CollectProjectsInformation => ResourceManager.GetString("CollectProjectsInformation", resourceCulture);
        public static string ExcelReport => ResourceManager.GetString("ExcelReport", resourceCulture);
        public static string ExcelReportFileName => ResourceManager.GetString("ExcelReportFileName", resourceCulture);
        public static string ManageEmployees => ResourceManager.GetString("ManageEmployees", resourceCulture);
        public static string Message => ResourceManager.GetString("Message", resourceCulture);
        public static string PleaseChooseFileToSaveReport => ResourceManager.GetString("PleaseChooseFileToSaveReport", resourceCulture);
        public static string Task => ResourceManager.GetString("Task", resourceCulture);
        public static string Type => ResourceManager.GetString("Type", resourceCulture);
        public static string User => ResourceManager.GetString("User", resourceCulture);
        public static string Validator => ResourceManager.GetString("Validator", resourceCulture);
    }
}
