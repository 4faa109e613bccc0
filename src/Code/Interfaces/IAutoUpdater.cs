namespace HappyBa.Code.Interfaces
{
  /// <summary>
  /// Looks for a newer release of the application and installs it.
  /// </summary>
  internal interface IAutoUpdater
  {
    void TryUpdate(bool interactive);
  }
}
