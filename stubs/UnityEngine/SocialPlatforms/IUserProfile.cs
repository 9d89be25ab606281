// Stand-in for the Unity engine's social API: a player.
namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string id { get; }
		string userName { get; }
	}
}
