/*
 * Stages of an HTTP request: waiting, reading, done or timed out.
 */
namespace HTTP
{
    public enum RequestState
    {
        Waiting,
        Reading,
        Done,
        Timeout
    }
}
