/*
 * Builds the arena through three helpers. Make creates and places an object, Box scales it and
 * gives it a collider, and Add attaches a component and fills the listed fields by reflection.
 * Build runs right after the engine has cleared every object, so each load starts from fresh
 * objects. Any object that a later field points at is made first: the health and weapon managers
 * come before the orb manager, and the portals come before the spawner.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// Builds the one arena from the game's own classes, as its scene would: objects, components and
/// serialized fields set by name. Prefabs sit under an inactive holder; art is blank and named.
/// </summary>
public static class Arena
{
    public static void Build()
    {
        // Each sound gets its own blank clip, named after the sound, at volume 0.5. The tests and
        // other code look sounds up by these names.
        Add<AudioManager>(Make("AM"), "sounds", new[] { "BG", "Dash", "Arrow", "Pistol", "Claim" }
            .Select(name => new Sound { name = name, clip = new AudioClip { name = name }, Volume = 0.5f }).ToArray());
        // The ground spans y -2 to -1, so it never overlaps the player's unit box at y 0: the gap
        // of 1.5 doubled is 3, which is not below the summed sizes of 1 + 1. The mouse ray can
        // still hit it.
        Box(Make("Ground", null, 0, -1.5f), 100, 1, 100);
        var prefabs = Make("Prefabs");
        // Children of this holder are inactive in the hierarchy, so they get no Awake, Update or
        // trigger messages and take no part in physics. A copy made by Instantiate under another
        // parent keeps the child's own active flag, which is true, and so it runs.
        prefabs.SetActive(false);
        var healthBar = Make("HealthBar").AddComponent<Image>();
        var manaBar = Make("ManaBar").AddComponent<Image>();

        var player = Make("Player");
        player.tag = "Player";
        player.AddComponent<BoxCollider>();
        player.AddComponent<InputHandler>();
        // The camera starts at the same (0, 10, -6) offset that CameraFollow is given, looking at
        // the player at the origin.
        var camera = Make("Main Camera", null, 0, 10, -6);
        camera.transform.LookAt(player.transform.position);
        Add<CameraFollow>(camera, "target", player.transform, "offset", new Vector3(0, 10, -6));
        Add<TopDownCharacterMover>(player, "trail", Make("Trail", player.transform), "DashTime", 0.5f, "DashSpeed", 3f,
            "DashCooldown", 1f, "RotateTowardMouse", true, "MovementSpeed", 5f, "RotationSpeed", 10f,
            "Camera", camera.AddComponent<Camera>(), "player", player.transform);
        var health = Add<HealthManager>(player, "heathBarImage", healthBar);
        // Each weapon hangs under the player with a model child and an aim child 0.3 ahead on z.
        // Its projectile template is a tagged 0.2 x 0.2 x 0.6 box under the prefab holder, passed
        // in as that box's Rigidbody.
        Weapon MakeWeapon(string name, int id, string projectile, float speed)
        {
            var weapon = Make(name, player.transform);
            var shot = Box(Make(projectile, prefabs.transform), 0.2f, 0.2f, 0.6f);
            shot.tag = projectile;
            // The aim is placed while the player still has no rotation, so its local offset is (0,
            // 0, 0.3). When the player later turns to yaw 90, the aim lands at x 0.3, as a test
            // checks.
            return Add<Weapon>(weapon, "Id", id, "ShootingSpeed", speed, "Prefab", Make(name + "Model", weapon.transform),
                "ProjectilPrefab", shot.AddComponent<Rigidbody>(), "Aim", Make(name + "Aim", weapon.transform, 0, 0, 0.3f).transform);
        }
        var weapons = Add<WeaponManager>(player, "weapons", new[] { MakeWeapon("Crossbow", 0, "Arrow", 15), MakeWeapon("Pistol", 1, "Bullet", 20) },
            "barmana", manaBar, "xBowicon", Make("XBowIcon"), "Pistolicon", Make("PistolIcon"));
        Add<AnimationController>(player, "animator", player.AddComponent<Animator>());

        // Both portals share this one pair of texts.
        var portalTexts = new[] { Make("PortalManaText"), Make("PortalHPText") };
        GameObject MakePortal(string name, float x, bool isMana)
        {
            var portal = Box(Make(name, null, x, 0, -4), 2, 2, 2);
            Add<PortalManager>(portal, "IsMana", isMana, "sceneID", 1, "textMana", portalTexts[0], "textHP", portalTexts[1]);
            return portal;
        }
        var portals = new[] { MakePortal("ManaPortal", -4, true), MakePortal("HPPortal", 4, false) };
        var orbManager = Make("OrbManager", null, 0, 0, -4);
        orbManager.transform.localScale = new Vector3(2, 2, 2);
        orbManager.AddComponent<SphereCollider>();
        var orb = Make("Orb", orbManager.transform);
        orb.AddComponent<MeshRenderer>();
        var orbTexts = new[] { Make("OrbManaText"), Make("OrbHPText") };
        // The orb texts start hidden, and the tests expect them to show only while the player
        // stands at the orb.
        Array.ForEach(orbTexts, text => text.SetActive(false));
        Add<OrbManager>(orbManager, "healthManager", health, "weaponManager", weapons, "orb", orb, "manaMat", new Material { name = "Mana" },
            "HPMat", new Material { name = "HP" }, "textMana", orbTexts[0], "textHP", orbTexts[1]);

        // Enemy templates differ only in name, tag and hit points: 2 for Enemy1 and 4 for Enemy2.
        GameObject MakeEnemy(string name, string tag, int hitPoints)
        {
            var enemy = Make(name, prefabs.transform);
            enemy.tag = tag;
            enemy.AddComponent<NavMeshAgent>();
            enemy.AddComponent<BoxCollider>();
            Add<PlayerNavmesh>(enemy, "hitPoints", hitPoints);
            return enemy;
        }
        var spawner = Make("Spawner");
        // Three spawn points give three enemies per wave, and "waves" sets how many waves run
        // before the portals and orb appear.
        Add<EnemySpawner>(spawner, "orbManger", orbManager, "Player", player.transform,
            "enemyPrefabs", new[] { MakeEnemy("Enemy", "Enemy1", 2), MakeEnemy("Enemy2", "Enemy2", 4) },
            "Portal1", portals[0], "Portal2", portals[1],
            "spawnPoints", new[] { Make("Spawn1", spawner.transform, -8, 0, 8).transform, Make("Spawn2", spawner.transform, 0, 0, 10).transform,
                Make("Spawn3", spawner.transform, 8, 0, 8).transform },
            "deathEffect", Make("DeathEffect", prefabs.transform), "deathEffect2", Make("DeathEffect2", prefabs.transform), "waves", 2);

        var menu = Make("Menu");
        Add<MenuManager>(menu, "Animator", menu.AddComponent<Animator>());
        Add<TuturialManager>(Make("Tutorial"), "time", 3f, "tutrialText", Make("TutorialText"));
        Make("Pillar1", null, -10, 0, 0).AddComponent<PerlinNoiseController>();
        Make("Pillar2", null, 10, 0, 0).AddComponent<PerlinNoiseController>();
    }

    /// <summary>
    /// The parent is set before the position, so x, y and z are world coordinates. The transform
    /// turns them into a local offset under the parent's current placement.
    /// </summary>
    private static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        var made = new GameObject(name);
        made.transform.parent = parent;
        made.transform.position = new Vector3(x, y, z);
        return made;
    }

    /// <summary>
    /// The scale also serves as the collider size, since the physics here sizes every box by
    /// localScale.
    /// </summary>
    private static GameObject Box(GameObject made, float x, float y, float z)
    {
        made.transform.localScale = new Vector3(x, y, z);
        made.AddComponent<BoxCollider>();
        return made;
    }

    /// <summary>Adds a component and sets its fields by name, public or private, as the scene file does.</summary>
    public static T Add<T>(GameObject owner, params object[] fields) where T : Component, new()
    {
        var component = owner.AddComponent<T>();
        // Arguments are read as pairs, name then value. An odd count throws
        // IndexOutOfRangeException at the last name, and a name that isn't a string fails the
        // cast.
        for (int i = 0; i < fields.Length; i += 2)
        {
            Set(component, (string)fields[i], fields[i + 1]);
        }
        return component;
    }

    public static void Set(object target, string field, object value)
    {
        // GetField with these flags finds only fields declared on the runtime type or public ones
        // inherited from a base, so a private base field or a wrong name gives null and a
        // NullReferenceException. A value that can't be assigned to the field's type throws
        // ArgumentException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
