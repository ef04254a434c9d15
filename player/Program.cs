using System;

// The start: plays the Unity player's part, driven by the commands typed on stdin (see README).
public static class Program {
    public static void Main() {
        Commands.Start();
        string line;
        while ((line = Console.ReadLine()) != null) {
            if (!Commands.Execute(line)) {
                break;
            }
        }
    }
}
