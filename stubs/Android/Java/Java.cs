// Stand-in of Mono.Android's Java bindings (Java.Lang, Java.Util, Java.IO): only what the app calls.
using System;

namespace Java.Lang
{
    public class Object
    {
    }

    public sealed class String : Object
    {
        readonly string value;
        public String(string value) { this.value = value; }
        public override string ToString() => value;
    }

    public class Exception : System.Exception
    {
        public Exception(string message) : base(message) { }
    }

    public static class Character
    {
        public static bool IsUpperCase(char ch) => char.IsUpper(ch);
        public static char ToUpperCase(char ch) => char.ToUpperInvariant(ch);
    }
}

namespace Java.Util
{
    public enum CalendarField { HourOfDay = 11, Minute = 12 }

    public class Date : Java.Lang.Object, IComparable<Date>
    {
        internal readonly DateTime Value;
        public Date() : this(DateTime.Now) { }
        internal Date(DateTime value) { Value = value; }
        public int CompareTo(Date other) => Value.CompareTo(other.Value);
    }

    public class Calendar : Java.Lang.Object
    {
        DateTime value = DateTime.Now;

        public static Calendar Instance => new Calendar();
        public Date Time => new Date(value);
        public long TimeInMillis => new DateTimeOffset(value).ToUnixTimeMilliseconds();

        public void Set(CalendarField field, int v)
        {
            value = field == CalendarField.HourOfDay ? value.Date.AddHours(v).AddMinutes(value.Minute).AddSeconds(value.Second)
                                                     : value.AddMinutes(v - value.Minute);
        }

        public void Add(CalendarField field, int amount)
        {
            value = field == CalendarField.HourOfDay ? value.AddHours(amount) : value.AddMinutes(amount);
        }
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) { AbsolutePath = System.IO.Path.GetFullPath(path); }
        public string AbsolutePath { get; }
    }
}
