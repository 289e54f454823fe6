// The character prefabs the scene's GameController lists: placeholder bodies with the values and
// store entries (IAPs.InAppPurchases) of each character.
using System.Linq;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// Builds the roster of characters that GameScene hands to GameController. Each modifier below
    /// takes the PlayerController that Character returns, sets extra fields or adds child objects,
    /// and returns the same instance, so modifiers nest around a Character call.
    /// </summary>
    public static class Characters
    {
        /// <summary>
        /// Looks up the entry whose display name matches exactly and returns that entry's name, not
        /// its display name. First throws when nothing matches, so a renamed display name makes the
        /// static field initializers below fail on first use of this class.
        /// </summary>
        static string Iap(string displayName) => IAPs.InAppPurchases.First(p => p.displayName == displayName).name;

        /// The store entries (IAPs.InAppPurchases) the characters are sold under, by their names.
        public static readonly string Lizard = Iap("Claire the Lizard"), Wolf = Iap("Harry the Wolf"), Blob = Iap("Bob the Blob"),
            Golem = Iap("Sylvester the Golem"), Shrimp = Iap("Gary the Lobster"), Alligator = Iap("Alison the Alligator"),
            Plant = Iap("Amy the Killer Plant"), Eyeball = Iap("Eyeball"), MudMan = Iap("MudMan"), PolarBear = Iap("Polar Bear"),
            Griffin = Iap("Griffin"), StarterPack = Iap("Starter Pack"), Medieval = Iap("medievil mode");

        /// <summary>
        /// Build reads Dragons[0] to Dragons[3] by index for Griffin, Polar Bear, Gary and Alison,
        /// and GameScene hands the same array to MonthlyEvent. Reordering it changes which store
        /// entry each of those four characters is sold under.
        /// </summary>
        public static readonly string[] Dragons = { Griffin, PolarBear, Shrimp, Alligator };

        /// <summary>
        /// Creates new objects on every call. GameScene relies on the positions: index 0 is Rex,
        /// who has no store entry, and indices 1 to 3 (Claire, Harry, Bob) become the starter
        /// pack's three monsters. The character-select buttons follow this order too.
        /// </summary>
        public static PlayerController[] Build() => new[]
        {
            Character("unlockeddefault", "Rex", PlayerController.Environment.CITY, PlayerController.Rarity.COMMON),
            Character(Lizard, "Claire", PlayerController.Environment.CITY, PlayerController.Rarity.COMMON),
            CoinDoubler(Character(Wolf, "Harry", PlayerController.Environment.CITY, PlayerController.Rarity.RARE)),
            Character(Blob, "Bob", PlayerController.Environment.CITY, PlayerController.Rarity.RARE),
            AppOnly(Character(Medieval, "Sir Smash", PlayerController.Environment.FANTASY, PlayerController.Rarity.EPIC)),
            Character(Eyeball, "Eyeball", PlayerController.Environment.CITY, PlayerController.Rarity.EXOTIC, cows: true),
            Character(MudMan, "MudMan", PlayerController.Environment.CITY, PlayerController.Rarity.EXOTIC, pumpkins: true),
            Character(Plant, "Amy", PlayerController.Environment.CITY, PlayerController.Rarity.RARE),
            Character(Golem, "Sylvester", PlayerController.Environment.CITY, PlayerController.Rarity.RARE),
            MeteorShower(Character(Dragons[0], "Griffin", PlayerController.Environment.FANTASY, PlayerController.Rarity.LEGENDARY)),
            Frost(Character(Dragons[1], "Polar Bear", PlayerController.Environment.CITY, PlayerController.Rarity.LEGENDARY)),
            Trails(Character(Dragons[2], "Gary", PlayerController.Environment.CITY, PlayerController.Rarity.LEGENDARY)),
            DragonRampage(Character(Dragons[3], "Alison", PlayerController.Environment.CITY, PlayerController.Rarity.LEGENDARY)),
        };

        /// Rampaging rains meteors that smash what they land on; each meteor's clip ends in the
        /// event that removes it.
        static PlayerController MeteorShower(PlayerController pc)
        {
            // Runs after Character, so pc.animationHolder already exists and the meteor rig can be
            // parented under it.
            pc.meteorShowerRampage = true;
            MeteorController meteors = Make<MeteorController>("MeteorController", pc.animationHolder.transform);
            GameObject meteor = Make("Meteor", meteors.transform, false);
            meteor.AddComponent<Meteor>();
            // The meteor gets a 6 x 6 x 6 box with the default centre.
            Box(meteor, new Vector3(6, 6, 6), default, true);
            // A kinematic Rigidbody lets the meteor's collider take part in collisions while only
            // its transform moves it.
            meteor.AddComponent<Rigidbody>().isKinematic = true;
            GameObject fall = Make("Fall", meteor.transform);
            // The one-second Fall clip fires MeteorAnimationFinished at 1 s, its last frame.
            Animator(fall, Clip("Fall", 1f).Event(1f, "MeteorAnimationFinished"));
            fall.AddComponent<OnOffAnimEvent>();
            // Hands the controller its meteor object, the animation holder it follows, and the
            // owning PlayerController, under those field names.
            Set(meteors, "meteor", meteor);
            Set(meteors, "player", pc.animationHolder);
            Set(meteors, "pc", pc);
            pc.meteorControl = meteors;
            return pc;
        }

        static PlayerController AppOnly(PlayerController pc)
        {
            // Applied only to Sir Smash, the one character whose inWebGLDISTRIBUTABLE is false.
            pc.inWebGLDISTRIBUTABLE = false;
            return pc;
        }

        static PlayerController CoinDoubler(PlayerController pc)
        {
            // Applied only to Harry.
            pc.hasCoinDoubler = true;
            return pc;
        }

        static PlayerController Frost(PlayerController pc)
        {
            // Applied only to Polar Bear, which turns on both snow and the frost attack.
            pc.enableSnow = true;
            pc.useFrostAttack = true;
            // The frost particles hang from the character's root, not from the animation holder.
            pc.frostParticles = Make<ParticleSystem>("FrostParticles", pc.transform, false);
            return pc;
        }

        static PlayerController Trails(PlayerController pc)
        {
            pc.spawnsTrail = true;
            // The trail prefab is a separate object. pc.trailPrefab and the emitter's trailPrefab
            // point to the same instance, so the TrailParticle component added here is on what the
            // emitter uses.
            pc.trailPrefab = Prefab("Trail");
            pc.trailPrefab.AddComponent<TrailParticle>();
            // This emitter fills trailEmmiters. Character also fills the separate trailEmmiter
            // field with a "TrailEmitter" object under the root.
            TrailEmitter emitter = Make<TrailEmitter>("RampageTrail", pc.animationHolder.transform);
            emitter.trailPrefab = pc.trailPrefab;
            pc.trailEmmiters = new[] { emitter };
            return pc;
        }

        static PlayerController DragonRampage(PlayerController pc)
        {
            // A one-element array holding the dragon object, which is parented under the animation
            // holder.
            pc.dragonRampageObj = new[] { Make("Dragon", pc.animationHolder.transform, false) };
            pc.fireRing = Make("FireRing", pc.animationHolder.transform, false);
            pc.rampagelight = true;
            // While rampaging, Alison's rampage light is red.
            pc.rampageLightColor = Color.red;
            return pc;
        }

        /// <summary>
        /// The same id serves as both unlock and purchase reference. cows and pumpkins default to
        /// false, and among the characters Build makes, only Eyeball sets cows and only MudMan sets
        /// pumpkins.
        /// </summary>
        static PlayerController Character(string id, string name, PlayerController.Environment env, PlayerController.Rarity rarity, bool cows = false, bool pumpkins = false)
        {
            PlayerController pc = Prefab<PlayerController>(name);
            GameObject go = pc.gameObject;
            go.layer = GameLayers.PLAYER_LAYER;
            pc.unlockReferenceName = id;
            pc.purchaseReferenceName = id;
            pc.characterName = name;
            pc.environment = env;
            pc.rarity = rarity;
            pc.CanSpawnCows = cows;
            pc.CanSpawnPumpkins = pumpkins;
            // Every character gets the same stats: health 10, rampage limit 2000 and rampage
            // duration 5.
            pc.health = 10f;
            pc.rampageLimit = 2000;
            pc.rampageDuration = 5f;
            // Unlike Iap, FirstOrDefault does not throw. For "unlockeddefault" it gives null if no
            // entry has that name.
            pc.IAPDetails = IAPs.InAppPurchases.FirstOrDefault(p => p.name == id);
            // The headline takes the character's name, for example "Rex smashes the town". {0} in
            // the taglines is a composite-format slot, and "${0}" puts a dollar sign before the
            // value.
            pc.headlines = new[] { name + " smashes the town", "Monster on the loose" };
            pc.taglines = new[] { "Damage estimated at ${0}", "Insurers count {0} in losses" };
            // The second line is the rarity in lower case, for example LEGENDARY gives "legendary
            // monster".
            pc.characterSelectLines = new[] { name, rarity.ToString().ToLower() + " monster" };
            // The shader is found by whatever name PlayerController holds in shaderName. The
            // material is named after the character.
            pc.material = new Material(Shader.Find(pc.shaderName)) { name = name };
            pc.spriteicon = new Sprite { name = name };

            // The capsule is centred 5 up with height 10, so it spans 0 to 10 above the root's
            // origin, with radius 3.
            CharacterController cc = go.AddComponent<CharacterController>();
            cc.center = new Vector3(0, 5, 0);
            cc.radius = 3f;
            cc.height = 10f;
            pc.characterController = cc;
            go.AddComponent<AudioSource>();

            // Everything animated, plus what the modifiers add, hangs under this holder.
            GameObject holder = Make("AnimationHolder", go.transform);
            pc.animationHolder = holder;
            // The looped clips are Walking, Rampage and Shop. Each 0.8 s attack clip fires its
            // event at 0.4 s, halfway: Attack1 plays the left attack, Attack2 the right, Attack3
            // both.
            pc.playerAnimator = Animator(holder,
                Clip("Walking", 1f, true), Clip("Rampage", 1f, true), Clip("Leave Rampage", 0.5f), Clip("Shop", 1f, true),
                Clip("Attack1", 0.8f).Event(0.4f, "PlayLeftAttack"), Clip("Attack2", 0.8f).Event(0.4f, "PlayRightAttack"),
                Clip("Attack3", 0.8f).Event(0.4f, "PlayBothAttack"));
            CharacterAttackParitcleManager attacks = holder.AddComponent<CharacterAttackParitcleManager>();
            attacks.leftEmmiter = Make("LeftHand", holder.transform);
            attacks.rightEmmiter = Make("RightHand", holder.transform);

            // The body is raised 5, like the controller's centre, and its 4 x 8 x 4 box spans 1 to
            // 9 up. The kinematic Rigidbody becomes forceBody.
            GameObject body = Make("Body", holder.transform);
            body.transform.localPosition = new Vector3(0, 5, 0);
            Rigidbody rb = body.AddComponent<Rigidbody>();
            rb.isKinematic = true;
            Box(body, new Vector3(4, 8, 4));
            pc.body = body;
            pc.forceBody = rb;
            pc.trailEmmiter = Make("TrailEmitter", go.transform);
            // Only characters built with cows get an abduction beam.
            if (cows)
                pc.abductionObject = Make("AbductionBeam", holder.transform);
            pc.deathParticle = Make("DeathParticle", go.transform, false);

            // Called last so that every child and component added above already exists. It gets an
            // empty array, not the scene list GameScene passes.
            FillBlanks(go, new GameObject[0]);
            return pc;
        }
    }

    /// <summary>
    /// Every vehicle prefab for both worlds comes from here.
    /// </summary>
    public static class Vehicles
    {
        /// <summary>
        /// Unless overridden, the threat range is 0 to 100 and the achievement is DestroyCars.
        /// </summary>
        public static T Make<T>(string name, int layer, float speed, float minThreat = 0, float maxThreat = 100,
            AVAchievementID.AchievementType achievement = AVAchievementID.AchievementType.DestroyCars) where T : Vehicle
        {
            T v = Prefab<T>(name);
            v.gameObject.layer = layer;
            v.speed = speed;
            v.minThreatValue = minThreat;
            v.maxThreatValue = maxThreat;
            v.achievementType = achievement;
            // The 4 x 3 x 8 box is centred 1.5 up, so its base sits at the vehicle's origin.
            v.boxCollider = Box(v.gameObject, new Vector3(4, 3, 8), new Vector3(0, 1.5f, 0));
            Rigidbody rb = v.gameObject.AddComponent<Rigidbody>();
            rb.isKinematic = true;
            v.gameObject.AddComponent<AudioSource>();
            // Two materials: "Burnt" goes in darkMaterial, and one named after the vehicle goes in
            // startMaterial, which the model renderer starts with.
            v.darkMaterial = new Material(Shader.Find("Standard")) { name = "Burnt" };
            v.startMaterial = new Material(Shader.Find("Standard")) { name = name };
            // Qualified as SceneKit.Make because Vehicles.Make hides the statically imported Make
            // inside this class.
            SceneKit.Make<MeshRenderer>("Model", v.transform).sharedMaterial = v.startMaterial;
            // Only the city's "PoliceCar" gets the siren and lights. Its fantasy counterpart
            // "Knight" does not.
            if (name == "PoliceCar")
            {
                v.gameObject.AddComponent<NeeNaaw>();
                PoliceLights lights = SceneKit.Make<PoliceLights>("PoliceLights", v.transform);
                // The Lights array holds the red light first, then the blue one.
                Set(lights, "Lights", new[] { SceneKit.Make("RedLight", lights.transform), SceneKit.Make("BlueLight", lights.transform) });
            }
            return v;
        }
    }
}
