/*
 * Request progress: Waiting, Reading, Done or Timeout; Waiting is zero.
 */
namespace HTTP
{
    public enum RequestState {
        Waiting = 0,
        Reading = 1,
        Done = 2,
        Timeout = 3
    }
}
