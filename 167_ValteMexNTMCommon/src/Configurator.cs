/*
 * Reads and writes name/value entries in an XML config file. Each child of the root element holds
 * the entry name in its first attribute and the value in its second. The file is loaded once, in
 * the constructor. Every failure, including a missing entry, is logged rather than thrown.
 */
#region Usings

using System;
using System.Xml;
using ValteMex.Logging;

#endregion

namespace ValteMex.NTM.Common
{
	public class Configurator
	{
		private readonly string configFilePath;
		private readonly Log    log = new Log();

		private XmlDocument document = new XmlDocument();

		public Configurator(string cfgFilePath)
		{
			configFilePath = cfgFilePath;
			try
			{
				// If loading fails, the document stays empty, so later calls hit a null root and
				// only log.
				document.Load(configFilePath);
			}
			catch (Exception e)
			{
				log.Error($"Error occurred during loading config file: {configFilePath}", e);
			}
		}

		public void SetAttribute(string name, string value)
		{
			XmlNode file = document.DocumentElement;
			try
			{
				// Each child of the root must have at least two attributes. A child without them
				// raises an exception, which ends the search and is logged.
				foreach (XmlNode node in file.ChildNodes)
				{
					if (node.Attributes[0].Value == name)
					{
						node.Attributes[1].Value = value;
						// Writes the whole document back to disk after every single change.
						document.Save(configFilePath);
						return;
					}
				}

				throw new ArgumentException("Attribute '{0}' not found.", name);
			}
			catch (Exception e)
			{
				log.Error($"Error occurred during setting config attribute value: {configFilePath}", e);
			}
		}

		public string GetAttribute(string name)
		{
			XmlNode file = document.DocumentElement;
			try
			{
				foreach (XmlNode node in file.ChildNodes)
				{
					if (node.Attributes[0].Value == name && node.Attributes[0].Value == name)
					{
						return node.Attributes[1].Value;
					}
				}

				throw new ArgumentException("Attribute '{0}' not found.", name);
			}
			catch (Exception e)
			{
				log.Error($"Error occurred during loading config attribute value: {configFilePath}", e);
			}
			// Returned both when the entry is missing and when the lookup failed, so callers
			// cannot tell the two apart.
			return null;
		}
	}
}
