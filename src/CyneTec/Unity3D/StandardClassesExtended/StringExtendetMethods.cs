using System;
using System.Text;

namespace Assets.CyneTec.Unity3D.StandardClassesExtended
{
    public static class StringExtendetMethods
    {
        /// <summary>
        /// Searched for and emitted as the line break; other break styles count as ordinary text.
        /// </summary>
        public static string Newline = Environment.NewLine;

        /// <summary>
        /// Wraps each line at the last whitespace within width, e.g. "aaa bbb" at width 5 becomes
        /// "aaa" and "bbb". A width below 1 returns text as is.
        /// </summary>
        public static string WordWrap(this string text, int width)
        {
            int pos, next;
            var sb = new StringBuilder();

            // Lucidity check
            if (width < 1)
            {
                return text;
            }

            // Parse each line of text
            for (pos = 0; pos < text.Length; pos = next)
            {
                // Find end of line
                int eol = text.IndexOf(Newline, pos);

                if (eol == -1)
                {
                    next = eol = text.Length;
                }
                else
                {
                    next = eol + Newline.Length;
                }

                // Copy this line of text, breaking into smaller lines as needed
                if (eol > pos)
                {
                    do
                    {
                        int len = eol - pos;

                        if (len > width)
                        {
                            len = BreakLine(text, pos, width);
                        }

                        sb.Append(text, pos, len);
                        sb.Append(Newline);

                        // Trim whitespace following break
                        pos += len;

                        while (pos < eol && Char.IsWhiteSpace(text[pos]))
                        {
                            pos++;
                        }
                    } while (eol > pos);
                }
                else sb.Append(Newline); // Empty line
            }

            // Drops the trailing separator and any leading or trailing whitespace.
            return sb.ToString().Trim();
        }

        /// <summary>
        /// Length of text from pos that fits in max, ending before the last whitespace run. With no
        /// whitespace, the word is cut at max.
        /// </summary>
        public static int BreakLine(string text, int pos, int max)
        {
            // Find last whitespace in line
            int i = max - 1;

            while (i >= 0 && !Char.IsWhiteSpace(text[pos + i]))
            {
                i--;
            }

            if (i < 0)
            {
                return max; // No whitespace found; break at maximum length
            }
            // Find start of whitespace
            while (i >= 0 && Char.IsWhiteSpace(text[pos + i]))
            {
                i--;
            }
            // Return length of text before whitespace
            return i + 1;
        }
    }
}
