/*
 * Enumerates gender values as lowercase names; unlike the Analytics gender enum, it has no None
 * member.
 */
namespace FyberPlugin
{
	public enum UserGender
	{
		male,
		female,
		other
	}
}
