public static class StringUtil
{
    // The time left in days, hours and minutes, e.g. 93720 seconds gives "1d 2h 2m".
    public static string ConvertToRemainTimeString(long seconds)
    {
        return string.Format("{0}d {1}h {2}m", seconds / 86400, seconds % 86400 / 3600, seconds % 3600 / 60);
    }
}
