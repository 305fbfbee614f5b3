/*
 * Formats a DateTime as a zero-padded Persian calendar date with year, month and day, followed by
 * 24-hour hour and minute taken straight from the DateTime.
 */
using System;
using System.Globalization;

namespace webHookApi.util
{
    public static class Utilti
    {
        public static string ToPersian(DateTime dateTime)
        {
            PersianCalendar persianCalendar = new PersianCalendar();
            return string.Format("{0:0000}/{1:00}/{2:00} {3:00}:{4:00}",
                persianCalendar.GetYear(dateTime), persianCalendar.GetMonth(dateTime), persianCalendar.GetDayOfMonth(dateTime),
                dateTime.Hour, dateTime.Minute);
        }
    }
}
