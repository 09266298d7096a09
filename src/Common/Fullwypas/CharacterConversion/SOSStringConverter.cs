using System;
using System.Text;

namespace Telbetor.Common.Fullwypas.CharacterConversion
{
    /// <summary>
    /// Converts between strings and the fixed-width SOS strings a Fullwypas meter keeps in its archives:
    /// ASCII bytes, NUL-padded to the width of the field.
    /// </summary>
    public class SOSStringConverter
    {
        #region Methods

        /// <summary>
        /// Decodes an SOS string (see <see cref="Telbetor.Memory.Fullwypas.MPI530.SOSStringConverter"/>).
        /// </summary>
        public string ToString(byte[] data)
        {
            return Telbetor.Memory.Fullwypas.MPI530.SOSStringConverter.ToString(data);
        }

        /// <summary>
        /// Encodes a string as an SOS string of the given width: ASCII, cut to the width or padded with NUL bytes.
        /// </summary>
        public byte[] GetSOSStringBytes(string text, int size)
        {
            byte[] bytes = new byte[size];
            Encoding.ASCII.GetBytes(text, 0, Math.Min(text.Length, size), bytes, 0);
            return bytes;
        }

        #endregion
    }
}
