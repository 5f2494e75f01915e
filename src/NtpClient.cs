/*
 * Holds a current time in now, taken either from the device clock or from an NTP server over UDP.
 * running is 0 once now has been set and -1 when the network reply came back empty.
 */
using UnityEngine;
using System;
using System.Net;
using System.Net.Sockets;

public class NtpClient : Singleton<NtpClient> {

    public DateTime now;

    public int running { get; private set; }

    void Awake()
    {
        running = -1;
        now = DateTime.Now;
        running = 0;
    }

    public void StartSyncTime()
    {
        now = DateTime.Now;
        running = 0;
    }

    /// <summary>
    /// Blocks while it resolves the host, then waits up to 10 seconds for the reply. On a timeout
    /// Receive throws, after finally has closed the socket.
    /// </summary>
    void GetNetworkTime()
    {
        byte[] ntpData = new byte[48];
        ntpData[0] = 0x1B;

        IPAddress[] addresses = Dns.GetHostEntry("pool.ntp.org").AddressList;

        IPEndPoint ipEndPoint = new IPEndPoint(addresses[0], 123);
        Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

        socket.Connect(ipEndPoint);
        socket.Send(ntpData);

        socket.ReceiveTimeout = 10000;

        int len;
        try
        {
            len = socket.Receive(ntpData);
        }
        finally
        {
            socket.Close();
        }
        Debug.Log("GetNetworkTime socket.Receive(ntpData) len = " + len);

        if (len > 0)
        {
            ulong intPart = (ulong)ntpData[40] << 24 | (ulong)ntpData[41] << 16 | (ulong)ntpData[42] << 8 | (ulong)ntpData[43];
            ulong fractPart = (ulong)ntpData[44] << 24 | (ulong)ntpData[45] << 16 | (ulong)ntpData[46] << 8 | (ulong)ntpData[47];

            // The seconds since 1900 in bytes 40–43, plus the 32-bit fraction in bytes 44–47,
            // become milliseconds. For example, a fraction of 0x80000000 adds 500 ms.
            var milliseconds = (intPart * 1000) + ((fractPart * 1000) / 0x100000000L);
            now = (new DateTime(1900, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)).AddMilliseconds((long)milliseconds).ToLocalTime();

            running = 0;
        }
        else
        {
            running = -1;
        }
    }
}
