// The start: builds the forest scene, plays its first stage as a player would, then reloads the scene.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using StandIn;

public static class Program
{
    /// <summary>
    /// Both are shared by Main and the helpers. stage is set by ReachStage and read by TryDoor and
    /// OpenDoors.
    /// </summary>
    static ForestScene scene;
    static EventGround stage;

    public static void Main()
    {
        // One extra stage makes two maps: map 0 at cell (0, 2) and map 1 at (0, 4).
        scene = ForestScene.Build(ForestScene.DoorRowStage("Stage1", 1));
        Engine.Step(1f / 30f);
        Console.WriteLine($"start: map {scene.State.CurrentMapID}, hero at {Show(scene.Player.transform.position)}, ghost {scene.GhostGirl.GhostState}");
        stage = scene.ReachStage();
        Engine.Run(1f);
        Console.WriteLine($"input unlocked, walked to the stage; ghost: {scene.GhostGirl.GhostState}, stage {scene.State.CurrentEventStage.name}, music '{scene.Audio.MainAudioSource.clip.name}', light {scene.GlobalLight.intensity}");

        // Door 2 is tried before door 0 to show the result of a press out of order.
        Console.WriteLine($"wrong door 2 first: opened {TryDoor(2)}; after it, open doors: {OpenDoors()}");
        for (int id = 0; id < 6; id++)
        {
            TryDoor(id);
            Console.WriteLine($"door {id}: open doors {OpenDoors()}");
        }
        Console.WriteLine($"ending ready: {stage.IsEndingReady}");
        Engine.Run(3f);

        scene.Place(stage.EndingObj.transform.position);
        Engine.Run(1f);
        Console.WriteLine($"ending played: stage finished {stage.StageFinished}, next map {scene.State.CurrentMapID}, ghost {scene.GhostGirl.GhostState}, saved progress {PlayerPrefs.GetInt("SavedProgress")}");

        // After the reload, the handler builds a new scene and puts it in scene, so the lines that
        // follow read the new objects.
        SceneManager.sceneLoaded += (loaded, mode) => scene = ForestScene.Build(ForestScene.DoorRowStage("Stage1", 1));
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        Engine.Run(1f);
        Console.WriteLine($"reloaded: resumes at map {scene.State.CurrentMapID}, hero at {Show(scene.Player.transform.position)}");
        Console.WriteLine(Engine.Errors.Count == 0 ? "no script errors" : $"{Engine.Errors.Count} script errors");
    }

    static bool TryDoor(int id)
    {
        OpenableObject door = stage.Openables[id];
        ForestScene.Use(scene.Player, door, 0f);
        // IsOpen is read right after the press, before the 1.5 s run below, so it reports the
        // press itself.
        bool opened = door.IsOpen;
        Engine.Run(1.5f);
        return opened;
    }

    static string OpenDoors()
    {
        string open = "";
        foreach (OpenableObject door in stage.Openables)
        {
            // "Door3".Substring(4) gives "3", so the result lists open IDs, e.g. "012".
            open += door.IsOpen ? door.name.Substring(4) : "";
        }
        return open == "" ? "none" : open;
    }

    static string Show(Vector3 v)
    {
        return $"({v.x:0.#}, {v.y:0.#}, {v.z:0.#})";
    }
}
