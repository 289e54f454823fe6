/*
 * Read-only struct exposing a remote endpoint's id, name and service id through getters over
 * readonly fields; a default instance returns null for all three.
 */
namespace GooglePlayGames.BasicApi.Nearby
{
    /// <summary>
    /// Details of a remote endpoint.
    /// </summary>
    public struct EndpointDetails
    {
        private readonly string mEndpointId;
        private readonly string mName;
        private readonly string mServiceId;

        public string EndpointId { get { return mEndpointId; } }

        public string Name { get { return mName; } }

        public string ServiceId { get { return mServiceId; } }
    }
}
