using System;
using System.Net.Sockets;

// The start: plays the Unity player's part, driven by the commands typed on stdin (see README). The stand-in VS online
// server runs beside it on the port of the game's setting.
public static class Program {
    public static void Main() {
        NetConnect.LoadSetting();
        try {
            new VsServer(NetConnect.port);
        } catch (SocketException) {
            Console.WriteLine("[server] port " + NetConnect.port + " is taken: the game will talk to what holds it");
        }
        Commands.Start();
        string line;
        while ((line = Console.ReadLine()) != null) {
            if (!Commands.Execute(line)) {
                break;
            }
        }
    }
}
