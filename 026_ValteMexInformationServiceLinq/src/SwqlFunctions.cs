using System;
using System.Reflection;
using ValteMex.InformationService.Linq.Model;

namespace ValteMex.InformationService.Linq
{
	/// <summary>
	/// Contains functions that can be used in 'Where' clause of LINQ to SWQL expression only.
	/// </summary>
	public static class SwqlFunctions
	{
		
		/// <summary>
		/// The {0} placeholder is filled with the name of the calling method. The class name comes
		/// from typeof, so a rename of this class carries into the message without editing the
		/// text.
		/// </summary>
		static readonly string NotSupportedMessage = "Method " + typeof(SwqlFunctions).Name + ".{0}() can be used in 'Where' clause only so that it is evaluated by SWIS. Use corresponding method from .NET API everywhere else.";

		#region Common functions

		/// <summary>
		/// If the first expression evaluates to NOT NULL then IsNull returns value of the first expression, otherwise returns value of the second expression.
		/// Both expressions have to be the same type.
		/// </summary>
		public static T IsNull<T>(T a, T b)
		{
			// Every method in this class throws when it is actually invoked. Its only role is to
			// appear as a call node in a LINQ expression tree, which is then sent to SWIS for
			// evaluation. For this generic method, GetCurrentMethod().Name is "IsNull" with no
			// type arguments, so the message reads the same for every T.
			throw new NotSupportedException(string.Format(NotSupportedMessage, MethodBase.GetCurrentMethod().Name));
		}

		#endregion

		#region Math functions

		/// <summary>
		/// Returns the absolute value of its argument.
		/// </summary>
		/// <param name="n">The number whose absolute value you wish to obtain.</param>
		/// <returns>A number that is the absolute value of the specified number.</returns>
		public static int? Abs(int? n)
		{
			// The parameter and result are nullable so that the call can sit on nullable columns
			// in a filter without a cast. In a compiled lambda, calling this still throws.
			throw new NotSupportedException(string.Format(NotSupportedMessage, MethodBase.GetCurrentMethod().Name));
		}

		/// <summary>
		/// Returns the absolute value of its argument.
		/// </summary>
		/// <param name="n">The number whose absolute value you wish to obtain.</param>
		/// <returns>A number that is the absolute value of the specified number.</returns>
		public static double? Abs(double? n)
		{
			// This overload is picked over the int? one only when the argument's static type is
			// double?, int being converted implicitly to int? first.
			throw new NotSupportedException(string.Format(NotSupportedMessage, MethodBase.GetCurrentMethod().Name));
		}


		/// <summary>
		/// Returns the smallest (closest to negative infinity) number that is greater than or equal to the argument and is equal to a mathematical integer. 
		/// </summary>
		/// <param name="n">The number to be ceilinged.</param>
		/// <returns>The smallest (closest to negative infinity) number that is greater than or equal to the argument and is equal to a mathematical integer</returns>
		public static int? Ceiling(double? n)
		{
			// The double? argument gives an int? result here, unlike Math.Ceiling, which returns
			// double. For example, comparing Ceiling(x) with 3 compares integers.
			throw new NotSupportedException(string.Format(NotSupportedMessage, MethodBase.GetCurrentMethod().Name));
		}

		/// <summary>
		/// Returns the largest (closest positive infinity) number that less than or equal to the argument and equal to a mathematical integer. 
		/// </summary>
		/// <param name="n">The number to be floored.</param>
		/// <returns>Rounds a value to the nearest integer less than or equal to the original value.</returns>
		public static int? Floor(double? n)
		{
			// This returns int? like Ceiling, so Floor(2.7) is compared as 2 rather than 2.0.
			throw new NotSupportedException(string.Format(NotSupportedMessage, MethodBase.GetCurrentMethod().Name));
		}

		/// <summary>
		/// Returns the value rounded to the specified number of decimal places, with 0 the default. 
		/// </summary>
		/// <param name="n">The number to be rounded.</param>
		/// <param name="p">The maximum number of significant decimal digits in the returned number.</param>
		/// <returns>The value rounded to the specified number of decimal places.</returns>
		public static double? Round(double? n, int? p)
		{
			// The precision p is nullable, but a value still has to be passed, because C# does not
			// allow optional arguments inside an expression tree.
			throw new NotSupportedException(string.Format(NotSupportedMessage, MethodBase.GetCurrentMethod().Name));
		}

