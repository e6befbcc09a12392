/*
 * Plain holder for one player's connection id, name, ready flag, number and round-trip time; each
 * setter only assigns one field.
 */
using UnityEngine;
using UnityEngine.Networking;

public class PlayerInfo {
    public int connId;
    public string playerName;
    public bool isReady;
    public int number;
    public float rtt;

    public void SetRTT(float rtt) {
        this.rtt = rtt;
    }

    public void SetNumber(int num) {
        number = num;
    }

    public void SetReady(bool ready) {
        isReady = ready;
    }
}
