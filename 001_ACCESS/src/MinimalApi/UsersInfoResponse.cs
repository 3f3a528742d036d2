using System;
using System.Collections.Generic;

using JsonFx.Json;

namespace MinimalApi
{
    /// <summary>
    /// Holds info about users.
    /// </summary>
    [Serializable]
    public class UsersInfoResponse : ApiResponse
    {
        /// <summary>
        /// Gets or sets the info data.
        /// </summary>
        /// <value>The info.</value>
        [JsonName("response")]
        public List<InfoData> Info;

        /// <summary>
        /// Holds info about one user.
        /// </summary>
        [Serializable]
        public class InfoData
        {
            /// <summary>
            /// Gets or sets the user id.
            /// </summary>
            /// <value>The user id.</value>
            [JsonName("uid")]
            public string Id;

            /// <summary>
            /// Gets or sets the user first name.
            /// </summary>
            /// <value>The first name.</value>
            [JsonName("first_name")]
            public string FirstName;

            /// <summary>
            /// Gets or sets the user last name.
            /// </summary>
            /// <value>The last name.</value>
            [JsonName("last_name")]
            public string LastName;

            /// <summary>
            /// Gets or sets the user nickname.
            /// </summary>
            /// <value>The nickname.</value>
            [JsonName("nickname")]
            public string Nick;

            /// <summary>
            /// Gets or sets the the url to the avatar.
            /// </summary>
            /// <value>The photo100.</value>
            [JsonName("photo_100")]
            public string Photo100;
        }
    }
}
