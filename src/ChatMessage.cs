/*
 * Plain data for one chat message, marked serializable for Unity.
 */
using UnityEngine;

[System.Serializable]
public class ChatMessage {
    public int to;
    public bool isAlert;
    public string sentFrom;
    public string body;
    public float timeStamp;
}
