/*
 * A Unity component that shows one of its child UI elements according to an integer state, sets
 * the caption inside the "ButtonLabel" child, and holds a selected market item. Setting state
 * deactivates the "ButtonLabel", "Button" and "Label" children, then activates one; for button
 * states it also picks one button under "ButtonLabel/Buttons".
 */
using UnityEngine;
using UnityEngine.UI;


namespace galveLix{
	public class DescriptionLine: MonoBehaviour
	{
		/// <summary>
		/// State codes for the state setter: STATE_BUY_DENY shows the "Button" child, STATE_LABEL
		/// shows "Label", and the rest each show one button inside "ButtonLabel".
		/// </summary>
		public const int STATE_BACK = 0;
		public const int STATE_BUY_ALLOW = 1;
		public const int STATE_BUY_DENY = 2;
		public const int STATE_START = 3;
		public const int STATE_LABEL = 4;

		private RectTransform bubbleLabelRectTransform;
		private Text bubbleLabelText;

		private MarketItemRenderer _selectedItem;
		/// <summary>
		/// -1 matches no state code, so the getter returns -1 until state is first set.
		/// </summary>
		private int _state = -1;

		public int state 
		{

			get 
			{
				return _state;
			}
			set 
			{
				_state = value;
				Transform msgButton = transform.FindChild("ButtonLabel");
				Transform buttonComponent = transform.FindChild("Button");
				Transform textComponent = transform.FindChild("Label");

				// Hiding every child first leaves only the newly chosen one visible, whatever the
				// previous state was.
				msgButton.gameObject.SetActive(false);
				buttonComponent.gameObject.SetActive(false);
				textComponent.gameObject.SetActive(false);

				if(state == STATE_LABEL) {
					textComponent.gameObject.SetActive(true);
				} else if (value == STATE_BUY_DENY) {
					buttonComponent.gameObject.SetActive(true);
				} else { 
					msgButton.gameObject.SetActive(true);

					Transform buttons = msgButton.FindChild("Buttons");
					Transform backButton = buttons.FindChild("BackButton");
					Transform buyButton = buttons.FindChild("BuyButton");
					Transform startButton = buttons.FindChild("StartButton");

					backButton.gameObject.SetActive(false);
					buyButton.gameObject.SetActive(false);
					startButton.gameObject.SetActive(false);

					if( value == STATE_BUY_ALLOW){
						buyButton.gameObject.SetActive(true);
					} else if( value == STATE_START){
						startButton.gameObject.SetActive(true);
					} else if( value == STATE_BACK){
						backButton.gameObject.SetActive(true);
					}
				}
			}
		}

		public string text {
			set
			{
				// The Text component is found on the first assignment and cached for later ones.
				if (bubbleLabelText == null) {
					Transform msgButton = transform.FindChild("ButtonLabel");
					Transform textComponent = msgButton.FindChild("Text");
					bubbleLabelText = textComponent.GetComponent<Text>();
				}
				bubbleLabelText.text = value;
			}
		}

		public MarketItemRenderer item {
			set { _selectedItem = value; }
		}

		private Vector2 offsetMin =  new Vector2( -400f, -42.0f);
		private Vector2 offsetMax =  new Vector2( 400f, 15.0f);

		private Vector2 destOffsetMin =  new Vector2( -400f, 42.0f);
		private Vector2 destOffsetMax =  new Vector2( 400.0f, 80.0f);
		private float _lerp = -1.0f;
		public void show() {
			gameObject.SetActive(true);
		}


		/// <summary>
		/// Clearing the item means a later show starts with no selection until item is set again.
		/// </summary>
		public void hide() {
			gameObject.SetActive(false);
			_selectedItem = null;
		}

		// Update is called once per frame
		public void Update()
		{
		}
	}
}
