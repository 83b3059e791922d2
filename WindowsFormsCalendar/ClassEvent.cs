/*
 * Holds one event's data as plain string properties, with no behavior, validation or parsing of
 * its own.
 */
namespace WindowsFormsCalendar
{
    public class ClassEvent
    {
        public string Name { get; set; }
        /// <summary>
        /// Times stay strings here, so any parsing or formatting is left to the code that sets or
        /// reads them.
        /// </summary>
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public string AlarmTime { get; set; }
        public string Id { get; set; }
        public string Status { get; set; }
        public string Rule { get; set; }
        public string GUID { get; set; }
        public string SyncAction { get; set; }
    }
}
