/*
 * Looks up named strings in the GalsaRa.Resources table of this assembly through a ResourceManager
 * created on first use. Every property reads the string again on each access, so a change of
 * Culture affects all later reads. A null culture lets the ResourceManager use the current UI
 * culture.
 */
using System.Globalization;
using System.Resources;

/// <summary>
/// Reads localized strings from the GalsaRa.Resources table. The culture is static and shared
/// by every caller.
/// </summary>
public class Resources
{
    static public string RunsEveryday { get { return GetString("RunsEveryDay"); } }

    static public string Everyday { get { return GetString("Everyday"); } }

    static public string Runs { get { return GetString("Runs"); } }

    static public string RunsAlso { get { return GetString("RunsAlso"); } }

    static public string RunsOnly { get { return GetString("RunsOnly"); } }

    static public string RunsNot { get { return GetString("RunsNot"); } }

    static public string RunsIn { get { return GetString("RunsIn"); } }

    static public string RunsEveryNDay { get { return GetString("RunsEveryNDay"); } }

    static public string RunsOddWeeks { get { return GetString("RunsOddWeeks"); } }

    static public string RunsEvenWeeks { get { return GetString("RunsEvenWeeks"); } }

    static public string From { get { return GetString("From"); } }

    static public string To { get { return GetString("To"); } }


    static private string GetString(string name)
    {
        // The manager is created on the first lookup and reused afterwards.
        if (Res == null) Init();
        return Res.GetString(name, culture);
    }

    static private void Init()
    {
        Res = new ResourceManager("GalsaRa.Resources", typeof(Resources).Assembly);
    }


    /// <summary>
    /// Write-only; the value holds for every later lookup until it is set again.
    /// </summary>
    static public CultureInfo Culture
    {
        set { culture = value; }
    }

    static private ResourceManager Res = null;

    static private CultureInfo culture = null;
}
