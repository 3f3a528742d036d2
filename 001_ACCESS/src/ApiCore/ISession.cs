/*
 * Authorize returns an IEnumerator, so it is stepped as a coroutine; the token, user ID and secret
 * are read-only.
 */
using System.Collections.Generic;

namespace ApiCore
{
    public interface ISession
    {
        System.Collections.IEnumerator Authorize();
        string AccessToken {
            get;
        }

        long UserID { 
            get;
        }

        string Secret { 
            get;
        }
    }
}
