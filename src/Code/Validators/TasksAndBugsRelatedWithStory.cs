/*
 * Checks each user story that has tasks or bugs for a state that disagrees with its children. An
 * unfinished story is reported as an error when all its tasks and bugs are finished and all its
 * impediments are resolved, because it should be done. A finished story is reported unless that
 * same condition holds. Both errors append a summary of recent activity from GetEntityInfo. That
 * summary picks the latest start or modification among the story's children, or the newest comment
 * on the story or its children, and names a developer through GetDeveloper.
 */
namespace HappyBa.Code.Validators
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using HappyBa.Code.Data;
    using HappyBa.Code.Interfaces;

    using IValidator = HappyBa.Code.Interfaces.IValidator;

    /// <summary>
    /// The tasks and bugs related with story.
    /// </summary>
    internal class TasksAndBugsRelatedWithStory : IValidator
    {
        #region Public Methods and Operators

        /// <summary>
        /// The validate.
        /// </summary>
        /// <param name="context">
        /// The context.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerable"/>.
        /// </returns>
        public IEnumerable<ValidationResult> Validate(ValidationContext context)
        {
            // Only stories that have bugs or tasks are checked; a story with neither is never
            // reported.
            var entities = from x in context.Metrics.UserStories
                           where x.Bugs.Any() || x.Tasks.Any()
                           select x;

            foreach (UIUserStory entity in entities)
            {
                // All() is true on an empty sequence, so a story with only tasks or only bugs is
                // judged by those alone.
                bool isAllBugsAndTasksAreDone = entity.Bugs.All(context.Metrics.IsFinished)
                    && entity.Tasks.All(context.Metrics.IsFinished);
                // If any impediment is still unresolved, an unfinished story is not reported, even
                // when all its work is done.
                if (!context.Metrics.IsFinished(entity) && isAllBugsAndTasksAreDone)
                {
                    if (entity.Impediments.All(context.Metrics.IsResolved))
                    {
                        yield return
                            new ValidationResult(
                                string.Format(
                                    "{0}: {1} should be Done, because all tasks and bugs are done ({2})", 
                                    entity.EntityType.Name, 
                                    entity.Id, 
                                    GetEntityInfo(entity, context.Metrics)), 
                                ValidationResultType.Error) { Entity = entity };
                    }
                }

                // && binds tighter than ||, so this skips every unfinished story, plus finished
                // stories whose work is all done with all impediments resolved. Only a finished
                // story that fails this test reaches the error, so a story never gets both errors.
                if (!context.Metrics.IsFinished(entity) || isAllBugsAndTasksAreDone
                    && entity.Impediments.All(context.Metrics.IsResolved))
                {
                    continue;
                }

                yield return
                    new ValidationResult(
                        string.Format(
                            "{0}: {1} shouldn't be Done, because some of the tasks or bugs are not done ({2})", 
                            entity.EntityType.Name, 
                            entity.Id, 
                            GetEntityInfo(entity, context.Metrics)), 
                        ValidationResultType.Error) { Entity = entity };
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The get entity info.
        /// </summary>
        /// <param name="entity">
        /// The entity.
        /// </param>
        /// <param name="metrics">
        /// The metrics.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        private static string GetEntityInfo(UIUserStory entity, IMetrics metrics)
        {
            // Bugs, impediments and tasks are flattened into one array of the shared stateful
            // base. The story itself is not included here, so its own modify and start dates are
            // never considered.
            var entities =
                entity.Bugs.Cast<UIStatebleEntityBase>().Concat(entity.Impediments).Concat(entity.Tasks).ToArray();
            if (!entities.Any())
            {
                return string.Empty;
            }

            // Entries without a modify date are filtered out first, then OrderBy followed by
            // LastOrDefault picks the latest modification. The same pattern on the next line picks
            // the latest start.
            UIStatebleEntityBase statebleEntity =
                entities.Where(x => x.ModifyDate.HasValue).OrderBy(x => x.ModifyDate).LastOrDefault();

            UIStatebleEntityBase start = entities.Where(x => x.StartDate.HasValue).OrderBy(x => x.StartDate.Value).LastOrDefault();

            IEnumerable<UIStatebleEntityBase> allEntites = entities.Concat(new[] { entity });
            // The comments of the story and all its children are pooled, and the newest by
            // creation date is kept.
            UIComment comment = allEntites.SelectMany(x => x.Comments).OrderBy(y => y.CreateDate).LastOrDefault();
            if (statebleEntity == null && start == null && comment == null)
            {
                return string.Empty;
            }

            DateTime date = DateTime.MinValue;
            // A start that is later than the latest modification wins. For example, if one child
            // was modified on day 3 and another started on day 5, the started entity and day 5 are
            // reported.
            if (start != null && (statebleEntity == null || statebleEntity.ModifyDate < start.StartDate))
            {
                statebleEntity = start;
                date = start.StartDate.Value;
            }
            else if (statebleEntity != null)
            {
                date = statebleEntity.ModifyDate.Value;
            }

            // The newest comment is used when no dated entity exists, or when it is strictly later
            // than the chosen date; on an equal date the entity is reported instead. The comment
            // form is owner, date, a colon and the description, while the entity form is
            // developer, date and entity.
            if (statebleEntity == null || comment != null && date < comment.CreateDate)
            {
                return string.Format("{1} {0}:{2}", comment.CreateDate.ToShortDateString(), comment.Owner, comment.Description);
            }

            return string.Format("{1} {0} {2}", date.ToShortDateString(), GetDeveloper(statebleEntity, metrics), statebleEntity);
        }

        /// <summary>
        /// For an estimatable entity, returns the first assignee the metrics class as a developer.
        /// Otherwise, or when no such assignee exists, it falls back to the entity's owner.
        /// </summary>
        private static string GetDeveloper(UIStatebleEntityBase entity, IMetrics metrics)
        {
            var estimatable = entity as UIEstimatableEntityBase;
            if (estimatable != null)
            {
                UIAssignment first = estimatable.Assignments.FirstOrDefault(x => metrics.IsDeveloper(x.GeneralUser));
                if (first != null)
                {
                    return first.GeneralUser.ToString();
                }
            }

            return entity.Owner.ToString();
        }

        #endregion
    }
}
