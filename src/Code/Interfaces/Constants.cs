/*
 * Holds a shared string constant naming the analyst role.
 */
namespace HappyBa.Code.Interfaces
{
  internal static class Constants
  {
    public const string BARole = "Business Analyst";
  }
}