		#endregion

		#region Time functions

		/// <summary>
		/// Returns the specified datetime value plus the specified signed integer interval.
		/// </summary>
		/// <param name="u">The units in which the interval is expressed.</param>
		/// <param name="n">The interval between the two arguments.</param>
		/// <param name="d">The date to add interval to</param>
		/// <returns>The date/time value with the added number of units applied.</returns>
		public static DateTime? AddDate(SwqlDateUnits u, int? n, DateTime? d)
		{
			// The argument order is unit, count, date: the date comes last, unlike
			// DateTime.AddDays. For example, AddDate(unit, -1, d) steps one unit back from d.
			throw new NotSupportedException(string.Format(NotSupportedMessage, MethodBase.GetCurrentMethod().Name));
		}

		/// <summary>
		/// Returns the specified datetime value plus the specified signed integer interval in days.
		/// </summary>
		/// <param name="n">The interval between the two arguments in days.</param>
		/// <param name="d">The date to add interval to</param>
		/// <returns>The date/time value with the added number of days applied.</returns>
		public static DateTime? AddDay(int? n, DateTime? d)
		{
			// The count comes before the date, the same as in AddDate. A negative n moves the date
			// backwards.
			throw new NotSupportedException(string.Format(NotSupportedMessage, MethodBase.GetCurrentMethod().Name));
		}

		/// <summary>
		/// Returns the specified datetime value plus the specified signed integer interval in hours.
		/// </summary>
		/// <param name="n">The interval between the two arguments in hours.</param>
		/// <param name="d">The date to add interval to</param>
		/// <returns>The date/time value with the added number of hours applied.</returns>
		public static DateTime? AddHour(int? n, DateTime? d)
		{
			// The argument order is count then date, as in the other Add methods.
			throw new NotSupportedException(string.Format(NotSupportedMessage, MethodBase.GetCurrentMethod().Name));
		}
		
		/// <summary>
		/// Returns the specified datetime value plus the specified signed integer interval in milliseconds.
		/// </summary>
		/// <param name="n">The interval between the two arguments as a number of milliseconds.</param>
		/// <param name="d">The date to add interval to</param>
		/// <returns>The date/time value with the added number of milliseconds applied.</returns>
		public static DateTime? AddMillisecond(int? n, DateTime? d)
		{
			// n is an int?, so the largest single step is int.MaxValue milliseconds, which is
			// about 24.8 days.
			throw new NotSupportedException(string.Format(NotSupportedMessage, MethodBase.GetCurrentMethod().Name));
		}
		
		/// <summary>
		/// Returns the specified datetime value plus the specified signed integer interval in minutes.
		/// </summary>
		/// <param name="n">The interval between the two arguments in minutes.</param>
		/// <param name="d">The date to add interval to</param>
		/// <returns>The date/time value with the added number of minutes applied.</returns>
		public static DateTime? AddMinute(int? n, DateTime? d)
		{
			// The argument order is count then date.
			throw new NotSupportedException(string.Format(NotSupportedMessage, MethodBase.GetCurrentMethod().Name));
		}
		
		/// <summary>
		/// Returns the specified datetime value plus the specified signed integer interval in months.
		/// </summary>
		/// <param name="n">The interval between the two arguments in months.</param>
		/// <param name="d">The date to add interval to</param>
		/// <returns>The date/time value with the added number of months applied.</returns>
		public static DateTime? AddMonth(int? n, DateTime? d)
		{
			// The argument order is count then date.
			throw new NotSupportedException(string.Format(NotSupportedMessage, MethodBase.GetCurrentMethod().Name));
		}
		
		/// <summary>
		/// Returns the specified datetime value plus the specified signed integer interval in seconds.
		/// </summary>
		/// <param name="n">The interval between the two arguments in seconds.</param>
		/// <param name="d">The date to add interval to</param>
		/// <returns>The date/time value with the added number of seconds applied.</returns>
		public static DateTime? AddSecond(int? n, DateTime? d)
		{
			// The argument order is count then date.
			throw new NotSupportedException(string.Format(NotSupportedMessage, MethodBase.GetCurrentMethod().Name));
		}

