/*
 * Runs DataCache.Collect end to end against a local TargetProcessServer that serves a JSON fixture
 * written to a temp file, with the selected profile checking release R1 and leaving R2 unchecked.
 * The constructor writes the fixture, starts the server on a free loopback port and builds the
 * Config. Each test then collects through a real DataReceiver, and Dispose stops the server and
 * removes the fixture and the profile's cache folder. AssertR1 is the shared check that only R1
 * and what hangs off it survive, both in freshly collected metrics and in a new DataCache built on
 * the same config.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using HappyBa.Code.Data;
using HappyBa.Code.Interfaces;
using Mnk.Library.Common.MT;
using Mnk.Library.WpfControls;
using TargetProcess;
using Xunit;
using Project = HappyBa.Code.Interfaces.Project;

namespace HappyBa.Tests
{
    /// <summary>
    /// Collects through the real DataReceiver from the Target Process stand-in: release R1 is
    /// checked, R2 is not.
    /// </summary>
    public class CollectTests : IDisposable
    {
        private readonly string dataPath = Path.GetTempFileName();
        /// <summary>
        /// A fresh Guid as profile key gives each test its own folder under
        /// Folders.UserProfilesFolder, so cache.json from one test never feeds another and Dispose
        /// can delete the folder whole.
        /// </summary>
        private readonly string profile = Guid.NewGuid().ToString();
        private readonly TargetProcessServer server;
        private readonly Config config;
        private readonly Updater updater = new Updater();

        public CollectTests()
        {
            File.WriteAllText(dataPath, Json());
            // Port 0 lets the OS pick a free loopback port; the listener is stopped at once so
            // only the number is kept and the server can bind to it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            server = new TargetProcessServer(port, dataPath, "admin", "secret");
            server.Start();

            // Only R1 is checked, so Collect is expected to keep R1 and everything linked to it
            // and drop R2's stories, bugs, tasks and the users only they reach.
            var current = new Profile { Key = profile };
            current.Connection.TargetProcessUrl = server.Url;
            current.Connection.LoginName = "admin";
            current.Connection.Password = "secret";
            current.Projects.Add(new Project { Key = "R1", IsChecked = true });
            current.Projects.Add(new Project { Key = "R2" });
            config = new Config { SelectedProfile = profile };
            config.Profiles.Add(current);
        }

        public void Dispose()
        {
            server.Dispose();
            File.Delete(dataPath);
            // Collect writes cache.json into this per-profile folder; deleting it recursively
            // leaves nothing behind between runs.
            var folder = Path.Combine(Folders.UserProfilesFolder, profile);
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void CollectKeepsTheCheckedReleaseAndWritesTheCache()
        {
            var cache = new DataCache(new DataReceiver(config), config);
            cache.Collect(updater);

            Assert.True(File.Exists(Path.Combine(Folders.UserProfilesFolder, profile, "cache.json")));
            // Total starts at -1 and Done at 0, so equality proves Collect reported progress at
            // least once and that its last report had done equal to total.
            Assert.Equal(updater.Total, updater.Done);
            AssertR1(cache.Metrics);
            // This second DataCache never calls Collect, yet must already show R1's metrics, so it
            // reads what the first Collect left behind.
            AssertR1(new DataCache(new DataReceiver(config), config).Metrics);
        }

        [Fact]
        public void WrongPasswordThrowsAndKeepsMetrics()
        {
            var cache = new DataCache(new DataReceiver(config), config);
            cache.Collect(updater);
            var metrics = cache.Metrics;

            // config.Current is the profile picked by SelectedProfile, so this changes the
            // credentials the next Collect sends; the server accepts only the ones it was started
            // with.
            config.Current.Connection.Password = "wrong";
            var error = Assert.Throws<WebException>(() => cache.Collect(updater));

            Assert.Equal(HttpStatusCode.Unauthorized, ((HttpWebResponse)error.Response).StatusCode);
            // The failed Collect must leave the earlier Metrics instance in place, and a new
            // DataCache still yields R1.
            Assert.Same(metrics, cache.Metrics);
            AssertR1(new DataCache(new DataReceiver(config), config).Metrics);
        }

        private static void AssertR1(IMetrics metrics)
        {
            var project = Assert.Single(metrics.Projects);
            Assert.Equal("R1", project.Name);
            Assert.Equal(ProjectType.Release, metrics.Data.Projects.Single().Type);
            Assert.Equal(new[] { 10 }, Ids(metrics.UserStories));
            Assert.Equal(new[] { 30 }, Ids(metrics.Tasks));
            // Bug 20 has no release and is kept only through story 10, while bug 21 is kept
            // through release 1 directly; bug 22 and story 11 belong to R2 and are dropped.
            Assert.Equal(new[] { 20, 21 }, Ids(metrics.Bugs));
            // Impediment 40 sits on task 30 of story 10; impediment 41 sits on task 31 of R2's
            // story 11 and is dropped.
            Assert.Equal(new[] { 40 }, Ids(metrics.Impediments));
            var data = metrics.Data;
            Assert.Equal(new[] { 10 }, Ids(data.UserStories));
            Assert.Equal(new[] { 20, 21 }, Ids(data.Bugs));
            Assert.Equal(new[] { 30 }, Ids(data.Tasks));
            Assert.Equal(new[] { 40 }, Ids(data.Impediments));
            Assert.Equal(new[] { 50, 51 }, Ids(data.Assignments));
            Assert.Equal(new[] { 60 }, Ids(data.Times));
            Assert.Equal(new[] { 70 }, Ids(data.Comments));
            // Roles are not filtered by release, so both come through.
            Assert.Equal(2, data.Roles.Count);
            // Comment 70 is on story 10; comment 71 is on R2's story 11 and is dropped.
            Assert.Equal("Fine", Assert.Single(metrics.UserStories[0].Comments).Description);
            // Cid Dev appears only on assignment 52 and time 61, both under R2, so only Ann and
            // Bob remain.
            Assert.Equal(new[] { "Ann Dev", "Bob Ba" }, metrics.Users.Select(x => x.ToString()));
            // Assignment 50 gives Ann, user 1, role 1, which the Roles list names Developer.
            Assert.Equal("Developer", metrics.UserRoleAssociations[1]);
            var times = metrics.UserTimes.ToDictionary(x => x.Key.Id, x => x.Value);
            Assert.Equal(2.5m, Assert.Single(times[1]).Spent);
            // Comparing the UTC date keeps the check independent of the machine's time zone.
            Assert.Equal(new DateTime(2024, 1, 2), Assert.Single(times[1]).Date.ToUniversalTime().Date);
            // Bob logged no time but still has an entry under his id, and it is empty; a missing
            // key would throw here.
            Assert.Empty(times[2]);
        }

        private static int[] Ids(IEnumerable<Base> items)
        {
            // Sorted so the checks do not depend on the order the server or the filters return
            // items in.
            return items.Select(x => x.Id).OrderBy(x => x).ToArray();
        }

        private static string Json()
        {
            // Ref builds a nested reference with Id and Name n{id}; User builds a user reference
            // with first and last names; Item builds an entity with its type id, state 9, effort
            // 1.5 and the extra references passed in.
            string Ref(string name, int id) => $"'{name}':{{'Id':{id},'Name':'n{id}'}}";
            string User(string name, int id, string first, string last) => $"'{name}':{{'Id':{id},'FirstName':'{first}','LastName':'{last}'}}";
            string Item(int id, int type, string refs) => $"{{'Id':{id},'Name':'n{id}',{Ref("EntityType", type)},{Ref("EntityState", 9)},'Effort':1.5,{refs}}}";
            var ann = User("GeneralUser", 1, "Ann", "Dev");
            // The checked project key R1 is the Name of release 1. The type ids given to Item line
            // up with the EntityTypes list at the end. Time 61 has no Date, and time 60's Date
            // uses the escaped-slash Date(...) form.
            var json = "{'Releases':[{'Id':1,'Name':'R1'," + Ref("EntityType", 1) + "},{'Id':2,'Name':'R2'," + Ref("EntityType", 1) + "}],"
                + "'UserStories':[" + Item(10, 2, Ref("Release", 1)) + "," + Item(11, 2, Ref("Release", 2)) + "],"
                + "'Bugs':[" + Item(20, 3, Ref("UserStory", 10)) + "," + Item(21, 3, Ref("Release", 1)) + "," + Item(22, 3, Ref("Release", 2)) + "],"
                + "'Tasks':[" + Item(30, 4, Ref("UserStory", 10)) + "," + Item(31, 4, Ref("UserStory", 11)) + "],"
                + "'Impediments':[" + Item(40, 5, Ref("Assignable", 30)) + "," + Item(41, 5, Ref("Assignable", 31)) + "],"
                + "'Assignments':[{'Id':50," + Ref("Assignable", 30) + "," + Ref("Role", 1) + "," + ann + "},"
                + "{'Id':51," + Ref("Assignable", 10) + "," + Ref("Role", 2) + "," + User("GeneralUser", 2, "Bob", "Ba") + "},"
                + "{'Id':52," + Ref("Assignable", 31) + "," + Ref("Role", 1) + "," + User("GeneralUser", 3, "Cid", "Dev") + "}],"
                + "'Comments':[{'Id':70," + Ref("General", 10) + ",'Description':'Fine'},{'Id':71," + Ref("General", 11) + ",'Description':'R2'}],"
                + "'Times':[{'Id':60,'Spent':2.5,'Date':'\\/Date(1704153600000)\\/'," + User("User", 1, "Ann", "Dev") + "," + Ref("Assignable", 30) + "},"
                + "{'Id':61,'Spent':1," + User("User", 3, "Cid", "Dev") + "," + Ref("Assignable", 31) + "}],"
                + "'Roles':[{'Id':1,'Name':'Developer'},{'Id':2,'Name':'Business Analyst'}],"
                + "'EntityTypes':[{'Id':1,'Name':'Release'},{'Id':2,'Name':'UserStory'},{'Id':3,'Name':'Bug'},{'Id':4,'Name':'Task'},{'Id':5,'Name':'Impediment'}]}";
            // Written with single quotes to avoid escaping in C#, then turned into valid JSON by
            // swapping every single quote for a double one, so no value may contain a single
            // quote.
            return json.Replace('\'', '"');
        }

        /// <summary>
        /// Keeps only the latest done/total pair; the caption is ignored.
        /// </summary>
        private class Updater : IUpdater
        {
            public int Done { get; private set; }
            public int Total { get; private set; } = -1;

            public void Update(string caption, int done, int total)
            {
                Done = done;
                Total = total;
            }
        }
    }
}
