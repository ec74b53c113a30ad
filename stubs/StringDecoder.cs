// Stand-in for the program's hidden-string decoder. The strings stay hidden: it decodes
// nothing and returns the number it is given, as text.
public static class StringDecoder
{
    public static string DecodeString(int number)
    {
        return number.ToString();
    }
}
