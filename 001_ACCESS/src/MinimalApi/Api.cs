using System;

using UnityEngine;

namespace MinimalApi
{
    /// <summary>
    /// Interface for the various api's.
    /// </summary>
    public abstract class Api
    {
        /// <summary>
        /// Initiates the api.<para/>
        /// Gets basic data.
        /// </summary>
        public abstract void Initialize();

        /// <summary>
        /// Display an alert.
        /// </summary>
        /// <param name="text">Alert text</param>
        public abstract void Alert(string text);

        /// <summary>
        /// Show the unity player.
        /// </summary>
        /// <param name="visibility">True to show flash.</param>
        public abstract void ShowUnity( bool visibility );

        /// <summary>
        /// Get info about users.
        /// </summary>
        /// <param name="users">User ids, separated by ','</param>
        public abstract void GetUsersInfo( string users );

        /// <summary>
        /// Display dialog to order votes.
        /// </summary>
        /// <param name="votes">Amount of votes.</param>
        public abstract void ShowOrderBox( int votes );

        /// <summary>
        /// Resize application window.
        /// </summary>
        /// <param name="width">New page width.</param>
        /// <param name="height">New page height.</param>
        public abstract void ResizeWindow( int width, int height );

        /// <summary>
        /// Add callback for some event.
        /// </summary>
        /// <param name="e">Callback event.</param>
        /// <param name="callback">Callback message.</param>
        public abstract void AddCallback( CallbackEvent e, string callback );

        /// <summary>
        /// Remove callback.
        /// </summary>
        /// <param name="e">Callback event.</param>
        /// <param name="callback">Callback message.</param>
        public abstract void RemoveCallback( CallbackEvent e, string callback );

        /// <summary>
        /// Each Api gets its own hidden GameObject with a unique GUID name. Page JavaScript
        /// addresses it by that name through SendMessage, and HideAndDontSave keeps it out of the
        /// hierarchy and scene saves.
        /// </summary>
        protected Api()
        {
            GameObject = new GameObject( Guid.NewGuid().ToString() );
            GameObject.hideFlags = HideFlags.HideAndDontSave;

            // The receiver sits on the same object, so messages sent to the GUID name reach its
            // handler methods.
            Reciever = GameObject.AddComponent<ApiResponseReciever>();
        }

        private static Api instance = null;

        /// <summary>
        /// Creates Api instance. Call this before any operations with Api.
        /// </summary>
        /// <param name="apiType">Api type.</param>
        /// <returns>True if successfull.</returns>
        public static bool CreateInstance( ApiType apiType )
        {
            // Only one instance may exist; a second call logs an error, returns false and leaves
            // the first instance in place.
            if( instance != null )
            {
                Debug.LogError( "ApiObject: instance already created." );
                return false;
            }

            Debug.Log( "Create Api object: " + apiType );

            // VK is the only type handled; any other value returns false and leaves instance null.
            switch( apiType )
            {
            case ApiType.VKontakte:
                instance = new ApiVk();
                return true;

            default:
                Debug.Log( "Unknown ApiType: " + apiType );
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is instantiated.
        /// </summary>
        /// <value><c>true</c> if this instance is instantiated; otherwise, <c>false</c>.</value>
        public static bool IsInstantiated
        {
            get { return instance != null; }
        }

        /// <summary>
        /// Gets current Api instance.<para/>
        /// Instantiate it before calling this property.
        /// </summary>
        public static Api Instance
        {
            get
            {
                // Returns null after logging instead of throwing, so callers must have called
                // CreateInstance first or check IsInstantiated.
                if( instance == null )
                {
                    Debug.LogError( "ApiObject is not initialized. Use ApiObject.CreateInstance first." );
                    return null;
                }

                return instance;
            }
        }

        /// <summary>
        /// Gets the game object.
        /// </summary>
        /// <value>The game object.</value>
        public GameObject GameObject
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the response reciever.
        /// </summary>
        /// <value>The response reciever.</value>
        public ApiResponseReciever Reciever
        {
            get;
            private set;
        }
    }
}
