using System.Collections.Generic;
using HappyBa.Code.Data;
using Mnk.Library.Common.MT;

namespace HappyBa.Code.Interfaces
{
  /// <summary>
  /// Fetches raw data for the given projects, reporting progress through the updater.
  /// </summary>
  internal interface IDataReceiver
  {
    /// <summary>
    /// Получает данные из источника.
    /// </summary>
    /// <param name="updater">Обеспечивает доступ к статусу обновления.</param>
    /// <param name="projects">Проекты, которые необходимо получить.</param>
    /// <returns>Полученные данные.</returns>
    ReceivedData Receive(IUpdater updater, IEnumerable<ProjectInfo> projects);
  }
}
