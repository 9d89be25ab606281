// Stand-in for the Google Play Games plug-in: nothing of BasicApi is called; this empty type only
// makes the namespace exist, so the game's `using GooglePlayGames.BasicApi;` compiles.
namespace GooglePlayGames.BasicApi
{
	static class NamespaceMarker
	{
	}
}
