using System;

using JsonFx.Json;

namespace MinimalApi
{
    /// <summary>
    /// Contains some general information.
    /// </summary>
    [Serializable]
    public class ApiInfoResponse : ApiResponse
    {
        /// <summary>
        /// Gets or sets the api url.
        /// </summary>
        /// <value>The api url.</value>
        [JsonName("api_url")]
        public string ApiUrl;

        /// <summary>
        /// Gets or sets the api id.
        /// </summary>
        /// <value>The api id.</value>
        [JsonName("api_id")]
        public string ApiId;

        /// <summary>
        /// Gets or sets the viewer id. Current user id.
        /// </summary>
        /// <value>The viewer id.</value>
        [JsonName("viewer_id")]
        public string ViewerId;

        /// <summary>
        /// Gets or sets the auth key.
        /// </summary>
        /// <value>The auth key.</value>
        [JsonName("auth_key")]
        public string AuthKey;
    }
}
