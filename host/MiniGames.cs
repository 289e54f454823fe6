// Builds the four mini-game scenes that portals load (BankSmash, WhackAWorm, FlappyDemon,
// Eyeverwing), with the countdown clips whose events start each game and the portal transition
// that leads back.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// Registers a builder for each of the four scene names that portals load.
    /// </summary>
    public static class MiniGames
    {
        public static void Register()
        {
            SceneManager.RegisterBuilder("BankSmash", BankSmash);
            SceneManager.RegisterBuilder("WhackAWorm", WhackAWorm);
            SceneManager.RegisterBuilder("FlappyDemon", FlappyDemon);
            SceneManager.RegisterBuilder("Eyeverwing", Eyeverwing);
        }

        /// The scene's camera, its portal transition wired to the controller, and the countdown
        /// timer whose clip raises its AnimationEventReceiver after three seconds.
        static GameObject Common(Transform scene, string name, UnityAction shown, UnityAction hidden, out PortalTransition transition, out AnimationEventReceiver timer)
        {
            GameObject root = Make(name, scene);
            Camera cam = Make<Camera>("Camera", root.transform);
            cam.gameObject.tag = "MainCamera";
            transition = GameScene.BuildPortalTransition(root.transform);
            transition.PortalShown.AddListener(shown);
            transition.PortalHidden.AddListener(hidden);
            GameObject countdown = Make("countdownTimer", root.transform);
            // The event sits at the very end of the three-second clip, so each game starts only
            // once the countdown has run out.
            Animator(countdown, Clip("Countdown", 3f).Event(3f, "OnAnimationEvent"));
            timer = countdown.AddComponent<AnimationEventReceiver>();
            return root;
        }

        /// The scene's empty references, filled from what the scene itself holds.
        static void FillScene(GameObject root) => FillBlanks(root, root.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject));

        static GameObject Particle(string name, Transform parent, bool active = true)
        {
            GameObject go = Make(name, parent, active);
            // Every particle object built here gets a half-second duration.
            go.AddComponent<ParticleSystem>().mainSettings.duration = 0.5f;
            return go;
        }

        static void BankSmash()
        {
            GameObject root = Make("BankSmash");
            BSController controller = root.AddComponent<BSController>();
            // The controller's shown and hidden callbacks go onto the portal transition. The
            // transition and timer are wired just below.
            Common(root.transform, "BankSmashScene", controller.SceneTranstionShown, controller.SceneTransitionHidden, out PortalTransition transition, out AnimationEventReceiver timer);
            Smack smack = Make<Smack>("Smack", root.transform);
            Set(controller, "countdownTimer", timer.gameObject);
            Set(controller, "portalTran", transition);
            Set(controller, "smack", smack);
            // The smack takes its start signal from the countdown's animation event.
            Set(smack, "timerEvent", timer);
            Set(Make<BankWobble>("Bank", smack.transform), "smack", smack);
            // The cow starts inactive. The five mini explosions and ten smoke emitters below start
            // inactive too.
            GameObject cow = Make("cow", smack.transform, false);
            cow.AddComponent<FlyingCow>();
            Set(smack, "cow", cow);
            Set(smack, "miniExplosions", Enumerable.Range(0, 5).Select(i => Make("miniExplosion" + i, smack.transform, false)).ToArray());
            Set(smack, "smoke", Enumerable.Range(0, 10).Select(i => Particle("smoke" + i, smack.transform, false)).ToArray());
            Make<BSOpenSequence>("OpenSequence", root.transform);
            Make<BSAudio>("BSAudio", root.transform).gameObject.AddComponent<AudioSource>();
            Make<BSCoins>("BSCoins", root.transform);
            Make<BSScore>("BSScore", root.transform);
            Make<BSDestructOMeter>("BSDestructOMeter", root.transform);
            Set(controller, "gameOver", Make<Image>("gameOver", root.transform, false).gameObject);
            Set(controller, "whiteFlash", Make("whiteFlash", root.transform, false));
            // The tap area is built after the smack exists, because it forwards taps to it.
            TapArea(root.transform, smack.Tap);
            // This runs last so that it sees every object built above.
            FillScene(root);
        }

        static void WhackAWorm()
        {
            GameObject root = Make("WhackAWorm");
            WAWController controller = root.AddComponent<WAWController>();
            Common(root.transform, "WhackAWormScene", controller.SceneTranstionShown, controller.SceneTransitionHidden, out PortalTransition transition, out AnimationEventReceiver timer);
            Whack whack = Make<Whack>("Whack", root.transform);
            Set(whack, "timerEvent", timer);
            // Worm i and hole i share an index: hole i calls Tap with i, so the hole and worm
            // counts must stay equal.
            Set(whack, "worms", Enumerable.Range(0, 6).Select(i => Make<Image>("worm" + i, whack.transform).gameObject).ToArray());
            for (int i = 0; i < 6; i++) Button(Make("hole" + i, whack.transform), whack, "Tap", i);
            Set(controller, "countdownTimer", timer.gameObject);
            Set(controller, "portalTran", transition);
            Set(controller, "whack", whack);
            Set(controller, "gameOver", Make<Image>("gameOver", root.transform, false).gameObject);
            Set(controller, "whiteFlash", Make("whiteFlash", root.transform, false));
            Make<WAWScore>("WAWScore", root.transform);
            Make<WAWCoins>("WAWCoins", root.transform);
            FillScene(root);
        }

        static void FlappyDemon()
        {
            GameObject root = Make("FlappyDemon");
            FlappyController controller = root.AddComponent<FlappyController>();
            Common(root.transform, "FlappyDemonScene", controller.SceneTranstionShown, controller.SceneTransitionHidden, out PortalTransition transition, out AnimationEventReceiver timer);
            Set(controller, "countdownTimer", timer.gameObject);
            Set(controller, "portalTran", transition);

            GameObject demon = Make("Demon", root.transform);
            demon.transform.localPosition = new Vector3(0, 5, 0);
            // A 1.5-unit box on the demon, which starts 5 units up.
            Box(demon, new Vector3(1.5f, 1.5f, 1.5f), default, true);
            // The kinematic rigidbody gives the demon physics callbacks, and gravity and
            // collisions never move it.
            demon.AddComponent<Rigidbody>().isKinematic = true;
            DemonCollision collision = demon.AddComponent<DemonCollision>();
            DemonCoin coin = demon.AddComponent<DemonCoin>();
            DemonFlap flap = Make<DemonFlap>("DemonFlap", root.transform);
            Set(flap, "demonTransform", demon.transform);
            Set(flap, "demonCollision", collision);
            Set(flap, "timerEvent", timer);
            Set(flap, "demonAnimator", Animator(Make("DemonBody", demon.transform), Clip("Fly", 0.5f, true)));
            // This reads back the animator set on the line above, so the two lines must stay in
            // this order.
            Set(flap, "bodyToRotate", Get<Animator>(flap, "demonAnimator").transform);
            // The event is created before listeners are added. Dying calls OnDeath and shows the
            // hidden game-over image.
            flap.DemonDead = new UnityEvent();
            flap.DemonDead.AddListener(controller.OnDeath);
            flap.DemonDead.AddPersistentListener(Make<Image>("gameOver", root.transform, false).gameObject, "SetActive", true);
            // DemonHit gets an event with no listeners.
            flap.DemonHit = new UnityEvent();
            Set(controller, "demonFlap", flap);
            Make<DemonScore>("DemonScore", root.transform);

            Parallax parallax = Make<Parallax>("Parallax", root.transform);
            GameObject[] ground = Enumerable.Range(0, 3).Select(i => Make("ground" + i, parallax.transform)).ToArray();
            // The tiles sit 20 units apart along z (0, 20, 40), which matches tileLength. The last
            // one, at z 40, is the end tile.
            for (int i = 0; i < 3; i++) ground[i].transform.localPosition = new Vector3(0, -4, i * 20);
            Set(parallax, "tilesInParallax", ground);
            Set(parallax, "endTile", ground[2]);
            parallax.tileLength = 20;
            parallax.scrollSpeed = 0.15f;
            Set(controller, "parallax", parallax);

            ObstacleSpawner spawner = Make<ObstacleSpawner>("ObstacleSpawner", root.transform);
            Set(spawner, "obstaclePrefab", FlappyObstaclePrefab());
            Set(controller, "obstacleSpawner", spawner);
            FillScene(root);
        }

        static FlappyObstacle FlappyObstaclePrefab()
        {
            FlappyObstacle o = Prefab<FlappyObstacle>("Obstacle");
            GameObject upper = Make("Upper", o.transform);
            upper.layer = 23;
            // The upper box is 16 high and centred at y 8, so it spans y 0 to 16. The lower box
            // spans y -16 to 0.
            Box(upper, new Vector3(2, 16, 2), new Vector3(0, 8, 0), true);
            GameObject lower = Make("Lower", o.transform);
            lower.layer = 23;
            Box(lower, new Vector3(2, 16, 2), new Vector3(0, -8, 0), true);
            GameObject gate = Make("ScoreGate", o.transform);
            gate.layer = 24;
            gate.transform.localPosition = new Vector3(0, 5, 0);
            // The score gate is 20 high and centred at y 5, so it spans y -5 to 15.
            Box(gate, new Vector3(2, 20, 1), default, true);
            GameObject coin = Make("Coin", o.transform);
            coin.layer = 20;
            Box(coin, new Vector3(1, 1, 1), default, true);
            Set(o, "UpperObstacle", upper);
            Set(o, "LowerObstacle", lower);
            Set(o, "coin", coin);
            // The upper pipe moves between 8 and 10, and the lower pipe between 0 and 2.
            Set(o, "minUpperPipeMoveY", 8f);
            Set(o, "maxUpperPipeMoveY", 10f);
            Set(o, "minLowerPipeMoveY", 0f);
            Set(o, "maxLowerPipeMoveY", 2f);
            return o;
        }

        static void Eyeverwing()
        {
            GameObject root = Make("Eyeverwing");
            EyeverwingController controller = root.AddComponent<EyeverwingController>();
            // This scene has nothing to do when the portal hides.
            GameObject common = Common(root.transform, "EyeverwingScene", controller.SceneTranstionShown, () => { }, out PortalTransition transition, out AnimationEventReceiver timer);
            Camera cam = common.GetComponentInChildren<Camera>();
            // The camera sits at x 40 and looks back along -x at the play line z 15.
            cam.transform.position = new Vector3(40, 0, 15);
            cam.transform.LookAt(new Vector3(0, 0, 15));
            // With an orthographic size of 20 and an aspect of 2, the view is 40 units high and 80
            // wide.
            cam.orthographicSize = 20;
            cam.aspect = 2f;
            Set(controller, "portalTran", transition);

            GameObject player = Make("Player", root.transform);
            Box(player, new Vector3(2, 2, 2));
            player.AddComponent<Rigidbody>().isKinematic = true;
            player.AddComponent<EyeverwingMovements>();
            EyeverwingShoot shoot = player.AddComponent<EyeverwingShoot>();
            EyeverwingPlayerCollisions collisions = player.AddComponent<EyeverwingPlayerCollisions>();
            Set(collisions, "playerShoot", shoot);
            // The same shoot component fills both references.
            Set(collisions, "shooter", shoot);
            Set(collisions, "deathEffect", Make<ParticleSystem>("DeathEffect", player.transform));
            Set(collisions, "disableOnDeath", Make<Image>("Ship", player.transform).gameObject);
            Set(controller, "playerCollision", collisions);
            Set(shoot, "fireFrom", Make("FireFrom", player.transform).transform);
            Set(shoot, "roundsPerSecond", 4f);
            // Two attack pools: a single shot, and a double shot with two bullets.
            Set(shoot, "attackPools", new[] { AttackPool("Shot", 1, root.transform), AttackPool("DoubleShot", 2, root.transform) });

            EnemySpawner spawner = Make<EnemySpawner>("EnemySpawner", root.transform);
            // Enemies spawn at z 40 and move with a speed of -6. Their offscreen limit is z -40.
            spawner.transform.position = new Vector3(0, 0, 40);
            EyeverwingPooling enemies = Make<EyeverwingPooling>("EnemyPool", root.transform);
            Set(enemies, "typeToPool", EnemyPrefab());
            // At most six enemies are pooled.
            Set(enemies, "maxInPool", 6);
            Set(spawner, "timeBetweenSpawns", 1.5f);
            Set(spawner, "amountToPowerupHealth", 4f);
            Set(spawner, "amountToPowerupSpeed", 1f);
            Set(spawner, "spawnsToPowerup", 2);
            // There is one spawn position with chance 1, so every spawn uses it.
            Set(spawner, "spawnPositions", new[]
            {
                new EnemySpawner.SpawnPosition { chance = 1, spawns = new[] { new EnemySpawner.EnemySpawn { position = Vector3.zero, poolToSpawnFrom = enemies } } },
            });
            Make<EyeverwingScore>("EyeverwingScore", root.transform);
            FillScene(root);
        }

        static EyeverwingAttackPooling AttackPool(string name, int bullets, Transform parent)
        {
            EyeverwingAttack attack = Prefab<EyeverwingAttack>(name);
            Set(attack, "projectiles", Enumerable.Range(0, bullets).Select(i =>
            {
                GameObject b = Make("Bullet" + i, attack.transform);
                // The offset centres the bullets on the fire point. With 1 bullet it is 0; with 2
                // bullets it is -0.75 and +0.75.
                b.transform.localPosition = new Vector3(0, i * 1.5f - (bullets - 1) * 0.75f, 0);
                Box(b, new Vector3(0.5f, 0.5f, 1f), default, true);
                // Gravity is off, so bullets fly in a straight line at speed 30.
                b.AddComponent<Rigidbody>().useGravity = false;
                Bullet bullet = b.AddComponent<Bullet>();
                bullet.Speed = 30f;
                return bullet;
            }).ToArray());
            EyeverwingAttackPooling pool = Make<EyeverwingAttackPooling>(name + "Pool", parent);
            Set(pool, "typeToPool", attack);
            Set(pool, "maxInPool", 10);
            return pool;
        }

        static EnemyPoolable EnemyPrefab()
        {
            GameObject e = Prefab("Enemy");
            e.layer = 27;
            Box(e, new Vector3(2, 2, 2));
            EyeverwingNPCMovement move = e.AddComponent<EyeverwingNPCMovement>();
            move.MoveSpeed = -6f;
            Set(move, "offscreenz", -40f);
            NPCHealth health = e.AddComponent<NPCHealth>();
            health.maxHealth = 2f;
            e.AddComponent<Shootable>();
            NPCManager manager = e.AddComponent<NPCManager>();
            manager.health = health;
            manager.movement = move;
            Set(manager, "healthBarCanvasTransform", Make<StayForward>("HealthBarCanvas", e.transform).transform);
            PickupDropper dropper = e.AddComponent<PickupDropper>();
            Set(dropper, "droppablePickups", new[]
            {
                new PickupDropper.PickupDrop { pickupObj = Pickup<AmmoPickup>("AmmoPickup").gameObject, dropChance = 20 },
                new PickupDropper.PickupDrop { pickupObj = Pickup<CoinPickup>("CoinPickup").gameObject, dropChance = 30 },
            });
            return e.AddComponent<EnemyPoolable>();
        }

        static T Pickup<T>(string name) where T : EyeverwingPickup
        {
            GameObject p = Prefab(name);
            p.layer = 28;
            Box(p, new Vector3(1.5f, 1.5f, 1.5f), default, true);
            p.AddComponent<MeshRenderer>();
            T pickup = p.AddComponent<T>();
            Set(pickup, "moveSpeed", -6f);
            Set(pickup, "pickupEffect", Make<ParticleSystem>("PickupEffect", p.transform));
            return pickup;
        }
    }
}
