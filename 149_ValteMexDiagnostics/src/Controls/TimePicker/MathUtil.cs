/*
 * Clamps integers, parsed from text or given directly, into an inclusive range, and steps a parsed
 * value up or down by one without leaving that range. Text that Int32.TryParse rejects yields 0.
 */
using System;

namespace ValteMex.Diagnostics.Controls.TimePicker
{
    public static class MathUtil
	{
		public static int IncrementDecrementNumber(string num, int minValue, int maxVal, bool increment)
		{
			int minuteVal = ValidateNumber(num, minValue, maxVal);
			
			// Stepping saturates at the bounds: with range 0 to 59, "59" incremented stays 59 and
			// "0" decremented stays 0.
			if(increment)
			{
				minuteVal = Math.Min(minuteVal + 1, maxVal); 
			} 
			else 
			{
				minuteVal = Math.Max(minuteVal - 1, minValue);
			}

			return minuteVal;
		}

		public static int ValidateNumber(string newNum, int minValue, int maxValue)
		{
			int num;

			if(!Int32.TryParse(newNum, out num))
			{
				return 0;
			}

			return ValidateNumber(num, minValue, maxValue);
		}

		public static int ValidateNumber(int newNum, int minValue, int maxValue)
		{
			newNum = Math.Max(newNum, minValue);
			newNum = Math.Min(newNum, maxValue);
			return newNum;
		}
	}
}
