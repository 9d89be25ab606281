// Stand-in for Unity's standard image effects: the film noise effect; nothing is drawn, only its enabled flag is kept.
namespace UnityStandardAssets.ImageEffects
{
	public class NoiseAndScratches : UnityEngine.MonoBehaviour
	{
	}
}
