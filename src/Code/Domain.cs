using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Mnk.Library.Common.Tools;
using Mnk.Library.Common.UI.Model;
using Mnk.Library.Common.UI.ModelsContainers;

namespace HappyBa.Code
{
    public class Connection
    {
        public string TargetProcessUrl { get; set; }
        public string LoginName { get; set; }
        public string Password { get; set; }
        public bool CollectOnStartup { get; set; }

        /// <summary>
        /// A property added to Connection must also be listed here, or a cloned profile loses it.
        /// </summary>
        public Connection Clone()
        {
            return new Connection
            {
                TargetProcessUrl = TargetProcessUrl,
                CollectOnStartup = CollectOnStartup,
                LoginName = LoginName,
                Password = Password
            };
        }
    }

    public class Search
    {
        public CheckableDataCollection<CheckableData> Roles { get; set; }
        public CheckableDataCollection<CheckableData> States { get; set; }
        public CheckableDataCollection<CheckableData<int>> Users { get; set; }
        public CheckableDataCollection<CheckableData<int>> Releases { get; set; }

        public Search()
        {
            Roles = new CheckableDataCollection<CheckableData>();
            States = new CheckableDataCollection<CheckableData>();
            Users = new CheckableDataCollection<CheckableData<int>>();
            Releases = new CheckableDataCollection<CheckableData<int>>();
        }

        /// <summary>
        /// Each filter collection is cloned, not shared, so editing a cloned profile's search
        /// leaves the original's checks alone.
        /// </summary>
        public Search Clone()
        {
            return new Search
            {
                Releases = Releases.Clone(),
                Roles = Roles.Clone(),
                Users = Users.Clone(),
                States = States.Clone()
            };
        }
    }

    public class Validation
    {
        public ObservableCollection<Mnk.Library.Common.UI.Model.Data> InactiveEmployees { get; set; }
        public bool HideOldWarnings { get; set; }

        public Validation()
        {
            InactiveEmployees = new ObservableCollection<Mnk.Library.Common.UI.Model.Data>();
            // Old warnings are hidden unless the user turns this off.
            HideOldWarnings = true;
        }

        public Validation Clone()
        {
            return new Validation
            {
                HideOldWarnings = HideOldWarnings,
                InactiveEmployees = InactiveEmployees.Clone()
            };
        }
    }

    public class Project : CheckableData
    {
        public DateTime PlannedEndDate { get; set; }
        /// <summary>
        /// New projects are releases unless set otherwise. The type decides which entity reference
        /// FilterByProject compares.
        /// </summary>
        public ProjectType Type { get; set; }

        public Project()
        {
            PlannedEndDate = DateTime.UtcNow;
            Type = ProjectType.Release;
        }

        public override object Clone()
        {
            return new Project
            {
                IsChecked = IsChecked,
                Key = Key,
                Type = Type
            };
        }
    }

    public class Profile : Mnk.Library.Common.UI.Model.Data
    {
        /// <summary>
        /// Setters are private, so only the constructor and Clone replace these parts.
        /// </summary>
        public Connection Connection { get; private set; }
        public Search Search { get; private set; }
        public Validation Validation { get; private set; }
        public CheckableDataCollection<Project> Projects { get; set; }

        public Profile()
        {
            Connection = new Connection();
            Search = new Search();
            Validation = new Validation();
            Projects = new CheckableDataCollection<Project>();
        }

        /// <summary>
        /// Connection, Search and Validation are new instances in the copy.
        /// </summary>
        public override object Clone()
        {
            return new Profile
            {
                Key = Key,
                Connection = Connection.Clone(),
                Projects = Projects.Clone(),
                Search = Search.Clone(),
                Validation = Validation.Clone()
            };
        }
    }

    public class Config
    {
        public ObservableCollection<Profile> Profiles { get; set; }
        public string SelectedProfile { get; set; }

        public Config()
        {
            Profiles = new ObservableCollection<Profile>();
        }

        /// <summary>
        /// Matches the profile key case-insensitively and returns the first match. It is null when
        /// no profile key matches SelectedProfile.
        /// </summary>
        internal Profile Current
        {
            get { return Profiles.FirstOrDefault(x => string.Equals(x.Key, SelectedProfile, StringComparison.OrdinalIgnoreCase)); }
        }

        /// <summary>
        /// Each invalid path char becomes '_', so "a&lt;b" becomes folder "a_b". SelectedProfile
        /// must not be null, or Replace throws.
        /// </summary>
        internal string UserFolderName
        {
            get { return Path.GetInvalidPathChars().Aggregate(SelectedProfile, (str, x) => str.Replace(x, '_')); }
        }
    }
}
