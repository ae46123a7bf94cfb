namespace GalsaRa
{
    /// <summary>
    /// Enumerácia pevných kódov, t.j. dní v týždni
    /// </summary>
    public enum FixedCodes {
        /// <summary>
        /// The order is significant: values 0 to 6 are used as array indexes for Monday to Sunday,
        /// and 7 and 8 for X and +.
        /// </summary>
        Monday,
        Tuesday,
        Wednesday,
        Thursday,
        Friday,
        Saturday,
        Sunday,
        WorkDays,
        Holidays
    };
}
