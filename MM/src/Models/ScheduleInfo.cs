/*
 * Holds the fields of a maintenance schedule, with DisplayName attributes supplying the label each
 * view shows for a property. InstantMM fills only Category, DailyDays, StartTime and EndTime,
 * leaving the recurrence fields at their defaults.
 */
using System.ComponentModel;

namespace MM.Models
{
    public class ScheduleInfo
    {
        /// <summary>
        /// Times are kept as strings; InstantMM writes them already formatted with
        /// SiteGlobal.DateFormat.
        /// </summary>
        [DisplayName("Start Time:")]
        public string StartTime { get; set; }

        [DisplayName("End Time:")]
        public string EndTime { get; set; }

        [DisplayName("Recurrence:")]
        public int Recurrence { get; set; }

        [DisplayName("Every")]
        public int DailyDays { get; set; }

        [DisplayName("End Recurrence Date")]
        public string EndRecurrence { get; set; }

        [DisplayName("Every")]
        public int WeeklyWeeks { get; set; }

        [DisplayName("Day")]
        public string WeeklyDays { get; set; }
        public int[] SelectedWeeklyDaysArr { get; set; }

        [DisplayName("Day")]
        public int MonthlyDay { get; set; }

        [DisplayName("Of Every:")]
        public int MonthlyMonth { get; set; }

        [DisplayName("On:")]
        public int OnMonthlyWeekOfMonth { get; set; }

        [DisplayName("Days")]
        public int OnMonthlyWeekDay { get; set; }

        [DisplayName("Of Every:")]
        public int MonthlyEveryMonths { get; set; }

        [DisplayName("Category:")]
        public string Category { get; set; }

        [DisplayName("Comment:")]
        public string Comment { get; set; }

        public string RadioMonth { get; set; }

        [DisplayName("Job Name:")]
        public string JobName { get; set; }
    }
}
