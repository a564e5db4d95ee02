// The start: plays Unity's part for this game, from the menu into the first level.
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        Application.LoadLevel("Menu");
        // Steps are counted as frames; the printed text later treats 60 of them as one second.
        Engine.Step(90);
        Console.WriteLine("== Menu (" + Application.loadedLevelName + "), context " + MenuController.GetInstance().GetUIContext());
        PrintScreen();

        Console.WriteLine("== Clicking New Game");
        Scenes.Click(ButtonController.Type.NEW_GAME);
        // The loop waits at most 600 steps for level 1 and then runs 120 more. If the level never
        // loads, the run continues anyway.
        for (int i = 0; i < 600 && Application.loadedLevel != 1; i++) Engine.Step();
        Engine.Step(120);
        // A new game opens with the intro cutscene; the player gets control when it ends.
        for (int i = 0; i < 1800 && !Controls.Instance.canControl; i++) Engine.Step();
        Transform player = Controls.Instance.transform;
        Console.WriteLine("== Level " + Application.loadedLevel + " (" + Application.loadedLevelName + "), player at " + player.position);
        PrintScreen();

        Console.WriteLine("== Holding the forward key for one second");
        // W is held for 60 steps and then released, with one more step so the release takes effect
        // before the position is read.
        Input.SetKey(KeyCode.W, true);
        Engine.Step(60);
        Input.SetKey(KeyCode.W, false);
        Engine.Step();
        Console.WriteLine("== Player now at " + player.position + ", hp " + Controls.Instance.GetHp());
        PrintScreen();
        Application.Quit();
    }

    /// <summary>
    /// PrintScreen lists every label with non-empty text, the type of every ButtonController found
    /// and every item GUI.drawn recorded.
    /// </summary>
    static void PrintScreen()
    {
        foreach (UILabel label in UnityEngine.Object.FindObjectsOfType(typeof(UILabel)).Cast<UILabel>())
            if (!string.IsNullOrEmpty(label.text)) Console.WriteLine("   label " + label.name + ": " + label.text);
        foreach (ButtonController button in UnityEngine.Object.FindObjectsOfType(typeof(ButtonController)).Cast<ButtonController>())
            Console.WriteLine("   button " + button.m_type);
        foreach (GUI.DrawnItem item in GUI.drawn)
            Console.WriteLine("   gui " + item.kind + " " + item.text);
    }
}
