/*
 * Two ways of joining conditions: AND or OR.
 */
namespace PrinoVex.Archiving.Engine
{
  public enum Logical_Operator
  {
    AND,
    OR,
  }
}
