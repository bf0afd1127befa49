using System;

namespace CMS.Utils
{
    // Sets date ranges (start and end day, time of day dropped) for the
    // usual shortcuts; weeks run from Sunday to Saturday
    public class DTHelper
    {
        public void
            SetDates_Today(ref DateTime dtStart, ref DateTime dtEnd)
        {
            dtStart = DateTime.Today;
            dtEnd = DateTime.Today;
        }

        public void
            SetDates_Yesterday(ref DateTime dtStart, ref DateTime dtEnd)
        {
            dtStart = DateTime.Today.AddDays(-1);
            dtEnd = dtStart;
        }

        // from the start of the week to today
        public void
            SetDates_ThisWeek(ref DateTime dtStart, ref DateTime dtEnd)
        {
            dtStart = DateTime.Today.AddDays(-(int)DateTime.Today.DayOfWeek);
            dtEnd = DateTime.Today;
        }

        // the whole of the week before this one
        public void
            SetDates_LastWeek(ref DateTime dtStart, ref DateTime dtEnd)
        {
            dtStart = DateTime.Today.AddDays(-(int)DateTime.Today.DayOfWeek - 7);
            dtEnd = dtStart.AddDays(6);
        }

        // from the first of the month to today
        public void
            SetDates_ThisMonth(ref DateTime dtStart, ref DateTime dtEnd)
        {
            dtStart = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            dtEnd = DateTime.Today;
        }

        // the whole of the month before this one
        public void
            SetDates_LastMonth(ref DateTime dtStart, ref DateTime dtEnd)
        {
            DateTime dtFirst = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            dtStart = dtFirst.AddMonths(-1);
            dtEnd = dtFirst.AddDays(-1);
        }

        // the last iDays days, today included
        public void
            SetDates_LastNDays(ref DateTime dtStart, ref DateTime dtEnd, int iDays)
        {
            dtStart = DateTime.Today.AddDays(1 - iDays);
            dtEnd = DateTime.Today;
        }
    }
}
