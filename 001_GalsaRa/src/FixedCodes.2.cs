namespace GalsaRa
{
  using Struktury;
  using Syntax;

  /// <summary>
  /// Indexy pevných kódov
  /// </summary>
  public enum FixedCodes : int
  {
    Monday = 0,
    Tuesday = 1,
    Wednesday = 2,
    Thursday = 3,
    Friday = 4,
    Saturday = 5,
    Sunday = 6,
    WorkDays = 7,
    Holidays = 8,
  }
}
