/*
 * Date parts Day, Month and Year, implicitly numbered 0 to 2.
 */
namespace JalreVo.Helpers
{
    public enum CalendarDateFormat
    {
        Day,
        Month,
        Year
    }
}
