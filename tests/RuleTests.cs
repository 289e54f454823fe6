/*
 * Checks world rules on a freshly launched game, mostly by calling TileFits, GetNextJunction,
 * SetHearts or a bare Whack with hand-built input rather than by playing. The TileFits cases match
 * a reading where the flag requires a start tile and the four codes after it are the road codes
 * each side must meet, in north, south, east, west order, with −1 as no requirement. The remaining
 * tests cover coins on buildings, character-specific cows and pumpkins, parked cars, the legendary
 * notice, heart fill and the worm timer.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class RuleTests : GameTest
    {
        /// <summary>
        /// Builds TileData from one road code per side, plus the start-tile flag.
        /// </summary>
        static TileData Tile(int n, int s, int e, int w, bool start = false) =>
            new TileData { northRoads = n, southRoads = s, eastRoads = e, westRoads = w, isStartTile = start };

        [Fact]
        public void CityTilesFitWhereEverySideMatchesItsNeighbour()
        {
            WorldManager city = Find<CityWorldManager>();
            TileData t = Tile(0, 1, 1, 1);
            // Tile t has roads 0, 1, 1, 1. No requirement fits, and 0, 1, −1, 1 fits. Requiring 1
            // on north or 0 on east fails, and the start flag rejects t but accepts the same roads
            // marked as a start tile.
            Assert.True(city.TileFits(false, -1, -1, -1, -1, t));
            Assert.True(city.TileFits(false, 0, 1, -1, 1, t));
            Assert.False(city.TileFits(false, 1, -1, -1, -1, t));
            Assert.False(city.TileFits(false, -1, -1, 0, -1, t));
            Assert.False(city.TileFits(true, -1, -1, -1, -1, t));
            Assert.True(city.TileFits(true, -1, -1, -1, -1, Tile(0, 1, 1, 1, true)));
        }

        [Fact]
        public void FantasyTilesSwapRoadCodesFourAndFive()
        {
            WorldManager fantasy = Find<GameController>().fantasyManager;
            // Codes 4 and 5 swap for fantasy tiles: 5, 4, 5, 4 fits a tile coded 4, 5, 4, 5, while
            // requiring 4 on its north fails. Code 1 still matches itself.
            TileData t = Tile(4, 5, 4, 5);
            Assert.True(fantasy.TileFits(false, 5, 4, 5, 4, t));
            Assert.False(fantasy.TileFits(false, 4, -1, -1, -1, t));
            Assert.True(fantasy.TileFits(false, -1, 1, -1, -1, Tile(0, 1, 0, 0)));
        }

        [Fact]
        public void TheStartTileIsAStartTileAndItsNeighboursFitItsRoads()
        {
            Tile[] tiles = Object.FindObjectsOfType<Tile>();
            // The start tile sits at (0, 0). Its north and east codes must equal the south code of
            // (0, 1) and the west code of (1, 0). The last two asserts expect Add to sum
            // component-wise and != to compare both coordinates.
            Tile start = tiles.Single(t => t.location == new TileLocation(0, 0));
            Assert.True(start.data.isStartTile);
            Assert.Equal(start.data.northRoads, tiles.Single(t => t.location == new TileLocation(0, 1)).data.southRoads);
            Assert.Equal(start.data.eastRoads, tiles.Single(t => t.location == new TileLocation(1, 0)).data.westRoads);
            Assert.True(new TileLocation(1, 2) == new TileLocation(0, 2).Add(new TileLocation(1, 0)));
            Assert.True(new TileLocation(1, 2) != new TileLocation(2, 1));
        }

        [Fact]
        public void CarsFindTheNextJunctionAheadOnTheirRoad()
        {
            Tile start = Object.FindObjectsOfType<Tile>().Single(t => t.location == new TileLocation(0, 0));
            // A car at (100, 0, 20) facing north reaches the junction at (100, 0, 100). South or
            // east from that spot gives null, and so does a spawn query at (5000, 0, 5000) with
            // 150.
            RoadInfo spot = new RoadInfo(new Vector3(100, 0, 20), RoadInfo.Direction.NORTH);
            Assert.Equal(new Vector3(100, 0, 100), start.GetNextJunction(RoadInfo.Direction.NORTH, spot).location);
            Assert.Null(start.GetNextJunction(RoadInfo.Direction.SOUTH, spot));
            Assert.Null(start.GetNextJunction(RoadInfo.Direction.EAST, spot));
            Assert.Null(start.GetVechileSpawnSpot(new Vector3(5000, 0, 5000), 150));
        }

        [Fact]
        public void ACoinOnASmashedBuildingIsPickedUp()
        {
            SeenEventsPage();
            StartRun();
            BuildingPiece tower = Object.FindObjectsOfType<BuildingPiece>().Where(b => b.name == "tower").OrderBy(b => (b.transform.position - Player.transform.position).magnitude).First();
            while (tower.coin == null) tower.AddCoin();
            Run("wait 4");
            // Four seconds of walking must smash the tower and collect its coin, leaving one coin
            // saved and the coin object inactive.
            Assert.Equal(1, SaveData.Coins);
            Assert.False(tower.coin.gameObject.activeSelf);
        }

        [Fact]
        public void CowsAndPumpkinsAppearAndCountOnlyForTheirCharacters()
        {
            Assert.All(Object.FindObjectsOfType<PropPiece>(), p => Assert.False(p.IsCow));
            Assert.Empty(Object.FindObjectsOfType<Pumpkin>());
            // Before the purchase there are no cows and no pumpkins. Buying MudMan must add
            // pumpkins and leave the city without civilian vehicles.
            Buy(Host.Characters.MudMan);
            Assert.NotEmpty(Object.FindObjectsOfType<Pumpkin>());
            Assert.Empty(Find<CityWorldManager>().vehicleManager.activeNonHostileVehicles);
            StartRun();
            Run("wait 0.5");
            // Half a second into the run, one pumpkin has counted and the threat reads 8.
            Assert.Equal(1, GameData.pumpkinScore);
            Assert.Equal(8f, GameData.threatLevel);
        }

        [Fact]
        public void AnAbductedCowCountsForACowCharacter()
        {
            Buy(Host.Characters.Eyeball);
            PropPiece cow = Object.FindObjectsOfType<PropPiece>().First(p => p.IsCow);
            StartRun();
            // Attack with true and the abduction object abducts the cow, which must score 1 and
            // sit under that object.
            cow.Attack(true, Player.abductionObject);
            Run("wait 0.1");
            Assert.Equal(1, GameData.cowScore);
            Assert.Equal(Player.abductionObject.transform, cow.transform.parent);
        }

        [Fact]
        public void ACowCharacterFindsTheCowsWhereTheyStandInTheNextRun()
        {
            Buy(Host.Characters.Eyeball);
            StartRun();
            // After leaving a run through pause and home and waiting a second, cows must stand at
            // unit scale and a non-zero local position.
            Run("click HUD.PauseBtn_OnClick", "click PauseScreen.GoHome", "wait 1");
            PropPiece[] cows = Object.FindObjectsOfType<PropPiece>().Where(p => p.IsCow).ToArray();
            Assert.NotEmpty(cows);
            Assert.All(cows, c => Assert.Equal(Vector3.one, c.transform.localScale));
            Assert.All(cows, c => Assert.NotEqual(Vector3.zero, c.transform.localPosition));
        }

        [Fact]
        public void FantasyTilesJoinTheirRoadsAndNoRoadEndsAtABuilding()
        {
            WorldManager fantasy = Find<GameController>().fantasyManager;
            var tiles = fantasy.tileLoader.LoadTiles();
            // Every ordered pair of fantasy tiles is tried, using the lower tile's north code as
            // the upper tile's south requirement. Wherever the pair fits, N must be an exit of the
            // lower tile's first junction exactly when S is an exit of the upper tile's.
            foreach (TileData below in tiles)
                foreach (TileData above in tiles)
                    if (fantasy.TileFits(false, -1, below.northRoads, -1, -1, above))
                        Assert.Equal(below.junctions[0].Exits.Contains('N'), above.junctions[0].Exits.Contains('S'));
            // The first tile must not fit on top of itself.
            Assert.False(fantasy.TileFits(false, -1, tiles[0].northRoads, -1, -1, tiles[0]));
        }

        [Fact]
        public void CarsFarFromTheMonsterAreParked()
        {
            VehicleManager cars = Find<CityWorldManager>().vehicleManager;
            Vehicle car = cars.activeNonHostileVehicles[0];
            // The car is moved 400 units along x from the monster. A tenth of a second later it
            // must be off the active list and at y −10000.
            car.transform.position = Player.transform.position + new Vector3(400, 0, 0);
            Run("wait 0.1");
            Assert.DoesNotContain(car, cars.activeNonHostileVehicles);
            Assert.Equal(-10000f, car.transform.position.y);
        }

        [Fact]
        public void TheLegendaryNoticeShowsUntilALegendaryIsPreviewed()
        {
            Assert.True(Find<StartScreen>().characterNotice.gameObject.activeSelf);
            Run("click StartScreen.CharacterBtn_OnClick");
            // Previewing every id in Dragons, then going back, must hide the notice that showed at
            // launch.
            foreach (string id in Host.Characters.Dragons)
                Run("click KensCharacterSelectScreen.SelectCharacter " + id);
            Run("click KensCharacterSelectScreen.BackBtn_OnClick");
            Assert.False(Find<StartScreen>().characterNotice.gameObject.activeSelf);
        }

        [Fact]
        public void HeartsFillUpToTheHealthLeft()
        {
            HeartHolder hearts = Find<HUD>().heartHolder;
            // SetHearts(2.5, 4) shows four hearts that fill in turn: 1, 1, 0.5 for the half left,
            // then 0.
            hearts.SetHearts(2.5f, 4f);
            Assert.Equal(4, hearts.hearts.Count(h => h.gameObject.activeSelf));
            Assert.Equal(new[] { 1f, 1f, 0.5f, 0f }, hearts.hearts.Take(4).Select(h => h.fillAmount));
        }

        [Fact]
        public void AWormLeftUpTooLongEndsWhackAWormOnce()
        {
            // Builds a bare Whack outside its scene, setting its private timerEvent and worms
            // through SceneKit.Set.
            Whack whack = new GameObject("Whack").AddComponent<Whack>();
            AnimationEventReceiver timer = new GameObject("Timer").AddComponent<AnimationEventReceiver>();
            Host.SceneKit.Set(whack, "timerEvent", timer);
            Host.SceneKit.Set(whack, "worms", new[] { new GameObject("worm") });
            int deaths = 0;
            whack.Death += () => deaths++;
            Run("wait 0.1");
            // One timer event followed by 3 s must raise Death exactly once and stop play.
            timer.OnAnimationEvent();
            Run("wait 3");
            Assert.Equal(1, deaths);
            Assert.False(whack.playing);
        }
    }
}
