/*
 * Takes in-game snapshots. Start collects the numbered ScreenShot_ child cameras and allocates
 * _count screenshot buffers. activate either renders at once or arms a countdown that Update
 * advances. makePicture renders the chosen camera into the front buffer and moves that buffer to
 * the back of the list. getScreenshotByIndex copies a buffer's render texture into its readable
 * texture when it is requested.
 */
using UnityEngine; 

namespace doodleRace
{
public class PaparazzoController : MonoBehaviour 
	{

        private const int width = 1024; 
        private const int height = 768;
        private const int _count = 1;

        private Camera _cameraCurrent;

        private float _delay;

        private System.Collections.Generic.List<ScreenshotData> _screenShotList = new System.Collections.Generic.List<ScreenshotData>();
        private System.Collections.Generic.List<Camera> _cameraList = new System.Collections.Generic.List<Camera>();
		
        public ScreenshotData getScreenshotByIndex(int index)
        {
            // The pixels are copied into the Texture2D only here, on request; rendering alone
            // fills just the render texture.
            _screenShotList[index].readPixels();        

            return _screenShotList[index];
        }

		/// <summary>
		/// -1 means no delayed shot is pending; any other value is the time elapsed since activate.
		/// </summary>
		private float _counter = -1;
		public void activate(float delay, ScreenshotData.Type type, string vehicleName = "", Camera camera = null)
		{   
            Console.trace("PaparazzoController::activate()");

            // The tags are written to the front buffer, which is the one makePicture renders into
            // next, so the type and name stay with that image.
            var screenShot = _screenShotList[0];

				screenShot.type = type;

				screenShot.vehicleName = vehicleName;
            
			// Only an exact zero takes the immediate path, using the given camera or a random one
			// when none is passed.
			if (delay == 0)
			{
                if (camera == null)
                {
                    chooseCamera();
                }
                else
                {
                    _cameraCurrent = camera;
                }
				makePicture();
			}
			else
			{
				// The delay gets up to 1.25 s of random extra time, so a delay of 2 waits between
				// 2 and 3.25 s. The delayed path always picks a random camera and ignores the
				// camera argument.
				_delay = delay + Random.value * 1.25f;
				_counter = 0;
			}
		}

		private void chooseCamera()
		{   
            var player = DoodleRace.instance.player;

            int index = UnityEngine.Random.Range(0, _cameraList.Count);
            _cameraCurrent = _cameraList[index];
            // The camera is enabled only for this shot and is disabled again in makePicture.
            _cameraCurrent.gameObject.SetActive(true);

            _cameraCurrent.transform.LookAt(player.transform, Vector3.up);
		}

        private void makePicture()
        {
            var screenShot = _screenShotList[0];
            _cameraCurrent.targetTexture = screenShot.renderTexture;
            _cameraCurrent.Render();
            // The target is cleared after the one-off Render so the camera no longer draws into
            // the buffer.
            _cameraCurrent.targetTexture = null;   

            _cameraCurrent.gameObject.SetActive(false);
			// With _count at 1, the removal and re-add leave the same buffer at index 0. With more
			// buffers, the newest shot moves to the end of the list.
			_screenShotList.RemoveAt(0);
            _screenShotList.Add(screenShot);
		}

		public void Start()
		{
            // Collection stops at the first missing index, so the cameras must be numbered from 1
            // with no gaps. The loop condition relies on a Transform testing false when not found.
            for (int i = 1; base.transform.FindChild("ScreenShot_" + i); i ++)
            {
					var cameraTransform = base.transform.FindChild("ScreenShot_" + i);

					var camera = cameraTransform.GetComponent<Camera>();
                _cameraList.Add(camera);
            }

            for (int i=0; i<_count; i++)
            {
                ScreenshotData data = new ScreenshotData(width, height);
                _screenShotList.Add(data);
            }
		}

		public void Update()
		{
			if (_counter != -1)
			{
				// The counter grows by the frame time until it passes _delay, and the shot fires
				// on the first frame it does. Resetting it to -1 stops further shots.
				if (_counter > _delay)
				{
					chooseCamera();
					makePicture();
					_counter = -1;
				}
				else
				{
					_counter += Time.deltaTime;
				}
            }
        }
	}	
}
