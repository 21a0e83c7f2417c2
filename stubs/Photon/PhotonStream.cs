// Stand-in for Photon PUN classic: PhotonStream (what OnPhotonSerializeView writes to or reads from) and PhotonMessageInfo.
using System.Collections.Generic;
using UnityEngine;

public class PhotonStream
{
    readonly bool write;
    readonly Queue<object> writeData;
    readonly object[] readData;
    int currentItem;

    public PhotonStream(bool write, object[] incomingData)
    {
        this.write = write;
        if (write) writeData = new Queue<object>(10);
        else readData = incomingData;
    }

    public bool isWriting => write;

    public void SendNext(object obj)
    {
        if (!write) { Debug.LogError("Error: you cannot write/send to a stream that is in read mode!"); return; }
        writeData.Enqueue(obj);
    }

    public object ReceiveNext()
    {
        if (write) { Debug.LogError("Error: you cannot read this stream that you are writing!"); return null; }
        return readData[currentItem++];
    }
}

public struct PhotonMessageInfo
{
    public readonly PhotonPlayer sender;
    public readonly PhotonView photonView;
    public readonly double timestamp;

    public PhotonMessageInfo(PhotonPlayer player, double timestamp, PhotonView view)
    {
        sender = player;
        this.timestamp = timestamp;
        photonView = view;
    }
}
