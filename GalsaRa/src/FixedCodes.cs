namespace GalsaRa
{
    /// <summary>
    /// Enumerácia pevných kódov, t.j. dní v týždni
    /// </summary>
    public enum FixedCodes : int
    {
        /// <summary>
        /// The order is significant: values 0 to 6 are used as array indexes for Monday to Sunday,
        /// and 7 and 8 for X and +.
        /// </summary>
        Monday = 0,
        Tuesday = 1,
        Wednesday = 2,
        Thursday = 3,
        Friday = 4,
        Saturday = 5,
        Sunday = 6,
        WorkDays = 7,
        Holidays = 8,
    };
}
