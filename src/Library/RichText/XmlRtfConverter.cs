#region Using directives

using System.Collections.Generic;
using System.Text;
#endregion

namespace Bralavan.Qxr.Library.RichText
{
    /// <summary>
    /// Turns lines of XML into coloured rich text, without an XML parser, because a line can be a
    /// fragment of an element.
    /// </summary>
    public static class XmlRtfConverter
    {
        #region Variables
        /// <summary>
        /// Colour 0 is the view's ForeColor (element names), 1 blue (delimiters and attribute
        /// values), 2 red (attribute names), 3 black (text between tags).
        /// </summary>
        private const string RtfHeader = @"{\rtf1\ansi{\colortbl;\red0\green0\blue255;\red255\green0\blue0;\red0\green0\blue0;}";

        private const int ElementColour   = 0;
        private const int DelimiterColour = 1;
        private const int AttributeColour = 2;
        private const int TextColour      = 3;

        /// <summary>
        /// The part of the XML that a character belongs to.
        /// </summary>
        private enum XmlPart { Text, Element, Attribute, Value }
        #endregion

        #region Functions
        /// <summary>
        /// Converts XML lines to RTF, one paragraph a line.
        /// </summary>
        /// <param name="Lines">The lines of XML.</param>
        /// <returns>The RTF of the lines.</returns>
        public static string Convert(IEnumerable<string> Lines)
        {
            StringBuilder strRtf = new StringBuilder(RtfHeader);
            XmlPart ePart = XmlPart.Text;
            char cQuote = '"';
            int iCurrentColour = -1;

            foreach (string sLine in Lines)
            {
                foreach (char cCharacter in sLine)
                {
                    int iColour = iCurrentColour;

                    if (ePart == XmlPart.Value)
                    {
                        iColour = DelimiterColour;
                        if (cCharacter == cQuote)
                        {
                            ePart = XmlPart.Attribute;
                        }
                    }
                    else if (cCharacter == '<')
                    {
                        iColour = DelimiterColour;
                        ePart = XmlPart.Element;
                    }
                    else if (ePart == XmlPart.Text)
                    {
                        iColour = TextColour;
                    }
                    else if (cCharacter == '>')
                    {
                        iColour = DelimiterColour;
                        ePart = XmlPart.Text;
                    }
                    else if (cCharacter == '"' || cCharacter == '\'')
                    {
                        iColour = DelimiterColour;
                        ePart = XmlPart.Value;
                        cQuote = cCharacter;
                    }
                    else if (cCharacter == '/' || cCharacter == '=' || cCharacter == '?')
                    {
                        iColour = DelimiterColour;
                    }
                    else if (char.IsWhiteSpace(cCharacter))
                    {
                        // White space ends the element name; what follows in the tag are attributes.
                        ePart = XmlPart.Attribute;
                    }
                    else
                    {
                        iColour = (ePart == XmlPart.Element) ? ElementColour : AttributeColour;
                    }

                    if (iColour != iCurrentColour)
                    {
                        strRtf.Append(@"\cf").Append(iColour).Append(' ');
                        iCurrentColour = iColour;
                    }
                    AppendCharacter(strRtf, cCharacter);
                }
                strRtf.Append(@"\par").AppendLine();
            }

            return strRtf.Append('}').ToString();
        }

        /// <summary>
        /// Appends one character as RTF needs it.
        /// </summary>
        /// <param name="strRtf">The RTF so far.</param>
        /// <param name="cCharacter">The character.</param>
        private static void AppendCharacter(StringBuilder strRtf, char cCharacter)
        {
            if (cCharacter == '\\' || cCharacter == '{' || cCharacter == '}')
            {
                strRtf.Append('\\').Append(cCharacter);
            }
            else if (cCharacter == '\t')
            {
                strRtf.Append(@"\tab ");
            }
            else if (cCharacter > 127)
            {
                // \u takes a signed 16 bit number, followed by a replacement for old readers.
                strRtf.Append(@"\u").Append((short)cCharacter).Append('?');
            }
            else
            {
                strRtf.Append(cCharacter);
            }
        }
        #endregion
    }
}
