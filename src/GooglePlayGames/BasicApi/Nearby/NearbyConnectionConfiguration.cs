namespace GooglePlayGames.BasicApi.Nearby
{
    /// <summary>
    /// Nearby connection configuration which controls how the local endpoint behaves.
    /// </summary>
    public struct NearbyConnectionConfiguration
    {
        /// <summary>Gets the local endpoint identifier.</summary>
        /// <value>The endpoint identifier.</value>
        public long LocalClientId
        {
            // Value set when the configuration is created; a default instance returns 0.
            get
            {
                return mLocalClientId;
            }
        }

        /// <summary>
        /// The maximum unreliable message payload length (in bytes).
        /// </summary>
        public const int MaxUnreliableMessagePayloadLength = 1168;

        /// <summary>
        /// The maximum reliable message payload length (in bytes).
        /// </summary>
        public const int MaxReliableMessagePayloadLength = 4096;

        /// <summary> Local endpoint identifier.</summary>
        private readonly long mLocalClientId;
    }
}
