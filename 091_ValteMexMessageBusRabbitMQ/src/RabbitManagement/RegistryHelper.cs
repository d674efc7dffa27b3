/*
 * Reads the Erlang install directory from the default value of a fixed key in the 32-bit view of
 * HKEY_LOCAL_MACHINE.
 */
using System;
using Microsoft.Win32;

namespace ValteMex.MessageBus.RabbitMQ.RabbitManagement
{
    internal class RegistryHelper : IRegistryHelper
    {
        public string GetErlangHome()
        {
            using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            {
                var key = @"SOFTWARE\Ericsson\Erlang\9.0";

                using (var subKey = baseKey.OpenSubKey(key))
                {
                    if (subKey == null)
                        throw new ApplicationException("Erlang path not found in registry.");

                    // Returns null when the default value is absent or not a string; only a
                    // missing key throws.
                    return subKey.GetValue(null) as string;
                }
            }
        }
    }
}
