/*
 * Names the setting slots by index; PropertyCount, which is five, sizes the array that holds them.
 */
namespace ElleRix.Helper
{
    public enum enumINIProperties
    {
        Vid,
        Pid,
        UsagePage,
        Usage,
        Debug,
        PropertyCount,
    }
}
