using System;
using System.Security.Cryptography;
using System.Text;

namespace PNet
{
    public class SecurityLayer
    {
        public static readonly SecurityLayer Instance = new SecurityLayer();

        /// <summary>
        /// An 8-byte DES key derived from the user id and the session: the head of their SHA-256.
        /// </summary>
        public byte[] GetDESKey(string userId, string session)
        {
            byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(userId + "#" + session));
            byte[] key = new byte[pNetMsgGateWayLogin.KEY_LENGTH];
            Array.Copy(hash, key, key.Length);
            return key;
        }
    }
}
