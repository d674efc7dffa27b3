/*
 * A pass-through translator: Translate returns the input unchanged and ignores args, and
 * GetAllTranslations returns a new empty dictionary on each call.
 */
using System.Collections.Generic;
using ValteMex.Administration.Contract.Installer.i18n;

namespace ValteMex.Administration.UpdatePathResolver.WebPua
{
	internal class WebPuaTranslator : ITranslator
	{
		public string Translate(string input, params object[] args)
		{
			return input;
		}

		public IDictionary<string, string> GetAllTranslations()
		{
			return new Dictionary<string, string>();
		}
	}
}
