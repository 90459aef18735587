using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;

namespace PNet
{
    /// <summary>
    /// The UDP socket to the servers. Logins to the gate go RSA-encrypted with the gate's public key.
    /// </summary>
    public class pNetPeer
    {
        UdpClient m_client = new UdpClient(new IPEndPoint(IPAddress.Any, 0));
        RSA m_gateKey = RSA.Create();

        public pNetPeer(string gatePublicKeyPem)
        {
            m_gateKey.ImportFromPem(gatePublicKeyPem);
        }

        public void Send(byte[] bytes, int length, IPEndPoint endpoint)
        {
            m_client.Send(bytes, length, endpoint);
        }

        public void SendRSA(byte[] bytes, int length, IPEndPoint endpoint)
        {
            byte[] plain = new byte[length];
            Array.Copy(bytes, plain, length);
            byte[] encrypted = m_gateKey.Encrypt(plain, RSAEncryptionPadding.Pkcs1);
            m_client.Send(encrypted, encrypted.Length, endpoint);
        }

        /// <summary>
        /// The datagrams that have arrived, without waiting.
        /// </summary>
        public List<Packet> Receive()
        {
            List<Packet> packets = new List<Packet>();
            while (m_client.Available > 0)
            {
                IPEndPoint remote = null;
                packets.Add(new Packet(m_client.Receive(ref remote)));
            }
            return packets;
        }
    }
}
