namespace ValteMex.Orion.Common.SystemIO
{
    public interface IFileWrapper
    {
        void WriteAllText(string path, string contents);

        string ReadAllText(string path);

        void Delete(string path);
    }
}
