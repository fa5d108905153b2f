/*
 * Plays the arena through the stub engine and checks the game from the outside: positions,
 * rotations, field values, which objects show and which sounds play. The constructor gives every
 * test a freshly built and started scene. Helpers hold keys for whole frames, move the player by
 * hand and press F, so every expectation is counted in fixed 0.02 s frames. For example, walking
 * at full axis moves 0.1 a frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static UnityEngine.KeyCode;

// The engine's statics are shared, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    public GameTests()
    {
        Load();
    }

    private static Transform Player => Get("Player").transform;
    private static GameObject Get(string name) => Engine.objects.First(o => o.name == name);
    private static T Get<T>(string name) => Get(name).GetComponent<T>();
    private static List<GameObject> Live(Func<GameObject, bool> match) => Engine.objects.Where(o => o.activeInHierarchy && match(o)).ToList();
    private static List<GameObject> Enemies() => Live(o => o.GetComponent<PlayerNavmesh>() != null);
    private static AudioSource Sound(string name) => Get<AudioManager>("AM").sounds.First(s => s.name == name).source;
    private static string Orb() => Get<MeshRenderer>("Orb").material.name;
    private static bool Shown(string name) => Get(name).activeInHierarchy;

    /// <summary>Lets the input axes settle, then builds the arena afresh and starts the game.</summary>
    private static void Load(Action<EnemySpawner> change = null)
    {
        // The mana choice is static and outlives scene loads and earlier tests, so it is reset
        // before building.
        PortalManager.isManaChoosen = false;
        // The change runs right after the build and before that frame's Awake and Start, so
        // spawner fields set here are in place before the spawner's first message.
        SceneManager.scenes = new List<Action> { () => { Arena.Build(); change?.Invoke(Get<EnemySpawner>("Spawner")); }, Arena.Build };
        Input.mousePosition = new Vector3(960, 540, 0);
        // Input axes ramp by 0.06 a frame whatever the timeScale, so 20 frames with nothing held
        // bring any axis back from 1 to 0 (17 would be enough).
        Run(20);
        SceneManager.LoadScene(0);
        // This one frame builds the scene and runs Awake and Start. The game stays frozen at
        // timeScale 0 until StartGame, as the menu test shows.
        Run(1);
        Get<MenuManager>("Menu").StartGame();
    }

    private static void Run(int frames, params KeyCode[] keys)
    {
        Input.held = keys.ToHashSet();
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame();
        }
    }

    private static float Moved(params KeyCode[] keys)
    {
        float z = Player.position.z;
        Run(1, keys);
        return Player.position.z - z;
    }

    private static void Shoot()
    {
        // Releasing the button in a second frame lets the next Shoot count as a fresh press.
        Run(1, Mouse0);
        Run(1);
    }

    /// <summary>Brings each wave's enemies onto the player and fires two pistol shots into them.</summary>
    private static void ClearWaves(int waves = 2)
    {
        for (int i = 0; i < waves; i++)
        {
            // Every live enemy is brought into the shots' reach. Two pistol shots cover 4 hit
            // points, since the enemy test shows a pistol shot costs 2.
            Enemies().ForEach(enemy => enemy.transform.position = Player.position);
            Run(1, Alpha2);
            Shoot();
            Shoot();
        }
    }

    /// <summary>Puts the player, under this tag, in the place (null: the centre) for a frame, then presses F.</summary>
    private static void Visit(string place, string tag = "Player", bool pressF = false)
    {
        // The tag decides whether the portals and the orb react; passing "Untagged" shows that
        // they ignore other visitors.
        Get("Player").tag = tag;
        Player.position = place == null ? new Vector3(0, 0, 0) : Get(place).transform.position;
        Run(1);
        if (pressF)
        {
            // F is pressed in one frame and released in the next, so each Visit with pressF is a
            // fresh key-down.
            Run(1, F);
            Run(1);
        }
    }

    [Fact]
    public void WalkMovesAwayFromTheCameraAlongItsYaw()
    {
        Run(30, W);
        // The axis climbs 0.06 a frame for 16 frames (0.06 × 136 = 8.16) and then sits at 1 for 14
        // frames. The total of 22.16 × 0.1 gives 2.216.
        Assert.Equal(2.216f, Player.position.z, 3);
        Assert.Equal(0, Player.position.x, 3);
        Get("Main Camera").transform.rotation = Quaternion.Euler(60, 90, 0);
        // With the axis already at 1, ten frames at 0.1 move 1 unit, and the camera's yaw of 90
        // turns forward onto +x.
        Run(10, W);
        Assert.Equal(1, Player.position.x, 3);
    }

    [Fact]
    public void FacingFollowsTheMouseOrTheMovement()
    {
        Input.mousePosition = new Vector3(1920, 540, 0);
        Run(1);
        // With the mouse at the right edge, the ray hits the ground off to the player's right, so
        // the player turns near +x and keeps a pitch of 0.
        Assert.Equal(87.4f, Player.rotation.eulerAngles.y, 1);
        Assert.Equal(0, Player.rotation.eulerAngles.x, 3);
        // Hiding the ground removes the surface the mouse ray hits, and the old yaw is expected to
        // stay.
        Get("Ground").SetActive(false);
        Input.mousePosition = new Vector3(0, 1080, 0);
        Run(1);
        Assert.Equal(87.4f, Player.rotation.eulerAngles.y, 1);

        Arena.Set(Get<TopDownCharacterMover>("Player"), "RotateTowardMouse", false);
        Player.rotation = Quaternion.identity;
        Run(5, D);
        // 50 degrees after 5 frames of D is 10 degrees a frame. D is then released, but the fading
        // axis still points along +x, so the turn ends at 90.
        Assert.Equal(50, Player.rotation.eulerAngles.y, 1);
        Run(60);
        Assert.Equal(90, Player.rotation.eulerAngles.y, 1);
    }

    [Fact]
    public void DashRunsOutAndComesBackAfterTheCooldown()
    {
        Run(30, W);
        // A normal walking frame moves 0.1; a dash frame moves 0.4.
        Assert.Equal(0.4f, Moved(W, Mouse1), 3);
        Assert.True(Shown("Trail") && Sound("Dash").isPlaying);
        // The stub's AudioSource never stops by itself, so the flag is cleared to tell whether a
        // later press plays again.
        Sound("Dash").isPlaying = false;
        Run(30, W, Mouse1);
        // Mouse1 is still held, so there is no new press and this is a plain step.
        Assert.Equal(0.1f, Moved(W, Mouse1), 3);
        Run(1, W);
        Assert.False(Shown("Trail") || Sound("Dash").isPlaying);
        // This press comes 33 frames (0.66 s) after the dash began, too soon for another dash.
        Assert.Equal(0.1f, Moved(W, Mouse1), 3);
        Run(60, W);
        // This press comes 94 frames (1.88 s) after the first dash, and it dashes again.
        Assert.Equal(0.4f, Moved(W, Mouse1), 3);
        Assert.True(Sound("Dash").isPlaying);
    }

    [Fact]
    public void ShotsFlyFromTheAimAndCostMana()
    {
        var weapons = Get<WeaponManager>("Player");
        Arena.Set(Get<TopDownCharacterMover>("Player"), "RotateTowardMouse", false);
        // Turning the player to yaw 90 carries the aim child from z 0.3 onto x 0.3.
        Player.rotation = Quaternion.Euler(0, 90, 0);
        Run(1, Mouse0);
        var arrow = Live(o => o.tag == "Arrow").Single();
        Assert.Equal(0.3f, arrow.transform.position.x, 3);
        Assert.Equal(15, arrow.GetComponent<Rigidbody>().velocity.x, 3);
        // From a full 1, a crossbow shot costs 0.01 mana and a pistol shot 0.03 (0.99 down to
        // 0.96).
        Assert.Equal(0.99f, weapons.mana, 4);
        Assert.True(Sound("Arrow").isPlaying);
        Run(1);
        // The mana bar is expected to catch up one frame after the shot.
        Assert.Equal(0.99f, Get<Image>("ManaBar").fillAmount, 4);
        Run(1, Alpha2);
        Run(1, Mouse0);
        Assert.Single(Live(o => o.tag == "Bullet"));
        Assert.Equal(0.96f, weapons.mana, 4);
        Assert.True(Sound("Pistol").isPlaying);
    }

    [Fact]
    public void KeysSwitchTheShownWeaponAndIcon()
    {
        string[] shown() => new[] { "CrossbowModel", "PistolModel", "XBowIcon", "PistolIcon" }.Where(Shown).ToArray();
        Assert.True(Sound("BG").isPlaying);
        Assert.Equal(new[] { "CrossbowModel", "XBowIcon" }, shown());
        Run(1, Alpha2);
        Assert.Equal(new[] { "PistolModel", "PistolIcon" }, shown());
        Run(1, Alpha1);
        Assert.Equal(new[] { "CrossbowModel", "XBowIcon" }, shown());
    }

    [Fact]
    public void ClearedWavesBringTheNextThenPortalsAndOrb()
    {
        string[] shown() => new[] { "ManaPortal", "HPPortal", "OrbManager", "Orb" }.Where(Shown).ToArray();
        // Three spawn points give three enemies, and the portals and orb stay hidden.
        Assert.Equal((3, 0), (Enemies().Count, shown().Length));
        ClearWaves(1);
        Assert.Equal((2, 3, 0), (Get<EnemySpawner>("Spawner").waveCount, Enemies().Count, shown().Length));
        ClearWaves(1);
        // After the second of the two waves, waveCount stays 2, no enemies remain and all four
        // objects show.
        Assert.Equal((2, 0, 4), (Get<EnemySpawner>("Spawner").waveCount, Enemies().Count, shown().Length));
    }

    [Fact]
    public void SpawnPicksTheSecondPrefabAboutOneInThreeUnlessAlone()
    {
        void ManyPoints(EnemySpawner spawner) => Arena.Set(spawner, "spawnPoints", Enumerable.Repeat(Get("Spawn1").transform, 60).ToArray());
        Load(ManyPoints);
        // Sixty spawns at about one in three average 20 Enemy2s, and the range 6 to 34 leaves wide
        // room for chance.
        Assert.InRange(Enemies().Count(e => e.tag == "Enemy2"), 6, 34);
        Load(spawner => { ManyPoints(spawner); Arena.Set(spawner, "enemyPrefabs", new[] { Get("Enemy2") }); });
        Assert.Equal(60, Enemies().Count(e => e.tag == "Enemy2"));
    }

    [Fact]
    public void EnemiesChaseTakeHitsAndDieWithTheirEffect()
    {
        Load(spawner =>
        {
            Arena.Set(spawner, "enemyPrefabs", new[] { Get("Enemy2") });
            Arena.Set(spawner, "spawnPoints", new[] { Get("Spawn2").transform });
        });
        var enemy = Enemies().Single();
        int hitPoints() => (int)typeof(PlayerNavmesh).GetField("hitPoints", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(enemy.GetComponent<PlayerNavmesh>());
        Player.position = new Vector3(0, 0, 20);
        Run(10);
        // Spawn2 sits at z 10 and the player at z 20. Ten frames of 0.02 s at the agent's default
        // speed of 3.5 move it 0.7, to 10.7.
        Assert.Equal(10 + 3.5f * 0.2f, enemy.transform.position.z, 3);
        enemy.transform.position = Player.position;
        Shoot();
        // An arrow takes 1 of the 4 hit points and leaves no live arrow behind.
        Assert.Equal((3, 0), (hitPoints(), Live(o => o.tag == "Arrow").Count));
        Run(1, Alpha2);
        Shoot();
        // A pistol shot takes 2 more, leaving 1.
        Assert.Equal((1, 0), (hitPoints(), Live(o => o.tag == "Bullet").Count));
        // The spawner's template is switched to Enemy before the kill, so the next wave's deaths
        // can be told apart by their DeathEffect.
        Arena.Set(Get<EnemySpawner>("Spawner"), "enemyPrefabs", new[] { Get("Enemy") });
        Run(1, Alpha1);
        Shoot();
        // The killed enemy is removed from the engine's list. Its death leaves one DeathEffect2
        // copy and, as the last enemy of its wave, brings wave 2.
        Assert.Equal((false, 2, 1), (Engine.objects.Contains(enemy), Get<EnemySpawner>("Spawner").waveCount, Live(o => o.name == "DeathEffect2").Count));
        ClearWaves(1);
        Assert.Single(Live(o => o.name == "DeathEffect"));
    }

    [Fact]
    public void EnemyTouchCostsHeathByKind()
    {
        var enemies = Enemies();
        // Spawned kinds are random, so the tags are set by hand; contact costs are expected to
        // follow the tag.
        enemies[0].tag = "Enemy1";
        enemies[1].tag = "Enemy2";
        enemies[0].transform.position = Player.position;
        Run(1);
        // Touching an Enemy1 costs 0.1 heath, and the health bar shows the same value.
        Assert.Equal(0.9f, Get<HealthManager>("Player").heath, 4);
        Assert.Equal(0.9f, Get<Image>("HealthBar").fillAmount, 4);
        enemies[1].transform.position = Player.position;
        Run(1);
        // enemies[0] is still touching, yet only the new Enemy2 contact costs: 0.9 - 0.2 = 0.7.
        Assert.Equal(0.7f, Get<HealthManager>("Player").heath, 4);
    }

    [Fact]
    public void OrbShowsAfterTheWavesAndRefillsOnF()
    {
        // The orb's material starts as HP because Load reset the mana choice.
        Assert.Equal("HP", Orb());
        Assert.False(Shown("Orb"));
        ClearWaves();
        Visit("OrbManager", "Untagged", pressF: true);
        // An untagged visitor pressing F changes nothing: the text stays hidden and the orb stays.
        Assert.Equal((false, true), (Shown("OrbHPText"), Shown("Orb")));
        Visit(null);
        Visit("OrbManager");
        Assert.True(Shown("OrbHPText"));
        Visit(null);
        Assert.False(Shown("OrbHPText"));
        // Heath is below 1 from the enemies brought onto the player while the waves were cleared.
        Assert.True(Get<HealthManager>("Player").heath < 1);
        Visit("OrbManager", pressF: true);
        Assert.Equal(1, Get<HealthManager>("Player").heath);
        Assert.True(Sound("Claim").isPlaying);
        Assert.False(Shown("OrbHPText") || Shown("Orb") || Get<SphereCollider>("OrbManager").enabled);
        // The HP orb refills heath only, so the mana spent on shots stays low; the disabled
        // collider keeps the orb from reacting again.
        Assert.True(Get<WeaponManager>("Player").mana < 1);
    }

    [Fact]
    public void PortalChoiceLoadsTheNextSceneWithThatOrb()
    {
        Assert.False(Shown("PortalManaText") || Shown("PortalHPText"));
        ClearWaves();
        Visit("ManaPortal", "Untagged", pressF: true);
        // Without the Player tag, F at the portal loads nothing and shows no text.
        Assert.Equal((0, false), (Engine.scene, Shown("PortalManaText")));
        Visit(null);
        Visit("ManaPortal");
        Assert.True(Shown("PortalManaText"));
        Visit(null);
        Assert.False(Shown("PortalManaText"));
        Visit("ManaPortal", pressF: true);
        // F at the mana portal loads build index 1, its sceneID, on the next frame, and the new
        // arena's orb is Mana.
        Assert.Equal((1, true, "Mana"), (Engine.scene, PortalManager.isManaChoosen, Orb()));

        // The freshly loaded scene is frozen like any other until it is started.
        Get<MenuManager>("Menu").StartGame();
        ClearWaves();
        Visit("OrbManager", pressF: true);
        Assert.Equal(1, Get<WeaponManager>("Player").mana);
        // The HP portal clears the choice, and the scene it loads has an HP orb again.
        Visit("HPPortal", pressF: true);
        Assert.Equal((false, "HP"), (PortalManager.isManaChoosen, Orb()));
    }

    [Fact]
    public void MenuFreezesTheGameUntilStartAndExitQuits()
    {
        SceneManager.LoadScene(0);
        Run(30, W);
        // A reload without StartGame leaves timeScale 0, so deltaTime is 0 and held W moves
        // nothing.
        Assert.Equal((0, 0), (Time.timeScale, Player.position.z));
        Get<MenuManager>("Menu").StartGame();
        Assert.Equal((1, true), (Time.timeScale, Get<Animator>("Menu").GetBool("Down")));
        Get<MenuManager>("Menu").ExitGame();
        Assert.True(Application.quitRequested);
        Application.quitRequested = false;
    }

    [Fact]
    public void TutorialTextHidesAfterItsTime()
    {
        // Three seconds at 0.02 s a frame is 150 frames after StartGame, which falls between 145
        // and 155.
        Run(145);
        Assert.True(Shown("TutorialText"));
        Run(10);
        Assert.False(Shown("TutorialText"));
    }

    [Fact]
    public void PillarHeightFollowsTheNoise()
    {
        // Time is read before the frame because Time.time advances at the end of each frame; -10
        // is Pillar1's x.
        float time = Time.time;
        Run(1);
        Assert.Equal(Mathf.PerlinNoise(-10 * 10 + time, 0) * 10 + 1, Get("Pillar1").transform.localScale.y, 4);
    }

    [Fact]
    public void CameraCoversItsShareOfTheGap()
    {
        Player.position = new Vector3(4, 0, 0);
        Run(1);
        // The camera closes 1/8 of its gap each frame: first 4 × 0.125 = 0.5, then the remaining
        // 3.5 × 0.125.
        Assert.Equal(0.5f, Get("Main Camera").transform.position.x, 4);
        Run(1);
        Assert.Equal(0.5f + 3.5f * 0.125f, Get("Main Camera").transform.position.x, 4);
    }

    [Fact]
    public void KeysSetTheAnimationTriggers()
    {
        var animator = Get<Animator>("Player");
        Run(1, S);
        Assert.Equal((true, false), (animator.GetBool("Walk"), animator.GetBool("Shoot")));
        Run(1, Mouse0);
        Assert.True(animator.GetBool("Shoot"));
    }

    [Fact]
    public void EachSoundHasItsSourceAndPlaysTheFirstByName()
    {
        var audio = Get<AudioManager>("AM");
        Assert.All(audio.sounds, s => Assert.Equal((s.clip, s.Volume), (s.source.clip, s.source.volume)));
        // Every sound has its own source.
        Assert.Equal(5, audio.sounds.Select(s => s.source).Distinct().Count());
        var second = new Sound { name = "Claim", source = Get("AM").AddComponent<AudioSource>() };
        audio.sounds = audio.sounds.Append(second).ToArray();
        // Play takes the first sound with that name, so the appended duplicate stays silent.
        audio.Play("Claim");
        Assert.Equal((true, false), (Sound("Claim").isPlaying, second.source.isPlaying));
        // A name with no sound throws NullReferenceException rather than being ignored.
        Assert.Throws<NullReferenceException>(() => audio.Play("Missing"));
    }
}
