// Stand-in for the VS online game server: a small TCP server on this machine, one text line a message each way. It logs
// players in (a unique id and a profile, kept while it runs), matches them with a computer opponent, plays 10 rounds
// taking turns (the computer's shots sent as offsets from the target's centre, aimed as the vs-computer code aims a
// shot worth s: 0.06 * (10 - s) away), takes each score from what the client reports, and sends the result and the
// reward. The computer accepts a rematch (unless computerRematches is off), asks for one after it loses and leaves when
// refused; chat comes back as an echo.
// Client to server: login ID|-, match CONTEST FEE PRIZE, cancel, score S, rematch, accept 1|0, leave 1|2, chat TEXT.
// Server to client: login ID NAME LEVEL HEAD, matching, matched NAME LEVEL HEAD BOW, round I MYTURN BULLEYE WIND,
// shot X Y, result 1|2|3 COINS XP LEVEL (1 win, 2 lose, 3 draw), rematch, reject, left, chat TEXT.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public class VsServer : IDisposable {
    // Whether the computer takes matches (the player's `set VsServer.computerPlays false` leaves matching without an opponent).
    public static bool computerPlays = true;
    // Whether the computer accepts the player's rematch (the player's `set VsServer.computerRematches false` has it refuse).
    public static bool computerRematches = true;
    const int ROUNDS = 10, HEADS = 8;
    static readonly string[] NAMES = { "Robin", "Diana", "Tell", "Hawk", "Kate" };

    class Player {
        public string id, name;
        public int xp, head;
        public TextWriter output;
        public Game game;
    }

    class Game {
        public int contest, fee, prize, first, round;   // first: who shoots round 0 (0 the player, 1 the computer)
        public int[] scores = new int[2];
        public string computer;                         // its profile: name level head bow
        public bool left;
    }

    readonly TcpListener listener;
    readonly Random random;
    readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
    readonly List<TcpClient> clients = new List<TcpClient>();

    // Port 0 takes a free one (see Port); seed 0 a random computer.
    public VsServer(int port, int seed = 0) {
        random = seed == 0 ? new Random() : new Random(seed);
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        new Thread(Accept) { IsBackground = true }.Start();
    }

    public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

    void Accept() {
        try {
            while (true) {
                TcpClient client = listener.AcceptTcpClient();
                client.NoDelay = true;
                lock (players) {
                    clients.Add(client);
                }
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        } catch (Exception) {
            // stopped
        }
    }

    void Serve(TcpClient client) {
        try {
            StreamReader reader = new StreamReader(client.GetStream());
            StreamWriter writer = new StreamWriter(client.GetStream());
            Player player = null;
            string line;
            while ((line = reader.ReadLine()) != null) {
                lock (players) {
                    player = Handle(player, writer, line);
                    writer.Flush();     // a message's answer goes as one piece
                }
            }
        } catch (Exception) {
            // a dropped connection, or a message out of place, ends the connection
        }
        client.Close();
    }

    Player Handle(Player p, TextWriter writer, string line) {
        string[] w = line.Split(' ');
        if (w[0] == "login") {
            if (!players.TryGetValue(w[1], out p)) {
                p = new Player { id = "p" + random.Next(100000, 1000000), name = "Archer" + random.Next(100, 1000), head = random.Next(HEADS) };
                players[p.id] = p;
            }
            p.output = writer;
            Send(p, "login", p.id, p.name, Level(p), p.head);
            return p;
        }
        Game g = p.game;
        switch (w[0]) {
            case "match":
                Send(p, "matching");
                p.game = new Game { contest = int.Parse(w[1]), fee = int.Parse(w[2]), prize = int.Parse(w[3]) };
                if (computerPlays) {
                    Start(p, 0);
                }
                break;
            case "cancel":
            case "leave":
                p.game = null;
                break;
            case "score":
                Score(p, g, int.Parse(w[1]));
                break;
            case "rematch":
                if (g.left || !computerRematches) {
                    Send(p, "reject");
                } else {
                    Start(p, 1 - g.first);
                }
                break;
            case "accept":
                if (w[1] == "1") {
                    Start(p, 1 - g.first);
                } else {
                    g.left = true;
                    Send(p, "left");
                }
                break;
            case "chat":
                Send(p, line);
                break;
        }
        return p;
    }

    // A new game against the same computer (a new one for a new match).
    void Start(Player p, int first) {
        Game old = p.game;
        Game g = new Game { contest = old.contest, fee = old.fee, prize = old.prize, first = first, computer = old.computer };
        if (g.computer == null) {
            g.computer = NAMES[random.Next(NAMES.Length)] + " " + random.Next(1, 3 * g.contest + 1) + " " + random.Next(HEADS) + " " + (g.contest - 1);
        }
        p.game = g;
        Send(p, "matched", g.computer);
        Round(p, g);
    }

    int Shooter(Game g) { return (g.round + g.first) % 2; }

    // The bow sight is allowed in the three smaller contests; the wind grows with the contest.
    void Round(Player p, Game g) {
        int shooter = Shooter(g);
        double wind = Math.Round((random.NextDouble() * 2 - 1) * (g.contest - 1), 1) + 0.0;   // + 0.0: no "-0"
        Send(p, "round", g.round, 1 - shooter, g.contest <= 3 ? 1 : 0, FormatNumber(wind));
        if (shooter == 1) {
            double s = Math.Min(10, 5 + 0.8 * g.contest + 2 * random.NextDouble());
            double r = 0.06 * (10 - s), a = random.NextDouble() * 2 * Math.PI;
            Send(p, "shot", FormatNumber(r * Math.Cos(a)), FormatNumber(r * Math.Sin(a)));
        }
    }

    void Score(Player p, Game g, int score) {
        g.scores[Shooter(g)] += score;
        if (++g.round < ROUNDS) {
            Round(p, g);
            return;
        }
        int result = g.scores[0] > g.scores[1] ? 1 : g.scores[0] < g.scores[1] ? 2 : 3;
        int xp = result == 1 ? 30 : result == 3 ? 15 : 10;
        p.xp += xp;
        Send(p, "result", result, result == 1 ? g.prize : result == 3 ? g.fee : 0, xp, Level(p));
        if (result == 1) {
            Send(p, "rematch");
        }
    }

    static int Level(Player p) { return 1 + p.xp / 100; }
    static string FormatNumber(double x) { return x.ToString("0.####", CultureInfo.InvariantCulture); }

    static void Send(Player p, params object[] words) {
        p.output.WriteLine(string.Join(" ", words));
    }

    // Drops every connection, as a network failure would; the players may log in again.
    public void DropClients() {
        lock (players) {
            foreach (TcpClient client in clients) {
                client.Close();
            }
            clients.Clear();
        }
    }

    public void Dispose() {
        listener.Stop();
        DropClients();
    }
}
