/*
 * Asks a yes/no question on the console, repeating it until the answer is y or n, and logs each
 * question with the answer given.
 */
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils.System;

namespace ValteMex.Administration.DataProviders
{
	public class ConsoleQuestion : IConsoleQuestion
	{
		private readonly IConsoleWrapper consoleWrapper;
		private readonly ILogger logger;

		public ConsoleQuestion(IConsoleWrapper consoleWrapper, ILoggerFactory loggerFactory)
		{
			Require.NotNull(consoleWrapper, nameof(consoleWrapper));
			Require.NotNull(loggerFactory, nameof(loggerFactory));

			this.consoleWrapper = consoleWrapper;
			this.logger = loggerFactory.Create(this);
		}

		public bool GetAnswer(string question)
		{
			while (true)
			{
				consoleWrapper.WriteLine(question);
				// Lowering with the invariant culture makes "Y" and "y" equivalent. Input is not
				// trimmed, so " y" falls to the default branch.
				var answer = consoleWrapper.ReadLine().ToLowerInvariant();

				logger.Info(question + " - " + answer);
				consoleWrapper.WriteLine(string.Empty);

				switch (answer)
				{
					case "y":
						return true;
					case "n":
						return false;
					// Any other answer, including an empty line, is echoed back and the question
					// is asked again, with no limit on attempts.
					default:
						consoleWrapper.WriteLine("Invalid answer: " + answer);
						break;
				}
			}
		}
	}
}
