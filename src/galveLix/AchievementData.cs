/*
 * Holds one achievement identifier paired with a step count as a plain data record.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace galveLix {
    public class AchievementData {
        public string id;
        public int steps;
        
        public AchievementData(string id, int steps) {
            this.id = id;
            this.steps = steps;
        }

    }
}
