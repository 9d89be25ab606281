// Stand-in for Unity's standard image effects: the sepia effect; nothing is drawn, only its enabled flag is kept.
namespace UnityStandardAssets.ImageEffects
{
	public class SepiaTone : UnityEngine.MonoBehaviour
	{
	}
}
