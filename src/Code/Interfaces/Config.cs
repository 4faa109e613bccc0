namespace HappyBa.Code.Interfaces
{
    using System;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;

    using Mnk.Library.Common.Tools;
    using Mnk.Library.Common.UI.Annotations;
    using Mnk.Library.Common.UI.Model;
    using Mnk.Library.Common.UI.ModelsContainers;

    /// <summary>
    /// Profile config
    /// </summary>
    public class Config
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Config"/> class.
        /// </summary>
        public Config()
        {
            // An ObservableCollection lets bound views see profiles added or removed without a
            // reset.
            this.Profiles = new ObservableCollection<Profile>();
        }

        /// <summary>
        /// Gets or sets the profiles collection
        /// </summary>
        public ObservableCollection<Profile> Profiles { get; set; }

        /// <summary>
        /// Gets or sets the selected profile
        /// </summary>
        public string SelectedProfile { get; set; }

        /// <summary>
        /// Profile keys match the selected name ignoring case, so "Main" selects "main". Returns
        /// null when no profile has that key.
        /// </summary>
        public Profile Current => this.Profiles.FirstOrDefault(x => string.Equals(x.Key, this.SelectedProfile, StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// Each character from Path.GetInvalidFileNameChars becomes '_', so "a/b" gives "a_b". Valid
        /// characters are kept as they are.
        /// </summary>
        internal string UserFolderName => Path.GetInvalidFileNameChars().Aggregate(this.SelectedProfile, (str, x) => str.Replace(x, '_'));
    }

    /// <summary>
    /// <see cref="Data"/> implemetation for a user profile
    /// </summary>
    public class Profile : Data
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Profile"/> class.
        /// </summary>
        public Profile()
        {
            // Sub-settings are created here and have private setters outside Clone, so a new
            // profile never holds null sections.
            this.Connection = new Connection();
            this.Search = new Search();
            this.Validation = new Validation();

            // Starts empty, so no project is checked until the user picks one.
            this.Projects = new CheckableDataCollection<Project>();
        }

        /// <summary>
        /// Gets the connection settings
        /// </summary>
        public Connection Connection { get; private set; }

        /// <summary>
        /// Gets the validation options
        /// </summary>
        public Validation Validation { get; private set; }

        /// <summary>
        /// Gets or sets the checked projects
        /// </summary>
        public CheckableDataCollection<Project> Projects { get; set; }

        /// <summary>
        /// Gets the search parameters
        /// </summary>
        public Search Search { get; private set; }

        /// <summary>
        /// Clone a representation of this instanace as a <see cref="Profile"/>
        /// </summary>
        /// <returns>
        /// The <see cref="Profile"/>.
        /// </returns>
        [NotNull]
        public override object Clone()
        {
            // Each section is copied through its own Clone, so editing the copy leaves this
            // profile's settings unchanged.
            return new Profile
                   {
                       Key = this.Key,
                       Connection = this.Connection.Clone(),
                       Projects = this.Projects.Clone(),
                       Search = this.Search.Clone(),
                       Validation = this.Validation.Clone(),
                   };
        }
    }

    /// <summary>
    /// <see cref="CheckableData"/> implementation for a project
    /// </summary>
    public class Project : CheckableData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Project"/> class.
        /// </summary>
        public Project()
        {
            // Defaults to the current UTC time, so a new project's end date is never
            // DateTime.MinValue.
            this.PlannedEndDate = System.DateTime.UtcNow;
            // New projects count as releases unless the type is changed.
            this.Type = ProjectType.Release;
        }

        /// <summary>
        /// Gets or sets planned end date, if is a project or a group of releases
        /// </summary>
        public System.DateTime PlannedEndDate { get; set; }

        /// <summary>
        /// Gets or sets project type: is a project or a group of release
        /// </summary>
        public ProjectType Type { get; set; }

        /// <summary>
        /// Clone a represenation of this instance as a <see cref="Project"/>
        /// </summary>
        /// <returns>
        /// The <see cref="Project"/>.
        /// </returns>
        [NotNull]
        public override object Clone()
        {
            return new Project
                   {
                       IsChecked = this.IsChecked,
                       Key = this.Key,
                       PlannedEndDate = this.PlannedEndDate,
                       Type = this.Type
                   };
        }
    }

    /// <summary>
    /// Validation options
    /// </summary>
    public class Validation
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Validation"/> class.
        /// </summary>
        public Validation()
        {
            // Hiding old warnings is on by default for new profiles.
            this.InactiveEmployees = new ObservableCollection<Data>();
            this.HideOldWarnings = true;
        }

        /// <summary>
        /// Gets or sets inactive employees, helpfull for the validation context
        /// </summary>
        public ObservableCollection<Data> InactiveEmployees { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether hide old warnings in validation result
        /// </summary>
        public bool HideOldWarnings { get; set; }

        /// <summary>
        /// Clone a representatino of this instance as a <see cref="Validation"/>
        /// </summary>
        /// <returns>
        /// The <see cref="Validation"/>.
        /// </returns>
        [NotNull]
        public Validation Clone()
        {
            // The employee list is cloned, not shared, so edits in one profile do not reach the
            // other.
            return new Validation
                   {
                       HideOldWarnings = this.HideOldWarnings,
                       InactiveEmployees = this.InactiveEmployees.Clone()
                   };
        }
    }

    /// <summary>
    /// Search parameters of a profile
    /// </summary>
    public class Search
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Search"/> class.
        /// </summary>
        public Search()
        {
            // All four filters start empty, and each one is copied separately in Clone.
            this.Roles = new CheckableDataCollection<CheckableData>();
            this.States = new CheckableDataCollection<CheckableData>();
            this.Users = new CheckableDataCollection<CheckableData<int>>();
            this.Releases = new CheckableDataCollection<CheckableData<int>>();
        }

        /// <summary>
        /// Gets or sets the search by roles
        /// </summary>
        public CheckableDataCollection<CheckableData> Roles { get; set; }

        /// <summary>
        /// Gets or sets the search by state
        /// </summary>
        public CheckableDataCollection<CheckableData> States { get; set; }

        /// <summary>
        /// Gets or sets the search by users
        /// </summary>
        public CheckableDataCollection<CheckableData<int>> Users { get; set; }

        /// <summary>
        /// Gets or sets the search by releases
        /// </summary>
        public CheckableDataCollection<CheckableData<int>> Releases { get; set; }

        /// <summary>
        /// Clone a representation of this instance as a <see cref="Search"/>
        /// </summary>
        /// <returns>
        /// The <see cref="Search"/>.
        /// </returns>
        [NotNull]
        public Search Clone()
        {
            // Each filter collection is cloned so the copy's check states can change on their own.
            return new Search
                   {
                       Releases = this.Releases.Clone(),
                       Roles = this.Roles.Clone(),
                       Users = this.Users.Clone(),
                       States = this.States.Clone()
                   };
        }
    }

    /// <summary>
    /// API connection setting
    /// </summary>
    public class Connection
    {
        /// <summary>
        /// Gets or sets the url to the Target Process host: http://demo.targetprocess.com
        /// </summary>
        public string TargetProcessUrl { get; set; }

        /// <summary>
        /// Gets or sets the login name
        /// </summary>
        public string LoginName { get; set; }

        /// <summary>
        /// Gets or sets the password
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to collect data on application startup
        /// </summary>
        public bool CollectOnStartup { get; set; }

        /// <summary>
        /// Clone a representation of this instance as a <see cref="Connection"/>
        /// </summary>
        /// <returns>
        /// The <see cref="Connection"/>.
        /// </returns>
        [NotNull]
        public Connection Clone()
        {
            // Every field is copied, the password included, so a cloned profile can connect
            // without asking for login details again.
            return new Connection
                   {
                       TargetProcessUrl = this.TargetProcessUrl,
                       CollectOnStartup = this.CollectOnStartup,
                       LoginName = this.LoginName,
                       Password = this.Password
                   };
        }
    }
}
