/*
 * Extends the shared menu bar with share and workshop buttons, both assigned in the inspector and
 * exposed read-only.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using branoren;

namespace galveLix
{
    public class MarketMenuBar : MenuBar
    {
        [SerializeField]
        private ShareButton _shareButton;

        [SerializeField]
        private WorkshopButton _workshopButton;

        public ShareButton shareButton
        {
            get { return _shareButton; }
        }

        public WorkshopButton workshopButton
        {
            get { return _workshopButton; }
        }
    }
}