		/// <summary>
		/// Returns the specified datetime value plus the specified signed integer interval in weeks.
		/// </summary>
		/// <param name="n">The interval between the two arguments in weeks.</param>
		/// <param name="d">The date to add interval to</param>
		/// <returns>The date/time value with the added number of weeks applied.</returns>
		public static DateTime? AddWeek(int? n, DateTime? d)
		{
			// The argument order is count then date.
			throw new NotSupportedException(string.Format(NotSupportedMessage, MethodBase.GetCurrentMethod().Name));
		}

		/// <summary>
		/// Returns the specified datetime value plus the specified signed integer interval in years.
		/// </summary>
		/// <param name="n">The interval between the two arguments in years.</param>
		/// <param name="d">The date to add interval to</param>
		/// <returns>The date/time value with the added number of years applied.</returns>
		public static DateTime? AddYear(int? n, DateTime? d)
		{
			// The argument order is count then date.
			throw new NotSupportedException(string.Format(NotSupportedMessage, MethodBase.GetCurrentMethod().Name));
		}

		/// <summary>
		/// Depending on the SQL Server language and date format settings, and the lack of any explicit delimiters, 
		/// the string d can be a valid input and be correctly converted to DateTime by the SQL Server convert function. 
		/// DateTime() constructs a date value from a string input that otherwise does not conform to the SQL Server 
		/// DateTime default parse pattern. This function is for less frequently used date formats. 
		/// The parser always parses the date string according to the {y,m,d} pattern outlined under Parameters.
		/// </summary>
		/// <param name="d">The string that is be assigned to a DateTime, arranged as {yyyy-[m]m-[d]d}. 
		/// The hyphens (-) are the only delimiters that the parser recognizes. Spaces are not valid.</param>
		/// <returns>The datetime representation of the specified string.</returns>
		public static DateTime? DateTime(string d)
		{
			// A method named DateTime in this class shadows the type name in member-access
			// positions inside the class. The nullable return types above still resolve to
			// System.DateTime because they are in type context.
			throw new NotSupportedException(string.Format(NotSupportedMessage, MethodBase.GetCurrentMethod().Name));
		}

		/// <summary>
		/// Truncates the time expression to the specified part.
		/// E.g., DateTrunc(year, d) returns the DateTime value at year boundary.
		/// </summary>
		/// <param name="part">The date part to truncate to.</param>
		/// <param name="d">The datetime value to be truncated.</param>
		/// <returns>The value of truncated datetime value.</returns>
		public static DateTime? DateTrunc(SwqlDatePart part, DateTime? d)
		{
			// The part to truncate to is passed as the SwqlDatePart enum, so it reaches the
			// expression tree as a constant of that type.
			throw new NotSupportedException(string.Format(NotSupportedMessage, MethodBase.GetCurrentMethod().Name));
		}

		/// <summary>
		/// Returns the day part of the specified datetime value.
		/// </summary>
		/// <param name="d">The time value to retrieve day number from.</param>
		/// <returns>The integer day number of the input datetime value.</returns>
		public static int? Day(DateTime? d)
		{
			throw new NotSupportedException(string.Format(NotSupportedMessage, MethodBase.GetCurrentMethod().Name));
		}

		/// <summary>
		/// Calculates the difference between two datetime values in days.
		/// </summary>
		/// <param name="a">The first datetime value.</param>
		/// <param name="b">The second datetime value</param>
		/// <returns>The difference between the two datetime values representing the number of days from the first to the second datetime.</returns>
		public static int? DayDiff(DateTime? a, DateTime? b)
		{
			// The result counts from a to b, so a later b gives a positive value. For example,
			// DayDiff(Jan 1, Jan 3) is 2.
			throw new NotSupportedException(string.Format(NotSupportedMessage, MethodBase.GetCurrentMethod().Name));
		}

		/// <summary>
		/// Returns the year day (1-366) part of the specified time value as an integer value.
		/// </summary>
		/// <param name="d">The time value to retrieve day number from.</param>
		/// <returns>The year day (1-366) part of the specified time value as an integer value.</returns>
		public static int? DayOfYear(DateTime? d)
		{
			throw new NotSupportedException(string.Format(NotSupportedMessage, MethodBase.GetCurrentMethod().Name));
		}

		/// <summary>
		/// Returns the date and time on the database server where you run your instance of SQL Server, derived from the underlying operating system. 
		/// </summary>
		/// <returns>The current timestamp.</returns>
		public static DateTime? GetDate()
		{
			throw new NotSupportedException(string.Format(NotSupportedMessage, MethodBase.GetCurrentMethod().Name));
		}

