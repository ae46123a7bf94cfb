using System;

namespace GalsaRa
{
    static class Utils
    {
        static public int DajCisloTyzdna(DateTime dt)
        {
            // The week number depends on the current thread's culture, so odd and even weeks can
            // change with locale.
            System.Globalization.DateTimeFormatInfo myInfo = System.Globalization.DateTimeFormatInfo.CurrentInfo;
            System.Globalization.Calendar myCal = myInfo.Calendar;

            return myCal.GetWeekOfYear(dt, myInfo.CalendarWeekRule, myInfo.FirstDayOfWeek);
        }
    }
}
