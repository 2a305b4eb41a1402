using TMPro;
using UnityEngine;

// The start: does Unity's part. Loads the menu, then reads one command a line and prints what a player would see.
public static class Program
{
    static readonly string[] Keys = { "a", "d", "space", "e", "r", "p" };

    public static void Main()
    {
        Scenes.Register();
        Console.WriteLine(Status());
        for (string line; (line = Console.ReadLine()) != null;) Console.WriteLine(Run(line));
    }

    // `play`, `next`, `menu` click that button where it shows; keys and a frame count hold those keys
    // for that many frames (1 when no number is given), then let go for a frame; a number alone waits.
    public static string Run(string command)
    {
        var words = command.ToLowerInvariant().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var done = Host.scene == 1 ? Scenes.Manager.LevelCompleteUI : null;
        if (words is ["play"] && Host.scene == 0) Scenes.Menu.PlayGame();
        else if (words is ["menu"] && done && done.activeSelf) Scenes.LevelCompleteButtons.Mainmenu();
        else if (words is ["next"] && done && done.activeSelf && done.transform.GetChild(2).gameObject.activeSelf)
        {
            done.SetActive(false);
            Scenes.Manager.SpawnLevel();
        }
        else if (words.Length > 0 && words.All(w => Keys.Contains(w) || int.TryParse(w, out _)))
        {
            var keys = words.Where(Keys.Contains).ToArray();
            int frames = words.Select(w => int.TryParse(w, out int n) ? n : 0).Max();
            for (int i = 0; i < Math.Max(frames, keys.Length > 0 ? 1 : 0); i++) Host.Step(keys);
            if (keys.Length > 0) Host.Step();
            return Status();
        }
        else return "no such command here: play, next, menu, or keys (a d space e r p) and a frame count";
        Host.Step();
        return Status();
    }

    public static string Status()
    {
        if (Host.scene == 0) return "menu: Play";
        var gm = Scenes.Manager;
        var player = gm.playerObject.transform;
        var velocity = gm.playerObject.GetComponent<Rigidbody2D>().velocity;
        string line = $"game: {gm.levelUI.text}, time {gm.timer.text}, player ({player.position.x:0.00}, {player.position.y:0.00})"
            + $" velocity ({velocity.x:0.00}, {velocity.y:0.00}) angle {player.localEulerAngles.z}, room angle {gm.room.transform.localEulerAngles.z}";
        if (gm.Loops.Count == 4 && gm.Loops[0])
            line += ", edges " + string.Join(" ", gm.Loops.Select(e => e.name + " " + (e.transform.GetChild(0).GetComponent<SpriteRenderer>().color == gm.blueColor ? "blue" : "orange")));
        if (gm.LevelCompleteUI.activeSelf)
            line += " | " + string.Join(" | ", Enumerable.Range(0, 2).Select(i => gm.LevelCompleteUI.transform.GetChild(i).gameObject)
                .Where(g => g.activeSelf).Select(g => g.GetComponent<TextMeshProUGUI>().text));
        return line;
    }
}