		/// <summary>
		/// Returns date and time in UTC as a 'datetime' value, without the time zone offset and time zone abbreviation. 
		/// </summary>
		/// <returns>The current timestamp at UTC.</returns>
		public static DateTime? GetUtcDate()
		{
			throw new NotSupportedException(string.Format(NotSupportedMessage, MethodBase.GetCurrentMethod().Name));
		}

		/// <summary>
		/// Returns the hour part of the specified datetime value.
		/// </summary>
		/// <param name="d">The time value to retrieve hour number from.</param>
		/// <returns>The hour part of the specified time value as an integer value.</returns>
		public static int? Hour(DateTime? d)
		{
			throw new NotSupportedException(string.Format(NotSupportedMessage, MethodBase.GetCurrentMethod().Name));
		}

		/// <summary>
		/// Calculates the difference between two datetime values in hours.
		/// </summary>
		/// <param name="a">The first datetime value.</param>
		/// <param name="b">The second datetime value</param>
		/// <returns>The difference between the two datetime values representing the number of hours from the first to the second datetime.</returns>
		public static int? HourDiff(DateTime? a, DateTime? b)
		{
			// The result counts from a to b, the same as in DayDiff.
			throw new NotSupportedException(string.Format(NotSupportedMessage, MethodBase.GetCurrentMethod().Name));
		}

		/// <summary>
		/// Returns the millisecond part of the specified datetime value.
		/// </summary>
		/// <param name="d">The time value to retrieve millisecond number from.</param>
		/// <returns>The millisecond part of the specified time value as an integer value.</returns>
		public static int? Millisecond(DateTime? d)
		{
			throw new NotSupportedException(string.Format(NotSupportedMessage, MethodBase.GetCurrentMethod().Name));
		}

		/// <summary>
		/// Calculates the difference between two datetime values in milliseconds.
		/// </summary>
		/// <param name="a">The first datetime value.</param>
		/// <param name="b">The second datetime value</param>
		/// <returns>The difference between the two datetime values representing the number of milliseconds from the first to the second datetime.</returns>
		public static int? MillisecondDiff(DateTime? a, DateTime? b)
		{
			// The result is an int?, so it holds at most int.MaxValue milliseconds, which is about
			// 24.8 days between a and b.
			throw new NotSupportedException(string.Format(NotSupportedMessage, MethodBase.GetCurrentMethod().Name));
		}

		/// <summary>
		/// Returns the minute part of the specified datetime value.
		/// </summary>
		/// <param name="d">The time value to retrieve minute number from.</param>
		/// <returns>The minute part of the specified time value as an integer value.</returns>
		public static int? Minute(DateTime? d)
		{
			throw new NotSupportedException(string.Format(NotSupportedMessage, MethodBase.GetCurrentMethod().Name));
		}

		/// <summary>
		/// Calculates the difference between two datetime values in minutes.
		/// </summary>
		/// <param name="a">The first datetime value.</param>
		/// <param name="b">The second datetime value</param>
		/// <returns>The difference between the two datetime values representing the number of minutes from the first to the second datetime.</returns>
		public static int? MinuteDiff(DateTime? a, DateTime? b)
		{
			// The result counts from a to b.
			throw new NotSupportedException(string.Format(NotSupportedMessage, MethodBase.GetCurrentMethod().Name));
		}

		/// <summary>
		/// Returns the month part of the specified datetime value.
		/// </summary>
		/// <param name="d">The time value to retrieve month number from.</param>
		/// <returns>The month part of the specified time value as an integer value.</returns>
		public static int? Month(DateTime? d)
		{
			throw new NotSupportedException(string.Format(NotSupportedMessage, MethodBase.GetCurrentMethod().Name));
		}

		/// <summary>
		/// Calculates the difference between two datetime values in months.
		/// </summary>
		/// <param name="a">The first datetime value.</param>
		/// <param name="b">The second datetime value</param>
		/// <returns>The difference between the two datetime values representing the number of months from the first to the second datetime.</returns>
		public static int? MonthDiff(DateTime? a, DateTime? b)
		{
			// The result counts from a to b.
			throw new NotSupportedException(string.Format(NotSupportedMessage, MethodBase.GetCurrentMethod().Name));
		}
		
