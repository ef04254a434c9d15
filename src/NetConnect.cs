/*
 * Open connects and starts a background reader for that connection, and Close tears both down. The
 * lock on the lines queue guards client, lost and the queue, and is also the Monitor that the
 * reader pulses. Each frame, Update passes queued lines to NetManager.Handle, reports a lost
 * connection once and then ticks NetManager. Send writes on the caller's thread.
 */
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

// The TCP connection to the game server, one text line a message. A reader thread queues the lines that come; each
// frame hands them to NetManager on the game's thread. Host and port come from the setting Resources/server.txt.
public class NetConnect : MonoBehaviour {
    public static string host;
    public static int port;
    static NetConnect instance;

    readonly Queue<string> lines = new Queue<string>();
    TcpClient client;
    StreamWriter writer;
    bool alive, lost, awaiting;

    public static NetConnect Instance() {
        if (instance == null) {
            GameObject go = new GameObject("NetConnect");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<NetConnect>();
        }
        return instance;
    }

    public static void LoadSetting() {
        // host doubles as the loaded flag, so the file is read once per run.
        if (host != null) {
            return;
        }
        foreach (string line in ((TextAsset)Resources.Load("server")).text.Split('\n')) {
            string[] words = line.Trim().Split(' ');
            if (words[0] == "host") {
                host = words[1];
            } else if (words[0] == "port" && port == 0) {
                port = int.Parse(words[1]);
            }
        }
    }

    // Connected and logged in.
    public bool GetStatus() {
        // A unique id, judged by Utils.isNull, marks the player as logged in.
        return alive && !Utils.isNull(ItemManager.Instance().GetUniqueId());
    }

    public bool IsConnected() { return alive; }

    public bool Open() {
        // Closing first replaces the old client, so its reader thread stops queuing lines.
        Close();
        LoadSetting();
        TcpClient c;
        try {
            // The constructor connects synchronously and blocks the calling thread. NoDelay sends
            // each short line at once. On failure the state stays closed.
            c = new TcpClient(host, port) { NoDelay = true };
        } catch (SocketException) {
            return false;
        }
        lock (lines) {
            // client is set under the lock because the reader compares its own client against it.
            client = c;
        }
        writer = new StreamWriter(c.GetStream()) { AutoFlush = true };
        alive = true;
        StreamReader reader = new StreamReader(c.GetStream());
        // The thread gets its own client and reader so that a stale thread can tell it has been
        // replaced; IsBackground stops it from keeping the process alive.
        new Thread(() => Read(c, reader)) { IsBackground = true }.Start();
        return true;
    }

    void Read(TcpClient c, StreamReader reader) {
        try {
            string line;
            while ((line = reader.ReadLine()) != null) {
                lock (lines) {
                    // A replaced connection's thread drops its line and ends without flagging the
                    // loss.
                    if (c != client) {
                        return;
                    }
                    lines.Enqueue(line);
                    Monitor.Pulse(lines);
                }
            }
        } catch (IOException) {
        } catch (System.ObjectDisposedException) {
        }
        lock (lines) {
            // End of stream, an IO error or disposal marks lost only for the current connection.
            lost = c == client;
        }
    }

    public void Close() {
        lock (lines) {
            if (client != null) {
                client.Close();
            }
            client = null;
            // lost is cleared so a deliberate Close is not reported as a lost connection.
            lost = false;
            lines.Clear();
        }
        alive = awaiting = false;
    }

    // awaitReply: the next frame waits a little for the answer (see Update).
    public void Send(string text, bool awaitReply) {
        if (!alive) {
            return;
        }
        try {
            writer.WriteLine(text);
            // awaiting is set only after a successful write; a failed write is ignored here and
            // left to the reader to notice.
            awaiting = awaitReply;
        } catch (IOException) {
        }
    }

    void Update() {
        bool waited = false, gone;
        string line;
        while (true) {
            lock (lines) {
                // a frame waits for an awaited answer at most one frame's real time, so answers keep pace with game time
                if (lines.Count == 0 && awaiting && !lost && !waited) {
                    waited = true;
                    // Wait releases the lock for up to 16 ms, and the reader's Pulse ends it
                    // early; waited limits this to one wait per frame.
                    Monitor.Wait(lines, 16);
                }
                if (lines.Count == 0) {
                    break;
                }
                line = lines.Dequeue();
            }
            // Any handled line clears awaiting, so the rest of this frame does not wait.
            awaiting = false;
            NetManager.Instance().Handle(line);
        }
        lock (lines) {
            // lost is read and reset under the lock, so each loss is reported once.
            gone = lost;
            lost = false;
        }
        if (gone) {
            alive = awaiting = false;
            NetManager.Instance().OnConnectionLost();
        }
        // NetManager is ticked every frame, even without a connection.
        NetManager.Instance().Update();
    }

    void OnDestroy() {
        Close();
    }
}
