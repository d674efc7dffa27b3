namespace ValteMex.Compatibility.Framework.Interfaces
{
    public interface IConfigurationLoader
    {
        string GetContent(string configId);
    }
}
