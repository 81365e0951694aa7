/*
 * Empty class with no members; an instance carries no data beyond its type.
 */
namespace BRIRILIO.Message;

public class MonitorUpdateMessage
{
}
