namespace ValteMex.Orion.Orchestrators.Meraki.Api
{
    public static class APIConstants
    {
        /// <summary>
        /// Used if paging is not required, but the service requires a page size (per page items). Defines page_size attribute.
        /// It determine API page size and maximum number of devices in request, based on Cisco Meraki API documentation value 
        /// MUST be log than 1000
        /// </summary>
        public const int DefaultPageSize = 1000;
        /// <summary>
        /// Default cursor for device paging. It is passed as the starting-after serial, so the
        /// first page starts below any real serial.
        /// </summary>
        public const string MinimalDeviceSerial = "0000-0000-0000";
        /// <summary>
        /// Default cursor for client paging, used as the starting-after client id for the first
        /// page.
        /// </summary>
        public const string MinimalClientId = "0000000";
    }
}
