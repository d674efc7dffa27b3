/*
 * Holds the TLS 1.2 version name as a string constant.
 */
namespace ValteMex.MessageBus.RabbitMQ
{
    public static class SslVersions
    {
        public const string TlsV12 = @"tlsv1.2";
    }
}
