/*
 * Builds a support email for the about panel. Awake caches the device identifier, and
 * getHashCodeIdentifier turns it into a short ticket ID. mailButtonClick opens the platform mail
 * handler with a prefilled subject and a body carrying that ID plus the OS, the app version and
 * the device model.
 */
using UnityEngine;
using System;

namespace galveLix
{
    public class AboutPanel : MenuPanel
    {
        /// <summary>
        /// Set in Awake, so getHashCodeIdentifier and mailButtonClick depend on Awake having run
        /// before them.
        /// </summary>
        private string _deviceUniqueIdentifier;

        public AboutPanel()
        {
        }

        public string getHashCodeIdentifier()
        {
            // "X8" prints the 32-bit hash as exactly eight uppercase hex digits, and negative
            // hashes come out in two's-complement form, so the ticket ID always has the same
            // length.
            return _deviceUniqueIdentifier.GetHashCode().ToString("X8");
        }

        public override void Awake()
        {
            base.Awake();

            _deviceUniqueIdentifier = SystemInfo.deviceUniqueIdentifier;
        }
        
        public void mailButtonClick()
        {
            // Returns early when invalidateEvent reports false, so the click does nothing.
            if (!invalidateEvent()) return;

            Console.trace("mailButtonClick()");

            string  supportMailAddress = "support@racing-game.example";
            // Subject and body are passed through EscapeDataString so spaces, newlines and
            // characters such as '&' cannot break the query part of the mailto URI.
            string  subject            = Uri.EscapeDataString("Out of Brakes Support Ticket");
            string  body               = Uri.EscapeDataString("-------------------------------------------\n" +
                                                              "Do not remove this.\n" +
                                                              "Ticket ID: " + getHashCodeIdentifier() + "\n" +
                                                              "Operating System: " + SystemInfo.operatingSystem + ", " +
                                                              "App version: " + SettingManager.instance.version + ", " +
                                                              "Device: " + SystemInfo.deviceModel + 
                                                              "\n-------------------------------------------\n" +
                                                              "Please describe your issue below:\n");

            Application.OpenURL("mailto:" + supportMailAddress + "?subject=" + subject + "&body=" + body);
        }
    }
}
