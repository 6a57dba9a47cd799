/*
 * Downloads a newline-separated list of server addresses, pings them one at a time, and stores the
 * address with the lowest recorded reply time in PlayerInfoKeeper before raising the initializer's
 * OnServerFound event. Start launches the download only when the initializer's findServers flag is
 * set. The download coroutine retries until it gets a list, then starts the first ping. Update
 * polls the current Ping each frame, records answered times, moves on to the next address and,
 * after the last one, calls CheckPings once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FindServer : MonoBehaviour {
    [SerializeField]
    private string serversAdressesURL;
    [SerializeField]
    private List<string> serverAdresses;
    [SerializeField]
    private string serverAdress;

    private Dictionary<string, int> serversPings = new Dictionary<string, int>();
    private Ping ping;
    private int adressesToPing;
    private int currentPingAdressId;
    private bool allPingsDone;
    private ProjectInitializer init;

    private void Start() {
        init = FindObjectOfType<ProjectInitializer>();
        if (init.findServers) {
            StartCoroutine(DownloadAdresses());
        }
    }

    private void Update() {
        if (ping != null && ping.isDone) {
            // A Ping time of -1 means no reply, so that address is left out of the comparison.
            if (ping.time != -1) {
                serversPings.Add(ping.ip, ping.time);
                serverAdress = ping.ip;
            }
            currentPingAdressId++;

            if (currentPingAdressId < serverAdresses.Count) {
                serverAdresses[currentPingAdressId] = serverAdresses[currentPingAdressId].Trim();
                ping = new Ping(serverAdresses[currentPingAdressId]);
            }

            // After the last address, currentPingAdressId equals Count, so this passes;
            // allPingsDone and the null ping keep it from running again. Example: with 3
            // addresses, the third completion raises the index to 3, and 3+1 > 3.
            if (currentPingAdressId + 1 > serverAdresses.Count && !allPingsDone) {
                allPingsDone = true;
                ping = null;
                CheckPings();
            }
        }
    }

    private IEnumerator DownloadAdresses() {
        WWW w = new WWW(serversAdressesURL);
        yield return w;
        // Splitting on both \r and \n with RemoveEmptyEntries handles either line ending, so
        // "a\r\nb\n" gives ["a", "b"].
        serverAdresses = new List<string>(w.text.Split(new[] { "\r", "\n" }, System.StringSplitOptions.RemoveEmptyEntries));

        // An address already chosen earlier skips the ping round entirely.
        if (PlayerInfoKeeper.serverAdress != string.Empty) {
            init.OnServerFound.Invoke();
        } else if (!string.IsNullOrEmpty(w.error) || serverAdresses.Count == 0) {
            GameLogger.WriteLog("Server list not loaded: " + w.error);
            // Waiting one frame and restarting repeats the download until it has no error and a
            // non-empty list.
            yield return null;
            StartCoroutine(DownloadAdresses());
        } else {
            serverAdresses[currentPingAdressId] = serverAdresses[currentPingAdressId].Trim();
            ping = new Ping(serverAdresses[currentPingAdressId]);
        }
    }

    private void CheckPings() {
        foreach (KeyValuePair<string, int> serverPing in serversPings) {
            // serverAdress starts as the last answering address, so the loop keeps a running
            // minimum: times {a:40, b:25, c:60} end on b.
            if (serversPings.ContainsKey(serverAdress)) {
                if (serverPing.Value < serversPings[serverAdress]) {
                    serverAdress = serverPing.Key;
                }
            } else {
                serverAdress = serverPing.Key;
            }
        }

        GameLogger.WriteLog("Connected to server: " + serverAdress);
        PlayerInfoKeeper.serverAdress = serverAdress;
        init.OnServerFound.Invoke();
    }
}
