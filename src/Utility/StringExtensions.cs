namespace Utility.Extensions
{
  public static class StringExtensions
  {
    /// <summary>
    /// Returns the text wrapped in "(" and ")".
    /// </summary>
    public static string InParentheses(this string text) => "(" + text + ")";
  }
}
