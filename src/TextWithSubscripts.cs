/*
 * Holds a label split into pieces that alternate between normal text and subscript, and walks them
 * like an enumerator. MoveNext advances, Current gives the piece and Subscript says how to draw
 * it. The implicit string conversion joins the pieces inline.
 */
namespace Telbetor
{
    public class TextWithSubscripts
    {
        private string[] m_Texts;
        private bool m_SubscriptFirst;
        private bool m_Subscript;
        private int m_Index = -1;

        public TextWithSubscripts(string text, string subscriptText)
        {
            // A null or empty subscript leaves a single normal piece.
            if (subscriptText != null && subscriptText.Length > 0)
            {
                m_Texts = new string[] { text, subscriptText };
            }
            else
            {
                m_Texts = new string[] { text };
            }
        }

        public TextWithSubscripts(params string[] texts)
        {
            m_Texts = texts;
        }

        public TextWithSubscripts(string[] texts, bool subscriptFirst) 
        {
            m_Texts = texts;
            m_SubscriptFirst = subscriptFirst;
        }

        public void Reset()
        {
            m_Index = -1;
        }

        public bool MoveNext()
        {
            // Advances while the index stays inside the array; past the end the index resets to
            // -1, so the next pass starts over without Reset.
            if (++m_Index + 1 <= m_Texts.Length)
            {
                bool even = m_Index % 2 == 0;
                // With subscriptFirst false, odd indexes are subscripts: for pieces "Z" and "s",
                // "Z" is normal and "s" is a subscript.
                m_Subscript = m_SubscriptFirst ? even : !even;
                return true;
            }
            else
            {
                m_Index = -1; 
                return false;
            }
        }

        public string Current
        {
            // Valid only after MoveNext has returned true; at index -1 the array access throws
            // IndexOutOfRangeException.
            get { return m_Texts[m_Index]; }
        }

        public bool Subscript
        {
            get { return m_Subscript; }
        }

        /// <summary>
        /// Plain text of the name (subscripts written inline), for the result models that keep a string name.
        /// </summary>
        public static implicit operator string(TextWithSubscripts text)
        {
            return string.Concat(text.m_Texts);
        }
    }
}