		/// <summary>
		/// Returns the quarter of a year (1-4), or its Julian equivalent. 
		/// Quarter is a synonym for the month part of the time value, and can be used anywhere month would be used.
		/// </summary>
		/// <param name="d">The datetime value.</param>
		/// <returns>The quarter of the year.</returns>
		public static int? QuarterOfYear(DateTime? d)
		{
			throw new NotSupportedException(string.Format(NotSupportedMessage, MethodBase.GetCurrentMethod().Name));
		}

		/// <summary>
		/// Returns the seconds number part of the datetime value.
		/// </summary>
		/// <param name="d">The time value to retrieve seconds number from.</param>
		/// <returns>The seconds number in the time value.</returns>
		public static int? Second(DateTime? d)
		{
			throw new NotSupportedException(string.Format(NotSupportedMessage, MethodBase.GetCurrentMethod().Name));
		}

		/// <summary>
		/// Calculates the difference between two datetime values in seconds.
		/// </summary>
		/// <param name="a">The first datetime value.</param>
		/// <param name="b">The second datetime value</param>
		/// <returns>The difference between the two datetime values representing the number of seconds from the first to the second datetime.</returns>
		public static int? SecondDiff(DateTime? a, DateTime? b)
		{
			// The result counts from a to b.
			throw new NotSupportedException(string.Format(NotSupportedMessage, MethodBase.GetCurrentMethod().Name));
		}

		/// <summary>
		/// Converts given DateTime value from UTC to server local time.
		/// </summary>
		/// <param name="d">The DateTime value to be converted.</param>
		/// <returns>The rebased DateTime value in local (server) time.</returns>
		public static DateTime? ToLocal(DateTime? d)
		{
			throw new NotSupportedException(string.Format(NotSupportedMessage, MethodBase.GetCurrentMethod().Name));
		}

		/// <summary>
		/// Converts given DateTime value from server local time to UTC.
		/// </summary>
		/// <param name="d">The DateTime value to be converted.</param>
		/// <returns>The rebased DateTime value in UTC.</returns>
		public static DateTime? ToUtc(DateTime? d)
		{
			throw new NotSupportedException(string.Format(NotSupportedMessage, MethodBase.GetCurrentMethod().Name));
		}

		/// <summary>
		/// Returns the week value contained in the datetime argument.
		/// </summary>
		/// <param name="d">The DateTime value.</param>
		/// <returns>The week number in the input DateTime value.</returns>
		public static int? Week(DateTime? d)
		{
			throw new NotSupportedException(string.Format(NotSupportedMessage, MethodBase.GetCurrentMethod().Name));
		}

		/// <summary>
		/// Returns the day of the week (1-7) as an integer value derived from the specified time value. 
		/// Day 1 is Sunday. (This value is not affected by SET DATEFIRST.) 
		/// </summary>
		/// <param name="d">The time value.</param>
		/// <returns>The weekday value of the input DateTime value.</returns>
		public static int? WeekDay(DateTime? d)
		{
			throw new NotSupportedException(string.Format(NotSupportedMessage, MethodBase.GetCurrentMethod().Name));
		}

		/// <summary>
		/// Calculates the difference between two datetime values in weeks.
		/// </summary>
		/// <param name="a">The first datetime value.</param>
		/// <param name="b">The second datetime value</param>
		/// <returns>The difference between the two datetime values representing the number of weeks from the first to the second datetime.</returns>
		public static int? WeekDiff(DateTime? a, DateTime? b)
		{
			// The result counts from a to b.
			throw new NotSupportedException(string.Format(NotSupportedMessage, MethodBase.GetCurrentMethod().Name));
		}

		/// <summary>
		/// Returns the year component of a time value, where the time value is a datetime.
		/// </summary>
		/// <param name="a">The datetime value.</param>
		/// <returns>The year value as an integer.</returns>
		public static int? Year(DateTime? a)
		{
			throw new NotSupportedException(string.Format(NotSupportedMessage, MethodBase.GetCurrentMethod().Name));
		}

		/// <summary>
		/// Calculates the difference between two datetime values in years.
		/// </summary>
		/// <param name="a">The first datetime value.</param>
		/// <param name="b">The second datetime value</param>
		/// <returns>The difference between the two datetime values representing the number of years from the first to the second datetime.</returns>
		public static int? YearDiff(DateTime? a, DateTime? b)
		{
			// The result counts from a to b.
			throw new NotSupportedException(string.Format(NotSupportedMessage, MethodBase.GetCurrentMethod().Name));
		}
		#endregion

