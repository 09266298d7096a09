/*
 * Turns a byte buffer into ASCII text while dropping two-byte sequences that start with a byte
 * below 4: that byte and the one after it are discarded, and all other bytes are kept in order.
 * For example, 41 01 7A 42 gives "AB". If such a lead byte is the last byte, it is dropped alone.
 * Bytes above 127 go to the ASCII decoder, which replaces each one with '?'.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Telbetor.Memory.Common;
using Logging = Telbetor.Memory.Common;
using System.Collections;

namespace Telbetor.Memory.Fullwypas.MPI530
{
    class SOSStringConverter
    {
        public static string ToString(byte[] data)
        {
            Queue<byte> queue = new Queue<byte>(data);
            List<byte> list = new List<byte>();
            while (queue.Count > 0)
            {
                byte x = queue.Dequeue();
                if (x < 4)
                {
                    if (queue.Count > 0)
                    {
                        queue.Dequeue();
                    }
                }
                else
                {
                    list.Add(x);
                }
            }
            string s = System.Text.Encoding.ASCII.GetString(list.ToArray());
            return s;
        }
    }
}
