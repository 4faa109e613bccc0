using System;

namespace HappyBa.Code.Interfaces
{
  /// <summary>
  /// Collects data and raises OnDataChanged so dependants can reload.
  /// </summary>
  internal interface IDataCollector
  {
    /// <summary>
    /// Выполняет сбор данных.
    /// </summary>
    void Collect();

    /// <summary>
    /// Срабатывает при изменении данных.
    /// </summary>
    EventHandler<EventArgs> OnDataChanged { get; set; }
  }
}
