/*
 * Formats any sequence as a brace-wrapped list, either on one line or with one indented item per
 * line. Every public overload ends in the four-argument ToPrintableString. That method picks one
 * of two shared Options presets and appends the opening, then each converted item followed by the
 * separator. It then strips the trailing separator with RemoveLast and TrimEnd before adding the
 * ending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace MIVEFEN.ExtendedInput.Extensions.Printables
{
  public static class PrintableExtensions
  {
    private static readonly Options horizontalOptions = new Options("{ ", ", ", " }");
    private static readonly Options verticalOptions = new Options("{\n  ", ",\n  ", "\n}");

    /// <summary>
    /// Default converter for the overloads without a func; a null item prints as "null" instead of
    /// throwing.
    /// </summary>
    private static string ToString<T>(T item)
    {
      if (item == null)
      {
        return "null";
      }

      return item.ToString();
    }

    public static string ToPrintableString<T>(this IEnumerable<T> collection)
    {
      return collection.ToPrintableString(PrintDir.Horizontal);
    }

    public static string ToPrintableString<T>(this IEnumerable<T> collection, PrintDir dir)
    {
      return collection.ToPrintableString(ToString, dir);
    }

    public static string ToPrintableString<T, TOut>(this IEnumerable<T> collection, Func<T, TOut> func)
    {
      return collection.ToPrintableString(func, PrintDir.Horizontal);
    }

    public static string ToPrintableString<T, TOut>(this IEnumerable<T> collection, Func<T, TOut> func, PrintDir dir)
    {
      if (collection == null)
      {
        return "<nullCollection>";
      }

      // The sequence is walked once here to count it and again by the foreach below, so a sequence
      // that changes between walks prints what the second walk yields.
      int count = collection.Count();

      if (count == 0)
      {
        return "{}";
      }

      // Any dir other than Horizontal gets the vertical preset.
      Options opts = dir == PrintDir.Horizontal ? horizontalOptions : verticalOptions;

      StringBuilder sb = new StringBuilder();

      sb.Append(opts.opening);

      foreach (T item in collection)
      {
        sb.Append(func(item)).Append(opts.separator);
      }

      // Example with items 1 and 2, horizontal: "{ 1, 2, " has its ',' at Length - 2 removed,
      // giving "{ 1, 2 ". TrimEnd drops the space, and the ending yields "{ 1, 2 }".
      sb.RemoveLast(opts.separator.Length).TrimEnd();

      sb.Append(opts.ending);

      return sb.ToString();
    }

    static StringBuilder RemoveLast(this StringBuilder builder)
    {
      return builder.RemoveLast(1);
    }

    /// <summary>
    /// Removes a single character at Length - count, not count characters, and only when Length
    /// &gt;= count. With ",\n  " this deletes the comma and leaves "\n  " for TrimEnd to clear.
    /// </summary>
    static StringBuilder RemoveLast(this StringBuilder builder, int count)
    {
      if (builder.Length > count - 1)
      {
        builder.Remove(builder.Length - count, 1);
      }

      return builder;
    }

    /// <summary>
    /// Scans back from the end while characters are whitespace and truncates after the last
    /// non-whitespace one. An all-whitespace builder ends with i at -1, so Length becomes 0.
    /// </summary>
    private static StringBuilder TrimEnd(this StringBuilder sb)
    {
      if (sb == null || sb.Length == 0)
      {
        return sb;
      }

      int i = sb.Length - 1;
      for (; i >= 0; i--)
      {
        if (!char.IsWhiteSpace(sb[i]))
        {
          break;
        }
      }

      if (i < sb.Length - 1)
      {
        sb.Length = i + 1;
      }

      return sb;
    }

    /// <summary>
    /// The three strings written before the first item, between items and after the last item.
    /// </summary>
    public struct Options
    {
      public string opening;
      public string separator;
      public string ending;

      public Options(string opening, string separator, string ending)
      {
        this.opening = opening;
        this.separator = separator;
        this.ending = ending;
      }
    }
  }
}
