/*
 * Resolves a host name and pings its addresses, returning the round-trip time in milliseconds, or
 * -1 when the reply is not a success. Three regional host names are preset next to a free host
 * field.
 */
using UnityEngine;

using System.Net;
using System.Net.NetworkInformation;

public class Pinger : MonoBehaviour
{
    public string host;
    public string euHost = "eu1-mm.unet.unity3d.com";
    public string usHost = "us1-mm.unet.unity3d.com";
    public string apHost = "ap1-mm.unet.unity3d.com";

    [ContextMenu("asd")]
	void Start () 
    {
        
    }

    [ContextMenu("socket")]
    public void PingSocket()
    {
    }

    public int Ping(string ipAddress)
    {

        System.Net.NetworkInformation.Ping pingSender = new System.Net.NetworkInformation.Ping();

        IPAddress[] address = System.Net.Dns.GetHostAddresses(ipAddress);
        
        PingReply reply = null;
        // Sends one ping per resolved address, but only the last reply decides the result.
        foreach(IPAddress ip in address)
        {
             reply = pingSender.Send(ip);
        }


        return reply.Status == IPStatus.Success ? (int) reply.RoundtripTime : -1;

    }
}
