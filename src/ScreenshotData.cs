/*
 * Holds one snapshot buffer pair: a render texture with a 16-bit depth buffer that cameras draw
 * into, and a same-size RGB24 Texture2D that readPixels copies it into. type and vehicleName tag
 * the image.
 */
using UnityEngine;

namespace doodleRace
{
    public class ScreenshotData
    {
		private RenderTexture _renderTexture;
		private Texture2D _texture;

        public enum Type
        {
            None,
            Common,
            Vehicle,
            Distance,
            Speed
        };

        public Type type;

        public string vehicleName = string.Empty;

        public ScreenshotData(int width, int height)
        {
			_renderTexture = new RenderTexture(width, height, 16);
			_texture = new Texture2D(width, height, TextureFormat.RGB24, false);
        }

        public RenderTexture renderTexture
        {
            get { return _renderTexture; }
        }

        public Texture2D texture
        {
            get { return _texture; }
        }
        
        public void readPixels()
        {
			// ReadPixels reads from the active render texture, so this one is made active for the
			// copy. Apply then uploads the copied pixels, and the active target is reset to null
			// afterward.
			RenderTexture.active = _renderTexture;
			_texture.ReadPixels(new Rect(0, 0, _texture.width, _texture.height), 0, 0);
			_texture.Apply();         
			RenderTexture.active = null;
        }
    }
}
