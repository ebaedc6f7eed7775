// Stand-in for PhotonStream (Photon Unity Networking 1): the values one OnPhotonSerializeView writes or reads, in order.
using System;
using System.Collections.Generic;
using UnityEngine;

public class PhotonStream
{
    private readonly List<object> data;
    private int readIndex;

    public PhotonStream(bool write, object[] incomingData)
    {
        isWriting = write;
        data = incomingData == null ? new List<object>() : new List<object>(incomingData);
    }

    public bool isWriting { get; private set; }

    public int Count
    {
        get { return data.Count; }
    }

    public void SendNext(object obj)
    {
        if (!isWriting)
        {
            Debug.LogError("Error: you cannot write/send to a stream that is in read mode!");
            return;
        }
        data.Add(obj);
    }

    public object ReceiveNext()
    {
        if (isWriting)
        {
            Debug.LogError("Error: you cannot read this stream that you are writing!");
            return null;
        }
        if (readIndex >= data.Count)
        {
            throw new IndexOutOfRangeException("PhotonStream.ReceiveNext: the stream holds only " + data.Count + " value(s).");
        }
        object obj = data[readIndex];
        readIndex++;
        return obj;
    }

    public object[] ToArray()
    {
        return data.ToArray();
    }
}
