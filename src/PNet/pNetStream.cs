/*
 * A reusable MemoryStream, the interface that custom room data implements to write itself into
 * one, and a single shared pool that hands streams out and takes them back.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace PNet
{
    /// <summary>
    /// Implemented by the game's custom room data.
    /// </summary>
    public interface IPNetSerialize
    {
        void Serialize(pNetStream stream);
    }

    public class pNetStream : MemoryStream
    {
        public void Reset()
        {
            // Drops the content; MemoryStream also moves the position back to 0 when it lies past
            // the new length.
            SetLength(0);
        }
    }

    /// <summary>
    /// Reuses released streams.
    /// </summary>
    public class pNetStreamPool
    {
        public static readonly pNetStreamPool Instance = new pNetStreamPool();

        Stack<pNetStream> m_streams = new Stack<pNetStream>();

        public pNetStream AllocateStream()
        {
            return m_streams.Count > 0 ? m_streams.Pop() : new pNetStream();
        }

        public void ReleaseStream(pNetStream stream)
        {
            m_streams.Push(stream);
        }
    }
}
