/*
 * Enumerates four placement choices: NONE, START, END and BOTH.
 */
namespace PrinoVex.Archiving.Engine
{
  public enum Like_Placeholder
  {
    NONE,
    START,
    END,
    BOTH,
  }
}
