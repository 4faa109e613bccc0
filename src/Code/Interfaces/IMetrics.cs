using System.Collections.Generic;
using HappyBa.Code.Data;

namespace HappyBa.Code.Interfaces
{
  /// <summary>
  /// Предоставляет доступ к обработанным даннным.
  /// </summary>
  internal interface IMetrics
  {
    /// <summary>
    /// Возвращает актуальные данные.
    /// </summary>
    ReceivedData Data { get; }

    #region Derived data

    /// <summary>
    /// Возвращает выбранные проекты. 
    /// </summary>
    UIProject[] Projects { get; }

    /// <summary>
    /// Возвращает элементы, имеющие трудозатраты.
    /// </summary>
    IList<UIEstimatableEntityBase> EstimatableEntities { get; }

    /// <summary>
    /// Возвращает элементы, имеющие ответственного.
    /// </summary>
    IList<UIAssignment> Assignables { get; }

    /// <summary>
    /// Возвращает роли пользователей. 
    /// </summary>
    ISet<string> Roles { get; }

    /// <summary>
    /// Возвращает типы работ.
    /// </summary>
    ISet<string> Types { get; }

    /// <summary>
    /// Возвращает состояния работ.
    /// </summary>
    ISet<string> States { get; }

    /// <summary>
    /// Возвращает пользователей, которые что-либо делали в выбранный период времени.
    /// </summary>
    IList<User> Users { get; }

    /// <summary>
    /// Возвращает отношения между пользователями и ролями.
    /// </summary>
    IDictionary<int, string> UserRoleAssociations { get; }

    /// <summary>
    /// Возвращает баги, сгруппированные по релизам.
    /// </summary>
    IDictionary<UIProject, UIBug[]> BugsByRelease { get; }
    /// <summary>
    /// User stories, tasks, bugs and impediments taken from the received data.
    /// </summary>
    IList<UIUserStory> UserStories { get; }
    IList<UITask> Tasks { get; }
    IList<UIBug> Bugs { get; }
    IList<UIImpediment> Impediments { get; }
    /// <summary>
    /// Logged time entries grouped by the user who logged them.
    /// </summary>
    IDictionary<User, Time[]> UserTimes { get; }

    #endregion Derived data

    #region Check methods

    /// <summary>
    /// Проверяет состояние элемента.
    /// </summary>
    bool IsFinished(UIStatebleEntityBase entity);
    /// <summary>
    /// State checks used by validators and statistics to classify work items.
    /// </summary>
    bool IsReadyForDevelopment(UIStatebleEntityBase entity);
    bool IsInProgress(UIStatebleEntityBase entity);
    bool IsResolved(UIStatebleEntityBase entity);
    bool IsFailed(UIStatebleEntityBase entity);

    /// <summary>
    /// Проверяет отношения пользователя.
    /// </summary>
    bool IsDeveloper(User user);

    /// <summary>
    /// Type checks that tell user stories, bugs and tasks apart.
    /// </summary>
    bool IsUserStory(UIStatebleEntityBase entity);
    bool IsBug(UIStatebleEntityBase entity);
    bool IsTask(UIStatebleEntityBase entity);

    #endregion Check methods
  }
}
