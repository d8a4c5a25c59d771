/*
 * Shows the Android icon only on Android and the iOS icon only on iPhone builds. Elsewhere,
 * including the editor, both icons are hidden.
 */
using branoren;
using UnityEngine;
using UnityEngine.UI;

namespace dralaVio
{
public class ShareButton : MonoBehaviour
{
    public ShareButton()
    {
    }

    public void Start()
    {
        Transform androidIconTransform = transform.FindChild("AndroidIcon");
        Transform iosIconTransform = transform.FindChild("IOSIcon");

        androidIconTransform.gameObject.SetActive(Application.platform == RuntimePlatform.Android);
        iosIconTransform.gameObject.SetActive(Application.platform == RuntimePlatform.IPhonePlayer);
    }
}

}
