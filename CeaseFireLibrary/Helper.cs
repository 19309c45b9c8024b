namespace CeaseFireLibrary
{
    public static class Helper
    {
        // The employee code in an employee box: the text inside the last [ ] when there is one, else the trimmed text.
        public static string GetCode(string text)
        {
            text = (text ?? string.Empty).Trim();
            int open = text.LastIndexOf('[');
            int close = text.LastIndexOf(']');
            return open >= 0 && close > open ? text.Substring(open + 1, close - open - 1).Trim() : text;
        }
    }
}
