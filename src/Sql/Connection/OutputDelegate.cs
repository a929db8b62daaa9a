/*
 * Callback that receives one text message, as used for info message output.
 */
namespace Shared.Sql.Connection
{
    public delegate void OutputDelegate(string message);
}
