using System.Linq;

namespace GooglePlayGames.BasicApi.Nearby
{
    /// <summary>
    /// An incoming connection request from a remote endpoint.
    /// </summary>
    public struct ConnectionRequest
    {
        /// <summary>
        /// Gets details of the endpoint that the request originated from.
        /// </summary>
        /// <value>The remote endpoint.</value>
        public EndpointDetails RemoteEndpoint { get { return mRemoteEndpoint; } }

        /// <summary>
        /// Gets the payload received from the remote endpoint on connection.
        /// This can be used verify that this is the correct endpoint.
        /// </summary>
        /// <value>The payload.</value>
        public byte[] Payload { get { return mPayload; } }

        /// <summary>
        /// EndpointDetails is a struct, so RemoteEndpoint hands out a copy.
        /// </summary>
        private readonly EndpointDetails mRemoteEndpoint;
        /// <summary>
        /// Payload returns this array itself, not a copy. Changing its bytes changes what every
        /// reader of the request sees.
        /// </summary>
        private readonly byte[] mPayload;
    }
}
