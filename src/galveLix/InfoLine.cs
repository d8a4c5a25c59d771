/*
 * Sets the caption of the child label named "Text". The label can be set as plain text, or with
 * the last space-separated word wrapped in a white rich-text color tag.
 */
using UnityEngine;
using UnityEngine.UI;

namespace galveLix
{
    public class InfoLine : MonoBehaviour
    {
        private Text labelText;

        public string highlightedText {
            set {
                // Example: "Best 120" splits into two tokens and becomes "Best
                // <color=white>120</color>". Consecutive spaces produce empty tokens, which are
                // rejoined, so spacing is kept.
                string[] tokens = value.Split(' ');
                string txt = string.Empty;

                if (tokens.Length > 1) {
                    for (int i = 0; i < tokens.Length - 1; i++) {
                        txt += tokens[i] + " ";
                    }

                    txt += "<color=white>" + tokens[tokens.Length - 1] + "</color>";
                } else {
                    txt = value;
                }

                text = txt;
            }
        }

        public string text {
            set {
                // The label is looked up on the first assignment and cached. A missing "Text"
                // child makes this lookup fail.
                if (labelText == null) {
                    Transform labelTransform = transform.FindChild("Text");
                    labelText = labelTransform.GetComponent<Text>();
                }
                
                labelText.text = value;
            }
        }
    }
}
