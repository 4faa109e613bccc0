/*
 * Downloads the work items of the checked projects as one ReceivedData, each stage filtered by ids
 * found in the stages before it. Projects are looked up by name; stories and bugs by project
 * reference; more bugs and the tasks by story id; assignments, impediments and times by the
 * combined story, bug and task ids; comments by those ids plus impediment ids; roles and entity
 * types are read whole. Local functions share one client, base url and authorization header: Get
 * follows paging, GetIn chunks id lists into in-filters, and GetByProject turns projects into
 * those lists. Distinct drops duplicates by Id, and the updater hears of each stage in turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using HappyBa.Code.Interfaces;
using Mnk.Library.Common.MT;
using ServiceStack.Text;
using Config = HappyBa.Code.Interfaces.Config;

namespace HappyBa.Code.Data
{
    /// <summary>
    /// Reads the checked projects and everything under them from the Target Process REST API v1
    /// of the current profile's connection. Any failed request throws.
    /// </summary>
    class DataReceiver : IDataReceiver
    {
        /// <summary>
        /// Page size asked for in the first request of each query; later pages come from the Next
        /// url the server returns.
        /// </summary>
        private const int Take = 1000;
        private const int IdsPerRequest = 50;
        private const int TimeoutSeconds = 120;
        // One step per project, then stories, bugs, tasks, assignments, impediments, comments,
        // times, roles and entity types.
        private const int FixedSteps = 9;
        private readonly Config config;

        public DataReceiver(Config config)
        {
            this.config = config;
        }

        public ReceivedData Receive(IUpdater updater, IEnumerable<ProjectInfo> projects)
        {
            var infos = projects.ToArray();
            // Progress runs from 0 to total: one Step per checked project plus the nine fixed
            // ones, then a last update at total. With two projects total is 11, the steps report 0
            // to 10 and the end reports 11 of 11.
            var total = infos.Length + FixedSteps;
            var done = 0;
            var connection = config.Current.Connection;
            var baseUrl = connection.TargetProcessUrl.TrimEnd('/') + "/api/v1/";
            // The UTF-8 bytes of login:password in Base64, built once and sent with every page.
            var authorization = "Basic " + Convert.ToBase64String(
                Encoding.UTF8.GetBytes(connection.LoginName + ":" + connection.Password));

            using (var client = new WebClientWithTimeout(TimeoutSeconds) { Encoding = Encoding.UTF8 })
            {
                // Post-increment, so each step reports the count done before it and the first
                // shows 0.
                void Step(string caption) => updater.Update(caption, done++, total);

                // Reads every page: each answer holds Items and, while more remain, the Next url.
                List<T> Get<T>(string collection, string where)
                {
                    var result = new List<T>();
                    var url = baseUrl + collection + "?format=json&take=" + Take;
                    if (where != null)
                    {
                        url += "&where=" + Uri.EscapeDataString(where);
                    }
                    while (!string.IsNullOrEmpty(url))
                    {
                        client.Headers[HttpRequestHeader.Authorization] = authorization;
                        var page = JsonSerializer.DeserializeFromString<Page<T>>(client.DownloadString(url));
                        // A page without Items adds nothing instead of failing, and a null or
                        // empty Next ends the loop.
                        result.AddRange(page.Items ?? new List<T>());
                        url = page.Next;
                    }
                    return result;
                }

                // Asks for the items whose field is one of the ids, a chunk of ids per request so
                // urls stay short.
                List<T> GetIn<T>(string collection, string field, IEnumerable<int> ids) where T : Base
                {
                    // With 120 distinct ids the indexes fall into groups 0, 1 and 2 of 50, 50 and
                    // 20 ids, giving three paged queries whose results are joined; no ids means no
                    // request and an empty list.
                    return ids.Distinct()
                        .Select((id, i) => new { id, i })
                        .GroupBy(x => x.i / IdsPerRequest, x => x.id)
                        .SelectMany(x => Get<T>(collection, "(" + field + " in (" + string.Join(",", x) + "))"))
                        .ToList();
                }

                // Release, Feature or Iteration: the collection is the plural, the reference the
                // same name.
                List<T> GetByProject<T>(string collection, IEnumerable<Project> found) where T : Base
                {
                    // Grouping by Type filters each kind on its own reference: two projects of one
                    // type and one of another make two GetIn calls, each on that type name plus
                    // ".Id".
                    return found.GroupBy(x => x.Type)
                        .SelectMany(x => GetIn<T>(collection, x.Key + ".Id", x.Select(y => y.Id)))
                        .ToList();
                }

                var data = new ReceivedData();
                var received = new List<Project>();
                foreach (var info in infos)
                {
                    Step(info.Key);
                    // Type is copied from the checked info onto each match because GetByProject
                    // groups by it.
                    var found = Get<Project>(info.Type + "s", "(Name eq '" + info.Key + "')");
                    found.ForEach(x => x.Type = info.Type);
                    received.AddRange(found);
                }
                // A project matched by two checked entries appears once, with the Type of the
                // first.
                data.Projects = Distinct(received);

                Step("UserStories");
                data.UserStories = Distinct(GetByProject<UserStory>("UserStories", data.Projects));
                var storyIds = data.UserStories.Select(x => x.Id).ToArray();

                Step("Bugs");
                // Bugs can be reached both through a project and through one of its stories;
                // joining both and deduplicating by Id keeps each once.
                data.Bugs = Distinct(GetByProject<Bug>("Bugs", data.Projects)
                    .Concat(GetIn<Bug>("Bugs", "UserStory.Id", storyIds)));

                Step("Tasks");
                data.Tasks = Distinct(GetIn<Task>("Tasks", "UserStory.Id", storyIds));

                // Assignments, impediments and times all hang on Assignable.Id, so this one list
                // of story, bug and task ids serves those stages.
                var ids = storyIds
                    .Concat(data.Bugs.Select(x => x.Id))
                    .Concat(data.Tasks.Select(x => x.Id))
                    .ToArray();

                Step("Assignments");
                data.Assignments = Distinct(GetIn<Assignment>("Assignments", "Assignable.Id", ids));

                Step("Impediments");
                data.Impediments = Distinct(GetIn<Impediment>("Impediments", "Assignable.Id", ids));

                Step("Comments");
                // Comments hang on General.Id, which also covers impediments, so impediment ids
                // are added and the impediment stage must run first.
                data.Comments = Distinct(GetIn<Comment>("Comments", "General.Id",
                    ids.Concat(data.Impediments.Select(x => x.Id))));

                Step("Times");
                data.Times = Distinct(GetIn<Time>("Times", "Assignable.Id", ids));

                Step("Roles");
                data.Roles = Get<Role>("Roles", null);

                Step("EntityTypes");
                data.EntityTypes = Get<EntityType>("EntityTypes", null);

                updater.Update("EntityTypes", total, total);
                return data;
            }
        }

        /// <summary>
        /// GroupBy yields groups in order of first appearance, so the result keeps the first object
        /// for each Id in input order.
        /// </summary>
        private static IList<T> Distinct<T>(IEnumerable<T> items) where T : Base
        {
            return items.GroupBy(x => x.Id).Select(x => x.First()).ToList();
        }

        private class Page<T>
        {
            public List<T> Items { get; set; }
            public string Next { get; set; }
        }
    }
}
