using HappyBa.Code.Data;

namespace HappyBa.Code.Interfaces
{
  /// <summary>
  /// One finding of a validator; ValidationFacade stamps the validator's name on it.
  /// </summary>
  internal class ValidationResult
  {
    public ValidationResult(string message, ValidationResultType type)
    {
      Message = message;
      Type = type;
    }

    public string Message { get; set; }

    public ValidationResultType Type { get; set; }

    public string ValidatorName { get; set; }

    public UIEntityBase Entity { get; set; }

    public User User { get; set; }

    public override string ToString()
    {
      return string.Format("{0} {1}: {2}", Type, ValidatorName, Message);
    }
  }
}
