/*
 * Checks each user story that has bugs or tasks for agreement between its own finished state and
 * that of its children and impediments. A story that is not finished, while all its bugs and tasks
 * are finished and all impediments resolved, is reported as should-be-Done. A finished story with
 * any unfinished child or unresolved impediment is reported as shouldn't-be-Done. GetEntityInfo
 * appends the most recent activity, and GetDeveloper names the person behind it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HappyBa.Code.Data;
using HappyBa.Code.Interfaces;


namespace HappyBa.Code.Validation
{
    internal class IfAllTasksAndBugsAreDoneStoryShouldBeDoneValidator : IValidator
    {
        #region Implementation of IValidator

        public IEnumerable<ValidationResult> Validate(ValidationContext context)
        {
            // Stories with neither bugs nor tasks are never checked.
            foreach (var entity in context.Metrics.UserStories.Where(x => x.Bugs.Any() || x.Tasks.Any()))
            {
                // All returns true on an empty collection, so a story with tasks but no bugs is
                // judged by its tasks alone.
                var childsDone = entity.Bugs.All(context.Metrics.IsFinished) && entity.Tasks.All(context.Metrics.IsFinished);

                if (!context.Metrics.IsFinished(entity) && childsDone && entity.Impediments.All(context.Metrics.IsResolved))
                {
                    yield return new ValidationResult(string.Format("{0}: {1} should be Done, because all tasks and bugs are done ({2})", entity.EntityType.Name, entity.Id, GetEntityInfo(entity, context.Metrics)), ValidationResultType.Error);
                }
                else if (context.Metrics.IsFinished(entity) && (!childsDone ||
                         !entity.Impediments.All(context.Metrics.IsResolved)))
                {
                    yield return new ValidationResult(string.Format("{0}: {1} shouldn't be Done, because some of the tasks or bugs are not done ({2})", entity.EntityType.Name, entity.Id, GetEntityInfo(entity, context.Metrics)), ValidationResultType.Error);
                }
            }
        }

        /// <summary>
        /// Picks the latest event among the children: a start date, a modification date, or a
        /// comment. Comments are also drawn from the story itself. Returns an empty string when
        /// there are no children, or when none has a date or comment.
        /// </summary>
        private static string GetEntityInfo(UIUserStory entity, IMetrics metrics)
        {
            var children = entity.Bugs.Cast<UIStatebleEntityBase>().Concat(entity.Impediments).Concat(entity.Tasks).ToArray();

            if (!children.Any()) { return string.Empty; }

            var lastModify = children.Where(x => x.ModifyDate.HasValue).OrderBy(x => x.ModifyDate).LastOrDefault();
            var lastStart = children.Where(x => x.StartDate.HasValue).OrderBy(x => x.StartDate.Value).LastOrDefault();

            var comments = children.Concat(new[] { entity }).SelectMany(x => x.Comments).OrderBy(y => y.CreateDate).LastOrDefault();

            if (lastModify == null && lastStart == null && comments == null) { return string.Empty; }

            var baseDate = DateTime.MinValue;

            // A later start outranks the latest modification. On equal dates the modification
            // wins, because the less-than test fails and the else branch keeps lastModify.
            if (lastStart != null && (lastModify == null || lastModify.ModifyDate < lastStart.StartDate.Value))
            {
                lastModify = lastStart;
                baseDate = lastStart.StartDate.Value;
            }
            else if (lastModify != null)
            {
                baseDate = lastModify.ModifyDate.Value;
            }

            // A comment is shown only if it is strictly newer than baseDate, or if no dated child
            // exists.
            if (comments != null && (lastModify == null || baseDate < comments.CreateDate))
            {
                return string.Format("{1} {0}:{2}", comments.CreateDate.ToShortDateString(), comments.Owner, comments.Description);
            }

            return string.Format("{1} {0} {2}", baseDate.ToShortDateString(), GetDeveloper(lastModify, metrics), lastModify);
        }

        /// <summary>
        /// Prefers the first developer assignee of an estimatable entity and falls back to the
        /// entity's Owner.
        /// </summary>
        private static string GetDeveloper(UIStatebleEntityBase entity, IMetrics metrics)
        {
            var estimatableEntity = entity as UIEstimatableEntityBase;

            if (estimatableEntity != null)
            {
                var assign = estimatableEntity.Assignments.FirstOrDefault(x => metrics.IsDeveloper(x.GeneralUser));

                if (assign != null)
                {
                    return assign.GeneralUser.ToString();
                }
            }

            return entity.Owner.ToString();
        }

        #endregion
    }
}
