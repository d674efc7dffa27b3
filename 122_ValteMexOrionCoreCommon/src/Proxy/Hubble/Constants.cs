/*
 * Internal string constants: an XML namespace, request and reply header names, and a context
 * property name.
 */
namespace ValteMex.Orion.Core.Common.Proxy.Hubble
{
    static class Constants
    {
        public const string Namespace = "http://schemas.valtemex.com/2008/Core";
        public const string RequestHeaderName = "HubbleRequest";
        public const string ReplyHeaderName = "HubbleReply";
        public const string ContextPropertyName = "HubbleDataRecorder";
    }
}
