/*
 * Supplies plugin areas read from one XML file: the path is checked once at construction, and the
 * file is handed to PluginsXmlFileHelper for parsing on every ReadAreas call.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ValteMex.Orion.Core.Common.Catalogs
{
	internal class XmlFilePluginsProvider : IPluginsInfoProvider
	{
		private readonly string _pathToFile;

		public XmlFilePluginsProvider(string pathToFile)
		{
			if(pathToFile == null)
				throw new ArgumentNullException("pathToFile");

			if(!File.Exists(pathToFile))
				throw new FileNotFoundException(string.Format("Invalid file path: {0}", pathToFile), pathToFile);

			_pathToFile = pathToFile;
		}
		
		public IEnumerable<PluginsArea> ReadAreas()
		{
			// Nothing is cached, so each call reflects the file's current contents.
			var areas = PluginsXmlFileHelper.ParseXmlFile(_pathToFile);
			
			return areas;
		}
	}
}
