/*
 * Turns date values or small integers into strings, choosing the output form from the text after
 * the dot in the transformer id. Init must run first to set that form; with no suffix, or without
 * Init, the form stays DateTime. GetTransformDelegate picks a formatter from the first value type
 * and reads the value at the first ordinal. Transform builds a new delegate on every call. Null
 * and DBNull values become empty strings.
 */
using System;
using ValteMex.Orion.Core.Strings;
using ValteMex.Reporting;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Selection;

namespace ValteMex.Orion.Core.Reporting.DataTransformers;

internal class DateTimeTranform : IDataTransformer
{
	private enum DType
	{
		Date,
		DateTime,
		Time,
		DayOfWeek,
		Year,
		Month
	}

	private DType outputType = DType.DateTime;

	public void Init(DataTransformer transformer)
	{
		if (transformer == null)
		{
			throw new ArgumentNullException("transform");
		}
		if (string.IsNullOrEmpty(transformer.TransformId))
		{
			throw new ArgumentNullException("transformId");
		}
		// An id such as "dt.Month" selects Month, an id with no dot keeps DateTime, and an id with
		// two or more dots throws; Enum.Parse is case-sensitive and throws on an unknown name.
		string[] array = transformer.TransformId.Split('.');
		switch (array.Length)
		{
		case 1:
			break;
		case 2:
			outputType = (DType)Enum.Parse(typeof(DType), array[1]);
			break;
		default:
			throw new ArgumentException($"Invalid format {transformer.TransformId}");
		}
	}

	public Type GetOuputType()
	{
		return typeof(string);
	}

	public FieldRef[] GetRequiredProperties()
	{
		return null;
	}

	private string TransformFromDateTime(object queriedValue)
	{
		if (queriedValue == DBNull.Value || queriedValue == null)
		{
			return string.Empty;
		}
		// The cast assumes a boxed DateTime; the DateTime, Time and Date forms use the current
		// culture's formats.
		DateTime dateTime = (DateTime)queriedValue;
		switch (outputType)
		{
		case DType.DateTime:
			return dateTime.ToString();
		case DType.DayOfWeek:
			// DayOfWeek numbers Sunday as 0, matching GetDayOfWeek's 0 to 6 range.
			return GetDayOfWeek((int)dateTime.DayOfWeek);
		case DType.Time:
			return dateTime.ToShortTimeString();
		case DType.Date:
			return dateTime.ToShortDateString();
		case DType.Year:
			return dateTime.Year.ToString();
		case DType.Month:
			return GetMonth(dateTime.Month);
		default:
			throw new NotImplementedException(outputType.ToString());
		}
	}

	private string TransformFromNumeric(object queriedValue)
	{
		if (queriedValue == DBNull.Value || queriedValue == null)
		{
			return string.Empty;
		}
		// For the Date, DateTime, Time and Year forms, a number is printed unchanged.
		int num = Convert.ToInt32(queriedValue);
		switch (outputType)
		{
		case DType.DayOfWeek:
			return GetDayOfWeek(num);
		case DType.Month:
			return GetMonth(num);
		default:
			return num.ToString();
		}
	}

	private string GetDayOfWeek(int day)
	{
		// Numbers outside 0 to 6 fall back to their digits.
		return day switch
		{
			0 => Resources.Charts_DOW_YK0_1, 
			1 => Resources.Charts_DOW_YK0_2, 
			2 => Resources.Charts_DOW_YK0_3, 
			3 => Resources.Charts_DOW_YK0_4, 
			4 => Resources.Charts_DOW_YK0_5, 
			5 => Resources.Charts_DOW_YK0_6, 
			6 => Resources.Charts_DOW_YK0_7, 
			_ => day.ToString(), 
		};
	}

	private string GetMonth(int month)
	{
		// Numbers outside 1 to 12 fall back to their digits.
		return month switch
		{
			1 => Resources.Charts_YK0_1, 
			2 => Resources.Charts_YK0_2, 
			3 => Resources.Charts_YK0_3, 
			4 => Resources.Charts_YK0_4, 
			5 => Resources.Charts_YK0_5, 
			6 => Resources.Charts_YK0_6, 
			7 => Resources.Charts_YK0_7, 
			8 => Resources.Charts_YK0_8, 
			9 => Resources.Charts_YK0_9, 
			10 => Resources.Charts_YK0_10, 
			11 => Resources.Charts_YK0_11, 
			12 => Resources.Charts_YK0_12, 
			_ => month.ToString(), 
		};
	}

	public object Transform(object[] queriedValues, int[] ordinals)
	{
		// queriedValues[0] must not be null, since its runtime type chooses the formatter.
		return GetTransformDelegate(new Type[1] { queriedValues[0].GetType() }, ordinals)(queriedValues);
	}

	public Func<object[], object> GetTransformDelegate(Type[] valueTypes, int[] ordinals)
	{
		// Null ordinals mean the value is read from index 0.
		int ord = ((ordinals != null) ? ordinals[0] : 0);
		Type type = valueTypes[0];
		if (type == typeof(DateTime))
		{
			return (object[] x) => TransformFromDateTime(x[ord]);
		}
		if (type == typeof(int) || type == typeof(short))
		{
			return (object[] x) => TransformFromNumeric(x[ord]);
		}
		// Any other type is printed with ToString, which throws on a null value.
		return (object[] x) => x[ord].ToString();
	}

	public IDataAggregator GetAggregator(Type[] valueType, int[] ordinals, Aggregate mode)
	{
		return null;
	}
}
