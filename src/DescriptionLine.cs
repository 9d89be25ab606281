/*
 * Switches a description bar between a plain label, a single button, and a button-plus-text layout
 * that holds one of three action buttons, chosen by the state constants. The state setter hides
 * every child first and then enables only the branch that matches. text looks up and caches the
 * Text under ButtonLabel on first use. show and hide toggle the whole object, and hide also drops
 * the selected item.
 */
using UnityEngine;

namespace doodleRace
{
    public class DescriptionLine : MonoBehaviour 
	{
        /// <summary>
        /// These codes are read by the state setter. An unlisted value such as 5 falls into the
        /// last branch and shows ButtonLabel with all three buttons hidden.
        /// </summary>
        public const int STATE_BACK = 0;
        public const int STATE_BUY_ALLOW = 1;
        public const int STATE_BUY_DENY = 2;
        public const int STATE_START = 3;
        public const int STATE_LABEL = 4;

        private RectTransform bubbleLabelRectTransform;
        private Vector2 offsetMin = new Vector2(-400, -42);
        private Vector2 offsetMax = new Vector2(400, 15);

        private Vector2 destOffsetMin = new Vector2(-400, 42);
        private Vector2 destOffsetMax = new Vector2(400, 80);
        UnityEngine.UI.Text bubbleLabelText;

        private MarketItemRenderer _selectedItem;

        /// <summary>
        /// Starts at -1, which matches no state constant, until the setter first runs.
        /// </summary>
        private int _state = -1;
        public int state { 
            get { return _state;} 
            set 
            { 
                _state = value;

					var buttonLabelTransform = transform.FindChild("ButtonLabel");
					var buttonTransform = transform.FindChild("Button");
					var labelTransform = transform.FindChild("Label");

                    // Every child is hidden before branching, so switching states never leaves
                    // part of the previous layout visible.
                    buttonLabelTransform.gameObject.SetActive(false);
                    buttonTransform.gameObject.SetActive(false);
                    labelTransform.gameObject.SetActive(false);


                    // state reads back _state, which was just assigned, so this compares the new
                    // value.
                    if (state == STATE_LABEL)
                    {
                        labelTransform.gameObject.SetActive(true);
                    }
                    else if (value == STATE_BUY_DENY)
                    {
                        buttonTransform.gameObject.SetActive(true);
                    } 
                    else
                    {
                        // STATE_BACK, STATE_BUY_ALLOW, STATE_START and any unknown value reach
                        // this branch, which expects ButtonLabel/Buttons to hold all three
                        // buttons.
                        buttonLabelTransform.gameObject.SetActive(true);

						var buttonsTransform = buttonLabelTransform.FindChild("Buttons");

						var backButtonTransform = buttonsTransform.FindChild("BackButton");
						var buyButtonTransform = buttonsTransform.FindChild("BuyButton");
						var startButtonTransform = buttonsTransform.FindChild("StartButton");

                        // The same hide-then-enable pattern is used inside the button row. Exactly
                        // one button comes back for 0, 1 or 3, and none for other values that
                        // reach here.
                        backButtonTransform.gameObject.SetActive(false);
                        buyButtonTransform.gameObject.SetActive(false);
                        startButtonTransform.gameObject.SetActive(false);
        
                        if (value == STATE_BUY_ALLOW)
                        {
                            buyButtonTransform.gameObject.SetActive(true);
                        }
                        else if(value == STATE_START)
                        {
                            startButtonTransform.gameObject.SetActive(true);
                        }
                        else if(value == STATE_BACK)
                        {
                            backButtonTransform.gameObject.SetActive(true);
                        }            
                    }            
            } 
        }

        public string text            
        {
            set 
            {
                // The lookup runs only on the first assignment, and later assignments reuse the
                // cached component. ButtonLabel/Text must therefore exist the first time text is
                // set.
                if (bubbleLabelText == null)
                {
						var buttonLabelTransform = transform.FindChild("ButtonLabel");

						var textTransform = buttonLabelTransform.FindChild("Text");

						bubbleLabelText = textTransform.GetComponent<UnityEngine.UI.Text>();
                }
                bubbleLabelText.text = value;
            }
        }

        public MarketItemRenderer item
        {
            set
            {
                _selectedItem = value;
            }
        }





        // ----- Public Methods-----
        public void show()
        {
            gameObject.SetActive(true);
        }

        public void hide()
        {
            gameObject.SetActive(false);
            // Clearing the item means a later show starts with no selection until item is assigned
            // again.
            _selectedItem = null;
        }

        //--------- Trivial methods -------------

        private float _lerp = -1;
        public void Update()
        {
        }
    }
}