		#region String functions

		/// <summary>
		/// Returns the two or more string parameters as one string combined together. 
		/// </summary>
		/// <param name="strings">One or more strings to be concatenated.</param>
		/// <returns>Returns the combined string.</returns>
		public static string Concat(params string[] strings)
		{
			// Because of params, a call with several strings appears in the expression tree as a
			// new-array expression that holds each argument.
			throw new NotSupportedException(string.Format(NotSupportedMessage, MethodBase.GetCurrentMethod().Name));
		}

		/// <summary>
		/// Evaluates whether the string contains invalid URI characters and returns the value with all invalid characters replaces with the proper escape code.
		/// </summary>
		/// <param name="a">The string to modify.</param>
		/// <returns>Type string.</returns>
		public static string EscapeSwisUriValue(string a)
		{
			throw new NotSupportedException(string.Format(NotSupportedMessage, MethodBase.GetCurrentMethod().Name));
		}

		/// <summary>
		/// Replaces all occurrences of a pattern string with a replacement string.
		/// </summary>
		/// <param name="expression">The expression to search within.</param>
		/// <param name="pattern">The string to search for. This can be a backreference (for example \1). You may want to add constraints to better define this, for example [a-z]\1\2.</param>
		/// <param name="replacemenet">The string to replace the found expression with. The replacement string can contain <output_match>, which substitutes the expression matching pattern in the replacement string.</param>
		/// <returns>The new string created from the original string, which contains the searched expression with the replacement expression.</returns>
		public static string Replace(string expression, string pattern, string replacemenet)
		{
			throw new NotSupportedException(string.Format(NotSupportedMessage, MethodBase.GetCurrentMethod().Name));
		}

		/// <summary>
		/// Returns a substring of the input string beginning at the specified 
		/// </summary>
		/// <param name="s">String expression.</param>
		/// <param name="start">The character position to start a substring.</param>
		/// <param name="length">The character position to end a subString.</param>
		/// <returns>Returns the portion of the string beginning at the specified start position and ending length spaces after the specified start point.</returns>
		public static string SubString(string s, int start, int length)
		{
			// start and length are non-nullable ints, unlike the other members here, so nullable
			// values have to be cast before they are passed.
			throw new NotSupportedException(string.Format(NotSupportedMessage, MethodBase.GetCurrentMethod().Name));
		}

		/// <summary>
		/// Converts string to all lowercase characters.
		/// </summary>
		/// <param name="a">The string to convert to lower case.</param>
		/// <returns>The lower case string.</returns>
		public static string ToLower(string a)
		{
			throw new NotSupportedException(string.Format(NotSupportedMessage, MethodBase.GetCurrentMethod().Name));
		}
		
		/// <summary>
		/// Converts string to all uppercase characters.
		/// </summary>
		/// <param name="a">The string to convert to upper case</param>
		/// <returns>The upper case string.</returns>
		public static string ToUpper(string a)
		{
			throw new NotSupportedException(string.Format(NotSupportedMessage, MethodBase.GetCurrentMethod().Name));
		}

		/// <summary>
		/// Converts the given value to its string representation.
		/// </summary>
		/// <typeparam name="T">The type to convert to string type.</typeparam>
		/// <param name="t">The value to convert.</param>
		/// <returns>The string representation of the given value.</returns>
		public static string ToString<T>(T t)
		{
			// This static generic method is distinct from object.ToString(): it takes the value as
			// an argument instead of being called on it.
			throw new NotSupportedException(string.Format(NotSupportedMessage, MethodBase.GetCurrentMethod().Name));
		}
		
		/// <summary>
		/// Returns a value indicating whether the specified Uri instance is equal to another specified Uri instance.
		/// </summary>
		/// <param name="a">The first Uri to compare.</param>
		/// <param name="b">The second Uri to compare.</param>
		/// <returns>integer - 1 or 0 for true or false respectively.</returns>
		public static int UriEquals(string a, string b)
		{
			// The result is an int, 1 or 0, not a bool. A filter therefore has to compare it
			// explicitly, as in UriEquals(a, b) == 1.
			throw new NotSupportedException(string.Format(NotSupportedMessage, MethodBase.GetCurrentMethod().Name));
		}
		#endregion

	}
}
