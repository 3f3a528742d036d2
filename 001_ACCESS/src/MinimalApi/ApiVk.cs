/*
 * Implements Api for the VK social network by filling JavaScript templates through plain string
 * replacement and running them in the hosting page with Application.ExternalEval. Replies arrive
 * asynchronously: templates containing CALLBACK call unity.SendMessage on the hidden object
 * created by the Api constructor, whose name replaces GO, and the ApiResponseReciever on that
 * object handles them. Placeholders are uppercase tokens such as GO, CALLBACK, TEXT, USERS,
 * FIELDS, VOTES, EVENT and VISIBILITY, and Replace substitutes every occurrence of each.
 * Fire-and-forget calls like Alert, ShowUnity and ShowOrderBox return nothing to Unity.
 */
using System;

using UnityEngine;

namespace MinimalApi
{
    /// <summary>
    /// Api object that is responsible for the operations with vkontakte social network.
    /// </summary>
    public class ApiVk : Api
    {
        /// <summary>
        /// After VK.init succeeds, splits the page query string into key/value pairs, copies
        /// api_url, api_id, viewer_id and auth_key into an object and sends it as JSON to CALLBACK;
        /// these keys match the JsonName fields of ApiInfoResponse. The 'CALLBACK'.length check
        /// skips SendMessage when an empty name was substituted.
        /// </summary>
        private const string js_init = "unity = GetUnity();                                                                                                                           VK.init(                                                                 function() {                                                             var parts = document.location.search.substr(1).split(\"&\");           var flashVars = { };                                                   var current;                                                                                                                                  for (i = 0; i < parts.length; i++) {                                     current = parts[i].split('=');                                         flashVars[current[0]] = current[1];                                  }                                                                                                                                             var v       = new Object();                                            v.api_url   = flashVars['api_url'];                                    v.api_id    = flashVars['api_id'];                                     v.viewer_id = flashVars['viewer_id'];                                  v.auth_key  = flashVars['auth_key'];                                                                                                          if ('CALLBACK'.length != 0) {                                            unity.SendMessage('GO', 'CALLBACK', JSON.stringify(v));              }                                                                    }                                                                    );                                                                     ";

        /// <summary>
        /// TEXT lands inside single quotes, which is why Alert escapes it first.
        /// </summary>
        private const string js_alert = "alert('TEXT');                                                     ";

        /// <summary>
        /// VISIBILITY becomes the CSS value "visible" or "hidden" on the player element.
        /// </summary>
        private const string js_unity_visibility = "unity = GetUnity();                                                    unity.style.visibility = 'VISIBILITY';                                 ";

        /// <summary>
        /// Asks users.get for the given ids and fields and sends the raw reply as JSON to CALLBACK,
        /// where it is read as UsersInfoResponse: the list from a "response" key, errors from
        /// "error".
        /// </summary>
        private const string js_get_users_info = "unity = GetUnity();                                                                                                                           VK.api('users.get', {uids: 'USERS', fields: 'FIELDS' },                  function(data) {                                                         if ('CALLBACK'.length != 0) {                                            unity.SendMessage('GO', 'CALLBACK', JSON.stringify(data));           }                                                                    }                                                                    );                                                                     ";

        /// <summary>
        /// VOTES is inserted inside quotes, so the count reaches the page as a string.
        /// </summary>
        private const string js_order_votes = "var params = {                                                           type: 'votes',                                                         votes: 'VOTES',                                                      };                                                                     VK.callMethod('showOrderBox', params);                                 ";

        /// <summary>
        /// Registers a page handler for EVENT that forwards its arguments array as JSON to CALLBACK
        /// on GO.
        /// </summary>
        private const string js_callback_add = "VK.addCallback('EVENT',                                                  function() {                                                             if ('CALLBACK'.length != 0) {                                            unity.SendMessage('GO', 'CALLBACK', JSON.stringify(arguments));      }                                                                    }                                                                    );                                                                     ";

        private const string js_callback_remove = "VK.removeCallback('EVENT',                                               function() {                                                             if ('CALLBACK'.length != 0) {                                            unity.SendMessage('GO', 'CALLBACK', JSON.stringify(arguments));      }                                                                    }                                                                    );                                                                     ";

        public ApiVk()
        {
        }

        public override void Initialize()
        {
            // "InitializeHandler" must match the private handler name in ApiResponseReciever.
            Application.ExternalEval(js_init.Replace("GO", GameObject.name).Replace("CALLBACK", "InitializeHandler"));
        }

        public override void Alert( string text )
        {
            // Only debug builds show and log alerts; in other builds the call does nothing.
            if( Debug.isDebugBuild )
            {
                Application.ExternalEval(js_alert.Replace("TEXT", EscapeJs( text ))  );
                Debug.Log( "ALERT: " + text );
            }
        }

        public override void ShowUnity( bool visibility )
        {
            Application.ExternalEval(js_unity_visibility.Replace( "VISIBILITY", visibility ? "visible" : "hidden"  ));
        }

        public override void GetUsersInfo( string users )
        {
            // The field list matches the InfoData members first_name, last_name, nickname and
            // photo_100.
            Application.ExternalEval(js_get_users_info
                .Replace( "USERS", EscapeJs( users ) )
                .Replace( "FIELDS", "first_name, last_name, nickname, photo_100" )
                .Replace( "GO", GameObject.name )
                .Replace( "CALLBACK", "GetUsersInfoHandler" ) );
        }

        public override void ShowOrderBox( int votes )
        {
            Application.ExternalEval(js_order_votes.Replace( "VOTES", votes.ToString()));
        }

        public override void ResizeWindow( int width, int height )
        {
            throw new NotSupportedException();
        }

        public override void AddCallback( CallbackEvent e, string callback )
        {
            Application.ExternalEval(js_callback_add
                .Replace( "EVENT", ConvertCallbackEvent( e ) )
                                     .Replace( "GO", GameObject.name )
                .Replace( "CALLBACK", callback )
            );
        }

        public override void RemoveCallback( CallbackEvent e, string callback )
        {
            Application.ExternalEval(js_callback_remove
                 .Replace( "EVENT", ConvertCallbackEvent( e ) )
                                      .Replace( "GO", GameObject.name )
                                      .Replace( "CALLBACK", callback )
            );
        }

        /// <summary>
        /// Backslashes are doubled first so the backslashes added for quotes and line breaks are
        /// not doubled again; for example a\b becomes a\\b and it's becomes it\'s. A null value
        /// stays null, and String.Replace with a null replacement removes the token.
        /// </summary>
        private static string EscapeJs( string value )
        {
            if( value == null )
            {
                return null;
            }

            return value.Replace( "\\", "\\\\" ).Replace( "'", "\\'" ).Replace( "\"", "\\\"" ).Replace( "\r", "\\r" ).Replace( "\n", "\\n" );
        }

        /// <summary>
        /// Maps the enum to VK event names; an unknown value logs an error and returns an empty
        /// string, leaving EVENT empty in the script.
        /// </summary>
        private string ConvertCallbackEvent( CallbackEvent e )
        {
            switch( e )
            {
            case CallbackEvent.OnOrderCancel:
                return "onOrderCancel";

            case CallbackEvent.OnOrderSuccess:
                return "onOrderSuccess";

            case CallbackEvent.OnOrderFail:
                return "onOrderFail";

            case CallbackEvent.OnWindowBlur:
                return "onWindowBlur";

            case CallbackEvent.OnWindowFocus:
                return "onWindowFocus";

            default:
                Debug.LogError( string.Format( "Unknown callback event: \"{0}\"", e.ToString() ) );
                return string.Empty;
            }
        }
    }
}
