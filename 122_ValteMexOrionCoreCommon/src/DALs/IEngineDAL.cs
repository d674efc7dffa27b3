/*
 * Reads and maintains engine records and their named properties. Engines can be fetched by ID, by
 * host name and IP, or by a property value. It lists all engines and the slave engine IDs of an
 * engine, and resolves the local and primary engine IDs. It creates or updates engines, and
 * updates engine info through a string-to-object value map, with an extra overload that adds an
 * updateKeepAlive flag. Property values travel as strings alongside a separate type string.
 */
using ValteMex.Orion.Core.Common.Models;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.DALs;

public interface IEngineDAL
{
	void InsertEngineProperty(int engineId, string propertyName, string propertyType, string propertyValue);

	Engine GetEngine(int engineId);

	Engine GetEngine(string hostName, string ipAddress);

	Engine GetEngineByProperty(string propertyName, string propertyValue);

	Engine GetOrionEngine(int engineId);

	IEnumerable<Engine> GetEngines();

	IEnumerable<int> GetSlaveEnginesIds(int engineId);

	int GetMyEngineId();

	int GetPrimaryEngineId();

	string GetEnginePropertyValue(int engineId, string propertyName);

	int CreateUpdateEngine(string serverName, string ipAddress);

	int UpdateEngineInfo(int engineID, Dictionary<string, object> values, bool updateElements, bool interfacesAvailable);

	int UpdateEngineInfo(int engineID, Dictionary<string, object> values, bool updateElements, bool interfacesAvailable, bool updateKeepAlive);

	void UpdateEngineProperty(int engineId, string propertyName, string propertyType, string propertyValue);

	int CreateEngine(string serverName, string serverType);
}
