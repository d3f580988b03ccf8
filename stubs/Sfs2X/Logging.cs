// Stand-in for the SmartFoxServer 2X C# client API (Sfs2X.Logging): the log levels of the client's logger.
namespace Sfs2X.Logging
{
    public enum LogLevel
    {
        DEBUG, INFO, WARN, ERROR
    }
}
