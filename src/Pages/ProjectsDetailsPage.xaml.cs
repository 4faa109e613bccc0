/*
 * Adapts UI entities to IHasChildren so they can be shown as tree nodes. A project expands to its
 * bugs and then its user stories. A user story expands to its impediments, bugs and tasks, and a
 * task or bug expands to its impediments. Any other entity is a leaf. Child nodes are built again
 * on every read of Children, so they reflect the current collections.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using HappyBa.Code;
using HappyBa.Code.Data;
using HappyBa.Code.Interfaces;
using LightInject;
using Mnk.Library.Common.Models;
using Mnk.Library.WpfControls.Dialogs;
using ProgressBar = System.Windows.Controls.ProgressBar;

namespace HappyBa.Pages
{
    class NodeEntityAdapter : IHasChildren
    {
        public UIEntityBase Entity { get; private set; }

        public NodeEntityAdapter(UIEntityBase entity)
        {
            Entity = entity;
        }

        public IList<IHasChildren> Children
        {
            get
            {
                // Only the first matching type branch is used. If a type could match more than one
                // check, the order of these checks decides which children it gets.
                var project = Entity as UIProject;
                if (project != null)
                {
                    // The Cast to UIEntityBase gives Concat a common element type, so collections
                    // of different entity types can be joined. Bugs are listed before user
                    // stories.
                    return project.Bugs.Cast<UIEntityBase>().Concat(project.UserStories).Select(x => new NodeEntityAdapter(x)).Cast<IHasChildren>().ToArray();
                }
                var item = Entity as UIUserStory;
                if (item != null)
                {
                    return item.Impediments.Cast<UIEntityBase>().Concat(item.Bugs).Concat(item.Tasks).Select(x => new NodeEntityAdapter(x)).Cast<IHasChildren>().ToArray();
                }
                var task = Entity as UITask;
                if (task != null)
                {
                    return task.Impediments.Cast<UIEntityBase>().Select(x => new NodeEntityAdapter(x)).Cast<IHasChildren>().ToArray();
                }
                var bug = Entity as UIBug;
                if (bug != null)
                {
                    return bug.Impediments.Cast<UIEntityBase>().Select(x => new NodeEntityAdapter(x)).Cast<IHasChildren>().ToArray();
                }
                // Leaves return an empty array rather than null, so callers can always enumerate
                // the children.
                return new IHasChildren[0];
            }
        }

        public override string ToString()
        {
            // This is the node label: for a type named "Task", id 7 and name "Fix", it reads
            // "Task:7 Fix".
            return string.Format("{0}:{1} {2}", Entity.EntityType.Name, Entity.Id, Entity.Name);
        }
    }
}
