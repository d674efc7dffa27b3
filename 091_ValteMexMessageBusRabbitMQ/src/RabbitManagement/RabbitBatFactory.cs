/*
 * Creates RabbitBatExecutor instances for one batch script in one command environment, one
 * executor per argument list.
 */
using System;
using System.Linq;

namespace ValteMex.MessageBus.RabbitMQ.RabbitManagement
{
    class RabbitBatFactory
    {
        private readonly string _batFileName;
        private readonly RabbitCommandEnvironment _commandEnvironment;

		public RabbitBatFactory(string batFileName, RabbitCommandEnvironment commandEnvironment)
		{
			_batFileName = batFileName ?? throw new ArgumentNullException(nameof(batFileName));
		    _commandEnvironment = commandEnvironment ?? throw new ArgumentNullException(nameof(commandEnvironment));
		}

        internal RabbitBatExecutor CreateCommand(params string[] args)
        {
	        // The command name is the script name plus the first argument, so x.bat with args
	        // status, -q is named "x.bat status"; with no arguments the name ends in a space.
	        return new RabbitBatExecutor(_batFileName + " " + args.FirstOrDefault(), _commandEnvironment, _batFileName, args);
        }
    }
}
