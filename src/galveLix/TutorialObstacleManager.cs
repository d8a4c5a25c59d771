/*
 * Controls obstacle spawn odds during the tutorial. redistributeProbabilities reads the current
 * tutorial slide and sets how fast each probability changes, and Update applies those rates every
 * frame within fixed caps.
 */
using UnityEngine;

using branoren;
using dralaVio;

namespace galveLix {
	public class TutorialObstacleManager : ObstacleManager {

        private float concreteDelta = 0f;
        private float reductionDelta = 0f;
        private float bonusDelta = 0f;
        private float oilPuddleDelta = 0f;

        #region Override

        /// <summary>
        /// The x and seed arguments are not used; only the slide decides the rates.
        /// </summary>
        public override void redistributeProbabilities(float x, float seed) {
            TutorialPanel tutorialPanel = GalveLix.instance.mainMenu.tutorialPanel;
            string slide = tutorialPanel.currentSlide;

            switch (slide) {
                // The empty slide and the first two slides zero all four odds and the concrete,
                // reduction and oil puddle rates.
                case "":
                case "tutorial_driving": 
                case "tutorial_no_brakes":
                    concreteProbability = 0f;
                    reductionProbability = 0f;
                    bonusProbability = 0f;
                    oilPuddleProbability = 0f;

                    concreteDelta = 0f;
                    reductionDelta = 0f;
                    oilPuddleDelta = 0f;

                    break;
                case "tutorial_hit_barrel":
                    // Reduction odds climb 0.035 per second and reach the 0.5 cap about 14 seconds
                    // after starting from zero.
                    reductionDelta = 0.035f;
                    break;
                case "tutorial_hit_obstacle":
                    // Concrete odds climb 0.035 per second while reduction odds ease down 0.005
                    // per second, for example from 0.5 to 0.45 in 10 seconds.
                    concreteDelta = 0.035f;
                    reductionDelta = -0.005f;
                    break;
                // These slides keep whatever rates the previous slide set.
                case "tutorial_lose":
                case "tutorial_crash":
                    break;
                default:
                    throw new UnityException("Unhandled tutorial slide: " + tutorialPanel.currentSlide + ".");
            }
        }

		#endregion

		#region Messages

		public void Update() {
            // Concrete, reduction and oil puddle odds are capped at 0.5, and bonus odds at 1.
            concreteProbability = Mathf.Clamp(concreteProbability + Time.deltaTime * concreteDelta, 0f, 0.5f);
            reductionProbability = Mathf.Clamp(reductionProbability + Time.deltaTime * reductionDelta, 0f, 0.5f);
            bonusProbability = Mathf.Clamp(bonusProbability + Time.deltaTime * bonusDelta, 0f, 1f);
            oilPuddleProbability = Mathf.Clamp(oilPuddleProbability + Time.deltaTime * oilPuddleDelta, 0f, 0.5f);
		}

		#endregion
	}
}
