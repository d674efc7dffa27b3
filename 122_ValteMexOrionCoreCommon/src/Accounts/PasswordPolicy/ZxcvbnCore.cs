using System.Collections.Generic;

namespace Zxcvbn
{
	/// <summary>
	/// The entry point the password validator calls (Zxcvbn.Core.EvaluatePassword), over the
	/// served zxcvbn-core 1.1.17, whose entry point is Zxcvbn.MatchPassword.
	/// </summary>
	internal static class Core
	{
		public static Result EvaluatePassword(string password, IEnumerable<string> userInputs)
		{
			return Zxcvbn.MatchPassword(password, userInputs);
		}
	}
}
