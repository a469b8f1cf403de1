/*
 * Converts a string that is exactly one markup-special character into its XML entity and back, and
 * tests strings for content and characters for being non-whitespace or a plain space.
 */
namespace TalmeRen.FormulaEditor.Utility
{
    public static class Escaper
  {
    private const char Space = ' ';

    /// <summary>
    /// Only an exact whole-string match is replaced, so "a&lt;b" comes back unchanged.
    /// </summary>
    public static string XmlFilter(this string text)
    {
      if (text == "<")
        text = "&lt;";
      if (text == ">")
        text = "&gt;";
      if (text == "&")
        text = "&amp;";
      return text;
    }

    public static string StrFilter(this string text)
    {
      if (text == "&lt;")
        text = "<";
      if (text == "&gt;")
        text = ">";
      if (text == "&amp;")
        text = "&";
      return text;
    }

    public static bool IsValid(string text)
    {
      return !string.IsNullOrEmpty(text);
    }

    public static bool IsValid(char c)
    {
      return !char.IsWhiteSpace(c) || c == ' ';
    }
  }
}
