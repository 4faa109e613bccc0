using Mnk.Library.Common.MT;

namespace HappyBa.Code.Interfaces
{
  /// <summary>
  /// Предоставляет доступ к кешированным данным.
  /// </summary>
  internal interface IDataCache
  {
    /// <summary>
    /// Возвращает метрики.
    /// </summary>
    IMetrics Metrics { get; }

    /// <summary>
    /// Обновляет данные.
    /// </summary>
    /// <param name="updater">Предоставляет доступ к статусу обновления.</param>
    void Collect(IUpdater updater);
  }
}
