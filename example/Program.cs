/*
 * Each input line is tried in turn as a frame count with held keys, a mouse move, start, or exit.
 * A line that matches none prints the usage and skips the status line. The status line reads the
 * live scene through Find and Engine.objects, so apart from the orb's material it reflects only
 * active objects. The loop ends at end of input or once a quit has been requested.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

// The engine's part and no more: registers the arena as build index 0 and 1, loads it, then runs
// frames from typed commands and prints what happened after each.
const string usage = "commands: N [KEY ...] (run N frames holding W A S D F Alpha1 Alpha2 Mouse0 Mouse1), mouse X Y, start, exit";
SceneManager.scenes.Add(Arena.Build);
// Index 1 is the sceneID that Arena gives both portals.
SceneManager.scenes.Add(Arena.Build);
SceneManager.LoadScene(0);
Input.mousePosition = new Vector3(960, 540, 0);
Engine.Frame();
Report();
string line;
while (!Application.quitRequested && (line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // Key names must match KeyCode exactly, case included. One unknown word sends the whole line
    // to the usage text, and a count of zero or less runs no frames but still reports.
    if (words.Length > 0 && int.TryParse(words[0], out int frames) && words.Skip(1).All(Enum.GetNames<KeyCode>().Contains))
    {
        // The held set stays in force after the run until the next numbered command replaces it,
        // so "mouse", "start" and "exit" leave the keys as they were.
        Input.held = words.Skip(1).Select(Enum.Parse<KeyCode>).ToHashSet();
        // Checking each frame stops a run as soon as anything calls Quit.
        for (int i = 0; i < frames && !Application.quitRequested; i++)
        {
            Engine.Frame();
        }
    }
    else if (words.Length == 3 && words[0] == "mouse" && float.TryParse(words[1], out float x) && float.TryParse(words[2], out float y))
    {
        Input.mousePosition = new Vector3(x, y, 0);
    }
    else if (line.Trim() == "start")
    {
        GameObject.Find("Menu").GetComponent<MenuManager>().StartGame();
    }
    else if (line.Trim() == "exit")
    {
        GameObject.Find("Menu").GetComponent<MenuManager>().ExitGame();
    }
    else
    {
        Console.WriteLine(usage);
        continue;
    }
    Report();
}

static void Report()
{
    var player = GameObject.Find("Player");
    var weapons = player.GetComponent<WeaponManager>();
    // The orb is fetched from all objects rather than with Find, because it stays inactive until
    // the waves are cleared and Find skips inactive objects.
    var orb = Engine.objects.First(o => o.name == "Orb");
    var shown = Engine.objects.Where(o => o.activeInHierarchy);
    // Enemies are recognised by their PlayerNavmesh component and printed as tag plus position.
    var enemies = shown.Where(o => o.GetComponent<PlayerNavmesh>() != null).Select(o => o.tag + o.transform.position);
    Console.WriteLine($"scene {Engine.scene} time {Time.time:0.00} scale {Time.timeScale} player {player.transform.position}"
        + $" yaw {player.transform.rotation.eulerAngles.y:0} heath {player.GetComponent<HealthManager>().heath:0.00} mana {weapons.mana:0.00}"
        + $" weapon {(GameObject.Find("PistolModel") != null ? "pistol" : "crossbow")} shots {shown.Count(o => o.tag == "Arrow" || o.tag == "Bullet")}"
        + $" wave {GameObject.Find("Spawner").GetComponent<EnemySpawner>().waveCount} enemies [{string.Join(" ", enemies)}]"
        + $" portals {GameObject.Find("ManaPortal") != null} orb {GameObject.Find("Orb") != null} {orb.GetComponent<MeshRenderer>().material.name}"
        + $" showing [{string.Join(" ", shown.Where(o => o.name.EndsWith("Text")).Select(o => o.name))}]");
}
