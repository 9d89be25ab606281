/*
 * Sets the text of a child Text label, and can first wrap the last space-separated word in a white
 * rich-text color tag.
 */
using UnityEngine; 

namespace doodleRace
{
    public class InfoLine : MonoBehaviour 
	{
        // private
		private UnityEngine.UI.Text labelText;

        public InfoLine() { }

        public string highlightedText
        {
            set 
            { 
                // For example, "Sound is on" becomes "Sound is <color=white>on</color>", and a
                // value with no space passes through unchanged. Because the split is on single
                // spaces, a trailing space makes the last word empty, so the tags wrap nothing.
                string[] wordArray = value.Split(' ');
                
                string destText = string.Empty;
                if (wordArray.Length >1)
                {
                    for (int i=0; i<wordArray.Length-1; i++)
                    {
                        destText += wordArray[i] + " ";
                    }

                    destText += "<color=white>" + wordArray[wordArray.Length-1] +"</color>";
                }
                else
                {
                    destText = value;
                }

                text = destText;
            }
        }

        public string text 
        {
            set 
            {
                // The Text component under the child "Text" is found once and cached for later
                // assignments.
                if (labelText == null)
                {
					                    var textTransform = transform.FindChild("Text");

					labelText = textTransform.GetComponent<UnityEngine.UI.Text>();
                }
                labelText.text = value;
            }
        }
	}
}
