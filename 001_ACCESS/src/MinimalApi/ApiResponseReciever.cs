/*
 * Receives JSON strings sent back from page JavaScript through SendMessage, deserializes them and
 * forwards the results to the public delegate fields. Handlers are reached by method name, so
 * their names must match the callback names ApiVk writes into its scripts ("InitializeHandler",
 * "GetUsersInfoHandler") and those registered here ("OnWindowBlur", "OnWindowFocus"). Handling the
 * initialize reply also registers the blur and focus callbacks, whose handlers notify subscribers
 * and then hide or show the player.
 */
using System;

using UnityEngine;

namespace MinimalApi
{
    /// <summary>
    /// Api response reciever. Holds general messages and callbacks.
    /// </summary>
    public class ApiResponseReciever : MonoBehaviour
    {
        /// <summary>
        /// Occurs after Api is initializedd.
        /// </summary>
        public Action<ApiInfoResponse> OnInitialize;

        /// <summary>
        /// Occurs after user info has been recieved.
        /// </summary>
        public Action<UsersInfoResponse> OnGetUsersInfo;

        /// <summary>
        /// Occurs after window gets focus.
        /// </summary>
        public Action OnApplicationFocus;

        /// <summary>
        /// Occurs after window gets blur.
        /// </summary>
        public Action OnApplicationBlur;


        // handlers
        private void InitializeHandler( string data )
        {
            // Parsing is skipped when nobody subscribes, but the blur and focus registration below
            // still runs.
            if( OnInitialize != null )
            {
                ApiInfoResponse response;
                try
                {
                    response = JsonFx.Json.JsonReader.Deserialize<ApiInfoResponse>( data );

                    // A service error is only logged; the response still reaches the subscriber,
                    // which has to check Error itself.
                    if( response.Error != null )
                    {
                        Debug.LogError( "Error #" + response.Error.Code + ": " + response.Error.Message );
                    }
                }
                catch( Exception e )
                {
                    // On a parse failure a substitute response with code "-1" and the exception
                    // text is built, so the subscriber always gets a non-null object with Error
                    // set.
                    response = new ApiInfoResponse();
                    response.Error = new ApiResponse.ErrorData();
                    response.Error.Code = "-1";
                    response.Error.Message = e.ToString();

                    Api.Instance.Alert("Error #" + response.Error.Code + ": " + response.Error.Message);
                }

                OnInitialize( response );
            }

            // Each call of this handler registers both callbacks again.
            Api.Instance.AddCallback( CallbackEvent.OnWindowBlur, "OnWindowBlur" );
            Api.Instance.AddCallback( CallbackEvent.OnWindowFocus, "OnWindowFocus" );
        }

        void GetUsersInfoHandler( string data )
        {
            if( OnGetUsersInfo != null )
            {

                UsersInfoResponse response;
                try
                {
                    response = JsonFx.Json.JsonReader.Deserialize<UsersInfoResponse>( data );

                    if( response.Error != null )
                    {
                        Debug.LogError( "Error #" + response.Error.Code + ": " + response.Error.Message );
                    }
                }
                catch( Exception e )
                {
                    response = new UsersInfoResponse();
                    response.Error = new ApiResponse.ErrorData();
                    response.Error.Code = "-1";
                    response.Error.Message = e.ToString();

                    Api.Instance.Alert("Error #" + response.Error.Code + ": " + response.Error.Message);
                }

                OnGetUsersInfo( response );
            }
        }

        private void OnWindowBlur( string data )
        {
            if( OnApplicationBlur != null )
            {
                OnApplicationBlur();
            }

            // Subscribers run first, then the player element is hidden through page script;
            // OnWindowFocus shows it again.
            Api.Instance.ShowUnity(false);
        }

        private void OnWindowFocus( string data )
        {
            if( OnApplicationFocus != null )
            {
                OnApplicationFocus();
            }

            Api.Instance.ShowUnity(true);
        }
    }
}
