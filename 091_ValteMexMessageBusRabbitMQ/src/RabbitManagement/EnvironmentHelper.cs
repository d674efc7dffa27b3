/*
 * Wraps the process's environment variables and the machine name behind IEnvironmentHelper, so
 * callers read and set them through an interface.
 */
using System;

namespace ValteMex.MessageBus.RabbitMQ.RabbitManagement
{
    class EnvironmentHelper : IEnvironmentHelper
    {
        public string GetVariable(string name)
        {
            return Environment.GetEnvironmentVariable(name);
        }

        public void SetVariable(string name, string value)
        {
            Environment.SetEnvironmentVariable(name, value);
        }

        public string Hostname => Environment.MachineName;
    }
}
