/*
 * Declares an internal contract whose one method takes a WhiteListLogInfo.
 */
namespace ValteMex.Serialization.Json.Observers
{
    internal interface IWhiteListStorage
    {
        void LogResolvedType(WhiteListLogInfo info);
    }
}
