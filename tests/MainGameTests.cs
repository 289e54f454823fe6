using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MainGameTests : GameTest
    {
        [Fact]
        public void LaunchShowsTheTitleScreenAndUnmutesAfterThreeSeconds()
        {
            Assert.IsType<StartScreen>(CurrentMenu);
            Assert.Contains("loadingText: Hold left or right to start", Show());
            AudioSource gameSounds = AudioManager.Instance.source;
            Assert.True(gameSounds.mute);
            Run("wait 3.1");
            Assert.False(gameSounds.mute);
        }

        [Fact]
        public void HoldingASteeringKeyStartsARun()
        {
            StartRun();
            Assert.IsType<HUD>(CurrentMenu);
            Assert.Contains("scoreTxt: $0", Show());
            Assert.Equal(1, SaveData.TotalPlays);
            Assert.Equal(10, Find<HeartHolder>().hearts.Count(h => h.gameObject.activeSelf));
        }

        [Fact]
        public void WalkingIntoABuildingSmashesItForScoreAndThreat()
        {
            StartRun();
            BuildingPiece tower = Object.FindObjectsOfType<BuildingPiece>().OrderBy(b => (b.transform.position - Player.transform.position).magnitude).First();
            float startY = tower.transform.position.y;
            Run("wait 3");
            Assert.True(GameData.score >= 100);
            Assert.True(GameData.threatLevel > 1f);
            Assert.Equal(10, tower.gameObject.layer);
            Assert.True(tower.transform.position.y < startY - 20);
        }
    }
}
