/*
 * Error kinds reported to NetworkingBase; here the only one is a lost connection.
 */
namespace NetworkBase
{
    public enum ErrorCode
    {
        internetConnectionLost
    }
}
