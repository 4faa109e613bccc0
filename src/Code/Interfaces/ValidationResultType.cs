/*
 * Defines two severities, Error and Warning, for validation outcomes.
 */
namespace HappyBa.Code.Interfaces
{
  public enum ValidationResultType
  {
    /// <summary>
    /// Error comes first, so it is the enum's default value (zero).
    /// </summary>
    Error,
    Warning
  }
}
