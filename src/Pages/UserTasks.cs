/*
 * Presents a User with its items as a tree node: each item becomes a child wrapped in a
 * NodeEntityAdapter, and the node's text is the user's.
 */
using System.Collections.Generic;
using System.Linq;
using HappyBa.Code.Data;
using Mnk.Library.Common.Models;

namespace HappyBa.Pages
{
    internal class UserTasks : IHasChildren
    {
        public User Entity { get; set; }
        public IList<UIStatebleEntityBase> Items { get; set; }

        public IList<IHasChildren> Children
        {
            // A new array of adapters is built on every read, so later changes to Items show up
            // the next time Children is read.
            get { return Items.Select(x => new NodeEntityAdapter(x)).Cast<IHasChildren>().ToArray(); }
        }

        public override string ToString()
        {
            return Entity.ToString();
        }
    }
}
