/*
 * Enumerates connection kinds, with member names written in lowercase with underscores.
 */
namespace FyberPlugin
{
	public enum UserConnection
	{
		wifi,
		three_g
	}

}
