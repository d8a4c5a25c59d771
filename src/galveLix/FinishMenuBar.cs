/*
 * Sets up the finish screen's button bar when it is shown. In tutorial mode it hides the share and
 * leaderboard buttons and pulses the start game button. The Everyplay icon pulses only while a
 * recording is in progress. accentShareButton lets callers pulse the share button after a chosen
 * delay, even before show has run.
 */
using branoren;
using UnityEngine;
using UnityEngine.UI;

namespace galveLix
{
  public class FinishMenuBar : MenuBar
  {
    public bool isTutorialMode;
    private Transform shareButtonTransform;

    /// <summary>
    /// Finds the share button itself if show has not run yet. accent() without repeat resets the
    /// wait, so the pulse starts after delay seconds.
    /// </summary>
    public void accentShareButton(float delay)
    {
      if (shareButtonTransform == null)
      {
        Transform buttons = layoutTransform.FindChild("Buttons");
        shareButtonTransform = buttons.FindChild("ShareButton");
      }

      ElementAccentuator accentuator = shareButtonTransform.GetComponent<ShareButton>().accenuator;

      accentuator.delay = delay;
      accentuator.interval = float.MaxValue;
      accentuator.accent();
    }

    public override void show(float delay = 0.0f)
    {
      base.show(delay);

      Transform buttons = layoutTransform.FindChild("Buttons");

      if (isTutorialMode)
      {
        Transform startGameTransform = buttons.FindChild("StartGameButton");
        ElementAccentuator startGameButtonAccentuator = startGameTransform.GetComponent<ElementAccentuator>();

        // accent(true) sets the elapsed wait equal to this 1.5 s delay, so the pulse starts at
        // once and loops without pausing.
        startGameButtonAccentuator.delay = 1.5f;
        startGameButtonAccentuator.interval = 0.0f;
        startGameButtonAccentuator.accent(true);
      }

      Transform leaderboardTransform = buttons.FindChild("LeaderboardButton");
      shareButtonTransform = buttons.FindChild("ShareButton");

      shareButtonTransform.gameObject.SetActive(!isTutorialMode);
      leaderboardTransform.gameObject.SetActive(!isTutorialMode);

      Transform everyplayTransform = layoutTransform.FindChild("EveryplayButton");
      Transform iconTransform = everyplayTransform.FindChild("Icon");
      ElementAccentuator everyplayAccenuator = iconTransform.GetComponent<ElementAccentuator>();

      if (Everyplay.IsRecording())
      {
        everyplayAccenuator.accent(true);
      }
      else
      {
        // stop only ends looping; a pulse already under way still runs to the end.
        everyplayAccenuator.stop();
      }
    }
  }
}
