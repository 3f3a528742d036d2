using System;

using JsonFx.Json;

namespace MinimalApi
{
    /// <summary>
    /// General response from api.
    /// </summary>
    [Serializable]
    public class ApiResponse
    {
        /// <summary>
        /// Gets or sets the error data if error occured.
        /// </summary>
        /// <value>The error data.</value>
        [JsonName("error")]
        public ErrorData Error;

        /// <summary>
        /// Error response.
        /// </summary>
        [Serializable]
        public class ErrorData
        {
            /// <summary>
            /// Gets or sets the error code.
            /// </summary>
            /// <value>The code.</value>
            [JsonName("error_code")]
            public string Code;

            /// <summary>
            /// Gets or sets the error message.
            /// </summary>
            /// <value>The message.</value>
            [JsonName("error_msg")]
            public string Message;
        }
    }
}
