/*
 * Takes a snapshot of a Search's checked filters. Role and state keys and user values are copied
 * into arrays at construction, so later changes to the checks do not affect it. CustomSearch is an
 * optional extra test on stateful items and stays null when none is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mnk.Library.Common.MT;
using Mnk.Library.Common.UI.Model;
using HappyBa.Code.Data;

namespace HappyBa.Code.Interfaces
{

    internal class MetricsSearch
    {
        public Func<UIStatebleEntityBase, bool> CustomSearch { get; private set; }
        public IList<string> Roles { get; private set; }
        public IList<string> States { get; private set; }
        public IList<int> Users { get; private set; }

        public MetricsSearch(Search search, Func<UIStatebleEntityBase, bool> customSearch = null)
        {
            CustomSearch = customSearch;
            Roles = search.Roles.CheckedItems.Select(x => x.Key).ToArray();
            States = search.States.CheckedItems.Select(x => x.Key).ToArray();
            Users = search.Users.CheckedItems.Select(x => x.Value).ToArray();
        }
    }

}
