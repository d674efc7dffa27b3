namespace ValteMex.Administration.DataProviders.Session
{
    /// <summary>
    /// Per-session key and value store; reads return null for a missing key, so null cannot be told
    /// apart from a stored null.
    /// </summary>
    public interface IInstallationSessionValuesRepository
    {
        /// <returns>null if the key is not found</returns>
        string GetValue(string key);
        void SetValue(string key, string value);

        /// <summary>
        /// Gets value from Json parsed to DTO defined in parameter. Expects the value to be text
        /// </summary>
        /// <returns>null if the key is not found</returns>
        T GetValueFromJson<T>(string key) where T : class, new();

        /// <summary>
        /// Sets the <paramref name="value"/> as JSON to the DB.
        /// Will throw an exception if the value is not serializable
        /// </summary>
        void SetValueInJson<T>(string key, T value);

        /// <summary>
        /// Removes every stored value.
        /// </summary>
        void ClearValues();
    }
}
