/*
 * Empty singleton for connection handling; it holds no members.
 */
using Singleton;

public class ConnectionController : Singleton<ConnectionController>
{
 

}
